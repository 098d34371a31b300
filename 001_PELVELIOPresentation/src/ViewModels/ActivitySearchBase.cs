using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels {
    class ActivitySearchBase : SimpleViewModel {
        
        // Label in the drop-down list
        public string ParamName {
            get;
            protected set;
        }

        // Link text to support the querying in the active record
        public string LinkText {
            get;
            protected set;
        }

        /// <summary>
        /// ParamDescription is used to provide better description of search criteria.
        ///     e.g. if you select facilitator name from search criteria then you should input a person's name
        /// </summary>
        public string ParamDescription {
            get;
            protected set;
        }

        // Add some static criteria, for example, excluding a category.
        public virtual IList<ActiveRecordBase> Filter( IEnumerable<ActivitySeries> list ) {
            return list.Where(item => item.CategoryId != ActivityCategoryId.JuniorYouthGroupBook)
                .Cast<ActiveRecordBase>().ToList();
        }
    }

    class ActivityLocalitySearch : ActivitySearchBase, ISearchParameter {
        public ActivityLocalitySearch() {
            ParamName = LocalResources.LocationRes.Locality;
            ParamDescription = LocalResources.GlobalRes.SearchParamDescLocation;
        }

        public IList<ActiveRecordBase> Search( string searchString ) {
            return Filter(ActivitySeries.FindByLocality(searchString));
        }
    }

    class TypeSearch : ActivitySearchBase, ISearchParameter {
        public TypeSearch() {
            ParamName = LocalResources.ActivityRes.ActivityType;
            ParamDescription = LocalResources.GlobalRes.SearchParamDescActivityType;
        }

        public IList<ActiveRecordBase> Search( string searchString ) {
            return Filter(ActivitySeries.FindByType(searchString));
        }
    }

    class FacilitatorSearch : ActivitySearchBase, ISearchParameter {
        public FacilitatorSearch() {
            ParamName = LocalResources.ActivityRes.FacilitatorName;
            ParamDescription = LocalResources.GlobalRes.SearchParamDescFacilitatorName;
        }

        public IList<ActiveRecordBase> Search( string searchString ) {
            return Filter(ActivitySeries.FindByFacilitator(searchString));
        }
    }
}
