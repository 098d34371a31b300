/*
 * Code-behind for a ViewBase-derived form view that only loads its XAML.
 */
namespace PELVELIO.Presentation.Views
{
    public partial class LocationFormView : ViewBase
    {
        public LocationFormView()
        {
            InitializeComponent();
        }
    }
}
