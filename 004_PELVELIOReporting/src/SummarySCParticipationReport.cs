using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    /// <summary>
    /// The SC Participation Summary Report
    /// </summary>
    public class SummarySCParticipationReport : LocalityBasedReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummarySCParticipationReport" /> class.
        /// </summary>
        public SummarySCParticipationReport()
        {
            ReportObjectType = typeof (ISummarySCParticipationReportObject);
            ReportPath = @"Reports.SummarySCParticipationReport.rdlc";
            ReportingPeriodOptions = ReportingPeriodOption.Current | ReportingPeriodOption.Snapshot;

            // Constant parameters
            Parameters = new ReportParameters
            {
                ActivityCategoryId = ActivityCategoryId.StudyCircle
            };
        }

        public override string DisplayName
        {
            get { return ReportingResources.ParticipationByBook; }
        }
    }
}
