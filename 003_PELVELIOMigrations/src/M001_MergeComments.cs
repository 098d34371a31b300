/*
 * Copies the rows of the comments table into a new Comments column on individuals, activity_series
 * and geographies, then drops that table. Columns are added before MoveComments writes to them and
 * the drop comes after all three copies, all inside the one transaction Run opens.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M001_MergeComments : MigrationBase
    {
        public M001_MergeComments(SqlCeConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// For each id in the given table, reads the comments rows whose RecordId matches and whose
        /// RecordType equals recordType, then writes their joined text back into that row's
        /// Comments column.
        /// </summary>
        private void MoveComments(string table, string recordType)
        {
            string query = string.Format("SELECT [id] FROM [{0}]", table);
            using (SqlCeResultSet results = ExecuteResultSet(query))
            {
                foreach (SqlCeUpdatableRecord record in results)
                {
                    SqlCeResultSet comments = ExecuteResultSet("Select [Text] from [comments] where [RecordId] = @Id and [RecordType] = @Type",
                        new SqlCeParameter("@Id", record["Id"]),
                        new SqlCeParameter("@Type", recordType));
                    try
                    {
                        string comment = "";
                        foreach (SqlCeUpdatableRecord line in comments)
                        {
                            // Every line gets a trailing newline: texts "a" and "b" become
                            // "a\nb\n", and a row with no comments is written an empty string.
                            comment = comment + line["Text"] + "\n";
                        }
                        string updateQuery = string.Format("UPDATE [{0}] set [Comments] = @comments where [Id] = @Id", table);
                        ExecuteNonQuery(updateQuery,
                            new SqlCeParameter("@comments", comment),
                            new SqlCeParameter("@Id", record["Id"]));
                    }
                    finally
                    {
                        if (comments != null) comments.Dispose();
                    }
                }
            }
        }

        protected override void OnRun()
        {
            AddColumn("individuals", "Comments", "nvarchar(1000)");
            AddColumn("activity_series", "Comments", "nvarchar(1000)");
            AddColumn("geographies", "Comments", "nvarchar(1000)");

            MoveComments("individuals", "Individual");
            MoveComments("activity_series", "Activity");
            MoveComments("geographies", "Geography");

            DropTable("comments");

            UpdateVersion(1);
        }
    }
}
