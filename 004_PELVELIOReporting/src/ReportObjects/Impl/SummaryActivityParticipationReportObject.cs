/*
 * Loads all activity series of one category in one locality and sums their participant counts by
 * level. The constructor runs a single query chosen by reporting period and keeps the resulting
 * array; GetParticipationCountByLevel then filters that array in memory for each level asked for.
 * Junior youth groups are queried at book level and their counts are read from each book's parent
 * series.
 */
using System;
using System.Linq;
using PELVELIO.Domain.Models;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;

namespace PELVELIO.Reporting.ReportObjects.Impl
{
    public class SummaryActivityParticipationReportObject
    {
        protected Locality _locality;
        private readonly ActivitySeries[] _activities;
        private readonly ActivityCategoryId _categoryId;

        public SummaryActivityParticipationReportObject(Locality locality, ReportParameters parameters)
        {
            _locality = locality;
            _categoryId = parameters.ActivityCategoryId;

            // Junior youth groups are tracked through their book series, so the query asks for the
            // book category and GetParticipationCountByLevel later climbs to the parent group for
            // counts.
            if (_categoryId == ActivityCategoryId.JuniorYouthGroup)
                _categoryId = ActivityCategoryId.JuniorYouthGroupBook;

            SimpleQuery<ActivitySeries> query;
            // Current period: every series in this locality and category that is not completed.
            // The fetch joins load children, parent and type in the same query, and "distinct"
            // collapses the duplicate rows that fetching collections produces.
            if (parameters.ReportingPeriod == ReportingPeriodOption.Current)
            {
                query = new SimpleQuery<ActivitySeries>(@"select distinct series 
                       from ActivitySeries series
                       left join fetch series.Children
                       left join fetch series.Parent parent
                       left join fetch series.Type
                       left join fetch parent.Children child
                       left join fetch child.Children
                       where series.Location = ? and series.Type.Category.Id = ? and series.IsCompleted = false",
                      locality, _categoryId);
            }
            else
            {
                // Snapshot period: series that had started by parameters.StartDate and had either
                // no end date or an end date on or after it, so StartDate acts as the single point
                // in time; EndDate is not used.
                query = new SimpleQuery<ActivitySeries>(@"select distinct series 
                       from ActivitySeries series
                       left join fetch series.Children
                       left join fetch series.Parent parent
                       left join fetch series.Type
                       left join fetch parent.Children child
                       left join fetch child.Children
                       where series.Location = ? and series.Type.Category.Id = ? 
                         and series.StartDate <= ? 
                         and (series.EndDate = null or series.EndDate >= ?)",
                      locality, _categoryId, parameters.StartDate, parameters.StartDate);
            }

            _activities = query.Execute();
        }
        #region ISummaryProgressReportObject Members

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

        #endregion

        /// <summary>
        /// Sums counts over series whose type level equals the number as a string. Example: level 5
        /// with two matching book series whose parent groups have 8 and 6 participants returns 14;
        /// with no matching series it returns 0.
        /// </summary>
        protected int GetParticipationCountByLevel(int level)
        {

            var filtered = from x in _activities
                           where x.Type.Level == level.ToString()
                           select x;
            int levelGroupCount = 0;
            foreach (ActivitySeries activity in filtered)
            {

                if (_categoryId == ActivityCategoryId.JuniorYouthGroupBook)
                    levelGroupCount += activity.Parent.TotalParticipantCount; // Because we ask for book 5, 7 or 8 only we must go one up to get the participant count
                else
                    levelGroupCount += activity.TotalParticipantCount;

            }
            return levelGroupCount;

        }
    }
}
