/*
 * Presents one row of an individual's activity history, built from either a participation or a
 * facilitation record. Each constructor sets only one of the two record fields, and Role, RoleName
 * and DateCompleted branch on which one is non-null. The activity series is taken from whichever
 * record was given.
 */
using System;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{

    /// <summary>
    /// Item displayed in a list of ActivityHistory
    /// </summary>
    internal class IndividualActivityHistoryItemViewModel : SimpleViewModel
    {
        private readonly ActivityParticipation _participation;
        private readonly ActivityFacilitation _facilitation;
        /// <summary>
        /// Copied from the record at construction. The Activity setter ignores assigned values, so
        /// this field never changes afterwards.
        /// </summary>
        private ActivitySeries _activitySeries;

        public IndividualActivityHistoryItemViewModel(ActivityParticipation participation)
        {
            if (participation == null)
            {
                throw new ArgumentNullException("participation");
            }
            _activitySeries = participation.ActivitySeries;
            _participation = participation;
        }

        public IndividualActivityHistoryItemViewModel(ActivityFacilitation facilitation)
        {
            if (facilitation == null)
            {
                throw new ArgumentNullException("facilitation");
            }
            _activitySeries = facilitation.ActivitySeries;
            _facilitation = facilitation;
        }

        public ActivitySeries Activity
        {
            get { return _activitySeries; }
            // The setter accepts values and discards them, so the property stays effectively
            // read-only.
            set { }
        }

        public string Type
        {
            get { return _activitySeries.Type.Category.Name; }
        }

        public string RoleName
        {
            get
            {
                if (_facilitation != null)
                {
                    // A primary facilitator gets the category's facilitator title; any other
                    // facilitator gets its co-facilitator title.
                    if (_facilitation.IsPrimary)
                        return _facilitation.ActivitySeries.Type.Category.FacilitatorTitle;
                    return _facilitation.ActivitySeries.Type.Category.CoFacilitatorTitle;
                }
                return IndividualRes.RoleParticipant;
            }
        }
        public IndividualActivityRole Role
        {
            get
            {
                if (_facilitation != null)
                {
                    return IndividualActivityRole.Facilitator;
                }
                return IndividualActivityRole.Participant;
            }
        }

        public string Title
        {
            get
            {
                // Study circles show the short name, the colon resource and the full name.
                // Children's classes show only the short name, and other categories only the full
                // name.
                switch (_activitySeries.CategoryId)
                {
                    case ActivityCategoryId.StudyCircle:
                        return _activitySeries.Type.ShortName + GlobalRes.Colon + _activitySeries.Type.FullName;
                    case ActivityCategoryId.ChildrensClass:
                        return _activitySeries.Type.ShortName;
                    default:
                        return _activitySeries.Type.FullName;
                }
            }
        }

        public string DateCompleted
        {
            get
            {
                // Facilitators are judged by the series end date, participants by their own
                // completion flag and date. Both dates use the "MMM/yyyy" format under the current
                // culture.
                if (Role == IndividualActivityRole.Facilitator)
                {
                    if (_facilitation.ActivitySeries.EndDate != null)
                        return _facilitation.ActivitySeries.EndDate.Value.ToString("MMM/yyyy");
                    return IndividualRes.AttendingCourse;
                }
                if (Role == IndividualActivityRole.Participant)
                {
                    if (_participation.IsCompleted)
                    {
                        if (_participation.DateCompleted != null)
                            return _participation.DateCompleted.Value.ToString("MMM/yyyy");
                        // A completed participation without a recorded date shows a dash rather
                        // than a date.
                        return IndividualRes.Dash;
                    }
                    return IndividualRes.AttendingCourse;
                }
                // Reached only if Role is neither value, which its getter never returns.
                return null;
            }
        }

        public bool HasDateCompleted
        {
            get
            {
                // Compares against the attending text, so a completed row shown with a dash still
                // counts as having a completion date.
                return DateCompleted != IndividualRes.AttendingCourse;
            }
        }

        public string Open
        {
            get { return GlobalRes.Open; }
        }
    }
}
