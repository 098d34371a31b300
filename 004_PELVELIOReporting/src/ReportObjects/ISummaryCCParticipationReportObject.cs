/*
 * Summary row that SummaryCCParticipationReport sets as its ReportObjectType, with the activity
 * category fixed to children's classes. It holds location columns plus participant counts for
 * grades one to six.
 */
namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The Summary CC Participation Report Properties
    /// </summary>
    public interface ISummaryCCParticipationReportObject : IReportObject
    {
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        int NumParticipantsGrade1 { get; }
        int NumParticipantsGrade2 { get; }
        int NumParticipantsGrade3 { get; }
        int NumParticipantsGrade4 { get; }
        int NumParticipantsGrade5 { get; }
        int NumParticipantsGrade6 { get; }
    }
}
