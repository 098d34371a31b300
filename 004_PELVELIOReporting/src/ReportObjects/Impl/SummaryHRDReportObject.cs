/*
 * Row object for the summary HRD report. For one locality it counts, for each study circle book
 * level from 1 to 8, the individuals living there who completed that book. The constructor runs
 * one query that loads the locality's individuals together with their participations, activity
 * series and child series, and the counts are then taken over that loaded list. In a period other
 * than Current, completions dated after Parameters.StartDate are left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting.ReportObjects.Impl
{
    public class SummaryHRDReportObject : ISummaryHRDReportObject
    {
        public SummaryHRDReportObject(Locality locality, ReportParameters parameters)
        {
            _locality = locality;
            _params = parameters;
            // The fetch joins load participations, series and child series in the same query as
            // the individuals. The locality id is bound as the single positional parameter.
            var query = new SimpleQuery<Individual>(
                @"select distinct i 
                    from Individual i
                    left join fetch i.Participation p
                    left join fetch p.ActivitySeries s
                    left join fetch s.Children					
                    where i.Location.Id = ?", locality.Id);
            // Execute runs the query immediately, inside the SessionScope that SimpleReport opens
            // while it builds the rows.
            _individuals = query.Execute();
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
        
        public int NumBook1Graduates
        {
            get { return GetGraduationCountByLevel(1); }
        }

        public int NumBook2Graduates
        {
            get { return GetGraduationCountByLevel(2); }
        }

        public int NumBook3Graduates
        {
            get { return GetGraduationCountByLevel(3); }
        }

        public int NumBook4Graduates
        {
            get { return GetGraduationCountByLevel(4); }
        }

        public int NumBook5Graduates
        {
            get { return GetGraduationCountByLevel(5); }
        }

        public int NumBook6Graduates
        {
            get { return GetGraduationCountByLevel(6); }
        }

        public int NumBook7Graduates
        {
            get { return GetGraduationCountByLevel(7); }
        }

        public int NumBook8Graduates
        {
            get { return GetGraduationCountByLevel(8); }
        }

        protected int GetGraduationCountByLevel(int level)
        {
	        // Only an exact Current value takes this branch. Snapshot, or any combined flag value,
	        // uses the date-limited count.
	        if (_params.ReportingPeriod == ReportingPeriodOption.Current)		    
	        {
		        // The level is compared as text, so level 3 matches a type Level of "3". An
		        // individual with several completed participations at that level is still counted
		        // once, because Any stops at the first match.
		        return _individuals.Count(i => i.Participation.Any(p => 
			        p.ActivityType.Category.Id == ActivityCategoryId.StudyCircle
                                                       && p.ActivityType.Level == level.ToString()
                                                       && p.IsCompleted));			        			        
	        }
	        else
	        {
		        return _individuals.Count(i => i.Participation.Any(p =>
			        p.ActivityType.Category.Id == ActivityCategoryId.StudyCircle
                                                       && p.ActivityType.Level == level.ToString()
                                                       && p.IsCompleted
													   && (!p.DateCompleted.HasValue || p.DateCompleted <= _params.StartDate)));
	        }
        }

        private readonly Locality _locality;
        private readonly IEnumerable<Individual> _individuals;
		private readonly ReportParameters _params;
    }
}
