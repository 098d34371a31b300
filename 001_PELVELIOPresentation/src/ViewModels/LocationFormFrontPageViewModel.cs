/*
 * Front page for location records. Its four open methods each publish a new LocationFormViewModel
 * for one GeographyType through the mediator, and task menu setup places a creation section at the
 * top.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    internal class LocationFormFrontPageViewModel : FrontPageViewModel
    {
        public LocationFormFrontPageViewModel()
        {
            TaskCentre = TaskCentre.RecordsLocations;
        }

        /// <summary>
        /// The GeographyType passed here fixes the kind of location the new form creates; the other
        /// three methods differ only in this argument.
        /// </summary>
        public void OpenNewLocality()
        {
            // A new form view model is created on each call, so repeated clicks publish separate
            // forms.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new LocationFormViewModel(GeographyType.Locality));
        }

        public void OpenNewCluster()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new LocationFormViewModel(GeographyType.Cluster));
        }

        public void OpenNewRegion()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new LocationFormViewModel(GeographyType.Region));
        }

        public void OpenNewNationalCommunity()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new LocationFormViewModel(GeographyType.NationalCommunity));
        }

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();
            //create section
            var currentSec = new TaskMenuSection
                                 {
                                     Title = GlobalRes.CreatingNewRecords,
                                     Description = GlobalRes.CreatingNewLocationsDescription
                                 };
            // Index 0 puts the creation section ahead of the sections the base added.
            TaskMenuSections.Insert(0, currentSec);
        }

        public override string DisplayName
        {
            get { return GlobalRes.InstituteRecordsTitle; }
        }

        public override string TaskMenuTitle
        {
            get { return GlobalRes.Locations; }
        }
    }
}
