namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for FinderHostView.xaml
    /// </summary>
    public partial class FinderHostView
    {
        public FinderHostView()
        {
            InitializeComponent();
        }
    }
}
