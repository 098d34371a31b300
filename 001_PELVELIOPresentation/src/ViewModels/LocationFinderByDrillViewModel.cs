/*
 * A finder that lets the user browse geographies level by level. It starts from the national
 * communities, moves down to a selected item's children and moves up to the siblings of the
 * current list's parent. Each move builds a function that refreshes the current geography and
 * returns a name-ordered list. Drill runs that function inside a session scope that never flushes,
 * wraps each geography as a result, replaces Results and raises a change for LocationHierarchy.
 * The selected search parameter sets the scope: it limits how deep drilling goes and which results
 * count as valid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    internal class LocationFinderByDrillViewModel : FinderViewModel
    {
        /// <summary>
        /// The undefined scope accepts any geography type as a result and stops drilling in at
        /// Locality.
        /// </summary>
        public LocationFinderByDrillViewModel() : this(new UndefinedSearch()) { }

        public LocationFinderByDrillViewModel(ISearchParameter searchParameter)
        {
            SelectedSearchParameter = searchParameter;
            DisplayName = LocationRes.FinderTitle; 
            Initialize();
        }
        
        private GeographyType LocationScope
        {
            get
            {
                // Throws InvalidCastException if the parameter is not a GeographySearchBase.
                var search = (GeographySearchBase)SelectedSearchParameter;
                return search.Type;
            } 
        }

        public override string DisplayName
        {
            get
            {
                return LocationRes.ByLocation;
            }
        }

        public string LocationHierarchy
        {
            get
            {
                // Stays null when there are no results or the first result has no parent.
                string output = null;
                if (Results != null && Results.Count > 0)
                {
                    var targetGeo = Results[0] as LocationSearchResultViewModel;
                    if (targetGeo != null)
                    {
                        // Walks from the first result's parent up to the root, prepending each
                        // ancestor. Example: with parent B under root A, the first pass gives "B>"
                        // (concatenating null adds nothing) and the second gives "A>B>", so the
                        // text ends with the separator.
                        for (var targetParentLocation = targetGeo.Geography;
                            targetParentLocation.Parent != null;
                            targetParentLocation = targetParentLocation.Parent) 
                        {
                            output = targetParentLocation.Parent.Name + GlobalRes.GreaterThan + output;
                        }
                    }
                }
                return output;
            }
        } 

        public override bool IsSelectedResultValid
        {
            get
            {
                // With a defined scope, only a geography of exactly that type is valid. Undefined
                // accepts any selection.
                return SelectedResult != null && 
                    (LocationScope == GeographyType.Undefined || LocationScope == ((Geography)SelectedResult.Entity).Type());
            }
        }

        public GeographyType LowestLevel
        {
            get
            {
                if (LocationScope == GeographyType.Undefined)
                {
                    return GeographyType.Locality;
                }
                return LocationScope;
            }
        } 

        public GeographyType HighestLevel
        {
            get
            {
                return GeographyType.NationalCommunity;
            }
        }

        public void DrillIn()
        {
            // A selection of another result type becomes null, and CanDrill then refuses.
            var listItem = SelectedResult as LocationSearchResultViewModel;

            if (CanDrill(listItem, LowestLevel))
            {
                Func<IList<Geography>> drillInFunc = () =>
                                                      {
                                                          // The refresh and child load run later, when Drill
                                                          // invokes this function inside its session scope.
                                                          listItem.Geography.Refresh();
                                                          return listItem.Geography.Children.OrderBy(x => x.Name).ToArray();
                                                      };
                Drill(drillInFunc);
            }
        }

        public void DrillOut()
        {
            // Uses the first result rather than the selection. All listed items share a parent, so
            // that parent's siblings form the level above.
            var listItem = Results != null && Results.Count > 0 ? Results[0] as LocationSearchResultViewModel : null;

            if (CanDrill(listItem, HighestLevel))
            {
                Func<IList<Geography>> drillOutFunc = () =>
                                                       {
                                                           listItem.Geography.Refresh();
                                                           return listItem.Geography.Parent
                                                               .FindSiblings().OrderBy(x => x.Name).ToArray();
                                                       };
                Drill(drillOutFunc);
            }
        }

        public override void OpenSelectedResult()
        {
             if (SelectedResult != null)
                Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormViewModel(SelectedResult.Entity.Id));
        }

        private bool CanDrill(LocationSearchResultViewModel listItem, GeographyType level)
        {
            if (listItem == null) return false;
            // Refuses when there is no item or the item already sits at the limit level.
            if (listItem.Geography.Type() == level) return false;
            return true;
        }

        private void Drill(Func<IList<Geography>> func)
        {
            var output = new ObservableCollection<ISearchResult>();
            // FlushAction.Never stops the session from writing changes while the list is loaded.
            using (new SessionScope(FlushAction.Never))
            {
                foreach (var targetLocation in func.Invoke())
                {
                    output.Add(new LocationSearchResultViewModel(targetLocation));
                }
            }
            // Replaces the whole collection. LocationHierarchy is then notified because it reads
            // Results[0].
            Results = output;
            NotifyOfPropertyChange(() => LocationHierarchy);
        }

        protected override void OnInitialize()
        {
            // The initial list is the top level, the national communities.
            Func<IList<Geography>> func = () => Geography.SearchFor<NationalCommunity>(null, "Name").ToArray();
            Drill(func);
            base.OnInitialize();
        }
    }
}
