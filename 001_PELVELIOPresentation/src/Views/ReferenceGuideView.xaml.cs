using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ReferenceGuideView.xaml
    /// </summary>
    public partial class ReferenceGuideView : UserControl
    {
        public ReferenceGuideView()
        {
            InitializeComponent();
        }
    }
}
