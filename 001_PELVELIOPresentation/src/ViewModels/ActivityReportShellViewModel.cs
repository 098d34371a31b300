/*
 * Activity report shell shown with ReportShellView. It puts the shell in the activity reports task
 * centre. On task-menu initialization it adds a section whose three items open the children's
 * class, junior youth group and study circle reports.
 */
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Views;

namespace PELVELIO.Presentation.ViewModels {
    [View( typeof( ReportShellView ) )]
    class ActivityReportShellViewModel : ReportShellViewModel {
        public ActivityReportShellViewModel() {
            TaskCentre = TaskCentre.ReportsActivities;
        }

        public override string TaskMenuTitle {
            get {
                return GlobalRes.ActivityReports;
            }
        }

        protected override void OnInitializeTaskMenu() {
            base.OnInitializeTaskMenu();

            // One ActivityReportsViewModel is created per menu initialization, and all three item
            // actions call into it.
            var activityReports = new ActivityReportsViewModel();

            var newSection = new TaskMenuSection {
                Title = ReportRes.ManageReports
            };

            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewChildrensClassReport,
                    Action = activityReports.OpenChildrensClassReports
                } );


            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewJuniorYouthGroupReport,
                    Action = activityReports.OpenJuniorYouthGroupReports
                } );


            newSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.NewStudyCircleReport,
                    Action = activityReports.OpenStudyCircleReports
                } );

            // The base call has already inserted the print and export section at index 0, so
            // inserting here at index 0 places this section above it.
            TaskMenuSections.Insert( 0, newSection );
        }
    }
}
