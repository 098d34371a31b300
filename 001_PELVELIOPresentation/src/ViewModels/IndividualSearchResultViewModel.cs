/*
 * Adapts an Individual into finder result strings: full name, a gender, age category and enrolled
 * summary, and location name. The parameterless constructor leaves the individual null, so Entity
 * or Individual must be assigned before any display member is read.
 */
using System;

using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// A view model of an individual search result.
    /// </summary>
    internal class IndividualSearchResultViewModel : SimpleViewModel, ISearchResult
    {
        /// <summary>
        /// Backing field shared by the Individual property and every ISearchResult member.
        /// </summary>
        private Individual _individual;

        /// <summary>
        /// A Public constructor of an indivdual search result.
        /// </summary>
        /// <param name="individual">The individual whose adapt.</param>
        public IndividualSearchResultViewModel(Individual individual)
        {
            if (individual == null)
            {
                throw new ArgumentNullException("individual");
            }
            _individual = individual;
        }

        public IndividualSearchResultViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the individual this model represents.
        /// This can be used to obtain the search result.
        /// </summary>
        public Individual Individual
        {
            get { return _individual; }
            set { _individual = value; }
        }

        #region ISearchResult Members

        public string ResultString
        {
            get { return _individual.FullName; }
        }

        public string ResultSubstring
        {
            get
            {
                string result;
                // Only the exact codes "M" and "F" are recognised; null, lowercase or any other
                // code shows the Dash text.
                switch (_individual.Gender)
                {
                    case "M":
                        result = IndividualRes.MaleAbbr;
                        break;
                    case "F":
                        result = IndividualRes.FemaleAbbr;
                        break;
                    default:
                        result = GlobalRes.Dash;
                        break;
                }
                string ageCategory;
                // Child, Youth and JrYouth map to their own labels; every other value, including
                // any added later, is shown as Adult.
                switch (Individual.AgeCategory)
                {
                    case AgeCat.Child:
                        ageCategory = IndividualRes.Child;
                        break;
                    case AgeCat.Youth:
                        ageCategory = IndividualRes.Youth;
                        break;
                    case AgeCat.JrYouth:
                        ageCategory = IndividualRes.JrYouth;
                        break;
                    default:
                        ageCategory = IndividualRes.Adult;
                        break;
                }

                // For example, Gender "F", AgeCat.Youth and Enrolled null give FemaleAbbr, Slash,
                // Youth, Slash, Unknown.
                result += GlobalRes.Slash + ageCategory;

                string enrolled = null;
                // The nullable flag has three states: true gives Yes, false gives No, and null
                // gives Unknown.
                if (_individual.Enrolled != null)
                {
                    enrolled = _individual.Enrolled.Value ? IndividualRes.Yes : IndividualRes.No;
                }
                else
                {
                    enrolled = IndividualRes.Unknown;
                }

                result = result + GlobalRes.Slash + (enrolled ?? GlobalRes.Dash);

                return result;
            }
        }

        public string ResultLocation
        {
            // Requires a Location; a null Location throws NullReferenceException.
            get { return _individual.Location.Name; }
        }

        public IModel Entity
        {
            get { return Individual; }
            // A non-Individual value throws InvalidCastException.
            set { Individual = (Individual) value; }
        }

        #endregion
    }
}
