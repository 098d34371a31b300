/*
 * Fills the shared report shell view with the children's class reports. The constructor adds a
 * summary activity report limited to the ChildrensClass category, then a children's class
 * participation report. Each report is wrapped in a LocalizedReportViewModel so the base shell can
 * list and display it.
 */
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;
using StructureMap;
using PELVELIO.Presentation.Views;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Reporting;
using Microsoft.Reporting.WinForms;
using Microsoft.Win32;
using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Displays summary reports for children's classes.
    /// </summary>
    [View(typeof(ReportShellView))]
    class SummaryChildrensClassReportShellViewModel : SummaryReportShellViewModel
    {
        public SummaryChildrensClassReportShellViewModel()
        {
            Reports.Add(new LocalizedReportViewModel() { LocalizedReport = new SummaryActivityReport(ActivityCategoryId.ChildrensClass) });

            Reports.Add(new LocalizedReportViewModel() { LocalizedReport = new SummaryCCParticipationReport() });

        }
    }
}
