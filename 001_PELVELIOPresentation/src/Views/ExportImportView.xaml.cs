using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ExportImportView.xaml
    /// </summary>
    public partial class ExportImportView : UserControl
    {
        public ExportImportView()
        {
            InitializeComponent();
        }
    }
}
