/*
 * Row object for the facilitation report, wrapping one individual. For each book level of
 * children's classes, junior youth groups and study circles it returns a code from HasLevel. The
 * code is 2 when a current facilitation of an unfinished matching series exists, 1 when only a
 * finished one exists, and 0 otherwise. Junior youth groups are matched by the level of the books
 * inside the series rather than the series' own level.
 */
using System.Linq;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting.ReportObjects.Impl
{
    public class IndividualFacilitationReportObject : IIndividualFacilitationReportObject
    {
        private readonly Individual _individual;
        private readonly Locality _locality;

				/// <summary>
				/// The constructor takes the (entity, ReportParameters) pair that SimpleReport
				/// passes to Activator.CreateInstance. The locality is read from the individual
				/// once, here.
				/// </summary>
				public IndividualFacilitationReportObject(Individual individual, ReportParameters parameters)
        {
            _individual = individual;
		        _locality = _individual.Location;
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

        public string Name
        {
            get { return _individual.FullName; }
        }

        public int Age
        {
            get { return _individual.Age; }
        }

        public bool? IsBahai
        {
            get { return _individual.Enrolled; }
        }


        public int HasCCLevel1
        {
            get { return HasLevel(ActivityCategoryId.ChildrensClass, "1"); }
        }

        public int HasCCLevel2
        {
            get { return HasLevel(ActivityCategoryId.ChildrensClass, "2"); }
        }

        public int HasCCLevel3
        {
            get { return HasLevel(ActivityCategoryId.ChildrensClass, "3"); }
        }

        public int HasCCLevel4
        {
            get { return HasLevel(ActivityCategoryId.ChildrensClass, "4"); }
        }

        public int HasCCLevel5
        {
            get { return HasLevel(ActivityCategoryId.ChildrensClass, "5"); }
        }

        public int HasCCLevel6
        {
            get { return HasLevel(ActivityCategoryId.ChildrensClass, "6"); }
        }

        public int HasJYGLevel1
        {
            get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "1"); }
        }

		public int HasJYGLevel2
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "2"); }
		}

		public int HasJYGLevel3
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "3"); }
		}

		public int HasJYGLevel4
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "4"); }
		}

		public int HasJYGLevel5
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "5"); }
		}

		public int HasJYGLevel6
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "6"); }
		}

		public int HasJYGLevel7
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "7"); }
		}

		public int HasJYGLevel8
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "8"); }
		}

		public int HasJYGLevel9
		{
			get { return HasLevel(ActivityCategoryId.JuniorYouthGroup, "9"); }
		}

		public int HasSCLevel1
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "1"); }
		}

		public int HasSCLevel2
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "2"); }
		}

		public int HasSCLevel3
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "3"); }
		}

		public int HasSCLevel4
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "4"); }
		}

		public int HasSCLevel5
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "5"); }
		}

		public int HasSCLevel6
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "6"); }
		}

		public int HasSCLevel7
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "7"); }
		}

		public int HasSCLevel8
		{
			get { return HasLevel(ActivityCategoryId.StudyCircle, "8"); }
		}

		/// <summary>
		/// Level is compared as text with the series type's Level, so "3" matches only that exact
		/// string, and only facilitation records flagged IsCurrent count. For example, a current
		/// facilitation of a running study circle for book 3 makes HasSCLevel3 return 2, even if
		/// another finished circle for book 3 also exists.
		/// </summary>
		private int HasLevel(ActivityCategoryId activityCategory, string level)
		{
            // Junior youth groups keep their book levels on the child series, so they are checked
            // on a separate path.
            if (ActivityCategoryId.JuniorYouthGroup == activityCategory)
                return HasJYGLevel(level);
			var active = _individual.Facilitation.Where(f => f.IsCurrent
				&& !f.ActivitySeries.IsCompleted
				&& f.ActivitySeries.Type.Level == level
                && f.ActivitySeries.CategoryId == activityCategory);

			// An active match wins, so an individual with both a running and a finished series at
			// this level scores 2.
			if (active.Count() > 0)
				return 2;

			var completed = _individual.Facilitation.Where(f => f.IsCurrent
				&& f.ActivitySeries.IsCompleted
				&& f.ActivitySeries.Type.Level == level
				&& f.ActivitySeries.CategoryId == activityCategory);

			// 1 means only finished series at this level; 0 means no current facilitation at this
			// level at all.
			return (completed.Count() > 0 ? 1 : 0);
		}

        /// <summary>
        /// Looks at the books under each junior youth group series. It returns 2 when a current
        /// facilitation belongs to an unfinished group that has an unfinished book at the level.
        /// </summary>
        private int HasJYGLevel(string level)
        {
            var active = _individual.Facilitation.Where(f => f.IsCurrent
                && !f.ActivitySeries.IsCompleted
                && f.ActivitySeries.CategoryId == ActivityCategoryId.JuniorYouthGroup
                && f.ActivitySeries.Children.Count(book => (book.Type.Level == level && !book.IsCompleted)) > 0);

            if (active.Count() > 0)
                return 2;

            // This check does not test whether the parent series is completed. A running group
            // whose book at this level has finished, with no unfinished book at that level,
            // therefore yields 1.
            var completed = _individual.Facilitation.Where(f => f.IsCurrent
                && f.ActivitySeries.CategoryId == ActivityCategoryId.JuniorYouthGroup
                && f.ActivitySeries.Children.Count(book => book.Type.Level == level && book.IsCompleted) > 0);

            return (completed.Count() > 0 ? 1 : 0);
        }
    }
}
