/*
 * Code-behind for a search view that passes result-grid events to a FinderViewModel. When the
 * grid's data context changes, it relabels the first result column, and it hands row double-clicks
 * to the model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Windows.Controls;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.ViewModels;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for FinderView.xaml
    /// </summary>
    public partial class FinderView : UserControl
    {
        public FinderView()
        {
            InitializeComponent();
        }

        private void resultGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = resultGrid.DataContext as FinderViewModel;
            // A data context that is not a FinderViewModel, including null, leaves the header
            // unchanged. Otherwise the header becomes GlobalRes.SortBy followed by
            // HeaderResultString.
            if (vm != null)
                resultGrid.Columns[0].Header = GlobalRes.SortBy + vm.HeaderResultString;
        }

        private void resultRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = resultGrid.DataContext as FinderViewModel;
            // Double-clicks are ignored while the grid has no FinderViewModel as its data context.
            if (vm != null)
                vm.DoubleClick();
        }
    }
}
