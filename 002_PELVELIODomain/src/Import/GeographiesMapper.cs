/*
 * Builds the four-level geography hierarchy of national community, region, cluster and locality
 * from locality rows. In each row, column 0 holds a legacy id and columns 2 to 5 hold the names
 * from top to bottom. The rows are sorted by those names so that rows sharing a parent come
 * together, which lets the mapper reuse the last parent it created instead of looking it up. A row
 * whose legacy id already belongs to a stored geography is skipped.
 */
using System;
using System.Data;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;

namespace PELVELIO.Domain.Import
{
    public class GeographiesMapper : AbstractMapper
    {
        public override void MapDataTable(DataTable table, Func<int, bool> reportProgress)
        {
            NationalCommunity nationalCommunity = null;
            Region region = null;
            Cluster cluster = null;
            Locality locality = null;

            var view = table.DefaultView;
            // Sorts by the columns named "2" to "5", that is community, region, cluster and
            // locality names.
            view.Sort = "2, 3, 4, 5";

            // Loaded once before the loop; localities created below are not added to this list.
            var geographies = ActiveRecordBase<Geography>.FindAll();
            foreach (DataRowView row in view)
            {
                // Each row counts as one unit of progress, and a false return stops the mapping
                // with the rows so far already created.
                if (!reportProgress(1))
                {
                    break;
                }

                if (geographies.Count(x => x.LegacyId == row[0] as string) <= 0)
                {
                    if (nationalCommunity == null || nationalCommunity.Name != row[2] as string)
                    {
                        nationalCommunity = new NationalCommunity
                        {
                            Name = row[2] as string
                        };
                        nationalCommunity.Create();
                    }

                    // A new region is made when its name changes or when a new community was just
                    // created. For example, rows (A, North) then (B, North) create two separate
                    // North regions.
                    if (region == null || !nationalCommunity.Equals(region.Parent) || region.Name != row[3] as string)
                    {

                        region = new Region
                        {
                            Name = row[3] as string,
                            Parent = nationalCommunity
                        };
                        region.Create();
                    }

                    // The same rule one level down: a new region forces a new cluster even when
                    // the cluster name repeats.
                    if (cluster == null || !region.Equals(cluster.Parent) || cluster.Name != row[4] as string)
                    {
                        cluster = new Cluster
                        {
                            Name = row[4] as string,
                            Parent = region
                        };
                        cluster.Create();
                    }

                    if (locality == null || !cluster.Equals(locality.Parent) || locality.Name != row[5] as string)
                    {
                        // Only localities carry the legacy id. A row whose four names all match
                        // the previous row's creates nothing new.
                        locality = new Locality
                                       {
                                           Name = row[5] as string,
                                           LegacyId = row[0] as string,
                                           Parent = cluster
                                       };
                        locality.Create();

                    }
                }
            }
        }
    }
}
