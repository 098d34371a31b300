/*
 * Configures the ongoing-activities summary report for one activity category. The constructor
 * fixes the report object type, the embedded report definition, the allowed reporting periods and
 * the category; DisplayName then picks a localized title from that category.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    public class SummaryActivityReport : LocalityBasedReport
    {
        public SummaryActivityReport(ActivityCategoryId categoryId)
        {
            ReportObjectType = typeof(ReportObjects.ISummaryActivityReportObject);
            ReportPath = "Reports.SummaryActivityReport.rdlc";
            // Combines flags so both Current and Snapshot periods are offered for this report.
            this.ReportingPeriodOptions = ReportingPeriodOption.Current | ReportingPeriodOption.Snapshot;
            var p = new ReportParameters();
            p.ActivityCategoryId = categoryId;
            this.Parameters = p;
        }

        public override string DisplayName
        {
            get
            {
                // Only the three known categories have a title; any other category gives a null
                // display name.
                switch (Parameters.ActivityCategoryId)
                {
                    case ActivityCategoryId.StudyCircle:
                        return ReportingResources.OngoingStudyCircles;
                    case ActivityCategoryId.JuniorYouthGroup:
                        return ReportingResources.OngoingJuniorYouthGroups;
                    case ActivityCategoryId.ChildrensClass:
                        return ReportingResources.OngoingChildrensClasses;
                    default:
                        return null;
                }
            }
        }
    }
}
