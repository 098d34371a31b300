/*
 * Turns one participation record in a junior youth group book into a report row about the
 * participant and their progress. The book's level is captured at construction and each HasBookN
 * property compares it with its own number, so at most one of the nine book columns can be
 * non-zero per row. Location comes from the book series, while the start and end dates come from
 * its parent series. The animator name is taken straight from the report parameters rather than
 * from the data.
 */
using System;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting.ReportObjects.Impl
{
    public class JYGProgressReportObject : IJYGProgressReportObject
    {
        private readonly Individual _individual;
        private readonly ActivitySeries _activitySeries;
        private readonly string _level;
        private readonly ActivityParticipation _participation;
        private readonly string _animator;

        public JYGProgressReportObject(ActivityParticipation participation, ReportParameters parameters)
        {
            _individual = participation.Individual;
            _activitySeries = participation.ActivitySeries;
            _level = participation.ActivityType.Level;
            _participation = participation;
            // The animator column is filled from DrillThroughParam, so every row built with the
            // same parameters shows the same animator.
            _animator = parameters.DrillThroughParam;
        }

        #region IJYGProgressReportObject Members

        public string NationalCommunity
        {
            get { return _activitySeries.Location.NationalCommunityName; }
        }

        public string Region
        {
            get { return _activitySeries.Location.RegionName; }
        }

        public string Cluster
        {
            get { return _activitySeries.Location.ClusterName; }
        }

        public string Locality
        {
            get { return _activitySeries.Location.Name; }
        }

        public string Animator
        {
            get { return _animator; }
        }

        public DateTime? StartDate
        {
            // StartDate and EndDate read the parent series, so a book series without a parent
            // throws here.
            get { return _activitySeries.Parent.StartDate; }
        }

        public DateTime? EndDate
        {
            get { return _activitySeries.Parent.EndDate; }
        }

        public string Participant
        {
            get { return _individual.FullName; }
        }

        public int Age
        {
            get { return _individual.Age; }
        }

        public string Gender
        {
            get { return _individual.Gender; }
        }

        public bool? Enrolled
        {
            get { return _individual.Enrolled; }
        }

        /// <summary>
        /// Each HasBookN passes its own number as a string, matching the string Level of the
        /// participation's activity type.
        /// </summary>
        public int HasBook1
        {
            get { return HasLevel("1"); }
        }
 
        public int HasBook2
        {
            get { return HasLevel("2"); }
        }

        public int HasBook3
        {
            get { return HasLevel("3"); }
        }
  
        public int HasBook4
        {
            get { return HasLevel("4"); }
        }

        public int HasBook5
        {
            get { return HasLevel("5"); }
        }

        public int HasBook6
        {
            get { return HasLevel("6"); }
        }

        public int HasBook7
        {
            get { return HasLevel("7"); }
        }

        public int HasBook8
        {
            get { return HasLevel("8"); }
        }

        public int HasBook9
        {
            get { return HasLevel("9"); }
        }

        #endregion

        /// <summary>
        /// Returns 1 when this participation's level matches and it is completed, 2 when it matches
        /// and is neither completed nor dropped, and 0 when it is dropped or the level differs.
        /// Example: a participation at level "5" that is ongoing gives HasBook5 = 2 and 0 for every
        /// other book.
        /// </summary>
        public int HasLevel(string level)
        {
            if (_level == level)
            {
                if (_participation.IsCompleted)
                   return 1;
                else if (_participation.IsDropped)
                   return 0;
               else
                   return 2;
            }
            else
                return 0;
        }
    }

}
