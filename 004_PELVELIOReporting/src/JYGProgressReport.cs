/*
 * Drill-through report that takes an activity series id and gathers the participation records of
 * every book under that series. Reading OriginalDataSource also replaces Parameters so that
 * DrillThroughParam carries the primary facilitator's name instead of the id, and the report
 * objects built afterwards receive that new value.
 */
using System.Collections.Generic;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
    public class JYGProgressReport : SimpleReport<ActivityParticipation>
    {
        public JYGProgressReport()
        {
            ReportObjectType = typeof(IJYGProgressReportObject);
            ReportPath = "Reports.JYGProgressReport.rdlc";
            ReportingPeriodOptions = ReportingPeriodOption.Current;
        }

        public override string DisplayName
        {
            get { return ReportingResources.JYGProgress; }
        }

        public override IEnumerable<ActivityParticipation> OriginalDataSource
        {
            get
            {
                using (new SessionScope())
                {
                    // DrillThroughParam must hold a Guid string here, because any other text makes
                    // the Guid constructor throw.
                    var series = ActiveRecordBase<ActivitySeries>.Find(new System.Guid(Parameters.DrillThroughParam));
                    var activityFacilitator = series.GetPrimaryFacilitator();
                    var facilitatorName = (activityFacilitator == null ? null : activityFacilitator.FullName);

                    // The new ReportParameters object discards every earlier value.
                    // SimpleReport.ReportDS reads Parameters after OriginalDataSource, so each row
                    // receives the facilitator name, which is null when the series has no primary
                    // facilitator.
                    Parameters = new ReportParameters { DrillThroughParam = facilitatorName };

                    var facParticipations = new List<ActivityParticipation>();
                    // A null Children collection gives an empty list rather than null.
                    if (series.Children != null)
                    {
                        foreach (var book in series.Children)
                        {
                            facParticipations.AddRange(book.Participation);
                        }
                    }
                 
                    return facParticipations;
                }
            }
        }
    }
}
