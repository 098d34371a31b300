/*
 * Code-behind for a form view built on ViewBase; the constructor loads its XAML and does no
 * further setup.
 */
using System.Windows;
using Microsoft.Windows.Controls;
using PELVELIO.Presentation.CustomControls;
using PELVELIO.Presentation.ViewModels;

namespace PELVELIO.Presentation.Views
{
    public partial class IndividualFormView : ViewBase
    {
        public IndividualFormView()
        {
            InitializeComponent();
            
        }
    }
}
