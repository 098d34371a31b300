/*
 * Code-behind for a front-page user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class IndividualFormFrontPageView : UserControl
    {
        public IndividualFormFrontPageView()
        {
            InitializeComponent();
        }
    }
}
