/*
 * Code-behind for a WPF user control; it adds no logic beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace PELVELIO.Presentation.Views
{
    public partial class ActivityFormFrontPageView : UserControl
    {
        public ActivityFormFrontPageView()
        {
            InitializeComponent();
        }
    }
}
