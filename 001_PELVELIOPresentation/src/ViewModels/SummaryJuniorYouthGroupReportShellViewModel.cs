/*
 * Fills the shared report shell view with the junior youth group reports. The constructor adds a
 * summary activity report limited to the JuniorYouthGroup category, then a junior youth group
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
    /// Displays summary reports for JYG.
    /// </summary>
    [View(typeof(ReportShellView))]    
    class SummaryJuniorYouthGroupReportShellViewModel : SummaryReportShellViewModel
    {
        public SummaryJuniorYouthGroupReportShellViewModel()
        {
            Reports.Add(new LocalizedReportViewModel() { LocalizedReport = new SummaryActivityReport(ActivityCategoryId.JuniorYouthGroup)});

            Reports.Add(new LocalizedReportViewModel() { LocalizedReport = new SummaryJYGParticipationReport() });
        
        }
    }
}
