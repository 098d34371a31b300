/*
 * Adds IsCompleted bit columns to activity_participation and activity_series and sets them to 1
 * where the activity has ended; other rows keep NULL, as the columns have no default.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M003_ActivityAndParticipationCompletedStatus : MigrationBase
    {
        public M003_ActivityAndParticipationCompletedStatus(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            AddColumn("activity_participation", "IsCompleted", "bit");
            AddColumn("activity_series", "IsCompleted", "bit");

            // Completed means no series at all or a series with an EndDate; the LEFT JOIN keeps
            // series-less participations so the IS NULL test can match them.
            ExecuteNonQuery(@"UPDATE activity_participation
                                 SET IsCompleted='1'
                               WHERE id IN
                                (SELECT activity_participation.id FROM activity_participation LEFT JOIN activity_series ON activity_participation.activity_series_id = activity_series.id
                               WHERE activity_series_id IS NULL
                                  OR activity_series.EndDate IS NOT NULL)");

            ExecuteNonQuery(@"UPDATE activity_series
                                 SET activity_series.IsCompleted='1'
                               WHERE activity_series.EndDate IS NOT NULL");

            UpdateVersion(3);
        }
    }
}
