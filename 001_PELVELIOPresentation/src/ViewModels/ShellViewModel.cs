/*
 * Conducts the main window's child presenters (home page, forms, report shells) and opens new ones
 * in answer to Mediator messages. OnInitialize subscribes to three messages: OpenActivity maps an
 * activity series to a form by category, OpenViewModel opens any presenter, and RefreshTaskMenu
 * rebuilds the task pane menu. Each open and each change of current presenter also refreshes that
 * menu for the current presenter. IsOpeningViewModel is raised only while OpenViewModel runs, so
 * presenter changes caused by the open itself do not reopen the home page. At shutdown, dirty
 * forms trigger one Yes/No/Cancel prompt.
 */
using System;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework.Filters;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Properties;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.Views;
using StructureMap;
using System.Windows;

namespace PELVELIO.Presentation.ViewModels
{
    internal class ShellViewModel : MultiPresenterManager
    {
        private NavigationBarViewModel _navigationBar;
        private TaskPaneViewModel _taskPane;

        /// <summary>
        /// Created on first access and then reused for the shell's lifetime; TaskPane below follows
        /// the same pattern.
        /// </summary>
        public NavigationBarViewModel NavigationBar
        {
            get
            {
                if( _navigationBar == null)
                {
                    _navigationBar = new NavigationBarViewModel();
                }

                return _navigationBar;                
            }
        }
        public TaskPaneViewModel TaskPane
        {
            get
            {
                if (_taskPane == null)
                {
                    _taskPane = new TaskPaneViewModel();
                }

                return _taskPane;
            }
        }

        /// <summary>
        /// Starts true; ViewLoaded clears it only while the modal welcome dialog is up.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// Exposes CurrentPresenter under another name; this getter raises no change notification
        /// of its own.
        /// </summary>
        public IPresenter ActiveView
        {
            get { return CurrentPresenter; }
        }
        

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;

