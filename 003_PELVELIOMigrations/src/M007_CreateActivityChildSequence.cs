/*
 * Adds a ChildSequence integer column to activity_series, gives top-level rows 0 and numbers every
 * child row from 1, then records version 7. Each child update runs while the result set listing
 * the children is still open, on the same connection and transaction.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M007_CreateActivityChildSequence : MigrationBase
    {
        public M007_CreateActivityChildSequence(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            AddColumn("activity_series", "ChildSequence", "integer");

            // All top level activities get Seq = 0
            const string resetTopLevel = "UPDATE [activity_series] set [ChildSequence] = 0 where [parent_id] IS NULL";
            ExecuteNonQuery(resetTopLevel);

            // All children get a seq id
            const string queryGetChildren = "SELECT [Id] FROM [activity_series] WHERE [parent_id] IS NOT NULL";
            const string queryUpdateChildSequence = "UPDATE [activity_series] set [ChildSequence] = @Sequence where [Id] = @ID";

            using (var results = ExecuteResultSet(queryGetChildren))
            {
                // One counter spans all children regardless of parent: three child rows, even
                // under different parents, get 1, 2 and 3 in result-set order.
                int sequence = 1;
                foreach (SqlCeUpdatableRecord record in results)
                {
                    ExecuteNonQuery(queryUpdateChildSequence,
                        new SqlCeParameter("@Sequence", sequence),
                        new SqlCeParameter("@ID", record["Id"]));

                    sequence++;
                }
            }

            UpdateVersion(7);
        }
    }
}
