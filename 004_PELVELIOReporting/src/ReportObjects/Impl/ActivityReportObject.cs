/*
 * Adapts one activity series into a single flat report row, with location names, dates,
 * participant counts and the current facilitator's contact details. The constructor does all the
 * selection work once: it picks a facilitator from the current facilitation records and, for
 * junior youth groups only, counts completed sub-activities and finds the book in progress. The
 * properties then just read these cached fields or pass through to the series and its locality.
 */
using System;
using System.Linq;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting.ReportObjects.Impl
{
    public class ActivityReportObject : IActivityReportObject
    {
        private readonly ActivitySeries _activitySeries;
        private readonly Locality _locality;
        private readonly Individual _facilitator;
        private readonly ActivityCategoryId _categoryId;
        private readonly int _numBooksCompleted;
        private readonly string _currentBook;

        public ActivityReportObject(ActivitySeries activitySeries, ReportParameters parameters)
        {
            _categoryId = parameters.ActivityCategoryId;
            _activitySeries = activitySeries;
            _locality = activitySeries.Location;

            // Only facilitation records flagged as current are candidates; past facilitators never
            // appear in the row.
            var facilitators = from f in _activitySeries.Facilitation
                               where f.IsCurrent
                               select f;

            if (facilitators.Count() > 0)
            {
                // A current primary facilitator wins; if none is primary, the first current one is
                // used. Example: current records [A non-primary, B primary] give B, and [A, C]
                // both non-primary give A. With no current records the field stays null.
                _facilitator = facilitators.Count(f => f.IsPrimary) == 0 ? facilitators.First().Individual :
                                facilitators.First(f => f.IsPrimary).Individual;
            }

            // Book progress is only tracked for junior youth groups, whose child series are the
            // individual books; for any other category _numBooksCompleted stays 0 and _currentBook
            // stays null.
            if (_categoryId == ActivityCategoryId.JuniorYouthGroup)
            {
                var completedBooks = from subActivity in _activitySeries.Children
                                    where subActivity.IsCompleted
                                    select subActivity;

                _numBooksCompleted = completedBooks.Count();

                // Guards the call to Last(), which throws on an empty collection; a group with no
                // books gets a null current book.
                if (_activitySeries.Children.Count > 0)
                {
                    ActivitySeries lastBook = _activitySeries.Children.Last();
                    // A group whose last book is already completed has no book in progress, so
                    // _currentBook is left null.
                    if (!lastBook.IsCompleted)
                        _currentBook = lastBook.Type.ShortName;
                }
            }
        }

        #region IActivityReportObject Members

        public string ActivityId
        {
            get { return _activitySeries.Id.ToString(); }
        }

        public string NationalCommunity
        {
            get { return _locality.NationalCommunityName; }
        }

        public string Region
        {
            get { return _locality.RegionName; }
        }

        public string Cluster
        {
            get { return _locality.ClusterName; }
        }

        public string Locality
        {
            get { return _locality.Name; }
        }

        public DateTime? StartDate
        {
            get { return _activitySeries.StartDate; }
        }

        public DateTime? EndDate
        {
            get { return _activitySeries.EndDate; }
        }

        public string Book
        {
            get {
                // Junior youth groups report the name of the book in progress, while other
                // categories report the level of the series' own type.
                return _categoryId == ActivityCategoryId.JuniorYouthGroup 
                    ? _currentBook 
                    : _activitySeries.Type.Level; }
        }

        public int TotalParticipants
        {
            get { return _activitySeries.TotalParticipantCount; }
        }

        public int BahaiParticipants
        {
            get { return _activitySeries.BahaiParticipantCount; }
        }

        public string Facilitator
        {
            get { 
                // Facilitator, Telephone and Email all return null rather than throwing when no
                // current facilitator was found.
                return _facilitator == null ? null : _facilitator.FullName; 
            }
        }

        public string Telephone
        {
            get { return _facilitator == null ? null : _facilitator.PrimaryPhone; }
        }

        public string Email
        {
            get { return _facilitator == null ? null : _facilitator.Email; }

        }

        public bool HasServiceProjects
        {
            get { return _activitySeries.ServiceProject; }
        }

        public int NumBooksCompleted
        {
            get { return _numBooksCompleted; }
        }

        #endregion

    }

}
