using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for BackupRestoreView.xaml
    /// </summary>
    public partial class BackupRestoreView : UserControl
    {
        public BackupRestoreView()
        {
            InitializeComponent();
        }
    }
}
