using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ExportImportViewFrontPage.xaml
    /// </summary>
    public partial class ExportImportFrontPageView : UserControl
    {
        public ExportImportFrontPageView()
        {
            InitializeComponent();
        }
    }
}
