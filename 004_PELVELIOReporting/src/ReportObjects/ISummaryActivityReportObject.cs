/*
 * Aggregate row for the activity summary report: location columns plus counts of activities, of
 * all and Bahai participants, of all and local facilitators, and of trained tutors.
 */
namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The Activity Summary Report properties
    /// </summary>
    public interface ISummaryActivityReportObject : IReportObject
    {
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        int NumActivities { get; }
        int NumTotalParticiants { get; }
        int NumBahaiParticipants { get; }
        int NumTotalFacilitators { get; }
        int NumLocalFacilitators { get; }
        int NumTrainedTutors { get; }
    }
}
