using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    /// <summary>
    /// The CC Participation Summary Report
    /// </summary>
    public class SummaryCCParticipationReport : LocalityBasedReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryCCParticipationReport" /> class.
        /// </summary>
        public SummaryCCParticipationReport()
        {
            ReportObjectType = typeof (ISummaryCCParticipationReportObject);
            ReportPath = @"Reports.SummaryCCParticipationReport.rdlc";
            ReportingPeriodOptions = ReportingPeriodOption.Current | ReportingPeriodOption.Snapshot;

            // Constant parameters
            Parameters = new ReportParameters
            {
                ActivityCategoryId = ActivityCategoryId.ChildrensClass
            };
        }

        public override string DisplayName
        {
            get { return ReportingResources.ParticipationByGrade; }
        }
    }
}
