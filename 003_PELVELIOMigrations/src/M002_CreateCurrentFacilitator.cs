/*
 * Adds a nullable IsCurrent bit column to activity_facilitation and marks every existing
 * facilitation row as current (1) before recording version 2.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M002_CreateCurrentFacilitator : MigrationBase
    {
        public M002_CreateCurrentFacilitator(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            AddColumn("activity_facilitation", "IsCurrent", "bit");
            ExecuteNonQuery("UPDATE [activity_facilitation] SET [IsCurrent]='1'");
            UpdateVersion(2);
        }
    }
}
