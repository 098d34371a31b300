/*
 * Creates schema_info with a single version row of 0, which UpdateVersion then rewrites as 0. Each
 * later migration advances this row; the manager reads it to choose what runs.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M000_CreateSchemaInfo : MigrationBase
    {
        public M000_CreateSchemaInfo(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            string schemaInfo = "CREATE TABLE [schema_info] ([version] int NOT NULL)";
            string initialVersion = "INSERT INTO [schema_info] ([version]) VALUES (0)";

            ExecuteNonQuery(schemaInfo);
            ExecuteNonQuery(initialVersion);
            UpdateVersion(0);
        }
    }
}
