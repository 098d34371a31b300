/*
 * Internal row type that SummarySCParticipationReport binds to, with the category fixed to study
 * circles. It holds location columns and participant counts for books one to eight, and code
 * outside this assembly cannot name it.
 */
namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The Summary SC Report Properties
    /// </summary>
    internal interface ISummarySCParticipationReportObject : IReportObject
    {
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        int NumParticipantsBook1 { get; }
        int NumParticipantsBook2 { get; }
        int NumParticipantsBook3 { get; }
        int NumParticipantsBook4 { get; }
        int NumParticipantsBook5 { get; }
        int NumParticipantsBook6 { get; }
        int NumParticipantsBook7 { get; }
        int NumParticipantsBook8 { get; }
   }
}
