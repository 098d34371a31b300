namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// A row of a report's data set.
    /// </summary>
    public interface IReportObject
    {
    }
}
