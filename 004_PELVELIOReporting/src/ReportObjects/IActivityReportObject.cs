/*
 * Declares the read-only values one activity exposes as a report row, on top of IReportObject: its
 * place from national community down to locality, its dates, book, participant counts, facilitator
 * contact details and service projects.
 */
using System;

namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The properties available for an Activity when used in a Report
    /// </summary>
    public interface IActivityReportObject : IReportObject
    {
        string ActivityId { get; }
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        DateTime? StartDate { get; }
        DateTime? EndDate { get; }
        string Book { get; }
        int TotalParticipants { get; }
        int BahaiParticipants { get; }
        string Facilitator { get; }
        string Telephone { get; }
        string Email { get; }
        bool HasServiceProjects { get; }
        int NumBooksCompleted { get; }
    }
}
