/*
 * Code-behind for a user control that only builds itself from its XAML.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class HomePageView : UserControl
    {
        public HomePageView()
        {
            InitializeComponent();
        }
    }
}
