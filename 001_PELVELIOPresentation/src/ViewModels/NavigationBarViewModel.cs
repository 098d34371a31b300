/*
 * Drives the application's navigation bar: it lazily builds five top-level groups, each with
 * sub-items bound to their work-pane view models, and tracks which group is selected. The
 * constructor subscribes to the Mediator's FocusTaskCentreNavigationItem message and starts a
 * one-second timer that re-raises Clock. OnShutdown unsubscribes and disposes the timer, so the
 * two are paired over the view model's life. A focus message looks up the sub-item whose work pane
 * has the requested task centre and selects it together with its group.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Timers;
using Caliburn.PresentationFramework.ApplicationModel;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels
{
    public class NavigationBarViewModel : Presenter
    {
        /// <summary>
        /// A System.Timers.Timer with no SynchronizingObject set, so Elapsed runs on a thread-pool
        /// thread rather than on the UI thread.
        /// </summary>
        private readonly Timer _timer;
        private ObservableCollection<NavigationBarItemViewModel> _firstLevelItems;
        private NavigationBarItemViewModel _selectedFirstLevelItem;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NavigationBarViewModel()
        {
            Mediator.Instance.Subscribe(MediatorMessages.FocusTaskCentreNavigationItem, OnFocusTaskCentreNavigationItem);
            // Interval is in milliseconds: 1000.0 gives one tick per second.
            _timer = new Timer {Interval = 1000.0};
            _timer.Start();
            _timer.Elapsed += OnTimerElapsed;
        }        

        public string Clock
        {
            // The "D" format is the current culture's long date pattern with no time, so the text
            // only changes across midnight even though it is re-raised every tick.
            get { return DateTime.Now.ToString("D"); }
        }

        public ObservableCollection<NavigationBarItemViewModel> FirstLevelItems
        {
            get
            {
                // The whole tree, including every work-pane view model, is created on first access
                // and reused afterwards.
                if (_firstLevelItems == null)
                {
                    _firstLevelItems = new ObservableCollection<NavigationBarItemViewModel>();

                    var itemHome = new NavigationBarItemViewModel {DisplayName = GlobalRes.Home};
                    // The first sub-item of each group is added with AddDefaultSubItem, the rest
                    // with AddSubItem.
                    itemHome.AddDefaultSubItem(GlobalRes.QuickStart, new HomePageViewModel());
                    itemHome.AddSubItem(GlobalRes.SetupOptions, new SetupOptionsViewModel());

                    var itemRecords = new NavigationBarItemViewModel();
                    itemRecords.DisplayName = GlobalRes.InstituteRecords;
                    itemRecords.AddDefaultSubItem(GlobalRes.Activities, new ActivityFormFrontPageViewModel());
                    itemRecords.AddSubItem(GlobalRes.Individuals, new IndividualFormFrontPageViewModel());
                    itemRecords.AddSubItem(GlobalRes.Locations, new LocationFormFrontPageViewModel());


                    var itemReports = new NavigationBarItemViewModel();
                    itemReports.DisplayName = GlobalRes.Reports;
                    itemReports.AddDefaultSubItem(GlobalRes.SummaryReports, new SummaryReportsViewModel());
                    itemReports.AddSubItem(GlobalRes.ActivityReports, new ActivityReportsViewModel());
                    itemReports.AddSubItem(GlobalRes.IndividualReports, new IndividualReportsViewModel());

                    var itemTools = new NavigationBarItemViewModel();
                    itemTools.DisplayName = GlobalRes.ToolsAndUtilities;
                    itemTools.AddDefaultSubItem(GlobalRes.ExportAndImport, new ExportImportFrontPageViewModel());
                    itemTools.AddSubItem(GlobalRes.BackupAndRestore, new BackupRestoreViewModel());
                    itemTools.AddSubItem(GlobalRes.DataCollectionForms, new DataCollectionFormsViewModel());

                    var itemHelp = new NavigationBarItemViewModel();
                    itemHelp.DisplayName = GlobalRes.Help;
                    itemHelp.AddDefaultSubItem(GlobalRes.Overview, new OverviewPageViewModel());
                    itemHelp.AddSubItem(GlobalRes.GettingStarted, new GettingStartedPageViewModel());
                    itemHelp.AddSubItem(GlobalRes.ReferenceGuide, new ReferenceGuideViewModel());
                    itemHelp.AddSubItem(GlobalRes.About, new AboutViewModel());

                    // The order of these Add calls sets the display order of the groups.
                    _firstLevelItems.Add(itemHome);
                    _firstLevelItems.Add(itemRecords);
                    _firstLevelItems.Add(itemReports);
                    _firstLevelItems.Add(itemTools);
                    _firstLevelItems.Add(itemHelp);                    
                }

                return _firstLevelItems;
            }
        }

        /// <summary>
        /// Gets or sets the SelectedFirstLevelItem property.
        /// </summary>
        public NavigationBarItemViewModel SelectedFirstLevelItem
        {
            get { return _selectedFirstLevelItem; }
            set
            {
                _selectedFirstLevelItem = value;
                NotifyOfPropertyChange(() => SelectedFirstLevelItem);
            }
        }

        /// <summary>
        /// Called when [shutdown].
        /// </summary>
        protected override void OnShutdown()
        {
            // Mirrors the constructor's Subscribe with the same message and handler.
            Mediator.Instance.Unsubscribe(MediatorMessages.FocusTaskCentreNavigationItem, OnFocusTaskCentreNavigationItem);
            _timer.Dispose();
            base.OnShutdown();
        }

        private void OnFocusTaskCentreNavigationItem(object taskCentre)
        {
            foreach (var navigationItem in FirstLevelItems)
            {
                foreach (var item in navigationItem.SubItems)
                {
                    // The cast unboxes the message payload, so anything other than a boxed
                    // TaskCentre throws; sub-items whose pane has another task centre are skipped.
                    if (item.WorkPane.TaskCentre != (TaskCentre) taskCentre) 
                        continue;

                    // Switch back from front page view
                    if (Application.Current.MainWindow != null)
                        item.IsInFrontPageMode = ((ShellViewModel)Application.Current.MainWindow.DataContext).CurrentPresenter is FrontPageViewModel;

                    // Focus the chosen navigation item
                    if (navigationItem.SelectedSubItem != item)
                        navigationItem.SelectedSubItem = item;

                    // Focus the chosen first-level navigation item
                    if (SelectedFirstLevelItem != navigationItem)
                        SelectedFirstLevelItem = navigationItem;
                        
                    // This break leaves only the inner loop; later groups are still searched, so
                    // if several groups hold a matching sub-item the last one found ends up
                    // selected.
                    break;
                }
            }            
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Only raises the change notification; the binding then reads Clock, which computes
            // the current date afresh.
            NotifyOfPropertyChange(() => Clock);
        }
    }
}
