/*
 * Code-behind for a form view derived from ViewBase; the constructor does nothing but load its
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using PELVELIO.Presentation.CustomControls;


namespace PELVELIO.Presentation.Views
{
    public partial class ActivityFormView : ViewBase
    {
        public ActivityFormView()
        {
            InitializeComponent();
        }
    }
}
