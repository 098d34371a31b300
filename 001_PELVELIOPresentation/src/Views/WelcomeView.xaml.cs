/*
 * Welcome view code-behind; the layout comes from its XAML.
 */
using System.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class WelcomeView : UserControl
    {
        public WelcomeView()
        {
            InitializeComponent();
        }
    }
}
