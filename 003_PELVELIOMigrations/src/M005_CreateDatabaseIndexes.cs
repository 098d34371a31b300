/*
 * Creates eleven single-column nonclustered indexes over the *_id columns of six tables, then
 * records version 5. Each index is named IX__table__column. The indexes speed lookups and joins on
 * these columns, such as finding all participations of one activity_series.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M005_CreateDatabaseIndexes : MigrationBase
    {
        public M005_CreateDatabaseIndexes(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            // The statements run in order inside one transaction; if any fails, Run rolls back the
            // indexes already created and the version is not advanced.
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_facilitation__individual_id ON activity_facilitation (individual_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_facilitation__activity_series_id ON activity_facilitation (activity_series_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_participation__activity_series_id ON activity_participation (activity_series_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_participation__individual_id ON activity_participation (individual_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_participation__activity_type_id ON activity_participation (activity_type_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_series__geography_id ON activity_series (geography_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_series__activity_type_id ON activity_series (activity_type_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_series__parent_id ON activity_series (parent_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__activity_types__activity_category_id ON activity_types (activity_category_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__geographies__parent_id ON geographies (parent_id)");
            ExecuteNonQuery("CREATE NONCLUSTERED INDEX IX__individuals__geography_id ON individuals (geography_id)");
            // Comes last so version 5 is written only after all eleven indexes exist.
            UpdateVersion(5);
        }
    }
}
