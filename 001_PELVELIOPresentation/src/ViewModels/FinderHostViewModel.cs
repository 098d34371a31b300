/*
 * Hosts one or more finders, tracks which one is selected, and carries out the action chosen by
 * the FinderMode given at construction. Assigning Finders subscribes the host to each finder's
 * ResultSelectionChanged, and unsubscribes it from the previous set. Each selection change raises
 * notifications for SelectedResult and IsResultSelected, and a double-click on a valid result runs
 * DoAction. PickOne raises ItemAdded and closes, PickMultiple raises ItemAdded and stays open, and
 * Open asks the selected finder to open its result and closes. The static factories build a titled
 * host, assign its finders and select the first one.
 */
using System;
using System.Collections.ObjectModel;

using Caliburn.PresentationFramework.ApplicationModel;

using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.ViewModels
{
    #region EventArgs

    /// <summary>
    /// Carries the picked entity to ItemAdded subscribers when the host is in a picking mode.
    /// </summary>
    internal class ItemAddedEventArgs : EventArgs
    {
        public ItemAddedEventArgs(Domain.Models.IModel item)
        {
            Item = item;
        }

        public Domain.Models.IModel Item { get; private set; }
    }
    #endregion

    internal class FinderHostViewModel : Presenter
    {
        /// <summary>
        /// Fixed for the host's lifetime; it decides ActionLabel, DoAction and which actions are
        /// permitted.
        /// </summary>
        private readonly FinderMode _finderMode;
        private ObservableCollection<FinderViewModel> _finders;
        private FinderViewModel _selectedFinder;

        public FinderHostViewModel(FinderMode finderMode)
        {
            _finderMode = finderMode;
        }

        public ObservableCollection<FinderViewModel> Finders
        {
            get { return _finders; }
            set
            {
                // Subscription happens inside SetupFinders, before the change notification, so
                // bound views never see a finder the host is not listening to.
                SetupFinders(value);
                NotifyOfPropertyChange(() => Finders);
            }
        }

        public FinderViewModel SelectedFinder
        {
            get { return _selectedFinder; }
            set
            {
                _selectedFinder = value;
                NotifyOfPropertyChange(() => SelectedFinder);
                // SelectedResult and IsResultSelected are derived from SelectedFinder, so they are
                // announced here as well.
                NotifyOfPropertyChange(() => SelectedResult);
                NotifyOfPropertyChange(() => IsResultSelected);
            }
        }

        public ISearchResult SelectedResult
        {
            // Throws NullReferenceException if no finder is selected; every factory selects the
            // first finder. A result that the finder reports as invalid is treated as no
            // selection.
            get { return SelectedFinder.IsSelectedResultValid ? SelectedFinder.SelectedResult : null; }
        }

        public bool IsResultSelected
        {
            get { return SelectedResult != null; }
        }

        public bool IsInPickingMode
        {
            get { return _finderMode == FinderMode.PickOne || _finderMode == FinderMode.PickMultiple; }
        }

        #region Work area action methods

        public string ActionLabel
        {
            get
            {
                if (_finderMode == FinderMode.PickOne)
                    return GlobalRes.OK;
                if (_finderMode == FinderMode.PickMultiple)
                    return GlobalRes.Add;
                return GlobalRes.OpenFinderItem;
            }
        }

        public void DoAction()
        {
            // Any mode other than these three does nothing.
            switch (_finderMode)
            {
                case FinderMode.PickOne:
                    AddAndClose();
                    break;
                case FinderMode.PickMultiple:
                    Add();
                    break;
                case FinderMode.Open:
                    Open();
                    break;
            }
        }

        protected void Add()
        {
            if (!IsInPickingMode)
            {
                throw new InvalidOperationException("'Ok' can only be performed in picking mode");
            }
            // Reached only through DoAction in a picking mode; a null SelectedResult would throw
            // here, which the double-click path guards against.
            OnItemAdded(new ItemAddedEventArgs(SelectedResult.Entity));
        }

        protected void AddAndClose()
        {
            // The event is raised before Close, so handlers receive the item while the host is
            // still open.
            Add();
            Close();
        }

        protected void Open()
        {
            if (_finderMode != FinderMode.Open)
            {
                throw new InvalidOperationException("'Open' action can only be performed opening mode");
            }
            // The finder opens the result first, then the host closes.
            SelectedFinder.OpenSelectedResult();
            Close();
        }

        #endregion

        #region Private helpers

        private void SetupFinders(ObservableCollection<FinderViewModel> newFinders)
        {
            // This must run before _finders is replaced, because UnregisterEvents reads the
            // Finders property, which still returns the old collection at this point.
            UnregisterEvents();
            //register for the new events
            if (newFinders != null)
            {
                foreach (FinderViewModel finder in newFinders)
                {
                    // Only finders present now are subscribed; items added to the collection later
                    // are not hooked up.
                    finder.ResultSelectionChanged += ResultsChanged;
                }
            }
            _finders = newFinders;
        }

        /// <summary>
        /// Works for any subscribed finder, but it reads the host's SelectedFinder, not the sender.
        /// </summary>
        private void ResultsChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(() => SelectedResult);
            NotifyOfPropertyChange(() => IsResultSelected);
            //Process Double click results ( the selected result
            //must be valid)
            if (((ResultsSelectedEventArgs) e).DoubleClick && SelectedResult != null)
            {
                DoAction();
            }
        }

        private void UnregisterEvents()
        {
            if (Finders != null)
            {
                foreach (FinderViewModel finder in Finders)
                {
                    finder.ResultSelectionChanged -= ResultsChanged;
                }
            }
        }

        #endregion

        #region Static Create functions

        /// <summary>
        /// Creates an Individual Host that searches user specified data using individual.
        /// </summary>
        /// <param name="mode">The finder opening mode.</param>
        /// <returns>The finder host</returns>
        public static FinderHostViewModel CreateIndividualFinderHost(FinderMode mode)
        {
            var finderHost = new FinderHostViewModel(mode) {DisplayName = IndividualRes.FinderTitle};
            finderHost.Finders = new ObservableCollection<FinderViewModel> {new IndividualFinderViewModel()};
            // Finders must be assigned first, because the finder is taken from the collection at
            // index 0.
            finderHost.SelectedFinder = finderHost.Finders[0];
            return finderHost;
        }

        /// <summary>
        /// Creates an activity finder host that searches for activities
        /// using user specified data.
        /// </summary>
        /// <param name="mode">The finder host opening mode.</param>
        /// <returns>An activity finder host.</returns>
        public static FinderHostViewModel CreateActivityFinderHost(FinderMode mode)
        {
            var finderHost = new FinderHostViewModel(mode) { DisplayName = ActivityRes.FinderTitle };
            finderHost.Finders = new ObservableCollection<FinderViewModel> {new ActivityFinderViewModel()};
            finderHost.SelectedFinder = finderHost.Finders[0];
            return finderHost;
        }

        /// <summary>
        /// Creates a location finder host that searches for locations,
        /// using user specified data.
        /// </summary>
        /// <param name="mode">The finder opening mode.</param>
        /// <returns>A location finder host.</returns>
        public static FinderHostViewModel CreateLocationFinderHost(FinderMode mode)
        {
            var finderHost = new FinderHostViewModel(mode) { DisplayName = LocationRes.FinderTitle };
            // Lists two finders; the by-name finder comes first and is selected by default.
            finderHost.Finders = new ObservableCollection<FinderViewModel> { new LocationFinderByNameViewModel(), new LocationFinderByDrillViewModel() };
            finderHost.SelectedFinder = finderHost.Finders[0];
            return finderHost;
        }

        /// <summary>
        /// Creates a location finder host that searches for locations
        /// with the given search parameter.
        /// </summary>
        /// <param name="mode">The finder opening mode.</param>
        /// <param name="searchParameter">The search parameter used by the finder.</param>
        /// <returns>A location finder host.</returns>
        public static FinderHostViewModel CreateLocationFinderHost(FinderMode mode,
                                                                   PELVELIO.Presentation.ViewModels.Finders.ISearchParameter searchParameter)
        {
            var finderHost = new FinderHostViewModel(mode) { DisplayName = LocationRes.FinderTitle };
            finderHost.Finders = new ObservableCollection<FinderViewModel>
                                     { new LocationFinderByNameViewModel(searchParameter), new LocationFinderByDrillViewModel(searchParameter) };
            finderHost.SelectedFinder = finderHost.Finders[0];
            return finderHost;
        }

        #endregion

        #region Events

        public event EventHandler<ItemAddedEventArgs> ItemAdded;

        private void OnItemAdded(ItemAddedEventArgs e)
        {
            // No subscribers means the event field is null, so nothing is raised.
            if (ItemAdded != null)
                ItemAdded(this, e);
        }

        #endregion

        #region Overrides

        protected override void OnShutdown()
        {
            base.OnShutdown();
            // Detaches the host from its finders so they no longer call ResultsChanged after
            // shutdown.
            UnregisterEvents();
        }

        #endregion
    }
}
