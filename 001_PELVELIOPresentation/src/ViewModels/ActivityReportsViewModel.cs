/*
 * Backs the activity reports front page. Each Open method creates a new report shell view model
 * for one activity type and sends it with the OpenViewModel message. The task menu gets one report
 * section, placed ahead of the sections the base class adds. DisplayName and TaskMenuTitle supply
 * the page and menu titles from resources.
 */
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;


namespace PELVELIO.Presentation.ViewModels
{
    class ActivityReportsViewModel : FrontPageViewModel
    {
        #region Constructors

        public ActivityReportsViewModel()
        {
            TaskCentre = TaskCentre.ReportsActivities;
        }
        #endregion

        #region Methods

        #region UI Methods

        public void OpenChildrensClassReports()
        {
            // A new shell is created on every call, so each call sends a separate instance.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new ChildrensClassReportShellViewModel());
        }

        public void OpenJuniorYouthGroupReports()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new JuniorYouthGroupReportShellViewModel());
        }

        public void OpenStudyCircleReports()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new StudyCircleReportShellViewModel());
        }

        #endregion 

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            var generatingReports = new TaskMenuSection
            {
                Title = ReportRes.GeneratingReports,
                Description = ReportRes.ActivityReportDescription

            };

            // Index 0 puts this section first, ahead of whatever the base call added.
            TaskMenuSections.Insert(0, generatingReports);
        }

        #endregion 

        public override string DisplayName
        {
            get
            {
                return GlobalRes.ReportsTitle;
            }
        }

        public override string TaskMenuTitle
        {
            get
            {
                return GlobalRes.ActivityReports;
            }
        }

    }
}
