/*
 * Fills the shared report shell view with the study circle reports. The constructor adds a summary
 * activity report limited to the StudyCircle category, then a study circle participation report.
 * Each report is wrapped in a LocalizedReportViewModel so the base shell can list and display it.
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
    /// Displays summary reports for Study circles.
    /// </summary>
    [View(typeof(ReportShellView))]
    class SummaryStudyCircleReportShellViewModel : SummaryReportShellViewModel
    {
        public SummaryStudyCircleReportShellViewModel()
        {
                      
            Reports.Add(new LocalizedReportViewModel() { LocalizedReport = new SummaryActivityReport(ActivityCategoryId.StudyCircle)});

            Reports.Add(new LocalizedReportViewModel() { LocalizedReport = new SummarySCParticipationReport() });
        }
    }
}
