/*
 * Main window code-behind; its content comes entirely from its XAML.
 */
using System.Windows;

namespace PELVELIO.Presentation.Views
{
    public partial class ShellView : Window
    {
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
