/*
 * Report shell for individuals that lists the facilitation and HRD reports, ordered by the
 * requested mode. It also adds a task menu section that opens new reports of either kind.
 */
using Caliburn.PresentationFramework.ApplicationModel;

using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Views;
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels
{
    [View(typeof (ReportShellView))]
    internal class IndividualReportShellViewModel : ReportShellViewModel
    {
        /// <summary>
        /// Only decides which of the two reports is listed first.
        /// </summary>
        public enum IndividualReportMode
        {
            Facilitation,
            HRD
        }

        public IndividualReportShellViewModel(IndividualReportMode mode)
        {
            TaskCentre = TaskCentre.ReportsIndividuals;

            // Any value other than Facilitation, which here can only be HRD, puts the HRD report
            // first.
            if (mode == IndividualReportMode.Facilitation) // Order the reports, Facilitation reports on top
            {
                Reports.Add(new LocalizedReportViewModel {LocalizedReport = new IndividualFacilitationReport()});
                Reports.Add(new LocalizedReportViewModel {LocalizedReport = new IndividualHRDReport()});
            }
            else
            {
                Reports.Add(new LocalizedReportViewModel {LocalizedReport = new IndividualHRDReport()});
                Reports.Add(new LocalizedReportViewModel {LocalizedReport = new IndividualFacilitationReport()});
            }
        }

        public override string TaskMenuTitle
        {
            get { return GlobalRes.IndividualReports; }
        }

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            // Both menu actions are method groups on this one instance, created on each menu
            // initialisation.
            var indivReports = new IndividualReportsViewModel();
            var currentSec = new TaskMenuSection {Title = ReportRes.ManageReports};
            currentSec.MenuItems.Add(new TaskMenuItem
                                         {
                                             Caption = ReportRes.NewHumanResourceDevelopmentReport,
                                             Action = indivReports.OpenHRDReport
                                         });
            currentSec.MenuItems.Add(new TaskMenuItem
                                         {
                                             Caption = ReportRes.NewFacilitationReport,
                                             Action = indivReports.OpenFacilitationReport
                                         });
            // Index 0 places the management section above the sections that the base added.
            TaskMenuSections.Insert(0, currentSec);
        }
    }
}
