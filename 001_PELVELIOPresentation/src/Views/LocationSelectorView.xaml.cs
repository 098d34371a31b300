namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Interaction logic for LocationSelectorView.xaml
    /// </summary>
    public partial class LocationSelectorView
    {
        public LocationSelectorView()
        {
            InitializeComponent();
        }

       
    }
}
