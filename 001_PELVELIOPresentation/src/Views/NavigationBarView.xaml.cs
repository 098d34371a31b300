/*
 * Code-behind for a navigation bar user control; its constructor only calls InitializeComponent,
 * which builds the control from its XAML markup.
 */
using System.Windows.Controls;
using PELVELIO.Presentation.ViewModels;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for NavigationBarView.xaml
    /// </summary>
    public partial class NavigationBarView : UserControl
    {
        public NavigationBarView()
        {
            InitializeComponent();
        }
    }
}
