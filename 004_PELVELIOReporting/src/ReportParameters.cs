/*
 * Carries the choices that shape a report: location, geographic level and grouping, reporting
 * period, dates, activity category and a drill-through value. As a struct it is copied on
 * assignment, so changes to a copy do not reach the report holding the original.
 */
using System;
using System.Collections.Generic;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting
{
    public struct ReportParameters
    {
        public Geography Location { get; set; }

        public GeographyType GeographicLevel { get; set; }

        public GeographyType GeographicGrouping { get; set; }

        public ReportingPeriodOption ReportingPeriod { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public ActivityCategoryId ActivityCategoryId { get; set; }

        public string DrillThroughParam { get; set; }

        /// <summary>
        /// Returns display strings for most settings, with null for a missing location or date;
        /// ReportingPeriod and DrillThroughParam are left out. Dates use DateTime's default
        /// ToString, so their format follows the current culture.
        /// </summary>
        public Dictionary<string, string> GetParameterList()
        {
            return new Dictionary<string, string>
                {
                    {"Location", Location == null ? null : Location.Name},
                    {"GeographicLevel" , GeographicLevel.ToString()},
                    {"GeographicGrouping", GeographicGrouping.ToString()},
                    { "StartDate", StartDate == null ? null : StartDate.ToString()},
                    { "EndDate" , EndDate == null ? null : EndDate.ToString()},
                    { "ActivityCategoryId", ActivityCategoryId.ToString() }
                };
        }
    }
}
