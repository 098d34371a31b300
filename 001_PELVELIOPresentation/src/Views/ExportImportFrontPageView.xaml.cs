/*
 * Code-behind for the export and import front page; InitializeComponent loads the layout defined
 * in its XAML.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ExportImportFrontPageView.xaml
    /// </summary>
    public partial class ExportImportFrontPageView : UserControl
    {
        public ExportImportFrontPageView()
        {
            InitializeComponent();
        }
    }
}
