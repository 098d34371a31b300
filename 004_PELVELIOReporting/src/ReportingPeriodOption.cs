using System;

namespace PELVELIO.Reporting
{
    /// <summary>
    /// Options indicating the type of reporting periods for which a report can report on.  Typically, this is
    /// defined per report in order to select from a list of filter options that are valid for the report.  For
    /// example, a report retrieving historical data can only return those objects that are snapshots for periods
    /// in the past.
    /// </summary>
    [Flags]
    public enum ReportingPeriodOption
    {
        Current = 1,
        Snapshot = 2,
        DateRange = 4
    }
}
