namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for JYGCopyParticipantsView.xaml
    /// </summary>
    public partial class JYGCopyParticipantsView : ViewBase
    {
		public JYGCopyParticipantsView()
        {
            InitializeComponent();
        }
    }
}
