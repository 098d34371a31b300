/*
 * Widens activity_types.Level to NVARCHAR(255), adds a category-0 type with Level '3 (G3)' and
 * names 'Book3b' and 'Book3b_Name', and relabels Level '3a' as '3 (G2)' before recording version
 * 8.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M008_AddRuhiBook3b : MigrationBase
    {
        public M008_AddRuhiBook3b(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            // Just in case
            ExecuteNonQuery(@"ALTER TABLE [activity_types] 
                              ALTER COLUMN [Level] NVARCHAR(255)");

            ExecuteNonQuery(@"INSERT INTO [activity_types] ([Level], [ShortName], [FullName], [activity_category_id])
                              VALUES ('3 (G3)', 'Book3b', 'Book3b_Name', 0)");

            // Only rows with Level '3a' match, so the row inserted just before is untouched.
            ExecuteNonQuery(@"UPDATE [activity_types]
                              SET [Level] = '3 (G2)'
                              WHERE [Level] = '3a'");
            UpdateVersion(8);
        }
    }
}
