/*
 * Computes one summary row per locality for a category of activity: how many activities run, how
 * many take part, who facilitates and how many people have been trained. The constructor picks the
 * queries by reporting period, runs them at once, and builds a de-duplicated set of current
 * facilitators from the loaded activities. The properties then count and sum over these in-memory
 * results. The count of local facilitators depends on the geographic grouping, comparing locations
 * one, two or three levels up the geography.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELVELIO.Domain.Models;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;

namespace PELVELIO.Reporting.ReportObjects.Impl
{
    public class SummaryActivityReportObject : ISummaryActivityReportObject
    {
        private readonly Locality _locality;
        private readonly IEnumerable<ActivitySeries> _activities;
        private readonly IEnumerable<Individual> _individuals;
        private readonly IEnumerable<Individual> _facilitators;
        private readonly GeographyType _geoGrouping;

        public SummaryActivityReportObject(Locality locality, ReportParameters parameters)
        {
            _locality = locality;
            _geoGrouping = parameters.GeographicGrouping;

            SimpleQuery<ActivitySeries> activityQuery;
            SimpleQuery<Individual> individualQuery;
            int bookLevel = 0;

            // Picks the study circle level whose completion counts a person as trained for this
            // category: 7 for study circles, 5 for junior youth groups, 3 for children's classes,
            // and 0 for any other category. The trained-people query always checks StudyCircle
            // participation, whichever category the report is for.
            switch (parameters.ActivityCategoryId)
            {
                case ActivityCategoryId.StudyCircle:
                    bookLevel = 7;
                    break;
                case ActivityCategoryId.JuniorYouthGroup:
                    bookLevel = 5;
                    break;
                case ActivityCategoryId.ChildrensClass:
                    bookLevel = 3;
                    break;
            }
   
            // Current period: activities not yet completed, plus every individual in the locality
            // who has completed the chosen study circle level at any time.
            if (parameters.ReportingPeriod == ReportingPeriodOption.Current)
            {
                activityQuery = new SimpleQuery<ActivitySeries>(@"select distinct series 
                       from ActivitySeries series
                       left join fetch series.Facilitation facilitation
                       left join fetch series.Children	child				
                       left join fetch child.Children
                       left join fetch child.Type
                       left join fetch facilitation.Individual
                       where series.Location = ? and series.Type.Category.id = ? and series.IsCompleted = false", locality, parameters.ActivityCategoryId);
                // Query to find the people trained
                individualQuery = new SimpleQuery<Individual>(@"select distinct i
                        from Individual i
                        left join i.Participation participation 
                       where i.Location = ?
                         and participation.ActivityType.Level = ?
                         and participation.ActivityType.Category.Id = ?
                         and participation.IsCompleted = true",
                         locality, bookLevel, ActivityCategoryId.StudyCircle);
            }
            else
            {
                // Snapshot period: activities running on parameters.StartDate (started by then,
                // with no end or an end on or after it), and people whose completion of the level
                // has no date or a date on or before StartDate.
                activityQuery = new SimpleQuery<ActivitySeries>(@"select distinct series 
                       from ActivitySeries series
                       left join fetch series.Facilitation facilitation
                       left join fetch series.Children	child				
                       left join fetch child.Children
                       left join fetch child.Type
                       left join fetch facilitation.Individual
                       where series.Location = ? and series.Type.Category.id = ? 
                                                 and series.StartDate <= ? 
                                                 and (series.EndDate=null or series.EndDate>=?)",
                                                 locality, parameters.ActivityCategoryId,
                                                 parameters.StartDate, parameters.StartDate);
                // Query to find the people trained
                individualQuery = new SimpleQuery<Individual>(@"select distinct i
                        from Individual i
                        left join i.Participation participation 
                       where i.Location = ?
                         and participation.ActivityType.Level = ?
                         and participation.ActivityType.Category.Id = ?
                         and participation.IsCompleted = true
                         and (participation.DateCompleted=null or participation.DateCompleted<=?)",
                         locality, bookLevel, ActivityCategoryId.StudyCircle, parameters.StartDate);
            }

            _activities = activityQuery.Execute();
            _individuals = individualQuery.Execute();

            // A HashSet counts someone who facilitates several activities only once, going by
            // Individual's equality; only facilitation records marked current are included.
            var facilitators = new HashSet<Individual>();
            foreach (ActivitySeries activity in _activities)
            {
                var currentFacilitators = from f in activity.Facilitation
                                          where f.IsCurrent
                                          select f;
                foreach (ActivityFacilitation f in currentFacilitators)
                {
                    facilitators.Add(f.Individual);
                }
            }
            _facilitators = facilitators;

        }

        #region ISummaryActivityReportObject Members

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

        /// <summary>
        /// NumActivities and the participant sums run over the loaded series each time they are
        /// read; no total is cached.
        /// </summary>
        public int NumActivities
        {
            get { return _activities.Count(); }
        }

        public int NumTotalParticiants
        {
            get { 
                int count=0;
                foreach (ActivitySeries activity in _activities)
                {
                    count += activity.TotalParticipantCount;
                }
                return count;
            }
        }

        public int NumBahaiParticipants
        {
            get { 
                int count=0;
                foreach (ActivitySeries activity in _activities)
                {
                    count += activity.BahaiParticipantCount;
                }
                return count;
            }
        }

        public int NumTotalFacilitators
        {
            get { return _facilitators.Count(); }
        }

        /// <summary>
        /// Counts facilitators living in the same area as this locality at the grouping level: the
        /// same locality, the same parent (cluster) or the same grandparent (region). Example: with
        /// Cluster grouping, a facilitator whose locality shares this locality's parent counts as
        /// local even if they live in another locality.
        /// </summary>
        public int NumLocalFacilitators
        {
            get
            {
                switch (_geoGrouping)
                {
                    case GeographyType.Locality:
                        return _facilitators.Where(x => x.Location.Equals(_locality)).Count();
                    case GeographyType.Cluster:
                        return _facilitators.Where(x => x.Location.Parent.Equals(_locality.Parent)).Count();
                    case GeographyType.Region:
                        return _facilitators.Where(x => x.Location.Parent.Parent.Equals(_locality.Parent.Parent)).Count();
                    default:
                        // Any other grouping returns -1 instead of a count.
                        return -1;
                }

            }
        }

        /// <summary>
        /// Number of distinct individuals returned by the trained-people query for this locality.
        /// </summary>
        public int NumTrainedTutors
        {
            get { return _individuals.Count(); }
        }

        #endregion
    }
}
