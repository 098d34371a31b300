/*
 * Supplies the HRD report with every individual found at the chosen geographic level and location,
 * unfiltered; SimpleReport wraps each one in the IIndividualHRDReportObject implementation and
 * binds the resulting rows to the embedded definition.
 */
using System.Collections.Generic;
using PELVELIO.Domain.Models;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.Resources;

namespace PELVELIO.Reporting
{
	public class IndividualHRDReport : SimpleReport<Individual>
	{
		public IndividualHRDReport()
		{
			ReportObjectType = typeof(IIndividualHRDReportObject);
			ReportPath = "Reports.IndividualHRDReport.rdlc";
			ReportingPeriodOptions = ReportingPeriodOption.Current;
		}

		public override string DisplayName
		{
			get { return ReportingResources.HumanResourceDevelopment; }
		}

		public override IEnumerable<Individual> OriginalDataSource
        {
			get { return Individual.FindByLocation(Parameters.GeographicLevel, Parameters.Location); }        
		}
	}
}
