/*
 * Edits one Individual record, either loaded by id in Open mode or newly created in New mode. Its
 * properties wrap the entity's fields and raise change notifications and validation on each edit;
 * the gender radio buttons map to a single code, and date of birth and age are kept in step with
 * each other. On initialization it builds a course item for each activity type and, for opened
 * records, a history of participation and facilitation items, which ActivityHistoryItems and
 * Courses filter again on every read. Mediator messages about activity or location changes reload
 * that history, and shutdown unsubscribes from them and disposes the course items and locality
 * selector. Saving validates, persists inside a session scope and switches the form to Open mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;
using StructureMap;

namespace PELVELIO.Presentation.ViewModels
{
    internal class IndividualFormViewModel : FormViewModel
    {
        /// <summary>
        /// Holds the same instance for the form's whole life: the DateOfBirth setter copies Year,
        /// Month and Day into it instead of replacing it, and only the year is marked as required.
        /// </summary>
        private readonly ValidatedDate _dateOfBirth = new ValidatedDate(RequiredDateFields.Year, false);

        /// <summary>
        /// Unfiltered history items, rebuilt by InitializeActivityHistoryItems; it stays empty for
        /// New-mode forms because that method only runs for opened records.
        /// </summary>
        private IList<IndividualActivityHistoryItemViewModel> _allActivityHistoryItems =
            new List<IndividualActivityHistoryItemViewModel>();

        /// <summary>
        /// Undefined means no category has been chosen yet; SetDefaultSelectedActivityCategory only
        /// assigns while it is Undefined, so the first default or user choice sticks through later
        /// age edits.
        /// </summary>
        private ActivityCategoryId _selectedActivityCategory = ActivityCategoryId.Undefined;
        private ActivityHistoryItemFilter _activityHistoryItemFilter;
        private ObservableCollection<ActivityCategoryId> _activityCategoryOptions;
        private IList<IndividualCourseItemViewModel> _allCourses = new List<IndividualCourseItemViewModel>();
        /// <summary>
        /// Caches the last age text read or entered, which lets the Age setter tell whether the
        /// input actually changed.
        /// </summary>
        private string _age;

        protected IndividualFormViewModel(Guid individualId, FormMode formMode) : base(formMode)
        {
            // Runs for Open mode and for derived forms that pass their own mode.
            Individual = Individual.FindById(individualId);
        }

        public IndividualFormViewModel(Guid individualId) : this(individualId, FormMode.Open)
        {
        }

        public IndividualFormViewModel()
            : base(FormMode.New)
        {
            Individual = new Individual();
        }

        #region Observable properties

        /// <summary>
        /// Stored as the base class's ValidationEntity, so base validation runs against this
        /// entity; the getter's cast expects that field to hold an Individual.
        /// </summary>
        public Individual Individual
        {
            get { return (Individual) ValidationEntity; }
            protected set { ValidationEntity = value; }
        }

        public override string DisplayName
        {
            // New mode shows the "Individual" label, a colon and the new-record label; otherwise
            // the person's full name, which Save refreshes once the mode changes.
            get { return Mode == FormMode.New
                             ? string.Format("{0}{1}{2}", LocalResources.IndividualRes.Individual, LocalResources.GlobalRes.Colon, LocalResources.GlobalRes.NewRecord)
                             : Individual.FullName; }
        }

        public override string TaskMenuTitle
        {
            get { return LocalResources.GlobalRes.Individuals; }
        }

        public LocationSelectorViewModel LocalitySelector { get; set; }

        public string GivenName
        {
            get { return Individual.GivenName; }
            set
            {
                // Trims surrounding spaces, letting null pass through unchanged so Trim is never
                // called on it.
                Individual.GivenName = value == null ? value : value.Trim();
                NotifyOfPropertyChange(() => GivenName);
                ValidateProperty("GivenName");
            }
        }

        public string FamilyName
        {
            get { return Individual.FamilyName; }
            set
            {
                Individual.FamilyName = value == null ? value : value.Trim();
                NotifyOfPropertyChange("FamilyName");
            }
        }

        public string Gender
        {
            // Any code other than "F", including an unset gender, displays the Male label.
            get { return Individual.Gender == "F" ? LocalResources.IndividualRes.Female : LocalResources.IndividualRes.Male; }
        }

        /// <summary>
        /// Both radio-button properties validate under the domain name Gender, so a gender error
        /// appears on both buttons.
        /// </summary>
        [DomainValidationProperty(Name = "Gender")]
        public bool IsMale
        {
            get { return Individual.Gender == "M"; }
            set
            {
                // Only a true value writes the code; a false value, sent when the other button is
                // picked, leaves the code alone, so the paired setter decides the result. All
                // three names are notified so both buttons and the display text stay in step.
                if (value) Individual.Gender = "M";
                NotifyOfPropertyChange("Gender");
                NotifyOfPropertyChange("IsMale");
                NotifyOfPropertyChange("IsFemale");
                ValidateProperty("IsMale");
                ValidateProperty("IsFemale");
            }
        }

        [DomainValidationProperty(Name = "Gender")]
        public bool IsFemale
        {
            get { return Individual.Gender == "F"; }
            set
            {
                if (value) Individual.Gender = "F";
                NotifyOfPropertyChange("Gender");
                NotifyOfPropertyChange("IsMale");
                NotifyOfPropertyChange("IsFemale");
                ValidateProperty("IsMale");
                ValidateProperty("IsFemale");
            }
        }

        public ValidatedDate DateOfBirth
        {
            get
            {
                return _dateOfBirth;
            }

            set
            {
                // Copies the parts into the kept instance and then onto the entity, so the
                // displayed date and stored birth fields always agree.
                _dateOfBirth.Year = value.Year;
                _dateOfBirth.Month = value.Month;
                _dateOfBirth.Day = value.Day;
                Individual.YearOfBirth = _dateOfBirth.Year;
                Individual.MonthOfBirth = _dateOfBirth.Month;
                Individual.DayOfBirth = _dateOfBirth.Day;

                NotifyOfPropertyChange(() => DateOfBirth);
                NotifyOfPropertyChange(() => Age);
                NotifyOfPropertyChange(() => AgeCategory);
                // ValidateDateOfBirth throws on an invalid date; the finally block still refreshes
                // the Age binding, so the age shown matches the new birth fields even when the
                // exception propagates.
                try { ValidateDateOfBirth(); }
                finally { UpdatePropertySource("Age"); }
            }
        }

        public string Age
        {
            // Recomputed from the entity on every read and cached; a YearOfBirth of 0 means
            // unknown and gives null instead of an age.
            get { _age = Individual.YearOfBirth == 0 ? null : Individual.Age.ToString(); return _age; }
            set
            {
                // Text equal to the cached value writes nothing and only revalidates the date of
                // birth.
                if (_age == value)
                {
                    ValidateDateOfBirth();
                    return;
                }
                _age = value;
                try
                {
                    // Non-empty text is parsed with Convert.ToInt32, which throws on non-numeric
                    // input; the birth fields are then read back from the entity into DateOfBirth.
                    // Empty or null text clears all three birth parts to 0.
                    if (!string.IsNullOrEmpty(value))
                    {
                        Individual.Age = Convert.ToInt32(value);
                        DateOfBirth = new ValidatedDate(RequiredDateFields.Year, false)
                                          {Year = Individual.YearOfBirth, Month = Individual.MonthOfBirth, Day = Individual.DayOfBirth};
                    }
                    else DateOfBirth = new ValidatedDate(RequiredDateFields.Year, false) {Year = 0, Month = 0, Day = 0};
                }
                finally
                {
                    // These run even when parsing or validation throws, so bindings reflect
                    // whatever state the entity ended up in.
                    NotifyOfPropertyChange(() => DateOfBirth);
                    NotifyOfPropertyChange(() => Age);
                    NotifyOfPropertyChange(() => AgeCategory);
                    // An age entered before any category was chosen picks the default course
                    // category for that age group.
                    SetDefaultSelectedActivityCategory();
                }
            }
        }

        public string AgeCategory
        {
            get
            {
                // Any age category not listed here, such as none, displays as null.
                switch (Individual.AgeCategory)
                {
                    case AgeCat.Child:
                        return LocalResources.IndividualRes.Child;
                    case AgeCat.JrYouth:
                        return LocalResources.IndividualRes.JrYouth;
                    case AgeCat.Youth:
                        return LocalResources.IndividualRes.Youth;
                    case AgeCat.Adult:
                        return LocalResources.IndividualRes.Adult;
                }
                return null;
            }
        }

        /// <summary>
        /// Three-state value: true, false, or null for unknown, each shown by one of the
        /// radio-button properties below.
        /// </summary>
        public bool? IsEnrolled
        {
            get { return Individual.Enrolled; }
            set
            {
                Individual.Enrolled = value;
                NotifyOfPropertyChange(() => IsEnrolled);
                NotifyOfPropertyChange(() => IsEnrolledYes);
                NotifyOfPropertyChange(() => IsEnrolledNo);
                NotifyOfPropertyChange(() => IsEnrolledUnknown);
            }
        }

        public bool IsEnrolledYes
        {
            get { return IsEnrolled == true; }
            // Radio-button pattern: true selects this state, while false reassigns the current
            // value, which only re-raises notifications without changing anything.
            set { IsEnrolled = value ? true : IsEnrolled; }
        }

        public bool IsEnrolledNo
        {
            get { return IsEnrolled == false; }
            set { IsEnrolled = value ? false : IsEnrolled; }
        }

        public bool IsEnrolledUnknown
        {
            get { return IsEnrolled == null; }
            set { IsEnrolled = value ? null : IsEnrolled; }
        }

        public string Email
        {
            get { return Individual.Email; }
            set
            {
                Individual.Email = value;
                NotifyOfPropertyChange("Email");
                ValidateProperty("Email");
            }
        }

        public string PrimaryPhone
        {
            get { return Individual.PrimaryPhone; }
            set
            {
                Individual.PrimaryPhone = value;
                NotifyOfPropertyChange("PrimaryPhone");
            }
        }

        public string Address
        {
            get { return Individual.Address; }
            set
            {
                Individual.Address = value;
                NotifyOfPropertyChange("Address");
                ValidateProperty("Address");
            }
        }

        public string ActivityHistoryItemCount
        {
            get { return string.Format("{0} {1}", ActivityHistoryItems.Count, LocalResources.ActivityRes.Records); }
        }

        /// <summary>
        /// The radio-button properties, the filtered list and its count are all derived from this
        /// value, so each is notified when it changes.
        /// </summary>
        public ActivityHistoryItemFilter ActivityHistoryItemFilter
        {
            get { return _activityHistoryItemFilter; }
            set
            {
                _activityHistoryItemFilter = value;
                NotifyOfPropertyChange(() => ActivityHistoryItemFilter);
                NotifyOfPropertyChange(() => IsShowingAllActivities);
                NotifyOfPropertyChange(() => IsShowingFacilitationActivities);
                NotifyOfPropertyChange(() => IsShowingParticipationActivities);
                NotifyOfPropertyChange(() => ActivityHistoryItems);
                NotifyOfPropertyChange(() => ActivityHistoryItemCount);
            }
        }

        public bool IsShowingAllActivities
        {
            get { return ActivityHistoryItemFilter == ActivityHistoryItemFilter.All; }
            set { ActivityHistoryItemFilter = value ? ActivityHistoryItemFilter.All : ActivityHistoryItemFilter; }
        }

        public bool IsShowingFacilitationActivities
        {
            get { return ActivityHistoryItemFilter == ActivityHistoryItemFilter.Facilitation; }
            set { ActivityHistoryItemFilter = value ? ActivityHistoryItemFilter.Facilitation : ActivityHistoryItemFilter; }
        }

        public bool IsShowingParticipationActivities
        {
            get { return _activityHistoryItemFilter == ActivityHistoryItemFilter.Participation; }
            set { ActivityHistoryItemFilter = value ? ActivityHistoryItemFilter.Participation : ActivityHistoryItemFilter; }
        }

        /// <summary>
        /// Builds a new list on each read, keeping the original order. Only participant and
        /// facilitator roles can pass; for example, with the Participation filter and items
        /// [participant A, facilitator B] the result is [A], while All gives [A, B].
        /// </summary>
        public BindingList<IndividualActivityHistoryItemViewModel> ActivityHistoryItems
        {
            get
            {
                var filteredActivityHistoryItems = new BindingList<IndividualActivityHistoryItemViewModel>();
                foreach (var item in _allActivityHistoryItems)
                {
                    if (IsShowingAllActivities || IsShowingParticipationActivities)
                    {
                        if (item.Role == IndividualActivityRole.Participant)
                            filteredActivityHistoryItems.Add(item);
                    }
                    if (IsShowingAllActivities || IsShowingFacilitationActivities)
                    {
                        if (item.Role == IndividualActivityRole.Facilitator)
                            filteredActivityHistoryItems.Add(item);
                    }
                }
                return filteredActivityHistoryItems;
            }
        }

        /// <summary>
        /// Plain property with no change notification.
        /// </summary>
        public IndividualActivityHistoryItemViewModel SelectedActivityHistoryItem { get; set; }

        /// <summary>
        /// Created on first read and reused; the options are a fixed set of three categories.
        /// </summary>
        public ObservableCollection<ActivityCategoryId> ActivityCategoryOptions
        {
            get
            {
                if (_activityCategoryOptions == null)
                    _activityCategoryOptions = new ObservableCollection<ActivityCategoryId>
                                                   {ActivityCategoryId.StudyCircle, ActivityCategoryId.JuniorYouthGroupBook, ActivityCategoryId.ChildrensClass};
                return _activityCategoryOptions;
            }
        }

        public ActivityCategoryId SelectedActivityCategory
        {
            get { return _selectedActivityCategory; }
            set
            {
                _selectedActivityCategory = value;
                NotifyOfPropertyChange(() => SelectedActivityCategory);
                NotifyOfPropertyChange(() => Courses);
            }
        }

        /// <summary>
        /// Builds a new collection on each read, keeping only courses whose category id equals the
        /// selected category; while the selection is Undefined it matches only courses with that
        /// id.
        /// </summary>
        public ObservableCollection<IndividualCourseItemViewModel> Courses
        {
            get
            {
                var filteredCourses = new ObservableCollection<IndividualCourseItemViewModel>();
                foreach (var course in _allCourses)
                {
                    if (course.Category.Id == SelectedActivityCategory) 
                        filteredCourses.Add(course);
                }
                return filteredCourses;
            }
        }

        public string Comments
        {
            get { return Individual.Comments; }
            set
            {
                Individual.Comments = value;
                NotifyOfPropertyChange(() => Comments);
                ValidateProperty("Comments");
            }
        }
        #endregion

        #region Exposed methods

        public override void Open()
        {
            // Shows the individual finder before the base behaviour runs.
            OpenIndividualFinder();
            base.Open();
        }

        public override void Create()
        {
            // Asks subscribers to open a separate New-mode form instead of resetting this one.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, new IndividualFormViewModel());
            base.Create();
        }

        public override void Save()
        {
            // Nothing is written when validation fails, but base.Save still runs in both cases.
            if (ValidateAll())
            {
                using (new SessionScope()) Individual.Save();
                // Only saves of an already opened record broadcast an update; the first save of a
                // new record switches the mode afterwards, so later saves do broadcast, and
                // DisplayName is re-raised because it depends on the mode.
                if (Mode == FormMode.Open) Mediator.Instance.NotifySubscribers(MediatorMessages.IndividualUpdated, Individual);
                Mode = FormMode.Open;
                NotifyOfPropertyChange(() => DisplayName);
            }
            base.Save();
        }

        public void OpenActivity(ActivitySeries activity)
        {
            if (activity != null) Mediator.Instance.NotifySubscribers(MediatorMessages.OpenActivity, activity);
        }

        public override void Delete()
        {
            // Resolved from the StructureMap container at the time of deletion.
            var dialogManager = ObjectFactory.GetInstance<IDialogManager>();
            if (dialogManager.ShowMessage(LocalResources.GlobalRes.DeletionConfirmation, LocalResources.GlobalRes.Warning, MessageBoxButton.YesNo,
                MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                // Runs only after the user answers Yes; the deletion broadcast follows the base
                // delete.
                base.Delete();
                Mediator.Instance.NotifySubscribers(MediatorMessages.IndividualDeleted, Individual);
            }
        }
        #endregion

        #region Overridden methods
        protected override string TaskMenuManageRecordsTitle
        {
            get { return LocalResources.GlobalRes.IndividualRecords; }
        }

        /// <summary>
        /// Courses are built before the default category is chosen. History and date of birth load
        /// only for opened records, and the DateOfBirth assignment also copies the entity's fields
        /// and validates them. The names added to NonDirtyFields are view-only state whose changes
        /// should not count as edits. Mediator subscriptions are released in OnShutdown, and
        /// base.OnInitialize runs last.
        /// </summary>
        protected override void OnInitialize()
        {
            TaskCentre = TaskCentre.RecordsIndividuals;
            InitializeCourses();
            SetDefaultSelectedActivityCategory();
            if (Mode == FormMode.Open)
            {
                InitializeActivityHistoryItems();
                DateOfBirth = new ValidatedDate(RequiredDateFields.Year, false)
                                  {Year = Individual.YearOfBirth, Month = Individual.MonthOfBirth, Day = Individual.DayOfBirth};
            }
            // Starts the selector at the entity's current location; its location changes are
            // written back to the entity and its property changes go to MonitorChanges.
            LocalitySelector = new LocationSelectorViewModel(Individual.Location, new LocalitySearch());
            LocalitySelector.LocationChanged += LocalitySelector_LocationChanged;
            LocalitySelector.PropertyChanged += MonitorChanges;
            NonDirtyFields.Add("ActivityHistoryItemFilter");
            NonDirtyFields.Add("IsShowingAllActivities");
            NonDirtyFields.Add("IsShowingFacilitationActivities");
            NonDirtyFields.Add("IsShowingParticipationActivities");
            NonDirtyFields.Add("ActivityHistoryItems");
            NonDirtyFields.Add("SelectedActivityCategory");
            NonDirtyFields.Add("Courses");
            NonDirtyFields.Add("ActivityHistoryItemCount");
            NonDirtyFields.Add("SelectedLocation");
            Mediator.Instance.Subscribe(MediatorMessages.ActivityAddUpdateDelete, OnActivityChanged);
            Mediator.Instance.Subscribe(MediatorMessages.LocationAddUpdateDelete, OnLocalityChanged);
            base.OnInitialize();
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();
            // Mirrors the two subscriptions made in OnInitialize.
            Mediator.Instance.Unsubscribe(MediatorMessages.ActivityAddUpdateDelete, OnActivityChanged);
            Mediator.Instance.Unsubscribe(MediatorMessages.LocationAddUpdateDelete, OnLocalityChanged);
            // The locality selector is checked for null because it is only created during
            // initialization.
            DisposeList(_allCourses);
            if (LocalitySelector != null)
            {
                LocalitySelector.PropertyChanged -= MonitorChanges;
                LocalitySelector.Dispose();
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Replaces the list each time; participations without an activity series or marked dropped
        /// are skipped, and only current facilitations are kept.
        /// </summary>
        private void InitializeActivityHistoryItems()
        {
            _allActivityHistoryItems = new List<IndividualActivityHistoryItemViewModel>();
            foreach (var participation in Individual.Participation)
            {
                if (participation.ActivitySeries != null && !participation.IsDropped)
                    _allActivityHistoryItems.Add(new IndividualActivityHistoryItemViewModel(participation));
            }
            foreach (var facilitation in Individual.Facilitation)
            {
                if (facilitation.IsCurrent)
                    _allActivityHistoryItems.Add(new IndividualActivityHistoryItemViewModel(facilitation));
            }
        }

        private void InitializeCourses()
        {
            // Disposes the previous items before the list is rebuilt.
            DisposeList(_allCourses);
            _allCourses = new List<IndividualCourseItemViewModel>();
            // Loads every activity type ordered by Level, so courses within a category appear in
            // level order.
            var allActivityTypes = ActiveRecordBase<ActivityType>.FindAll().OrderBy(x => x.Level);
            foreach (var type in allActivityTypes)
            {
                var course = new IndividualCourseItemViewModel(Individual, type);
                // Routes each course's property changes to MonitorChanges, the same handler used
                // for the locality selector.
                course.PropertyChanged += MonitorChanges;
                _allCourses.Add(course);
            }
        }

        private void SetDefaultSelectedActivityCategory()
        {
            // Only fills an unset category, so a user's choice is never overridden.
            if (SelectedActivityCategory == ActivityCategoryId.Undefined)
            {
                switch (Individual.AgeCategory)
                {
                        // children view participation courses by default
                    case AgeCat.Child:
                        SelectedActivityCategory = ActivityCategoryId.ChildrensClass;
                        break;
                    case AgeCat.JrYouth:
                        SelectedActivityCategory = ActivityCategoryId.JuniorYouthGroupBook;
                        break;
                    // Youth, Adult and any other age category default to study circles.
                    default:
                        SelectedActivityCategory = ActivityCategoryId.StudyCircle;
                        break;
                }
            }
        }

        private void LocalitySelector_LocationChanged(object sender, LocationSelectorEventArgs e)
        {
            // A refresh-only event keeps the previous dirty state, while a real change marks the
            // form dirty: for example, Dirty false with a refresh stays false, and a user pick
            // sets it to true.
            var oldDirty = Dirty;
            // The as-cast stores null when the target is not a Locality.
            Individual.Location = e.TargetLocation as Locality;
            Dirty = e.IsRefreshOnly ? oldDirty : true;
        }

        private void OnLocalityChanged(object param)
        {
            // A New-mode form has no stored record to reload.
            if (Mode == FormMode.New) return;
            // If the record no longer exists, the form closes without saving; otherwise it reloads
            // its history like an activity change.
            if (!ActiveRecordBase<Individual>.Exists(Individual.Id)) CloseWithoutSave();
            else OnActivityChanged(param);
        }

        private void OnActivityChanged(object param)
        {
            if (Mode == FormMode.New) return;
            Individual updatedIndividual;
            // Fetches a fresh copy inside a session scope and takes only Participation and
            // Facilitation from it, so other unsaved edits on the bound entity are kept; the
            // history is then rebuilt and the derived lists re-raised.
            using (new SessionScope())
            {
                updatedIndividual = ActiveRecordBase<Individual>.Find(Individual.Id);
                Individual.Participation = updatedIndividual.Participation;
                Individual.Facilitation = updatedIndividual.Facilitation;
                InitializeActivityHistoryItems();
                NotifyOfPropertyChange(() => ActivityHistoryItems);
                NotifyOfPropertyChange(() => Courses);
                NotifyOfPropertyChange(() => ActivityHistoryItemCount);
            }
        }

        private void ValidateDateOfBirth()
        {
            // Throws instead of recording an error, so the DateOfBirth and Age setters see the
            // exception; ValidateProperty only runs for a valid date.
            if (!_dateOfBirth.IsValid) throw new ValidationException(LocalResources.IndividualRes.Err_InvalidDateOfBirth);
            ValidateProperty("DateOfBirth");
        }
        #endregion
    }
}
