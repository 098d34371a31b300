/*
 * A finder that searches geographies by name within a chosen scope, shown through the shared
 * FinderView. It offers four scopes: locality, cluster, region and national community. The
 * parameterless constructor leaves the scope choice open to the user, while the other constructor
 * fixes the supplied scope and locks it. Find passes the work to the shared CommonFind helper,
 * typed for Geography entities and LocationSearchResultViewModel results. Opening a result posts a
 * mediator message to open the location form for the entity's id.
 */
using System.Collections.ObjectModel;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels.Finders;
using PELVELIO.Presentation.Views;

namespace PELVELIO.Presentation.ViewModels
{
    [View(typeof(FinderView))]
    internal class LocationFinderByNameViewModel : FinderViewModel
    {
        public LocationFinderByNameViewModel()
        {
            SetupParameters();
            IsSearchParameterUnlocked = true;
        }

        public LocationFinderByNameViewModel(ISearchParameter searchParameter)
        {
            SetupParameters();
            // GeographySearchBase.Equals compares only Type, so a parameter built elsewhere equals
            // the list entry of the same type.
            SelectedSearchParameter = searchParameter;
            IsSearchParameterUnlocked = false;
        }

        public override string DisplayName
        {
            get { return LocationRes.ByName; }
        }

        public override string ParameterTitle
        {
            get { return LocationRes.FinderLocationScopeTitle; }
        }

        public override string SearchStringTitle
        {
            get { return LocationRes.FinderSearchStringTitle; }
        }

        public override string HeaderResultString
        {
            get { return LocationRes.Location; }
        }

        public override string HeaderResultSubstring
        {
            get { return LocationRes.ParentHiearchy; }
        }

        public override void Find()
        {
            this.CommonFind<Geography, LocationSearchResultViewModel>();
        }

        public override void OpenSelectedResult()
        {
            if (SelectedResult != null)
                Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormViewModel(SelectedResult.Entity.Id));
        }

        private void SetupParameters()
        {
            // Neither Subdivision nor Undefined is offered as a scope here.
            var availableParams = new ObservableCollection<ISearchParameter>
                {
                    new LocalitySearch(),
                    new ClusterSearch(),
                    new RegionSearch(),
                    new NationalCommunitySearch(),
                };
            SearchParameters = availableParams;
        }
    }
}
