/*
 * Drives the form for a junior youth group: the group is an ActivitySeries whose child activities
 * are the books it studies. One child at a time can be the "current book", with its own start and
 * end dates. Once marked completed, it moves into a study history of completed children.
 * Separately, the user picks a "participation book" from all children, and the participant list,
 * counts and add, remove and copy commands work on that book. Collection properties rebuild fresh
 * wrapper lists on every read. Several steps save and restore Dirty so that refreshing the view
 * does not count as an edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELVELIO.Presentation.Utility;
using PELVELIO.Domain.Models;
using System.Windows;
using PELVELIO.Presentation.LocalResources;
using System.Collections.ObjectModel;
using Caliburn.PresentationFramework.Filters;
using Castle.ActiveRecord;
using StructureMap;

namespace PELVELIO.Presentation.ViewModels {
    class JuniorYouthGroupViewModel : ActivityFormViewModel {
		/// <summary>
		/// Backing values for the current book's dates, kept even while there is no current
		/// activity; the setters copy them into the activity only when one exists.
		/// </summary>
		private ValidatedDate _currentBookStartDate = new ValidatedDate();
		private ValidatedDate _currentBookEndDate = new ValidatedDate();
        private ActivitySeries _currentActivity;
        /// <summary>
        /// Holds only the list most recently built by StudyHistory, so that the next read can
        /// dispose it before building a new one.
        /// </summary>
        private BindingList<JuniorYouthGroupStudyActivity> _studyHistory;
        private bool _isCurrentBookCompletedStatus;
        private JuniorYouthGroupStudyActivity _selectedParticipationBook;
        /// <summary>
        /// Last list built by the Participants getter; CanCopyParticipants reads this field instead
        /// of rebuilding the list.
        /// </summary>
        private BindingList<ActivityParticipantItemViewModel> _participants;
		/// <summary>
		/// Both constructors look up the junior youth group category so that the base form always
		/// shows this category, whether it opens an existing series by id or starts a new one.
		/// </summary>
		public JuniorYouthGroupViewModel(Guid activityId) : base(activityId) {
            this.ActivityCategory = ActiveRecordBase<ActivityCategory>.Find(ActivityCategoryId.JuniorYouthGroup);
		}

		public JuniorYouthGroupViewModel() {
            this.ActivityCategory = ActiveRecordBase<ActivityCategory>.Find(ActivityCategoryId.JuniorYouthGroup);
		}
        public ObservableCollection<ActivityTypeItemViewModel> CurrentBookOptions { get; set; }
        /// <summary>
        /// Resolves the current book by matching the current activity's Type against the loaded
        /// options, so it is null both when there is no current activity and when its type is not
        /// among CurrentBookOptions.
        /// </summary>
        public ActivityTypeItemViewModel CurrentBook {
            get {
                if ( CurrentActivity != null )
                    return this.CurrentBookOptions.FirstOrDefault(
                                x => x.ActivityType.Equals(this.CurrentActivity.Type));
                else
                    return null;
            }
            set {
                // Choosing a book when none is current creates a new child activity at the series'
                // location and attaches it in both directions, through Parent and
                // AddChildActivity. Choosing a different book later only changes that child's
                // Type.
                if ( value != null ) {
                    if ( this.CurrentActivity == null ) {
                        ActivitySeries newActivity = new ActivitySeries {
                            Location = this.ActivitySeries.Location
                        };
                        newActivity.Parent = this.ActivitySeries;
                        this.ActivitySeries.AddChildActivity(newActivity);
                        this.CurrentActivity = newActivity;
                    }
                    this.CurrentActivity.Type = value.ActivityType;
                } else {
                    // Clearing only drops the reference held here; the child activity itself is
                    // not removed from the series by this setter.
                    this.CurrentActivity = null;
                }
                // The set of children may have changed, so the participation selection is
                // recomputed before the dependent properties are announced.
                RefreshSelectedParticipationBook();
                this.NotifyOfPropertyChange(() => this.CurrentBook);
                this.NotifyOfPropertyChange(() => this.HasCurrentBook);
                this.NotifyOfPropertyChange(() => this.ParticipationBookOptions);
            }
        }
        public bool HasCurrentBook {
            get {
                return this.CurrentBook != null;
            }
        }
        public ActivitySeries CurrentActivity {
            get {
                return this._currentActivity;
            }
            set {
                this._currentActivity = value;
                this.NotifyOfPropertyChange(() => this.CurrentActivity);
                // CurrentBook is derived from this property, so the view must hear about both.
                this.NotifyOfPropertyChange(() => this.CurrentBook);
            }
        }
        #region CurrentBookStartDate
        [DomainValidationProperty(Name = "StartDate")]
        public ValidatedDate CurrentBookStartDate {
            get {
                return _currentBookStartDate;
            }
            set {
                this._currentBookStartDate = value;
                // The date is written to the model before validation, so an invalid entry still
                // reaches the activity and is then reported by the exception below.
                if ( this.CurrentActivity != null )
                    this.CurrentActivity.StartDate = this._currentBookStartDate.ToDate();
                this.NotifyOfPropertyChange(() => this.CurrentBookStartDate);

                try {
                    if ( !this._currentBookStartDate.IsValid ) {
                        throw new ValidationException(GlobalRes.Err_InvalidStartDate);
                    }
                    if ( CurrentActivity != null )
                        this.ValidateProperty(CurrentActivity, "CurrentBookStartDate");
                } finally {
                    // Runs whether validation passes or throws, so the end-date binding is
                    // refreshed after every start-date change.
                    this.UpdatePropertySource("CurrentBookEndDate");
                }
            }
        }
        #endregion
        #region CurrentBookEndDate
        [DomainValidationProperty(Name = "EndDate")]
        public ValidatedDate CurrentBookEndDate {
            get {
                return this._currentBookEndDate;
            }
            set {
                this._currentBookEndDate = value;
                if ( this.CurrentActivity != null )
                    this.CurrentActivity.SetCompletedDate(this._currentBookEndDate.ToDate());
                this.NotifyOfPropertyChange(() => this.CurrentBookEndDate);
                // Unlike the start date, there is no finally block here, so nothing else is
                // refreshed when this throws.
                if ( this._currentBookEndDate.IsValid == false ) {
                    throw new ValidationException(GlobalRes.Err_InvalidEndDate);
                }

                if ( CurrentActivity != null )
                    this.ValidateProperty(CurrentActivity, "CurrentBookEndDate");

            }
        }
        #endregion

        public string CurrentActivityParticipationCount {
            get {
                // With no current activity the resource string is formatted with an empty count
                // rather than zero.
                return String.Format(ActivityRes.CurrentParticipantCount, CurrentActivity == null ? "" : CurrentActivity.Participation.Count.ToString());
            }
        }
        #region StudyHistory
        public BindingList<JuniorYouthGroupStudyActivity> StudyHistory {
            get {
                // Each read disposes the previous wrapper list and builds a new one from the
                // series' completed children, in ascending ChildSequence order. Every item is
                // hooked to MonitorChanges so that edits inside history rows reach the form.
                this.DisposeList(this._studyHistory);
                this._studyHistory = new BindingList<JuniorYouthGroupStudyActivity>();
                if (this.ActivitySeries.Children.Count > 0) {
                    foreach (ActivitySeries childActivity in
                                this.ActivitySeries.Children.Where(x => x.IsCompleted == true).OrderBy(x =>x.ChildSequence)) {
                        JuniorYouthGroupStudyActivity studyItem 
                                    = new JuniorYouthGroupStudyActivity(childActivity);
                        studyItem.PropertyChanged += MonitorChanges;
                        _studyHistory.Add(studyItem);
                    }
                }
                return _studyHistory;
            }
        }
        #endregion
        public JuniorYouthGroupStudyActivity SelectedStudyHistoryItem {
            get;
            set;
        }
        #region IsCurrentBookCompletedStatus
        public bool IsCurrentBookCompletedStatus {
            get {
                return this._isCurrentBookCompletedStatus;
            }
            set {
                this._isCurrentBookCompletedStatus = value;
                this.NotifyOfPropertyChange(() => this.IsCurrentBookCompletedStatus);
                // Unchecking "completed" discards any end date already entered, and that date is
                // also pushed to the current activity through the CurrentBookEndDate setter.
                if ( value == false ) {
                    this.CurrentBookEndDate = new ValidatedDate();
                }
            }
        }
        #endregion
        public override string UpdateCountText {
            get {
                return ActivityRes.UpdateFromCurrentBook;
            }
        }
        #region ParticipationBookOptions
        /// <summary>
        /// In Junior Youth Group Diary, the valid options are in the an nurturing sequence 
        /// so just return the child activities as options
        /// </summary>
        public BindingList<JuniorYouthGroupStudyActivity> ParticipationBookOptions {
            get {
                // Unlike StudyHistory, this includes every child, completed or not, sorted by
                // descending ChildSequence. For children with sequences 1, 2 and 3 the order is 3,
                // 2, 1, so the first option is the highest sequence. The wrappers are new on every
                // read, but they wrap the same child activity objects, so changes made through
                // them persist.
                List<JuniorYouthGroupStudyActivity> result = this.ActivitySeries.Children.Select(childActivity =>
                                new JuniorYouthGroupStudyActivity(childActivity)).ToList();
                result.Sort((a1, a2) => a2.Activity.ChildSequence.CompareTo(a1.Activity.ChildSequence));
                return new BindingList<JuniorYouthGroupStudyActivity>(result);
            }
        }
        #endregion

        public JuniorYouthGroupStudyActivity SelectedParticipationBook {
            get {
                return this._selectedParticipationBook;
            }
            set {
                // Changing the selection only changes which book is viewed, so Dirty is restored
                // after the notifications, whatever they set it to.
                bool wasDirty = Dirty;
                this._selectedParticipationBook = value;
                this.NotifyOfPropertyChange(() => this.Participants);
                this.NotifyOfPropertyChange(() => this.ParticipantListCounts);
                this.NotifyOfPropertyChange(() => this.CanAddParticipant);
                this.NotifyOfPropertyChange(() => this.CanMarkParticipants);
                this.NotifyOfPropertyChange(() => this.SelectedParticipationBook);
                this.Dirty = wasDirty;
            }
        }
        public override bool CanMarkParticipants {
            get {
                // Participants can only be marked on a book that has already been completed.
                return this.SelectedParticipationBook != null &&
                       this.SelectedParticipationBook.Activity.IsCompleted;
            }
        }
        #region Participants
        public override BindingList<ActivityParticipantItemViewModel> Participants {
            get {
                // Rebuilt on every read from the selected book's Participation, disposing the
                // previous list. Returns an empty list when no book is selected.
                this.DisposeList(this._participants);
                this._participants = new BindingList<ActivityParticipantItemViewModel>();
                if (this.SelectedParticipationBook != null) {
                    ICollection<ActivityParticipation> participants
                            = this.SelectedParticipationBook.Activity.Participation;
                    foreach (ActivityParticipation participant in participants) {
                        ActivityParticipantItemViewModel participantVM
                            = new ActivityParticipantItemViewModel(participant);
                        participantVM.PropertyChanged += MonitorChanges;
                        _participants.Add(participantVM);
                    }
                }
                return _participants;
            }
        }
        #endregion
        public override string DisplayName {
            get {
                // For a new or unsaved form with no book chosen yet, the title becomes category
                // name, colon, location name; otherwise the base title is used.
                if ( this.Mode != FormMode.Open && this.CurrentBook == null && this.ActivitySeries.Location != null ) {
                    return this.ActivityCategoryName +
                           GlobalRes.Colon +
                           this.ActivitySeries.Location.Name;
                }
                return base.DisplayName;
            }
        }
        public override string StartDateLabel {
            get {
                return ActivityRes.JYGStartDate;
            }
        }
        public override string EndDateLabel {
            get {
                return ActivityRes.JYGEndDate;
            }
        }
        #region IsDoingServiceProjects
        public bool IsDoingServiceProjects {
            get {
                // Reads and writes the series' ServiceProject flag directly, with no local copy.
                return this.ActivitySeries.ServiceProject;
            }
            set {
                this.ActivitySeries.ServiceProject = value;
                this.NotifyOfPropertyChange(() => this.IsDoingServiceProjects);
            }
        }
        #endregion
        #region CanAddParticipant

        public override bool CanAddParticipant {
            get {
                return (this.SelectedParticipationBook != null);
            }
        }
        #endregion
        public override bool IsJuniorYouthGroup {
            get {
                return true;
            }
        }

        public bool IsStudyHistoryInformationValid {
            get {
                // True only when neither current-book date has a recorded validation error;
                // SetValidationError announces a change to this after every update.
                return (this.GetValidationError("CurrentBookStartDate") == null &&
                        this.GetValidationError("CurrentBookEndDate") == null);
            }
        }

        /// <summary>
        /// Bubble up the popup for the selected history line item
        /// </summary>
        /// <param name="activity"></param>
        public void EditActivityHistoryItem(ActivitySeries activity) {
            // The popup edits the given history activity in a 250 by 250 modal dialog. When the
            // popup raises BookSelected, the study history list is rebuilt.
            if ( activity != null ) {
                JuniorYouthGroupBookPopupViewModel popup
                        = new JuniorYouthGroupBookPopupViewModel(activity);
                popup.BookSelected += this.Popup_BookSelected;
                var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
                dialogManager.ShowModalDialog(popup, 250, 250);
            }
        }

        /// <summary>
        /// When this method is called, the activity series passed
        /// in is a Diary entry from the flow station participation history.
        /// </summary>
        /// <param name="activitySeries"></param>
        public void RemoveActivityHistoryItem(ActivitySeries activitySeries) {
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            var result = dialogManager.ShowMessage(ActivityRes.RemoveStudyHistoryItemConfirmation, 
                                        GlobalRes.Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Nothing changes unless the user confirms. After removal, the history and the option
            // lists are rebuilt, and the selection moves to the new first option because the
            // removed child may have been the selected one.
            if ( result == MessageBoxResult.Yes ) {
                this.ActivitySeries.RemoveChildActivity(activitySeries);
                this.NotifyOfPropertyChange(() => this.StudyHistory);
                this.NotifyOfPropertyChange(() => this.ParticipationBookOptions);
                this.RefreshSelectedParticipationBook();
            }
        }

        public override void AddParticipant(Individual i) {
            // Adds to the selected participation book, not to the current book, so a book must be
            // selected first; CanAddParticipant enforces this.
            this.AddParticipant(this.SelectedParticipationBook.Activity, i);
            this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
            this.NotifyOfPropertyChange(() => this.StudyHistory);
        }

        /// <summary>
        /// Copies the participation
        /// </summary>
        [Dependencies("SelectedParticipationBook", "Participants")]
        public void CopyParticipants() {
            JYGCopyParticipantsViewModel popup = new JYGCopyParticipantsViewModel(this);
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            dialogManager.ShowModalDialog(popup, 250, 350);
            // The selected book's participants are replaced only when the popup reports that the
            // user chose to copy.
            if ( popup.DoCopy ) {
                this.SelectedParticipationBook.Activity.SetParticipants(popup.ParticipantList);
                this.NotifyOfPropertyChange(() => this.Participants);
                this.NotifyOfPropertyChange(() => this.ParticipantListCounts);
                this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
            }
        }
        public bool CanCopyParticipants() {
            // Copying is offered only when there is another book to copy from, because the option
            // count must exceed one, and when the selected book's last built participant list is
            // empty.
            return this.SelectedParticipationBook != null &&
                   this.ParticipationBookOptions.Count > 1 &&
                   this._participants.Count == 0;
        }
        public override void RemoveParticipant(Object individual) {
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            var result = dialogManager.ShowMessage(ActivityRes.RemoveParticipantConfirmation,
                                        GlobalRes.Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if ( result == MessageBoxResult.Yes ) {
                // The argument arrives as an object from the view and is cast to Individual, then
                // removed from the selected book after confirmation.
                this.RemoveParticipant(this.SelectedParticipationBook.Activity, (Individual)individual, true);
                this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
                this.NotifyOfPropertyChange(() => this.StudyHistory);
            }
        }

        /// <summary>
        /// User enters information about the completed book and
        /// then it is moved to the study history
        /// </summary>
        [Dependencies("CurrentBookStartDate", "IsCurrentBookCompletedStatus", "CurrentBookEndDate")]
        public void MoveCurrentBookToStudyHistory() {
            // The activity is marked completed before CurrentBook is cleared, because clearing it
            // drops the reference to the activity.
            this.CurrentActivity.SetCompleted(true);
            // Clearing the current book first means the date resets below no longer write into the
            // finished activity, since both date setters only touch CurrentActivity when it is
            // non-null.
            this.CurrentBook = null;
            this.IsCurrentBookCompletedStatus = false;
            this.CurrentBookStartDate = new ValidatedDate();
            this.CurrentBookEndDate = new ValidatedDate();
            this.NotifyOfPropertyChange(() => this.CurrentBook);
            this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
            this.NotifyOfPropertyChange(() => this.StudyHistory);
            this.NotifyOfPropertyChange(() => this.ParticipationBookOptions);
        }
        public bool CanMoveCurrentBookToStudyHistory() {
            bool result = false;
            // Requires a current book, the completed flag and two well-formed dates. The domain
            // validation of the activity's start and end date must also pass; a
            // ValidationException from it just yields false.
            if ( this.HasCurrentBook && IsCurrentBookCompletedStatus 
                            && CurrentBookStartDate.IsValid && CurrentBookEndDate.IsValid ) {
                try {
                    ValidateProperty(CurrentActivity, "StartDate");
                    ValidateProperty(CurrentActivity, "EndDate");
                    result = true;
                } catch ( ValidationException ) {
                }
            }
            return result;
        }


        #region Event Handlers
        private void Popup_BookSelected(object sender, BookSelectedEventArgs e) {
            this.NotifyOfPropertyChange(() => this.StudyHistory);
        }
        #endregion

        public override void Create() {
            // Before the base create runs, subscribers are told to open a fresh, empty junior
            // youth group form.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel,
                                            new JuniorYouthGroupViewModel());
            base.Create();
        }

        protected override void OnInitialize() {
			// Changes to these named properties are excluded from making the form dirty.
			NonDirtyFields.Add("SelectedStudyActivity");
            NonDirtyFields.Add("CanAddParticipant");
            NonDirtyFields.Add("CanAddNewActivity");
            // The book options must exist before SetCurrentActivity runs, because setting
            // CurrentActivity announces CurrentBook, and CurrentBook reads CurrentBookOptions.
            this.CurrentBookOptions = new ObservableCollection<ActivityTypeItemViewModel>();
            IEnumerable<PELVELIO.Domain.Models.ActivityType> activityTypes
                            = ActivityType.GetAllJuniorYouthBooks();
            foreach ( PELVELIO.Domain.Models.ActivityType activityType in activityTypes ) {
                this.CurrentBookOptions.Add(new ActivityTypeItemViewModel(activityType));
            }
            // An opened series restores its unfinished book and participation selection. A new
            // series is typed as a junior youth group instead.
            if ( this.Mode == FormMode.Open ) {
                SetCurrentActivity();
                RefreshSelectedParticipationBook();
            } else {
                this.ActivitySeries.Type = ActivityType.GetJuniorYouthGroupType();
            }
            base.OnInitialize();
        }

        private void SetCurrentActivity() {
            // Only the last child in the Children collection is considered: it becomes the current
            // book if it is not completed. Only its start date is copied into the form; the end
            // date starts blank.
            var last = this.ActivitySeries.Children.LastOrDefault();
            if ( last != null && !last.IsCompleted ) {
                this.CurrentActivity = last;
                if ( this.CurrentActivity.StartDate != null )
                    this.CurrentBookStartDate
                            = new ValidatedDate {
                                Year = this.CurrentActivity.StartDate.Value.Year,
                                Month = this.CurrentActivity.StartDate.Value.Month,
                                Day = this.CurrentActivity.StartDate.Value.Day
                            };
            }
        }

        /// <summary>
        /// either sets the current, most recent study history item,
        /// or sets it to the first in the list, which would be the last
        /// childSequence, which would be the last book in the study history
        /// </summary>
        private void RefreshSelectedParticipationBook() {
            // Setting null first means the assignment below always raises the full set of
            // participant notifications, even when the first option is unchanged.
            SelectedParticipationBook = null;
            var options = this.ParticipationBookOptions;
            this.SelectedParticipationBook = options.Count > 0 ? options.First() : null;
        }

        protected override void OnShutdown() {
            // Reading StudyHistory disposes the previously built list and builds a new one, and
            // that new list is then disposed.
            this.DisposeList(this.StudyHistory);
            base.OnShutdown();
        }



        protected override int GetTotalParticipantCount() {
            // The base counts come from the selected participation book, and a book with no
            // selection counts as 0.
            if ( this.SelectedParticipationBook != null ) {
                return this.SelectedParticipationBook.Activity.Participation.Count;
            } else
                return 0;
        }
        protected override int GetBahaiParticipantCount() {
            if ( this.SelectedParticipationBook != null ) {
                return this.SelectedParticipationBook.Activity.Participation
                        .Count(x => x.Individual.Enrolled == true);
            } else
                return 0;
        }
        public override void UpdateParticipantCounts() {
            // Unlike the two counts above, these totals come from the current book, not the
            // selected participation book. With no current book, both show 0.
            this.BahaiParticipantCount = "0";
            this.TotalParticipantCount = "0";
            var total = CurrentActivity == null ? 0 : this.CurrentActivity.Participation.Count;
            var enrolled = CurrentActivity == null ? 0 :
                            CurrentActivity.Participation.Count(p => p.Individual.Enrolled == true);

            this.TotalParticipantCount = total.ToString();
            this.BahaiParticipantCount = enrolled.ToString();
        }

        public override void SetValidationError(string propertyName, string error) {
            base.SetValidationError(propertyName, error);
            NotifyOfPropertyChange(()=>IsStudyHistoryInformationValid);
        }

        #region SIDE-DOORS
        protected override void OnIndividualUpdated(Object param) {
            // because of data context caching, participants within ParticipationBookOptions
            // are not the same instances as the ones in the current ParticipationBook.
            
            // Find the individual, which will find the correct BOUND instance
            Individual ind = (Individual)param;
            // The individual is reloaded by Id and placed into every book's participation entry
            // that equals the passed individual. The option wrappers share the real child
            // activities, so each replacement lands in the series.
            Individual selectedIndividual =
                         Castle.ActiveRecord.ActiveRecordBase<Individual>.Find(ind.Id);
            // Now look in all Activity options, looking for a possible match
            foreach ( JuniorYouthGroupStudyActivity activity in this.ParticipationBookOptions ) {
                ActivityParticipation activityParticipants
                            = activity.Activity.Participation
                                .FirstOrDefault(x => ind.Equals(x.Individual));

                // if not null, then the individual was, in fact, a participant in that book/activity
                if ( activityParticipants != null ) {
                    // set the attribute within the reference to be the individual that was found
                    activityParticipants.Individual = selectedIndividual;
                }
            }
            // These refreshes follow a change made elsewhere, so Dirty is restored afterwards.
            bool wasDirty = Dirty;
            this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
            this.NotifyOfPropertyChange(() => this.ParticipationBookOptions);
            this.NotifyOfPropertyChange(() => this.StudyHistory);
            Dirty = wasDirty;
            base.OnIndividualUpdated(param);
        }
        protected override void OnIndividualDeleted(Object param) {
            // For each book, a copy of its Participation collection is assigned back before the
            // individual is removed from it. Dirty is saved and restored on each pass, so the
            // removals do not mark the form as edited.
            foreach ( JuniorYouthGroupStudyActivity activity in this.ParticipationBookOptions ) {
                // make certain we are updating what is bound
                activity.Activity.Participation 
                    = new List<ActivityParticipation>(activity.Activity.Participation);
                bool wasDirty = Dirty;
                RemoveParticipant(activity.Activity, (Individual)param, true);
                this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
                this.NotifyOfPropertyChange(() => this.ParticipationBookOptions);
                this.NotifyOfPropertyChange(() => this.StudyHistory);
                Dirty = wasDirty;
            }
            base.OnIndividualDeleted(param);

        }
        protected override void OnLocalityChanged(Object param) {
            base.OnLocalityChanged(param);
            // The base handler always runs first; the rest runs only when the parameter is a
            // Locality.
            if ( !(param is Locality) ) return;
            Locality selectedLocality = (Locality)param;
            Locality updatedLocality = null;
            try {
                // If the locality can no longer be found, NotFoundException leaves updatedLocality
                // null, and null is what each book's participation update then receives.
                updatedLocality = ActiveRecordBase<Locality>.Find(selectedLocality.Id);
            } catch ( NotFoundException ) { }
            foreach ( JuniorYouthGroupStudyActivity activity in this.ParticipationBookOptions ) {
                UpdateParticipationWithLocalityChange(activity.Activity, selectedLocality.Id, updatedLocality);
            }
            // Dirty is kept as it was before the notifications, because the change came from
            // outside this form.
            bool wasDirty = Dirty;
            this.NotifyOfPropertyChange(() => this.CurrentActivityParticipationCount);
            this.NotifyOfPropertyChange(() => this.ParticipationBookOptions);
            this.NotifyOfPropertyChange(() => this.StudyHistory);
            Dirty = wasDirty;
        }
        #endregion

    }
}
