/*
 * Code-behind for a reports user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class ActivityReportsView : UserControl
    {
        public ActivityReportsView()
        {
            InitializeComponent();
        }
    }
}
