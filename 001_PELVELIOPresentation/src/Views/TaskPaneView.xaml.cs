/*
 * Task pane view code-behind; the layout comes from its XAML.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class TaskPaneView : UserControl
    {
        public TaskPaneView()
        {
            InitializeComponent();
        }
    }
}
