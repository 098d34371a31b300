/*
 * Code-behind for a popup view derived from ViewBase that only loads its XAML markup.
 */
using System.Windows;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.Views
{
    public partial class JuniorYouthGroupBookPopupView : ViewBase
    {
        public JuniorYouthGroupBookPopupView()
        {
            InitializeComponent();
        }
    }

}
