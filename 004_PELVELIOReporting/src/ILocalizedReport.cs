using System;
using System.Collections.Generic;
using System.IO;

namespace PELVELIO.Reporting
{
    public interface ILocalizedReport
    {
        /// <summary>
        /// Gets or sets the report's data source.  Only used by the designer for data binding.
        /// </summary>
        /// <value>The report DS.</value>
        object ReportDS { get; set; }

        /// <summary>
        /// Gets the name of the report's data source.  Only used by the designer for data binding.
        /// </summary>
        /// <value>The report Name.</value>
        String ReportDsName { get; }

        /// <summary>
        /// Gets or sets the report path.  This is used to locate the Local Report file (.rdlc).
        /// </summary>
        /// <value>The report path.</value>
        String ReportPath { get; set; }

        /// <summary>
        /// Gets or sets the display name of the report.
        /// </summary>
        /// <value>The display name.</value>
        String DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the reporting period options for the report.  These determine, respectively if the
        /// report supports reporting data that is as of now, as of a given point in time, and reporting other
        /// data that occurred between two given points in time.
        /// </summary>
        /// <value>The reporting period options.</value>
        ReportingPeriodOption ReportingPeriodOptions { get; set; }

        /// <summary>
        /// Gets or sets the report parameters.
        /// </summary>
        /// <value>The parameters.</value>
        ReportParameters Parameters { get; set;  }

        /// <summary>
        /// Gets or sets the drill through report.  This is the report that should be presented to the user when
        /// a drill-down becomes active.
        /// </summary>
        /// <value>The report tdrill through report.</value>
        ILocalizedReport DrillThroughReport { get; set; }

        /// <summary>
        /// Gets the localized report definition.
        /// </summary>
        TextReader GetLocalizedReportDefinition();

    }


    /// <summary>
    /// This is the report interface that needs to be implemented by all reports.  Within a report, use methods
    /// defined within this interface to determine the filters, datasources, and drill through reports for a given
    /// report in order to prepare and display it.
    /// </summary>
    /// <typeparam name="TA"></typeparam>
    public interface ISimpleReport<TA> : ILocalizedReport 
    {
        /// <summary>Returns a list of objects to be displayed by the report.  Note that the objects type is not known at
        /// compile time and therefore, properties are only accessed at runtime.  This requires that the report
        /// definition accurately reference model-properties so that they may be properly discovered at runtime.
        /// </summary>
        /// <value>The original data source.</value>
        IEnumerable<TA> OriginalDataSource { get; }

        /// <summary>
        /// Gets or sets the type of the report object.
        /// </summary>
        /// <value>The report object.</value>
        Type ReportObjectType { get; set; }
    }


}
