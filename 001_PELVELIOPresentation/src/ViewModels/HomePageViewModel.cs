/*
 * Backs the home quick-start page. Each public Open method builds a fresh view model for a new
 * record, help page or setup screen and sends it with the OpenViewModel message. The four location
 * forms share LocationFormViewModel and differ only in the GeographyType passed in.
 * OnInitializeTaskMenu adds a help section whose three items call OpenGettingStarted, OpenOverview
 * and OpenSetupOptions, so the menu and direct calls go through the same methods.
 */
using System;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels
{
    class HomePageViewModel : FrontPageViewModel
    {
        public HomePageViewModel()
        {
            TaskCentre = TaskCentre.HomeQuickStart;
        }

        public void OpenNewStudyCircle()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new StudyCircleViewModel());
        }

        public void OpenNewJuniorYouthGroup()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new JuniorYouthGroupViewModel());
        }

        public void OpenNewChildrensClass()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new ChildrensClassViewModel());
        }

        public void OpenNewIndividual()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new IndividualFormViewModel());
        }

        public void OpenNewLocality()
        {
            // Locality, cluster, region and national community all use one form type. The
            // GeographyType argument is the only thing that distinguishes these four methods.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormViewModel(GeographyType.Locality));
        }

        public void OpenNewCluster()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormViewModel(GeographyType.Cluster));
        }

        public void OpenNewRegion()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormViewModel(GeographyType.Region));
        }

        public void OpenNewNationalCommunity()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new LocationFormViewModel(GeographyType.NationalCommunity));
        }

        public void OpenGettingStarted()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new GettingStartedPageViewModel());
        }

        public void OpenOverview()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new OverviewPageViewModel());
        }

        public void OpenSetupOptions()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new SetupOptionsViewModel());
        }

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            var quickStart = new TaskMenuSection
			                     {
			                         Title = GlobalRes.HelpGettingStarted,
			                     };

            // Each item's Action is a method group on this instance, so choosing the item runs the
            // same code as calling the method directly.
            quickStart.MenuItems.Add(new TaskMenuItem
			                         	{
			                         		Caption = GlobalRes.ReadThisFirst,
			                         		Action = OpenGettingStarted
			                         	});
            quickStart.MenuItems.Add(new TaskMenuItem { Caption = GlobalRes.IntroductionToSRPInstitute, Action = OpenOverview });
			quickStart.MenuItems.Add(new TaskMenuItem
			                         	{
			                         		Caption = GlobalRes.ConfigureYourSetup,
			                         		Action = OpenSetupOptions
			                         	});

            // Inserted at index 0 so it comes before any sections the base call added. The three
            // items stay in the order in which they were added.
            TaskMenuSections.Insert(0, quickStart);
        }

        public override string DisplayName
        {
            get { return GlobalRes.HomeTitle; }
        }

        public override string TaskMenuTitle
        {
            get
            {
                return GlobalRes.QuickStart;
            }
        }
    }
}
