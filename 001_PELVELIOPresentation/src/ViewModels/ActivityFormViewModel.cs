using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;
using StructureMap;

using System.Windows;
using Caliburn.PresentationFramework.ApplicationModel;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Base class for activity related tasks.
    /// </summary>
    [View(typeof(Views.ActivityFormView))]
    internal abstract class ActivityFormViewModel : FormViewModel
    {
        #region Private Fields
        private ActivityTypeItemViewModel _book;
        private BindingList<ActivityFacilitatorItemViewModel> _facilitators;
        private BindingList<ActivityParticipantItemViewModel> _participants;
        private ValidatedDate _startDate = new ValidatedDate();
        private ValidatedDate _endDate = new ValidatedDate();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor taking the id of the activity as a paramter.
        /// </summary>
            /// <param name="activityId">Activity series identifier</param>
        protected ActivityFormViewModel(Guid activityId)
            : this(activityId, FormMode.Open)
        {
        }

        protected ActivityFormViewModel(Guid activityId, FormMode formMode) : base(formMode) 
        {
            ActivitySeries = ActivitySeries.FindById(activityId);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        protected ActivityFormViewModel() : base(FormMode.New)
        {
            ActivitySeries = new ActivitySeries();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the activity category.
        /// </summary>
        public ActivityCategory ActivityCategory { get; set; }

        /// <summary>
        /// Manages user's selections when creating/editing the activity's location.
        /// </summary>
        public LocationSelectorViewModel LocalitySelector { get; set; }

        /// <summary>
        /// Gets or sets the colleciton of activity book options.
        /// </summary>
        public ObservableCollection<ActivityTypeItemViewModel> BookOptions { get; set; }

        /// <summary>
        /// Gets or sets an ActivitySeries object which contains all children.
        /// </summary>
        public ActivitySeries ActivitySeries
        {
            get
            {
                return (ActivitySeries)ValidationEntity;
            }
            set 
            {
                ValidationEntity = value;
            }
        }

        /// <summary>
        /// Gets the name to display in the tab or other UI display area.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string prefix = ActivityCategoryName + PELVELIO.Presentation.LocalResources.GlobalRes.Colon;
                if (Mode == FormMode.New)
                    return prefix + PELVELIO.Presentation.LocalResources.GlobalRes.NewRecord;
                else
                    return prefix + ActivitySeries.Name;
            }
        }

        /// <summary>
        /// Sets the text appearing on the activities 'task menu'.
        /// </summary>
        public override string TaskMenuTitle
        {
            get
            {
                return PELVELIO.Presentation.LocalResources.GlobalRes.Activities;
            }
        }

        /// <summary>
        /// Sets the text appearing on the manage records 'task menu'.
        /// </summary>
        protected override string TaskMenuManageRecordsTitle
        {
            get
            {
                return ActivityCategoryName;
            }
        }

        /// <summary>
        /// Gets the start date label
        /// </summary>
        public virtual string StartDateLabel
        {
            get
            {
                return LocalResources.ActivityRes.StartDate;
            }
        }

        /// <summary>
        /// Gets the end date label
        /// </summary>
        public virtual string EndDateLabel
        {
            get
            {
                return LocalResources.ActivityRes.EndDate;
            }
        }

        /// <summary>
        /// Gets or sets the start date property identifier.
        /// </summary>
        public ValidatedDate StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                ActivitySeries.StartDate = _startDate.ToDate();
                NotifyOfPropertyChange(() => StartDate);

                try
                {
                    if (!_startDate.IsValid)
                    {
                        throw new ValidationException(PELVELIO.Presentation.LocalResources.GlobalRes.Err_InvalidStartDate);
                    }

                    ValidateProperty("StartDate");
                }
                finally
                {
                    UpdatePropertySource("EndDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the end date property identifier.
        /// </summary>
        public ValidatedDate EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                ActivitySeries.SetCompletedDate(_endDate.ToDate());
                NotifyOfPropertyChange(() => EndDate);

                if (!_endDate.IsValid)
                {
                    throw new ValidationException(PELVELIO.Presentation.LocalResources.GlobalRes.Err_InvalidEndDate);
                }

                ValidateProperty("EndDate");
            }
        }

        /// <summary>
        /// Gets or sets the activity book property identifier.
        /// </summary>
        [DomainValidationProperty(Name = "Type")]
        public ActivityTypeItemViewModel Book
        {
            get 
            {
                return _book; 
            }
            set
            {
                _book = value;

                if (_book == null)
                    ActivitySeries.Type = null;
                else
                    ActivitySeries.Type = _book.ActivityType;

                NotifyOfPropertyChange(() => Book);

                if (ActivitySeries.Type == null)
                {
                    switch (ActivityCategory.Id)
                    {
                        case ActivityCategoryId.StudyCircle:
                            throw new ValidationException(PELVELIO.Presentation.LocalResources.ActivityRes.Err_StudyCircleBookRequired);
                        case ActivityCategoryId.ChildrensClass:
                            throw new ValidationException(PELVELIO.Presentation.LocalResources.ActivityRes.Err_ChildrensClassGradeRequired);
                    }
                }

                ValidateProperty("Book");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the activity is completed.
        /// </summary>
        public bool IsCompletedStatus
        {
            get
            {
                return ActivitySeries.IsCompleted;
            }

            set
            {
                if (value == ActivitySeries.IsCompleted)
                    return;
                ActivitySeries.SetCompleted(value);
                NotifyOfPropertyChange(() => IsCompletedStatus);
                NotifyOfPropertyChange(() => Participants);

                //if user unselects 'completed' option, clear end date too
                if (!value)
                {
                    EndDate = new ValidatedDate();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether participants can be marked present.
        /// </summary>
        public virtual bool CanMarkParticipants
        {
            get
            {
                return IsCompletedStatus;
            }
        }

        /// <summary>
        /// Gets the activity category name.
        /// </summary>
        public string ActivityCategoryName
        {
            get
            {
                return ActivityCategory == null ? null : ActivityCategory.Name;
            }
        }

        /// <summary>
        /// Gets or sets the total number of participants.
        /// </summary>
        public string TotalParticipantCount
        {
            get 
            {
                return ActivitySeries.TotalParticipantCount.ToString();
            }

            set
            {
                try
                {
                    ActivitySeries.TotalParticipantCount = Convert.ToInt32(value);
                    NotifyOfPropertyChange(() => TotalParticipantCount);
                    ValidateProperty("TotalParticipantCount");
                }
                catch (FormatException)
                {
                    throw new ValidationException(PELVELIO.Presentation.LocalResources.ActivityRes.Err_InvalidNumber);
                }
                catch (OverflowException)
                {
                    throw new ValidationException(PELVELIO.Presentation.LocalResources.ActivityRes.Err_InvalidNumber);
                }
                finally
                {
                    UpdatePropertySource("BahaiParticipantCount");
                }
            }
        }

        /// <summary>
        /// Gets or sets the baha'i participant count.
        /// </summary>
        public string BahaiParticipantCount
        {
            get
            {
                return ActivitySeries.BahaiParticipantCount.ToString();
            }

            set
            {
                try
                {
                    ActivitySeries.BahaiParticipantCount = Convert.ToInt32(value);
                    NotifyOfPropertyChange(() => BahaiParticipantCount);
                    ValidateProperty("BahaiParticipantCount");
                }
                catch (FormatException)
                {
                    throw new ValidationException(PELVELIO.Presentation.LocalResources.ActivityRes.Err_InvalidNumber);
                }
                catch (OverflowException)
                {
                    throw new ValidationException(PELVELIO.Presentation.LocalResources.ActivityRes.Err_InvalidNumber);
                }
            }
        }

        /// <summary>
        /// Gets the details displayed next to the participant list.
        /// </summary>
        /// <example>
        /// A typical value would be:
        ///     "10 participants / 4 Bahais"
        /// </example>
        public string ParticipantListCounts
        {
            get
            {
                int totalParticipants = GetTotalParticipantCount();
                int bahaiParticipants = GetBahaiParticipantCount();

                string participantCounter = string.Format("{0} {1} {2} {3} {4}", totalParticipants,
                                                          LocalResources.ActivityRes.Participants,
                                                          LocalResources.GlobalRes.Slash, bahaiParticipants,
                                                          LocalResources.ActivityRes.Bahais);
                return participantCounter;
            }
        }

        /// <summary>
        /// Gets the text indicating that participant counts will update from the local list below.
        /// </summary>
        public virtual string UpdateCountText
        {
            get
            {
                return LocalResources.ActivityRes.UpdateFromList;
            }
        }

        /// <summary>
        /// Gets or sets the comments added to this activity series.
        /// </summary>
        public string Comments
        {
            get
            {
                return ActivitySeries.Comments;
            }

            set
            {
                ActivitySeries.Comments = value;
                NotifyOfPropertyChange(() => Comments);
                ValidateProperty("Comments");
            }
        }

        /// <summary>
        /// Gets the list of facilitators for the current activity.
        /// </summary>
        public BindingList<ActivityFacilitatorItemViewModel> Facilitators
        {
            get
            {
                // free up previously used ViewModels
                DisposeList(_facilitators);
                _facilitators = new BindingList<ActivityFacilitatorItemViewModel>();

                ICollection<ActivityFacilitation> facilitation = ActivitySeries.Facilitation;

                foreach (ActivityFacilitation person in facilitation)
                {
                    var facilitator = new ActivityFacilitatorItemViewModel(person, ActivityCategory);
                    facilitator.PropertyChanged += MonitorChanges;

                    _facilitators.Add(facilitator);
                }

                return _facilitators;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected facilitator
        /// </summary>
        public ActivityFacilitatorItemViewModel SelectedFacilitator { get; set; }

        /// <summary>
        /// Gets the list of participants.
        /// </summary>
        public virtual BindingList<ActivityParticipantItemViewModel> Participants
        {
            get
            {
                // free up previously used ViewModels
                DisposeList(_participants);
                _participants = new BindingList<ActivityParticipantItemViewModel>();

                ICollection<ActivityParticipation> participation = ActivitySeries.Participation;

                foreach (ActivityParticipation person in participation)
                {
                    var participant = new ActivityParticipantItemViewModel(person);
                    participant.PropertyChanged += MonitorChanges;

                    _participants.Add(participant);
                }

                return _participants;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected participant
        /// </summary>
        public ActivityParticipantItemViewModel SelectedParticipant { get; set; }

        /// <summary>
        /// Gets the heading for the participants/students list.
        /// </summary>
        public string CurrentParticipantLabel
        {
            get
            {
                switch(ActivityCategory.Id)
                {
                    case ActivityCategoryId.StudyCircle:
                        return PELVELIO.Presentation.LocalResources.ActivityRes.CurrentParticipantsSC;
                    case ActivityCategoryId.JuniorYouthGroup:
                        return PELVELIO.Presentation.LocalResources.ActivityRes.CurrentParticipantsJYG;
                    case ActivityCategoryId.ChildrensClass:
                        return PELVELIO.Presentation.LocalResources.ActivityRes.CurrentParticipantsCC;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this activity supports new participants being added.
        /// </summary>
        public virtual bool CanAddParticipant
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the activity is a Junior Youth Group.
        /// </summary>
        public virtual bool IsJuniorYouthGroup
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the basic activity information (such as location) is valid.
        /// </summary>
        public bool IsBasicInformationValid
        {
            get
            {
                return GetValidationError("SelectedLocation") == null &&
                       GetValidationError("StartDate") == null &&
                       GetValidationError("EndDate") == null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the participation information is valid.
        /// </summary>
        public bool IsParticipationInformationValid
        {
            get
            {
                return GetValidationError("BahaiParticipantCount") == null &&
                       GetValidationError("TotalParticipantCount") == null;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Opens/Launches the task.
        /// </summary>
        public override void Open()
        {
            OpenActivityFinder();
            base.Open();
        }

        #region Menu Item operations

        /// <summary>
        /// Saves the record.
        /// </summary>
        public override void Save()
        {
            if (ValidateAll())
            {
                using (new SessionScope())
                {
                    ActivitySeries.SaveAndFlush();
                }
                
                Mediator.Instance.NotifySubscribers(MediatorMessages.ActivityAddUpdateDelete, ActivitySeries);

                // required to link associated popup tabs with local object
                Mode = FormMode.Open;
                NotifyOfPropertyChange(() => DisplayName); 
            }

            base.Save();
        }
        #endregion
        #endregion

        #region UI-Related Actions -> Form
        private void CreateIndividual()
        {
            IndividualFormViewModel viewModel = new IndividualFormViewModel();
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, viewModel);
        }
        #endregion

        #region UI-Related Actions -> Facilitators
        /// <summary>
        /// Creates a new individual and adds him/her to the list the list of facilitators.
        /// </summary>
        public void CreateNewFacilitator()
        {
            CreateIndividual();
        }

        #region UI link
        /// <summary>
        /// Adds a new individual to the current list of facilitators.
        /// </summary>
        public void AddFacilitator()
        {
            FinderHostViewModel viewModel =
                FinderHostViewModel.CreateIndividualFinderHost(FinderMode.PickMultiple);
            viewModel.ItemAdded += FacilitatorAdded;

            IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
            dialog.ShowModalDialog(viewModel, 300, 550);
        }
        #endregion

        /// <summary>
        /// Adds a new individual to the current list of facilitators.
        /// </summary>
        /// <param name="facilitator">Individual to be added as a facilitator.</param>
        public void AddFacilitator(Individual facilitator)
        {
            string message;

            ActivitySeries.AddFacilitator(facilitator, out message);

            if (!string.IsNullOrEmpty(message))
            {
                IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
                dialog.ShowMessage(message, LocalResources.ActivityRes.Add_Facilitator, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                NotifyOfPropertyChange(() => Facilitators);
            }
        }

        /// <summary>
        /// Removes a facilitator from the activity.
        /// </summary>
        public void RemoveFacilitator(object facilitator)
        {
            RemoveFacilitator(facilitator as Individual, false);
        }

        /// <summary>
        /// Remove a facilitator from the activity.
        /// </summary>
        /// <param name="facilitator">Facilitator to be removed.</param>
        /// <param name="silentErrors">When true, users are not asked for confirmation and no error messages are shown.</param>
        public void RemoveFacilitator(Individual facilitator, bool silentErrors)
        {
            IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
            MessageBoxResult result = silentErrors ? MessageBoxResult.Yes : 
                dialog.ShowMessage(LocalResources.ActivityRes.RemoveFacilitatorConfirmation, LocalResources.GlobalRes.Warning,
                                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                string message;
                ActivitySeries.RemoveFacilitator(facilitator, out message);

                if (!string.IsNullOrEmpty(message))
                {
                    if(!silentErrors)
                    {
                        IDialogManager messageBox = ObjectFactory.GetInstance<IDialogManager>();
                        messageBox.ShowMessage(message, LocalResources.ActivityRes.Remove_Facilitator, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    NotifyOfPropertyChange(() => Facilitators);
                }
            }
        }
        #endregion

        #region UI-Related Actions -> Participants
        /// <summary>
        /// Creates a new individual and adds him/her to the list the list of participants.
        /// </summary>
        public void CreateNewParticipant()
        {
            CreateIndividual();
        }

        #region UI Link
        /// <summary>
        /// Adds a new individual to the current list of participants.
        /// </summary>
        public virtual void AddParticipant()
        {
            FinderHostViewModel viewModel =
                FinderHostViewModel.CreateIndividualFinderHost(FinderMode.PickMultiple);
            viewModel.ItemAdded += ParticipantAdded;

            IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
            dialog.ShowModalDialog(viewModel, 300, 550);
        }

        #endregion

        /// <summary>
        /// Adds a new individual to the current list of participants.
        /// </summary>
        /// <param name="individual">Individual to be added as a participant.</param>
        public virtual void AddParticipant(Individual individual)
        {
            AddParticipant(ActivitySeries, individual);
        }

        public void AddParticipant(ActivitySeries activity, Individual participant)
        {
            string message;
            activity.AddParticipant(participant, out message);

            if (!string.IsNullOrEmpty(message))
            {
                IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
                dialog.ShowMessage(message, LocalResources.ActivityRes.AddParticipant, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                NotifyOfPropertyChange(() => Participants);
                NotifyOfPropertyChange(() => ParticipantListCounts);
            }
        }

        /// <summary>
        /// Removes a participant from the activity.
        /// </summary>
        /// <param name="activity">Activity series where the participant is associated.</param>
        /// <param name="individual">Individual to be removed as a participant.</param>
        /// <param name="silentErrors">When true, users are not asked for confirmation and no error messages are shown.</param>
        public virtual void RemoveParticipant(ActivitySeries activity, Individual individual, bool silentErrors)
        {
            IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
            MessageBoxResult result = silentErrors ? MessageBoxResult.Yes :
                dialog.ShowMessage(LocalResources.ActivityRes.RemoveParticipantConfirmation, LocalResources.GlobalRes.Warning,
                                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                string message;
                activity.RemoveParticipant(individual, out message);

                if (!string.IsNullOrEmpty(message))
                {
                    if(!silentErrors)
                    {
                        IDialogManager messageBox = ObjectFactory.GetInstance<IDialogManager>();
                        messageBox.ShowMessage(message, LocalResources.ActivityRes.Remove_Participant, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    NotifyOfPropertyChange(() => Participants);
                    NotifyOfPropertyChange(() => ParticipantListCounts);
                }
            }
        }

        /// <summary>
        /// Removes a participant from the activity.
        /// </summary>
        /// <param name="individual">Individual to be removed as a participant.</param>
        public virtual void RemoveParticipant(object individual)
        {
            RemoveParticipant(ActivitySeries, (Individual)individual, false);
        }

        /// <summary>
        /// Removes a participant from the activity.
        /// </summary>
        /// <param name="individual">Individual to be removed as a participant.</param>
        /// <param name="silentErrors">When true, users are not asked for confirmation and no error messages are shown.</param>
        public virtual void RemoveParticipant(Individual individual, bool silentErrors)
        {
            RemoveParticipant(ActivitySeries, individual, silentErrors);
        }
        #endregion

        /// <summary>
        /// Computes and updates total and Baha'i participant counts.
        /// </summary>
        public virtual void UpdateParticipantCounts()
        {
            BahaiParticipantCount = "0";
            TotalParticipantCount = "0";
            
            TotalParticipantCount = GetTotalParticipantCount().ToString();
            BahaiParticipantCount = GetBahaiParticipantCount().ToString();
        }

        /// <summary>
        /// Opens a new tab for the participants.
        /// </summary>
        /// <param name="participant">The participant.</param>
        public void OpenIndividual(Individual participant)
        {
            if (participant != null)
            {
                IndividualFormViewModel viewModel = new IndividualFormViewModel(participant.Id);
                Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, viewModel);
            }
        }

        /// <summary>
        /// Deletes the current record.
        /// </summary>
        /// <remarks>
        /// This method prompts the user for confirmation before deleting the record.
        /// </remarks>
        public override void Delete()
        {
            IDialogManager dialog = ObjectFactory.GetInstance<IDialogManager>();
            MessageBoxResult result = dialog.ShowMessage(LocalResources.GlobalRes.DeletionConfirmation,
                                         LocalResources.GlobalRes.Warning,
                                         MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                base.Delete();
                Mediator.Instance.NotifySubscribers(MediatorMessages.ActivityAddUpdateDelete, ActivitySeries);
            }
        }

        /// <summary>
        /// Evaluate whether the specified object is equal to this object.
        /// </summary>
        /// <param name="obj">Object to evaluate.</param>
        /// <returns>True if the specified object is equal to this, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as ActivityFormViewModel;
            if (other == null)
            {
                return false;
            }

            if (!ActivityCategory.Equals(other.ActivityCategory))
            {
                return false;
            }
            
            return base.Equals(obj);
        }

        /// <summary>
        /// Computes the hashcode for the current object.
        /// </summary>
        /// <returns>Hashcode</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        protected override void OnInitialize()
        {
            TaskCentre = TaskCentre.RecordsActivities;

            NonDirtyFields.Add("IsBasicInformationValid");
            NonDirtyFields.Add("IsParticipationInformationValid");
            NonDirtyFields.Add("SelectedLocation");
            NonDirtyFields.Add("HasCompletionDate");
            NonDirtyFields.Add("CanAddParticipant");

            BookOptions = new ObservableCollection<ActivityTypeItemViewModel>();
            IEnumerable<ActivityType> bookTypes = ActivityType.FindByCategory(ActivityCategory);
            foreach (ActivityType book in bookTypes)
            {
                BookOptions.Add(new ActivityTypeItemViewModel(book));
            }

            // load data fields in Open mode
            if (Mode == FormMode.Open)
            {
                var book = BookOptions.FirstOrDefault(x => x.ActivityType.Equals(ActivitySeries.Type));
                if (book != null)
                    Book = book;

                if (ActivitySeries.StartDate != null)
                {
                    StartDate.Year = ActivitySeries.StartDate.Value.Year;
                    StartDate.Month = ActivitySeries.StartDate.Value.Month;
                }
                if (ActivitySeries.EndDate != null)
                {
                    EndDate.Year = ActivitySeries.EndDate.Value.Year;
                    EndDate.Month = ActivitySeries.EndDate.Value.Month;
                }
            }

            LocalitySelector = new LocationSelectorViewModel(ActivitySeries.Location, new LocalitySearch());
            LocalitySelector.LocationChanged += LocalitySelector_LocationChanged;
            LocalitySelector.PropertyChanged += MonitorChanges;

            // subscribe for mediator messages
            Mediator.Instance.Subscribe(MediatorMessages.IndividualUpdated, OnIndividualUpdated);
            Mediator.Instance.Subscribe(MediatorMessages.IndividualDeleted, OnIndividualDeleted);
            Mediator.Instance.Subscribe(MediatorMessages.LocationAddUpdateDelete, OnLocalityChanged);

            base.OnInitialize();
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();

            // remove subscription for mediator messages
            Mediator.Instance.Unsubscribe(MediatorMessages.IndividualUpdated, OnIndividualUpdated);
            Mediator.Instance.Unsubscribe(MediatorMessages.IndividualDeleted, OnIndividualDeleted);
            Mediator.Instance.Unsubscribe(MediatorMessages.LocationAddUpdateDelete, OnLocalityChanged);

            // free up resources
            DisposeList(Facilitators);
            DisposeList(Participants);

            if (LocalitySelector != null)
            {
                LocalitySelector.PropertyChanged -= MonitorChanges;
                LocalitySelector.Dispose();
            }
        }

        public override void SetValidationError(string propertyName, string error)
        {
            base.SetValidationError(propertyName, error);
            NotifyOfPropertyChange(() => IsBasicInformationValid);
            NotifyOfPropertyChange(() => IsParticipationInformationValid);
        }

        #region Event Handlers
        /// <summary>
        /// Handles changes to the activity's location.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void LocalitySelector_LocationChanged(object sender, LocationSelectorEventArgs e)
        {
            bool originalState = Dirty;
            ActivitySeries.Location = e.TargetLocation as Locality;
            Dirty = (e.IsRefreshOnly) ? originalState : true;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Gets activity participant count.
        /// </summary>
        /// <returns>Total number of participants in the activity</returns>
        protected virtual int GetTotalParticipantCount()
        {
            return ActivitySeries.Participation.Count;
        }

        /// <summary>
        /// Gets Baha'i participant count.
        /// </summary>
        /// <returns>
        /// Number of participants that are Baha'is
        /// </returns>
        protected virtual int GetBahaiParticipantCount()
        {
            return ActivitySeries.Participation.Count(p => p.Individual.Enrolled == true);
        }

        /// <summary>
        /// Handles message to update records for individuals updated.
        /// </summary>
        /// <param name="param">Individual object.</param>
        protected virtual void OnIndividualUpdated(object param)
        {
            var ind = (Individual)param;
            var individual = ActiveRecordBase<Individual>.Find(ind.Id);

            // update the corresponding record in the Participants list
            ActivityParticipation parti = ActivitySeries.Participation.FirstOrDefault(x => ind.Equals(x.Individual));
            if (parti != null)
            {
                parti.Individual = individual;
            }

            // update the corresponding record in the Facilitators list
            ActivityFacilitation facil = ActivitySeries.Facilitation.FirstOrDefault(x => ind.Equals(x.Individual));
            if (facil != null)
            {
                facil.Individual = individual;
            }

            bool oldDirty = Dirty;
            NotifyOfPropertyChange(() => ParticipantListCounts);
            NotifyOfPropertyChange(() => Participants);
            NotifyOfPropertyChange(() => Facilitators);
            Dirty = oldDirty;
        }

        /// <summary>
        /// Handles message to update records for individuals deleted.
        /// </summary>
        /// <param name="param">Individual object.</param>
        protected virtual void OnIndividualDeleted(object param)
        {
            ActivitySeries.Participation = new List<ActivityParticipation>(ActivitySeries.Participation);
            ActivitySeries.Facilitation = new List<ActivityFacilitation>(ActivitySeries.Facilitation);

            bool oldDirty = Dirty;
            RemoveParticipant((Individual)param, true);
            RemoveFacilitator((Individual)param, true);
            Dirty = oldDirty;
        }

        /// <summary>
        /// Handles message to update records for localies updated.
        /// </summary>
        /// <param name="param">Locality object.</param>
        /// <remarks>
        /// If an individual now lives in a newly assigned locality, the individual is removed from the activity.
        /// </remarks>
        protected virtual void OnLocalityChanged(object param)
        {
            if (Mode == FormMode.Open && !ActiveRecordBase<ActivitySeries>.Exists(ActivitySeries.Id))
            {
                CloseWithoutSave();
            }
            else if (param is Locality)
            {
                // get the original version of the updated locality
                Locality updatedLocality = (Locality)param;
                Locality refreshedLocality = null;
                try
                {
                    refreshedLocality = ActiveRecordBase<Locality>.Find(updatedLocality.Id);
                }
                catch(NotFoundException)
                {
                    // a new locality is being pressented that has not been saved to the repository
                }

                // find all the participants and facilitators, and fix their locality
                // reference to point to the updated object
                UpdateParticipationWithLocalityChange(ActivitySeries, updatedLocality.Id, refreshedLocality);
                UpdateFacilitationWithLocalityChange(ActivitySeries, updatedLocality.Id, refreshedLocality);

                bool oldDirty = Dirty;
                NotifyOfPropertyChange(() => DisplayName); 
                NotifyOfPropertyChange(() => Participants);
                NotifyOfPropertyChange(() => ParticipantListCounts);
                NotifyOfPropertyChange(() => Facilitators);
                Dirty = oldDirty;
            }
        }

        /// <summary>
        /// Updates the activity's participants with the refresehd locality.
        /// </summary>
        /// <param name="activity">Activity participants to be updated.</param>
        /// <param name="localityId">Locality identifier that has changed.</param>
        /// <param name="refreshedLocality">Updated locality data.
        /// <remarks>
        /// When null, persons associated with the locality as participants are removed from the activity.
        /// </remarks>
        /// </param>
        protected void UpdateParticipationWithLocalityChange(ActivitySeries activity, Guid localityId, Locality refreshedLocality)
        {
            activity.Participation = new List<ActivityParticipation>(activity.Participation);
            ActivityParticipation[] participants
                = activity.Participation.Where(x => x.Individual.Location.Id.Equals(localityId)).ToArray();

            string message;
            foreach (ActivityParticipation part in participants)
            {
                if (refreshedLocality == null)
                {
                    activity.RemoveParticipant(part.Individual, out message);
                }
                else
                {
                    part.Individual.Location = refreshedLocality;
                }
            }
        }

        /// <summary>
        /// Updates the activity's facilitators with the refresehd locality.
        /// </summary>
        /// <param name="activity">Activity facilitators to be updated.</param>
        /// <param name="localityId">Locality identifier that has changed.</param>
        /// <param name="refreshedLocality">Updated locality data.
        /// <remarks>
        /// When null, persons associated with the locality as facilitators are removed from the activity.
        /// </remarks>
        /// </param>
        protected void UpdateFacilitationWithLocalityChange(ActivitySeries activity, Guid localityId, Locality refreshedLocality)
        {
            activity.Facilitation = new List<ActivityFacilitation>(activity.Facilitation);
            ActivityFacilitation[] facilitators
                = activity.Facilitation.Where(x => x.Individual.Location.Id.Equals(localityId)).ToArray();

            string message;
            foreach (ActivityFacilitation part in facilitators)
            {
                if (refreshedLocality == null)
                {
                    activity.RemoveFacilitator(part.Individual, out message);
                }
                else
                {
                    part.Individual.Location = refreshedLocality;
                }
            }
        }
        #endregion
     
        #region Other event handlers
        private void FacilitatorAdded(object sender, ItemAddedEventArgs e)
        {
            AddFacilitator((Individual)e.Item);
        }

        private void ParticipantAdded(object sender, ItemAddedEventArgs e)
        {
            AddParticipant((Individual)e.Item);
        }
        #endregion
    }
}
