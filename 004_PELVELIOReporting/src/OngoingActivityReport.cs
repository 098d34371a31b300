/*
 * Lists the activity series of one category at the chosen location. The constructor fixes the
 * category in Parameters, picks the JYG-specific definition for junior youth groups, and attaches
 * JYGProgressReport as the drill-through. In the Current period the report lists series that are
 * not completed; in Snapshot it lists series running on Parameters.StartDate.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    public class OngoingActivityReport : SimpleReport<ActivitySeries>
    {
        public OngoingActivityReport(ActivityCategoryId categoryId)
        {
            ReportObjectType = typeof(IActivityReportObject);
            ReportPath = categoryId == ActivityCategoryId.JuniorYouthGroup ? "Reports.JYGActivityReport.rdlc" : "Reports.ActivityReport.rdlc";
            ReportingPeriodOptions = ReportingPeriodOption.Current | ReportingPeriodOption.Snapshot;
            // DisplayName and OriginalDataSource both read the category from Parameters, so
            // replacing Parameters later changes both.
            Parameters = new ReportParameters { ActivityCategoryId = categoryId };
            DrillThroughReport = new JYGProgressReport();
        }

        public override string DisplayName
        {
            get
            {
                switch (Parameters.ActivityCategoryId)
                {
                    case ActivityCategoryId.StudyCircle:
                        return ReportingResources.OngoingStudyCircles;
                    case ActivityCategoryId.JuniorYouthGroup:
                        return ReportingResources.OngoingJuniorYouthGroups;
                    case ActivityCategoryId.ChildrensClass:
                        return ReportingResources.OngoingChildrensClasses;
                    default:
                        // Any category other than these three gets a null display name.
                        return null;
                }                
            }
        }

        public override IEnumerable<ActivitySeries> OriginalDataSource
        {
            get
            {
                var activities = ActivitySeries.FindByGeographyAndActivity(Parameters.GeographicLevel, Parameters.Location,
                                                                           Parameters.ActivityCategoryId);

                // Only an exact Snapshot value takes this branch, and a combined flag value falls
                // through to the not-completed filter. Snapshot keeps series that started on or
                // before StartDate and are open-ended or end on or after it. For example, with
                // StartDate on day 10, a series running from day 5 to day 12 is kept and one
                // starting on day 11 is dropped.
                if (Parameters.ReportingPeriod == ReportingPeriodOption.Snapshot)
                    return activities.Where(p => p.StartDate <= Parameters.StartDate)
                        .Where(p => !p.EndDate.HasValue || p.EndDate >= Parameters.StartDate);
                else
                    return activities.Where(a => !a.IsCompleted);

            }
        }
    }
}
