/*
 * Base for the summary report shells: it sets the summary reports task centre and menu title. On
 * task-menu initialization it adds a section whose four items open the children's class, junior
 * youth group, study circle and HRD summary reports.
 */
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels {

    internal class SummaryReportShellViewModel : ReportShellViewModel {
        public SummaryReportShellViewModel() {
           TaskCentre = TaskCentre.ReportsSummary;
       }

        public override string TaskMenuTitle {
            get {
                return GlobalRes.SummaryReports;
            }
        }

        protected override void OnInitializeTaskMenu() {
            base.OnInitializeTaskMenu();

            // One SummaryReportsViewModel is created per menu initialization, and all four item
            // actions call into it.
            var summaryReports = new SummaryReportsViewModel();

            var newSection = new TaskMenuSection {
                Title = ReportRes.ManageReports
            };

            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewChildrensClassReport,
                    Action = summaryReports.OpenChildrensClassSummaryReports
                } );

            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewJuniorYouthGroupReport,
                    Action = summaryReports.OpenJuniorYouthGroupSummaryReports
                } );


            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewStudyCircleReport,
                    Action = summaryReports.OpenStudyCircleSummaryReports
                } );


            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewSummaryHRDReport,
                    Action = summaryReports.OpenSummaryHRDReports
                } );

            // The base call has already inserted the print and export section at index 0, so
            // inserting here at index 0 places this section above it.
            TaskMenuSections.Insert( 0, newSection );
        }
    }
}
