/*
 * Minimal front page for the help overview: the constructor sets the HelpOverview task centre,
 * DisplayName returns the overview title, and everything else comes from the base class.
 */
using Caliburn.PresentationFramework.ApplicationModel;
using Castle.ActiveRecord;
using Microsoft.Practices.ServiceLocation;
using StructureMap;
using PELVELIO.Domain.Models;
using System.Windows;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    class OverviewPageViewModel : FrontPageViewModel
    {
        public OverviewPageViewModel()
        {
            TaskCentre = TaskCentre.HelpOverview;
        }

        public override string DisplayName
        {
            get { return GlobalRes.OverviewTitle; }
        }
    }
}
