/*
 * Lists the current activities of one category on the records front page and keeps that list in
 * step with later edits. FilterList calls ActivitySeries.FindCurrentActivities with the selected
 * category and filter text, then wraps each hit and its primary facilitator in a
 * CurrentActivityListViewModel row. OnInitialize subscribes three mediator handlers that refresh,
 * remove or clear rows when an activity or individual changes. The UI methods open new activity
 * forms, or an existing activity, by sending messages through the same mediator. The list stays
 * null until FilterList first runs, so every handler checks for that.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using GlobalRes=PELVELIO.Presentation.LocalResources.GlobalRes;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// One row of the current-activities list. Activity must be set before Cluster or DisplayName
    /// is read, because both dereference it. The facilitator fields fall back to an empty string
    /// when there is no facilitator, as after OnIndividualDeleted clears it. Reassigning Activity
    /// or Facilitator raises no notification here; the owning view model raises CurrentActivities
    /// instead.
    /// </summary>
    class CurrentActivityListViewModel : SimpleViewModel
    {
        public ActivitySeries Activity
        {
            get;
            set;
        }

        public Individual Facilitator
        {
            get;
            set;
        }

        public string Cluster
        {
            get
            {
                // Requires both Activity and its Location to be non-null.
                return Activity.Location.ClusterName;
            }
        }
        public string DisplayName
        {
            get
            {
                return Activity.Name;
            }
        }

        public string FullName
        {
            get
            {
                if (Facilitator != null) return Facilitator.FullName;
                return "";
            }
        }
        public string Email
        {
            get
            {
                if (Facilitator != null) return Facilitator.Email;
                return "";
            }
        }

        public string Phone
        {
            get
            {
                if (Facilitator != null) return Facilitator.PrimaryPhone;
                return "";
            }
        }
    }

    class ActivityFormFrontPageViewModel : FrontPageViewModel
    {
        #region Private Members

        private ObservableCollection<ActivityCategoryId> _activityCategoryOptions;
        /// <summary>
        /// Starts on StudyCircle, the first entry of ActivityCategoryOptions, so a FilterList call
        /// made before any user choice queries study circles.
        /// </summary>
        private ActivityCategoryId _selectedActivityCategory = ActivityCategoryId.StudyCircle;
        /// <summary>
        /// Starts as an empty string rather than null, so FilterList never passes null filter text
        /// to the query.
        /// </summary>
        private string _filterCriteria = "";
        private ObservableCollection<CurrentActivityListViewModel> _currentActivities;
        

        #endregion

        #region Constructors

        public ActivityFormFrontPageViewModel()
        {
            TaskCentre = TaskCentre.RecordsActivities;
        }

        #endregion 

        #region Properties

        public override string DisplayName
        {
            get { return GlobalRes.InstituteRecordsTitle; }
        }

        public override string TaskMenuTitle
        {
            get
            {
                return GlobalRes.Activities;
            }
        }

        public ObservableCollection<ActivityCategoryId> ActivityCategoryOptions
        {
            get
            {
                // Built once on first read and then reused, so every binding gets the same
                // collection instance. The order here (StudyCircle, Undefined, JuniorYouthGroup,
                // ChildrensClass) is the order offered.
                if (_activityCategoryOptions == null)
                {
                    _activityCategoryOptions =
                    new ObservableCollection<ActivityCategoryId>(new ActivityCategoryId[]
                                                                     {

                                                                         ActivityCategoryId.StudyCircle,
                                                                         ActivityCategoryId.Undefined,
                                                                         ActivityCategoryId.JuniorYouthGroup,
                                                                         ActivityCategoryId.ChildrensClass


                                                                     });
                }

                return _activityCategoryOptions;
            }
        }

        public ActivityCategoryId SelectedActivityCategory
        {
            get { return _selectedActivityCategory; }
            // Changing the category only records it. Neither this setter nor the FilterCriteria
            // setter reruns the query; that waits until FilterList is called.
            set
            {
                _selectedActivityCategory = value;
                NotifyOfPropertyChange(() => SelectedActivityCategory);

            }

        }

        public string FilterCriteria
        {
            get
            {
                return _filterCriteria;
            }
            set
            {
                _filterCriteria = value;
                NotifyOfPropertyChange(() => FilterCriteria);
            }
        }

        public ObservableCollection<CurrentActivityListViewModel> CurrentActivities
        {
            get
            {
                return _currentActivities;
            }
            // Replacing the whole collection raises one notification for the new list. The change
            // handlers below raise the same notification after editing rows in place.
            set
            {
                _currentActivities = value;
                NotifyOfPropertyChange(() => CurrentActivities);
            }
        }

        public CurrentActivityListViewModel SelectedCurrentActivity { get; set; }
        #endregion

        #region Methods

        #region UI Methods
        /// <summary>
        /// Always builds a fresh collection from the database and swaps it in, which discards any
        /// row edits made by the notification handlers.
        /// </summary>
        public void FilterList()
        {
            CurrentActivities = GetCurrent(SelectedActivityCategory, FilterCriteria);
        }

        public void FilterList(string searchString)
        {
            // The criteria is stored before querying because FilterList reads FilterCriteria.
            // Swapping these two lines would query with the previous text.
            FilterCriteria = searchString;
            FilterList();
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

        public void OpenActivity(ActivitySeries activity)
        {
            if (activity != null)
            {
                Mediator.Instance.NotifySubscribers(MediatorMessages.OpenActivity, activity);
            }
        }

        #endregion

        #region Initializing Methods
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Subscribed once at initialization. Each handler does nothing while CurrentActivities
            // is still null, so messages that arrive before the first FilterList have no effect.
            Mediator.Instance.Subscribe(MediatorMessages.ActivityAddUpdateDelete, OnActivityChanged);
            Mediator.Instance.Subscribe(MediatorMessages.IndividualUpdated, OnIndividualUpdated);
            Mediator.Instance.Subscribe(MediatorMessages.IndividualDeleted, OnIndividualDeleted);
        }

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            var recordsSection = new TaskMenuSection
			                         {
			                             Title = GlobalRes.CreatingNewRecords,
										 Description = GlobalRes.CreatingNewActivitiesDescription,
			                         };


            var activitiesSection = new TaskMenuSection
			                            {
			                                Title = GlobalRes.CurrentActivities,
											Description = GlobalRes.CurrentActivitiesDescription,
			                            };


            // Inserting at 0 and then 1 places these two sections, in this order, ahead of
            // whatever the base call added to TaskMenuSections.
            TaskMenuSections.Insert(0, recordsSection);
            TaskMenuSections.Insert(1, activitiesSection);

        }


        #endregion
 
        #region Retrieving and Setting List and Criteria
        private ObservableCollection<CurrentActivityListViewModel> GetCurrent(ActivityCategoryId categoryId, string filter)
        {
            var returnList = new ObservableCollection<CurrentActivityListViewModel>();

            // The rows are built inside the session scope so that the results are enumerated, and
            // GetPrimaryFacilitator runs, while the ActiveRecord session is still open.
            using (new SessionScope())
            {
                var results = 
                    ActivitySeries.FindCurrentActivities(categoryId, filter);
                foreach (var item in results)
                {
                    var listItem = new CurrentActivityListViewModel()
                    {
                        Activity=item,
                        Facilitator=item.GetPrimaryFacilitator()
                    };
                    returnList.Add(listItem);
                }
            }

            return returnList;
        }

        #endregion

        #region Notification Occurs that an Add, Update, or delete has occurred on an activity, update or delete

        private void OnActivityChanged(object param)
        {
            var activity = param as ActivitySeries;
            // Only an activity already in the list is handled. A message about an activity that is
            // not listed, such as a newly added one, leaves the list unchanged until the next
            // FilterList.
            if (activity != null && CurrentActivities != null)
            {
                var matches = from a in CurrentActivities
                     where a.Activity.Equals(activity)
                     select a;
                // Rows are matched with Equals, and only the first matching row is updated.
                var currentActivity = matches.FirstOrDefault();
                if (currentActivity!=null)
                {
                    using (new SessionScope())
                    {
                        // The Exists check tells an update from a delete. If the id still exists,
                        // the row gets a freshly loaded activity and its primary facilitator
                        // again, since that may also have changed. If the id is gone, the row is
                        // removed.
                        if (ActiveRecordBase<ActivitySeries>.Exists(activity.Id))
                        {
                            var refreshedActivity = ActiveRecordBase<ActivitySeries>.Find(activity.Id);
                            currentActivity.Activity = refreshedActivity;
                            currentActivity.Facilitator = refreshedActivity.GetPrimaryFacilitator();
                        }
                        else
                        {
                            CurrentActivities.Remove(currentActivity);
                        }

                    }
                    // Raised once after either branch, so the view picks up the changed row or the
                    // shorter list.
                    NotifyOfPropertyChange(() => CurrentActivities);
                }
            }
        }
        #endregion

        #region Notification Occurs on Individual Updated

        private void OnIndividualUpdated(object param)
        {
            var individual = param as Individual;
            if (individual != null && CurrentActivities != null)
            {
                // Equals is called on the non-null message argument, not on the row's facilitator,
                // so rows with no facilitator are compared without throwing.
                var matches = from a in CurrentActivities
                        where individual.Equals(a.Facilitator)
                        select a;
                foreach (var currentActivity in matches)
                {
                    using (new SessionScope())
                    {
                        // Reloads the row's own facilitator instance in a new session, so
                        // FullName, Email and Phone reflect the update. The notification is raised
                        // once per matching row, and not at all when no row matches.
                        currentActivity.Facilitator.Refresh();
                    }
                    NotifyOfPropertyChange(() => CurrentActivities);
                }
            }
        }

       #endregion

        #region Notification Occurs on Individual Deleted
        private void OnIndividualDeleted(object param)
        {
            var individual = param as Individual;
            if (individual != null && CurrentActivities != null)
            {
                var matches = from a in CurrentActivities
                        where individual.Equals(a.Facilitator)
                        select a;
                foreach (var currentActivity in matches)
                {
                        // No database access is needed: clearing the facilitator makes the row's
                        // FullName, Email and Phone return empty strings.
                        currentActivity.Facilitator=null;
                }
                // Unlike the update handler, this raises the notification exactly once, even when
                // no row matched.
                NotifyOfPropertyChange(() => CurrentActivities);
            }
        }
        #endregion

        #endregion
    }
}
