/*
 * Five search parameters for the individual finder. Each supplies a localised name and description
 * and forwards the user's text unchanged to one static Individual lookup. LinkText is a plain
 * settable property that none of them uses internally.
 */
using System.Collections.Generic;

using Castle.ActiveRecord;

using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Matches individuals by name through Individual.FindByName.
    /// </summary>
    internal class IndividualNameSearch : SimpleViewModel, ISearchParameter
    {
        #region ISearchParameter Members

        public string ParamName
        {
            get { return IndividualRes.Name; }
        }

        public string LinkText { get; set; }

        public string ParamDescription
        {
            get { return GlobalRes.SearchParamDescName; }
        }

        /// <summary>
        /// The search string is passed as typed; how blank or partial input is treated is decided
        /// by Individual.FindByName.
        /// </summary>
        public IList<ActiveRecordBase> Search(string searchString)
        {
            return Individual.FindByName(searchString);
        }

        #endregion
    }

    /// <summary>
    /// The age category arrives as text, not as an AgeCat value, and is handed to
    /// Individual.FindByAgeCategory.
    /// </summary>
    internal class IndividualAgeCategorySearch : SimpleViewModel, ISearchParameter
    {
        #region ISearchParameter Members

        public string ParamName
        {
            get { return IndividualRes.AgeCategoryFinder; }
        }

        public string LinkText { get; set; }

        public string ParamDescription
        {
            get { return GlobalRes.SearchParamDescAgeCategory; }
        }

        public IList<ActiveRecordBase> Search(string searchString)
        {
            return Individual.FindByAgeCategory(searchString);
        }

        #endregion
    }

    /// <summary>
    /// Labelled with the location resource for locality, but it searches individuals by the name of
    /// their locality.
    /// </summary>
    internal class IndividualLocalitySearch : SimpleViewModel, ISearchParameter
    {
        #region ISearchParameter Members

        public string ParamName
        {
            get { return LocationRes.Locality; }
        }

        public string LinkText { get; set; }

        public string ParamDescription
        {
            get { return GlobalRes.SearchParamDescLocation; }
        }

        public IList<ActiveRecordBase> Search(string searchString)
        {
            return Individual.FindByLocalityName(searchString);
        }

        #endregion
    }

    /// <summary>
    /// Searches individuals by home address text through Individual.FindByAddress.
    /// </summary>
    internal class IndividualAddressSearch : SimpleViewModel, ISearchParameter
    {
        #region ISearchParameter Members

        public string ParamName
        {
            get { return IndividualRes.HomeAddressFinder; }
        }

        public string LinkText { get; set; }

        public string ParamDescription
        {
            get { return GlobalRes.SearchParamDescHomeAddress; }
        }

        public IList<ActiveRecordBase> Search(string searchString)
        {
            return Individual.FindByAddress(searchString);
        }

        #endregion
    }

    /// <summary>
    /// Searches individuals by activity type through Individual.FindByActivityType.
    /// </summary>
    internal class IndividualActivityTypeSearch : SimpleViewModel, ISearchParameter
    {
        #region ISearchParameter Members

        public string ParamName
        {
            get { return IndividualRes.ActivityType; }
        }

        public string LinkText { get; set; }

        public string ParamDescription
        {
            get { return GlobalRes.SearchParamDescActivityType; }
        }

        public IList<ActiveRecordBase> Search(string searchString)
        {
            return Individual.FindByActivityType(searchString);
        }

        #endregion
    }
}
