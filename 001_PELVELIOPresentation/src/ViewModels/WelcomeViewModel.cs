/*
 * Backs the welcome dialog, which ShellViewModel shows modally at load while the ShowWelcome
 * setting is true. Each button publishes OpenViewModel with a page for the shell to open and then
 * closes the dialog. The startup checkbox reads and writes the user setting directly.
 */
using System;
using Caliburn.PresentationFramework.Invocation;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.Properties;


namespace PELVELIO.Presentation.ViewModels
{
    class WelcomeViewModel : Presenter
    {
        public override string DisplayName
        {
            get
            {
                return GlobalRes.Welcome; 
            }
            // Assigned values are ignored, so the title always comes from the localized resource.
            set
            {
            }
        }

        public Boolean ShowOnStartup
        {
            get
            {
                return Settings.Default.ShowWelcome;
            }
            set
            {
                Settings.Default.ShowWelcome = value;
                // Saved at once, so the choice is stored without waiting for any later settings
                // save.
                Settings.Default.Save();

                NotifyOfPropertyChange(() => ShowOnStartup);                

            }    
        }        

        public void GetStarted()
        {            
            // Publishing before Close lets the shell open the page while the dialog is still
            // modal. ShellViewModel then finds Presenters non-empty and skips its home page.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new GettingStartedPageViewModel());            
            Close();           
        }

        public void GoToOverview()
        {            
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new OverviewPageViewModel());            
            Close();           
        }

        public void GoToQuickStart()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new HomePageViewModel());
            Close();            
        }
    }
}
