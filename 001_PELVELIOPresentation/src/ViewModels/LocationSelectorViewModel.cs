/*
 * A selector for geographies of one type. It offers a list headed by a no-selection entry, a
 * finder dialog for picking outside the list, and a LocationChanged event. The options come from
 * the search parameter's Search and are rebuilt whenever the mediator reports a location added,
 * updated or deleted. After a rebuild, the current choice is matched back into the new list by
 * geography equality. Setting SelectedLocation notifies listeners first, then throws
 * ValidationException if the choice is empty under a defined type. IsRefreshing marks the
 * notifications caused by a rebuild.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using StructureMap;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Carries the chosen geography, null for no selection, and whether the change came from
    /// rebuilding the options.
    /// </summary>
    public class LocationSelectorEventArgs : EventArgs
    {
        public LocationSelectorEventArgs(Geography targetLocation, bool isRefreshOnly)
        {
            TargetLocation = targetLocation;
            IsRefreshOnly = isRefreshOnly;
        }

        public Geography TargetLocation { get; private set; }
        
        public bool IsRefreshOnly { get; set; }
    }

    internal class LocationSelectorViewModel : SimpleViewModel
    {
        private GeographySearchBase _searchParameter;
        private ObservableCollection<LocationSearchResultViewModel> _locationOptions = 
            new ObservableCollection<LocationSearchResultViewModel>();
        private LocationSearchResultViewModel _selectedLocation;

        /// <summary>
        /// UndefinedSearch returns no matches, so only the no-selection entry is listed, and an
        /// empty choice is not an error.
        /// </summary>
        public LocationSelectorViewModel() : this(new UndefinedSearch()) { }

        /// <summary>
        /// The chained constructor runs first, subscribing and filling the options. The given
        /// location is then selected and added if the search did not return it.
        /// </summary>
        public LocationSelectorViewModel(Geography selectedLocation, GeographySearchBase searchParameter)
            : this(searchParameter)
        {
            if (selectedLocation != null)
            {
                SelectedLocation = new LocationSearchResultViewModel(selectedLocation);
                LocationOptions.AddIfNotContained(SelectedLocation);
            }
        }
        
        public GeographySearchBase SearchParameter 
        {
            get 
            {
                return _searchParameter; 
            }
            set
            {
                _searchParameter = value;
                // FindActionName reads LinkText, so it is announced here. Changing the parameter
                // does not rebuild the options.
                NotifyOfPropertyChange(() => FindActionName);
            }
        }

        public LocationSelectorViewModel(GeographySearchBase searchParameter)
        {
            SearchParameter = searchParameter;
            // Paired with the unsubscription in Dispose.
            Mediator.Instance.Subscribe(MediatorMessages.LocationAddUpdateDelete, OnExternalLocationChanged);
            InitializeLocationOptions();
        }

        public ObservableCollection<LocationSearchResultViewModel> LocationOptions
        {
            get
            {
                return _locationOptions;
            }
            set
            {
                _locationOptions = value;
                NotifyOfPropertyChange(() => LocationOptions);
            }
        }

        public LocationSearchResultViewModel SelectedLocation 
        {
            get 
            { 
                // Never returns null: a missing selection is replaced by a no-selection entry.
                return (_selectedLocation ?? (_selectedLocation = new LocationSearchResultViewModel { IsNull = true })); 
            }
            set 
            {
                _selectedLocation = value ?? (new LocationSearchResultViewModel { IsNull = true });
                NotifyOfPropertyChange(() => SelectedLocation);
                OnLocationChanged();
                // The check follows the notification and the event, so listeners have already seen
                // the empty choice when the exception is thrown.
                if (_selectedLocation.IsNull &&
                    SearchParameter.Type != GeographyType.Undefined)
                {
                    var errorMessage = "";
                    switch (SearchParameter.Type)
                    {
                        case GeographyType.Locality:
                            errorMessage = LocationRes.Err_SelectLocality;
                            break;
                        case GeographyType.Cluster:
                            errorMessage = LocationRes.Err_SelectCluster;
                            break;
                        case GeographyType.Region:
                            errorMessage = LocationRes.Err_SelectRegion;
                            break;
                        case GeographyType.NationalCommunity:
                            errorMessage = LocationRes.Err_SelectNationalCommunity;
                            break;
                    }
                    throw new ValidationException(errorMessage);
                }
            }
        }

        public string FindActionName
        {
            get
            {
                return SearchParameter.LinkText;
            }
        }

        private bool IsRefreshing { get; set; }

        public void FindLocation()
        {
            // Opens a modal pick-one finder for the same scope. A result that is not a
            // LocationSearchResultViewModel becomes a no-selection choice.
            var finderHost = FinderHostViewModel.CreateLocationFinderHost(FinderMode.PickOne, SearchParameter);
            var dlgMgr = ObjectFactory.GetInstance<IDialogManager>();
            dlgMgr.ShowModalDialog(finderHost, 300, 550);
            if (finderHost.SelectedResult != null)
            {
                SelectedLocation = finderHost.SelectedResult as LocationSearchResultViewModel;
                // Adds the picked item so that the list contains the selection.
                LocationOptions.AddIfNotContained(SelectedLocation);
            }
        }

        public event EventHandler<LocationSelectorEventArgs> LocationChanged;

        private void OnLocationChanged()
        {
            if (LocationChanged != null)
                LocationChanged(this, new LocationSelectorEventArgs(SelectedLocation == null ? null : SelectedLocation.Geography, IsRefreshing));
        }
        
        public override void Dispose()
        {
            Mediator.Instance.Unsubscribe(MediatorMessages.LocationAddUpdateDelete, OnExternalLocationChanged);
            if (LocationChanged != null)
            {
                // Detaches every handler in the invocation list after leaving the mediator.
                foreach (var subscriber in LocationChanged.GetInvocationList())
                {
                    LocationChanged -= subscriber as EventHandler<LocationSelectorEventArgs>;
                }
            }
            base.Dispose();
        }

        private void InitializeLocationOptions()
        {
            // Rebuilds in place: duplicates are skipped, and the no-selection entry goes to index
            // 0 so it is listed first.
            LocationOptions.Clear();
            foreach (var geo in SearchParameter.Search(""))
            {
                LocationOptions.AddIfNotContained(new LocationSearchResultViewModel((Geography)geo));
            }
            LocationOptions.Insert(0, new LocationSearchResultViewModel{ IsNull = true });
        }

        private void OnExternalLocationChanged(object param)
        {
            try
            {
                // Set before the rebuild, so the selection changes below report IsRefreshOnly as
                // true.
                IsRefreshing = true;
                var currentSelection = SelectedLocation;
                InitializeLocationOptions();
                if (currentSelection == null || currentSelection.IsNull)
                {
                    // Under a defined type this setter throws ValidationException, which the catch
                    // below absorbs.
                    SelectedLocation = null;
                }
                else
                {
                    // Finds the rebuilt entry holding the same geography, so the selection points
                    // into the new list.
                    var newEntity = LocationOptions.FirstOrDefault(x => currentSelection.Geography.Equals(x.Geography));
                    if (newEntity == null)
                    {
                        // The geography is gone, so the flag is cleared first and listeners see
                        // the drop to no selection as a real change.
                        IsRefreshing = false;
                        SelectedLocation = null;
                    }
                    else
                    {
                        SelectedLocation = newEntity;
                    }
                }
            }
            catch (ValidationException) { }
            finally
            {
                // Resets the flag even when the setter threw.
                IsRefreshing = false;
            }
        }
    }
}