                NotifyOfPropertyChange(() => IsEnabled);
            }
        }

        /// <summary>
        /// Denotes if the shell is opening a child view model.
        /// </summary>
        public bool IsOpeningViewModel { get; set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Subscriptions must exist before any page publishes these messages; they are removed
            // again in OnShutdown.
            Mediator.Instance.Subscribe(MediatorMessages.OpenActivity, OpenActivityViewModel);
            Mediator.Instance.Subscribe(MediatorMessages.OpenViewModel, OpenViewModel);
            Mediator.Instance.Subscribe(MediatorMessages.RefreshTaskMenu, OnRefreshTaskMenu);
        }

        public override void ViewLoaded(object view, object context)
        {
            base.ViewLoaded(view, context);

            // display welcome dialog if specified. 
            if (Settings.Default.ShowWelcome)
            {
                // The shell is disabled while ShowModalDialog blocks and is re-enabled after it
                // returns.
                IsEnabled = false;
                IDialogManager dialogManager = ObjectFactory.GetInstance<IDialogManager>();
                dialogManager.ShowModalDialog(new WelcomeViewModel(), 400, 320);
                IsEnabled = true;
            }
            
            // show landing page if we don't have any children at the moment
            if (Presenters.Count == 0)
            {
                // Runs after the welcome dialog closes, so a page opened from a welcome button
                // leaves Presenters non-empty and the home page is not added.
                OpenViewModel(new HomePageViewModel());
            }
        }

        protected override void OnShutdown()
        {
            Mediator.Instance.UnsubscribeAll();
            base.OnShutdown();
        }

        public override bool CanShutdown()
        {
            IRestartable restartable = ObjectFactory.GetInstance<IRestartable>();
            // During a restart the dirty check and the prompt are skipped entirely.
            if (restartable.Restarting) return true;

            bool canShutdown = true;
            // This first pass only detects whether any form is dirty, so the user is prompted once
            // however many forms are unsaved.
            foreach (var item in Presenters)
            {
                if (item is FormViewModel && (item as FormViewModel).Dirty == true)
                {
                    canShutdown = false;
                    break;
                }
            }

            if (!canShutdown)
            {
                IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
                // Yes saves and may still block closing, No closes without saving, and Cancel
                // keeps the window open. Any other result falls through to the final return true.
                MessageBoxResult result = dialog.ShowMessage(GlobalRes.MainWindowCloseWarning, GlobalRes.MainWindowCloseTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.None);
                if (result == MessageBoxResult.Yes)
                {
                    bool readyToClose = true;
                    foreach (var item in Presenters)
                    {
                        if (!(item is FormViewModel))
                            continue;

                        FormViewModel viewModel = (FormViewModel)item;

                        if (viewModel.Dirty == true)
                        {
                            // Each dirty form is validated on its own. With dirty forms A (valid)
                            // and B (invalid), A is saved, B stays dirty, and the method returns
                            // false.
                            if (viewModel.ValidateAll())
                            {
                                viewModel.Save();
                            }
                            else
                            {
                                readyToClose = false;
                                // Switches to an invalid form only when the current presenter is a
                                // clean form. Once switched, the current form is dirty, so later
                                // invalid forms do not take focus.
                                if (CurrentPresenter is FormViewModel && ((FormViewModel)CurrentPresenter).Dirty == false)
                                {
                                    CurrentPresenter = item;
                                }
                            }
                        }
                    }
                    return readyToClose;
                }
                else if( result == MessageBoxResult.No)
                {
                    return true;
                }
                else if( result == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }
        
        protected override void ChangeCurrentPresenterCore(IPresenter newCurrent)
        {
            base.ChangeCurrentPresenterCore(newCurrent);
            if (newCurrent != null)
            {
                // Relies on every presenter conducted here being a WorkPaneViewModel, whose
                // TaskCentre picks the navigation item to highlight.
                Mediator.Instance.NotifySubscribers(MediatorMessages.FocusTaskCentreNavigationItem, ((WorkPaneViewModel)newCurrent).TaskCentre);
            }
            else if (!IsOpeningViewModel && Presenters.Count == 1 && !(Presenters[0] is HomePageViewModel))
            {
                // When nothing becomes current outside an open, and the one remaining presenter is
                // not the home page, the home page is opened.
                OpenViewModel(new HomePageViewModel());
            }
            
            // Runs on every branch, including a null current presenter, so the task menu always
            // matches the new state.
            OnRefreshTaskMenu(null);
        }

        private void OpenViewModel(IPresenter viewModel)
        {
            // Set before Open because Open can call ChangeCurrentPresenterCore, whose home-page
            // fallback checks this flag.
            IsOpeningViewModel = true;

            this.Open(viewModel);
            OnRefreshTaskMenu(null);

            IsOpeningViewModel = false;
        }

        private void OpenViewModel(object vm)
        {
            // Mediator callback form; the message payload must be an IPresenter, or the cast
            // throws.
            OpenViewModel((IPresenter)vm);
        }

        private void OpenActivityViewModel(object args)
        {
            ActivitySeries activity = (ActivitySeries) args;

            switch (activity.CategoryId)
            {
                case ActivityCategoryId.StudyCircle:
                    // study circle uses the serie id as the activity id.
                    OpenViewModel(new StudyCircleViewModel(activity.Id));
                    break;
                case ActivityCategoryId.JuniorYouthGroup:
                    OpenViewModel(new JuniorYouthGroupViewModel(activity.Id));
                    break;
                case ActivityCategoryId.JuniorYouthGroupBook:
                    // A book entry opens the junior youth group of its parent series rather than
                    // its own id.
                    OpenViewModel(new JuniorYouthGroupViewModel(activity.Parent.Id));
                    break;
                case ActivityCategoryId.ChildrensClass:
                    OpenViewModel(new ChildrensClassViewModel(activity.Id));
                    break;
                // Categories without a case are ignored, and nothing is opened.
                default:
                    break;
            }
            
        }
        
        private void OnRefreshTaskMenu(object args)
        {
            // A current presenter that is not an ITaskMenuTarget passes null, and the task pane
            // then drops its menu.
            TaskPane.RefreshTaskMenu(CurrentPresenter as ITaskMenuTarget);
        }
    }


}
