/*
 * Code-behind for a finder user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class LocationFinderByDrillView : UserControl
    {
        public LocationFinderByDrillView()
        {
            InitializeComponent();
        }
    }
}
