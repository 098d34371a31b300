/*
 * Code-behind for a WPF user control whose only logic is the constructor loading its
 * markup-defined content.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for DataCollectionFormsView.xaml
    /// </summary>
    public partial class DataCollectionFormsView : UserControl
    {
        public DataCollectionFormsView()
        {
            // Builds the controls declared in the paired XAML; without this call the control would
            // render empty.
            InitializeComponent();
        }
    }
}
