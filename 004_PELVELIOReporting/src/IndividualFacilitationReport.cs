/*
 * Supplies the facilitation report with the individuals found at the chosen geographic level and
 * location; the SimpleReport base wraps each one in the class implementing
 * IIndividualFacilitationReportObject and binds the resulting rows to the embedded definition.
 */
using System.Collections.Generic;
using System.Linq;
using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
	public class IndividualFacilitationReport : SimpleReport<Individual>
	{
		public IndividualFacilitationReport()
		{
			ReportObjectType = typeof(IIndividualFacilitationReportObject);
			ReportPath = "Reports.IndividualFacilitationReport.rdlc";
		    ReportingPeriodOptions = ReportingPeriodOption.Current;
		}
        
		public override string DisplayName
		{
			get { return ReportingResources.FacilitationExperienceReport; }
		}

		public override IEnumerable<Individual> OriginalDataSource
		{
            get
            {
                Individual[] inds = Individual.FindByLocation(Parameters.GeographicLevel,
                    Parameters.Location);
                // The filter is lazy and runs when the base enumerates the result; individuals
                // whose Facilitation collection is empty are left out.
                return inds.Where(i => i.Facilitation.Count > 0);
            }
		}
	}
}
