/*
 * Backs the individual reports front page. Two Open methods each send a new
 * IndividualReportShellViewModel through the OpenViewModel message, one in HRD mode and one in
 * Facilitation mode. The task menu gets a single report section ahead of the sections the base
 * class adds, and the titles come from resources.
 */
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{

    class IndividualReportsViewModel : FrontPageViewModel
    {
        #region Constructors

        public IndividualReportsViewModel()
        {
            TaskCentre = TaskCentre.ReportsIndividuals;
        }
        #endregion

        #region Methods

        #region UI Methods

        public void OpenHRDReport()
        {

            // Both reports use the same shell type and differ only in the IndividualReportMode
            // argument. A new instance is created on each call.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new IndividualReportShellViewModel(IndividualReportShellViewModel.IndividualReportMode.HRD));
        }


        public void OpenFacilitationReport()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new IndividualReportShellViewModel(IndividualReportShellViewModel.IndividualReportMode.Facilitation));
        }

        #endregion

        #region Initialize Methods

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            var generatingReports = new TaskMenuSection
                                         {
                                             Title = ReportRes.GeneratingReports,
                                             Description = ReportRes.IndividualReportDescription
                                             
                                         };

            // Index 0 places this section before any added by the base call.
            TaskMenuSections.Insert(0, generatingReports);
        }

        #endregion 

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
                return GlobalRes.IndividualReports;
            }
        }
    }
}
