using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    /// <summary>
    /// The JYG Participation Summary Report
    /// </summary>
    public class SummaryJYGParticipationReport : LocalityBasedReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryJYGParticipationReport" /> class.
        /// </summary>
        public SummaryJYGParticipationReport()
        {
            ReportObjectType = typeof (ISummaryJYGParticipationReportObject);
            ReportPath = @"Reports.SummaryJYGParticipationReport.rdlc";
            ReportingPeriodOptions = ReportingPeriodOption.Current | ReportingPeriodOption.Snapshot;

            // Constant parameters
            Parameters = new ReportParameters
            {
                ActivityCategoryId = ActivityCategoryId.JuniorYouthGroup
            };
        }

        public override string DisplayName
        {
            get { return ReportingResources.ParticipationByBook; }
        }
    }
}
