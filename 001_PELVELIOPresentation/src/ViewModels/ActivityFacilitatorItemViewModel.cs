/*
 * Presents one facilitator of an activity as an editable row. IsCurrent and Role write straight
 * through to the wrapped ActivityFacilitation, while Name, Locality and Phone read from the
 * facilitator's Individual. The role is stored only as the IsPrimary flag. It is shown by mapping
 * that flag to the category's facilitator or co-facilitator title, and those two titles are also
 * the entries offered in RoleOptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELVELIO.Domain.Models;

namespace PELVELIO.Presentation.ViewModels {
    class ActivityFacilitatorItemViewModel : SimpleViewModel {
        private readonly ActivityFacilitation _activityFacilitation;
        private readonly ActivityCategory _category;
        private Individual _individual;
        private readonly ObservableCollection<string> _roleOptions; 

        public ActivityFacilitatorItemViewModel( ActivityFacilitation activityFacilitation, ActivityCategory category ) {
            _individual = activityFacilitation.Individual;
            _activityFacilitation = activityFacilitation;
            _category = category;
            // The options are listed facilitator title first, then co-facilitator title, so they
            // line up with the two values the Role getter can return.
            _roleOptions = new ObservableCollection<string> { _category.FacilitatorTitle, _category.CoFacilitatorTitle };
            // This assigns through the property setter, so the same value is written back to the
            // facilitation and a change notification is raised during construction.
            IsCurrent = activityFacilitation.IsCurrent;
        }

        public Individual Individual {
            get {
                return _individual;
            }
            set {
            }
        }

        public bool IsCurrent {
            get {
                return _activityFacilitation.IsCurrent;
            }
            set {
                _activityFacilitation.IsCurrent = value;
                NotifyOfPropertyChange( () => IsCurrent );
            }
        }

        public string Role {
            get {
                return _activityFacilitation.IsPrimary ? 
                            _category.FacilitatorTitle : 
                            _category.CoFacilitatorTitle;
            }
            set {
                // Any string other than the facilitator title, including null, stores IsPrimary as
                // false. If a category uses the same text for both titles, choosing either one
                // sets it to true.
                _activityFacilitation.IsPrimary = value == _category.FacilitatorTitle;
                NotifyOfPropertyChange( () => Role );
            }
        }

        public IEnumerable<string> RoleOptions {
            get {
                return _roleOptions;
            }
        }

        public string Name {
            get {
                return _individual.FullName;
            }
        }

        public string Locality {
            get {
                return _individual.Location.Name;
            }
        }

        public string Phone {
            get {
                return _individual.PrimaryPhone;
            }
        }
    }
}
