/*
 * Adds a RebuildIndex bit column to schema_info, then sets it to 1; the column must exist before
 * RequestRebuildIndex writes it.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M006_RebuildIndex : MigrationBase
    {
        public M006_RebuildIndex(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            AddColumn("schema_info", "RebuildIndex", "bit");
            RequestRebuildIndex();
            UpdateVersion(6);
        }
    }
}
