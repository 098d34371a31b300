/*
 * Summary HRD report over localities. LocalityBasedReport picks the localities at the chosen
 * level, and each one becomes an ISummaryHRDReportObject row counting study circle graduates by
 * book level, for the Current or Snapshot period.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    public class SummaryHRDReport : LocalityBasedReport
    {
        public SummaryHRDReport()
        {
            ReportObjectType = typeof(ISummaryHRDReportObject);
            ReportPath = "Reports.SummaryHRDReport.rdlc";
	          ReportingPeriodOptions = ReportingPeriodOption.Current | ReportingPeriodOption.Snapshot;
						Parameters = new ReportParameters {ActivityCategoryId = ActivityCategoryId.StudyCircle};
        }

        public override string DisplayName
        {
            get { return ReportingResources.PyramidHumanResources; }
        }
    }
}
