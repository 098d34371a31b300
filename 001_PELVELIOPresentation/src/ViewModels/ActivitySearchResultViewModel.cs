/*
 * Adapts an ActivitySeries into the three display strings and the entity that a finder's result
 * list shows. The primary facilitator is looked up once, in the series constructor or the Entity
 * setter, and cached for ResultSubstring.
 */
using System;

using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.ViewModels.Finders;

namespace PELVELIO.Presentation.ViewModels
{
    internal class ActivitySearchResultViewModel : ISearchResult
    {
        /// <summary>
        /// Null after the parameterless constructor, so every ISearchResult member throws until
        /// Entity or ActivitySeries is assigned.
        /// </summary>
        private ActivitySeries _activitySeries;
        /// <summary>
        /// Cached lookup; it may be null, and ResultSubstring then shows the Dash text.
        /// </summary>
        private Individual _primaryFacilitator;

        public ActivitySearchResultViewModel()
        {
        }
        public ActivitySearchResultViewModel(ActivitySeries activitySeries)
        {
            if (activitySeries == null)
            {
                throw new ArgumentNullException("activitySeries");
            }
            _activitySeries = activitySeries;
            _primaryFacilitator = activitySeries.GetPrimaryFacilitator();
        }

        /// <summary>
        /// This setter stores only the series; the cached facilitator is recomputed by the Entity
        /// setter, not here.
        /// </summary>
        public ActivitySeries ActivitySeries
        {
            get { return _activitySeries; }
            set { _activitySeries = value; }
        }

        #region ISearchResult Members

        public string ResultString
        {
            get { return _activitySeries.Name; }
        }

        public string ResultSubstring
        {
            get
            {
                string result = "";
                // The string is built as facilitator, Slash, month and year, Slash, status; for
                // example, with no facilitator, no start date and a completed series it reads
                // Dash, Slash, nothing, Slash, the Completed text, because concatenating null adds
                // nothing.
                result += _primaryFacilitator != null ? _primaryFacilitator.FullName : GlobalRes.Dash;
                // In the custom format, "MMM" is the abbreviated month name and "/" is replaced by
                // the current culture's date separator.
                result += GlobalRes.Slash + (ActivitySeries.StartDate.HasValue
                                                ? ActivitySeries.StartDate.Value.ToString("MMM/yyyy")
                                                : null);
                result += GlobalRes.Slash +
                          (ActivitySeries.IsCompleted ? ActivityRes.Completed : ActivityRes.InProgress);

                return result;
            }
        }

        public string ResultLocation
        {
            // Requires the series to have a Location; a null Location throws
            // NullReferenceException.
            get { return ActivitySeries.Location.Name; }
        }

        public IModel Entity
        {
            get { return ActivitySeries; }
            set
            {
                // A non-ActivitySeries value throws InvalidCastException; null passes the cast and
                // then fails on GetPrimaryFacilitator.
                ActivitySeries = (ActivitySeries) value;
                _primaryFacilitator = ActivitySeries.GetPrimaryFacilitator();
            }
        }

        #endregion
    }
}
