using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for SetupOptionsView.xaml
    /// </summary>
    public partial class SetupOptionsView : UserControl
    {
        public SetupOptionsView()
        {
            InitializeComponent();
        }
    }
}
