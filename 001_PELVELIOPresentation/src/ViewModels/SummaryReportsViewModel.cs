/*
 * Front page for summary reports. Each open method publishes a new shell for one activity kind, or
 * for HRD, through the mediator, and task menu setup adds a report section at the top.
 */
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    internal class SummaryReportsViewModel : FrontPageViewModel
    {
        public SummaryReportsViewModel()
        {
            TaskCentre = TaskCentre.ReportsSummary;
        }

        public void OpenChildrensClassSummaryReports()
        {
            // A new shell is created on each call; the other three methods follow the same pattern
            // with a different shell type.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new SummaryChildrensClassReportShellViewModel());
        }

        public void OpenJuniorYouthGroupSummaryReports()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new SummaryJuniorYouthGroupReportShellViewModel());
        }

        public void OpenStudyCircleSummaryReports()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                                new SummaryStudyCircleReportShellViewModel());
        }

        public void OpenSummaryHRDReports()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new SummaryHRDReportShellViewModel());
        }


        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            var currentSec = new TaskMenuSection
                                 {Title = ReportRes.GeneratingReports, Description = ReportRes.SummaryReportDescription};
            // Inserted at index 0, after the base has built its sections, so it appears first.
            TaskMenuSections.Insert(0, currentSec);
        }

        public override string DisplayName
        {
            get { return GlobalRes.ReportsTitle; }
        }

        public override string TaskMenuTitle
        {
            get { return GlobalRes.SummaryReports; }
        }
    }
}
