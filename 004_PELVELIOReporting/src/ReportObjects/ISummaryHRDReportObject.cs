/*
 * An internal interface, so only this assembly can name or implement it. Each row holds location
 * columns and graduate counts for books one to eight, all read-only and on top of IReportObject.
 */
namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The Summary HR&amp;D Report Properties
    /// </summary>
    internal interface ISummaryHRDReportObject : IReportObject
    {
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        int NumBook1Graduates { get; }
        int NumBook2Graduates { get; }
        int NumBook3Graduates { get; }
        int NumBook4Graduates { get; }
        int NumBook5Graduates { get; }
        int NumBook6Graduates { get; }
        int NumBook7Graduates { get; }
        int NumBook8Graduates { get; }
    }
}
