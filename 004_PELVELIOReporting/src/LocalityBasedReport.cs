/*
 * Base for reports whose rows are localities. It turns the chosen geographic level and location
 * into the localities inside that location and leaves the report object type and definition path
 * to subclasses.
 */
using System.Collections.Generic;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting
{
    public class LocalityBasedReport : SimpleReport<Locality>
    {
        public override IEnumerable<Locality> OriginalDataSource
        {
            get
            {
                switch (Parameters.GeographicLevel)
                {
                    case GeographyType.NationalCommunity:
                        return Locality.FindByNationalCommunity((NationalCommunity)Parameters.Location);
                    case GeographyType.Region:
                        return Locality.FindByRegion((Region)Parameters.Location);
                    case GeographyType.Cluster:
                        return Locality.FindByCluster((Cluster)Parameters.Location);
                    case GeographyType.Locality:
                        return new Locality[] { (Locality)Parameters.Location };
                    default:
                        // Any other level returns null, which makes SimpleReport.ReportDS return
                        // null instead of an empty data set.
                        return null;
                }
            }
        }
    }
}
