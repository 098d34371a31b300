/*
 * Backs the editing form for one node of the location hierarchy (locality, cluster, region or
 * national community), wrapping a Geography entity that is either loaded by id or created empty
 * for the chosen type. Edits flow through the Name and Comments setters into the entity, which is
 * held as the base form's ValidationEntity, and are checked there. Save then writes the entity
 * inside a SessionScope and broadcasts LocationAddUpdateDelete through the Mediator. When the type
 * has a parent type, OnInitialize builds a LocationSelector whose LocationChanged events reassign
 * Location.Parent and re-raise the boundary description properties, and OnShutdown detaches and
 * disposes it. Delete asks the user to confirm and reports locations that still have contents.
 */
using System;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Converters;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// View model for the location form.
    /// </summary>
    class LocationFormViewModel : FormViewModel
    {
        #region ----------------- Constructors --------------------------------------------

        /// <summary>
        /// Protected costructor - implemented by the subclass.
        /// </summary>
        /// <param name="geographyId">The id of the location</param>
        /// <param name="formMode">The mode of this form</param>
        protected LocationFormViewModel(Guid geographyId,
                                        FormMode formMode)
            : base (formMode)
        {
            // Loads the existing entity for the Open-mode constructor; Location stores it in the
            // base's ValidationEntity, so every other member reads through that one object.
            Location = ActiveRecordBase<Geography>.Find(geographyId);
        }


        /// <summary>
        /// Creates a form for an existing location.
        /// </summary>
        /// <param name="geographyId">The id of the location</param>
        public LocationFormViewModel(Guid geographyId)
            : this(geographyId, FormMode.Open)
        {
        }


        /// <summary>
        /// Creates a form for a new location.
        /// </summary>
        /// <param name="geographyType">The type of the new location</param>
        public LocationFormViewModel(GeographyType geographyType)
            : base(FormMode.New)
        {
            // Picks the concrete Geography subclass for a New-mode form; any other GeographyType
            // value ends construction with an ArgumentException.
            switch (geographyType)
            {
                case GeographyType.Locality:
                    Location = new Locality();
                    break;

                case GeographyType.Cluster:
                    Location = new Cluster();
                    break;

                case GeographyType.Region:
                    Location = new Region();
                    break;

                case GeographyType.NationalCommunity:
                    Location = new NationalCommunity();
                    break;

                default:
                    throw new ArgumentException();
            }
        }

        #endregion ----------------- Constructors --------------------------------------------


        #region ----------------- Properties --------------------------------------------

        /// <summary>
        /// Get/sets the location.
        /// </summary>
        public Geography Location
        {
            // The cast assumes ValidationEntity holds a Geography, which stays true as long as it
            // is only set through this property.
            get { return (Geography)ValidationEntity; }
            set { ValidationEntity = value; }
        }


        /// <summary>
        /// Formats the record name to incorporate the type of subrecord and
        /// whether it's a new (unsaved) record.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Builds type text, then colon, then a suffix; e.g. an unsaved Region shows the
                // converted Region text, the colon resource and the NewRecord text, while a saved
                // Region named North shows the same prefix followed by North.
                var name = GeographyTypeConverter.ConvertGeographyType(LocationType) + 
                           GlobalRes.Colon;

                // Save switches Mode to Open and re-raises DisplayName, so the suffix changes from
                // the new-record text to the name once the record is saved.
                if (Mode == FormMode.New)
                {
                    return name + GlobalRes.NewRecord;
                }

                return name + Name;
            }
        }


        /// <summary>
        /// Task menu title relevant to this form. To be overridden in subclasses.
        /// </summary>
        public override string TaskMenuTitle
        {
            get
            {
                return GlobalRes.Locations;
            }
        }


        /// <summary>
        /// Task menu title relevant to managing ocation records.
        /// </summary>
        protected override string TaskMenuManageRecordsTitle
        {
            get
            {
                // Uses the converted type text, so each location type gets its own records heading
                // while TaskMenuTitle stays the shared Locations title.
                return GeographyTypeConverter.ConvertGeographyType(LocationType);
            }
        }


        /// <summary>
        /// Location visible name, 80 chars max.
        /// </summary>
        public string Name
        {
            get
            {
                return Location.Name;
            }
            set
            {
                // Trims before storing, so "  North " is saved as "North"; null is stored as is,
                // and the entity already holds the new value when any of the checks below throws.
                Location.Name = value == null ? value : value.Trim();
                NotifyOfPropertyChange(() => Name);

                // Empty or whitespace-only input (which trims to empty) is rejected with a
                // type-specific message; the ValidationException propagates out of the setter to
                // the binding.
                if (String.IsNullOrEmpty(Location.Name))
                {
                    string message = "";
                    switch (Location.Type())
                    {
                        case GeographyType.Locality:
                            message = LocationRes.Err_EnterLocality;
                            break;

                        case GeographyType.Cluster:
                            message = LocationRes.Err_EnterCluster;
                            break;

                        case GeographyType.Region:
                            message = LocationRes.Err_EnterRegion;
                            break;

                        case GeographyType.NationalCommunity:
                            message = LocationRes.Err_EnterNationalCommunity;
                            break;
                    }

                    throw new ValidationException(message);
                }

                // The base validation for Name runs only after the emptiness check has passed.
                ValidateProperty("Name");

                // If there is no parent, check to make sure the name is not already in use by another national community
                if (Location.Parent != null)
                {
                    // A duplicate is any other child of the same parent, compared by Id, with the
                    // same name; e.g. renaming a locality to the name of another locality under
                    // the same cluster is rejected, while the same name under a different cluster
                    // is allowed.
                    var isDuplicateName = Location.Parent.Children.Any(child => child.Name == Location.Name &&
                                                                                child.Id != Location.Id);
                    
                    if (isDuplicateName)
                    {
                        string message = "";
                        switch (Location.Type())
                        {
                            case GeographyType.Locality:
                                message = LocationRes.Err_DuplicateLocality;
                                break;

                            case GeographyType.Cluster:
                                message = LocationRes.Err_DuplicateCluster;
                                break;

                            case GeographyType.Region:
                                message = LocationRes.Err_DuplicateRegion;
                                break;
                        }

                        throw new ValidationException(message);
                    }
                }
                else if (LocationType == GeographyType.NationalCommunity)
                {
                    // This is a national community - we need to ensure there aren't any
                    // national communities already with this name in the database as well.
                    NationalCommunity nc = Geography.FindByName<NationalCommunity>(Location.Name);
                    // A national community has no parent list to search, so the name is looked up
                    // in the store; finding itself (same Id) is not a duplicate, which lets an
                    // existing record be saved under its unchanged name.
                    if (nc != null && nc.Id != Location.Id)
                    {
                        throw new ValidationException(LocationRes.Err_DuplicateNationalCommunity);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the type of location.
        /// </summary>
        public GeographyType LocationType
        {
            get { return Location.Type(); }
        }


        /// <summary>
        /// Controls the visibility of the LocationSelector view.
        /// National communities have no location selector.
        /// </summary>
        public bool IsLocationSelectorVisible
        {
            // National communities are at the top of the hierarchy and get no selector, matching
            // RegisterLocationSelector, which leaves LocationSelector null when the type has no
            // parent type.
            get { return LocationType != GeographyType.NationalCommunity; }
        }


        /// <summary>
        /// Returns the location selector viewmodel.
        /// </summary>
        public LocationSelectorViewModel LocationSelector { get; private set; }


        /// <summary>
        /// Gets a title for the location selector based on this location's type.
        /// </summary>
        public string LocationSelectorTitle
        {
            get
            {
                // The title names the parent type that the selector chooses: a locality picks a
                // cluster, a cluster picks a region, a region picks a national community; a
                // national community gets null because no selector is shown.
                switch (LocationType)
                {
                    case GeographyType.Locality:
                        return LocationRes.ClusterLabel;

                    case GeographyType.Cluster:
                        return LocationRes.RegionLabel;

                    case GeographyType.Region:
                        return LocationRes.NationalCommunityLabel;
                }

                return null;
            }
        }


        #region Geographic Description Properties
        /// <summary>
        /// Returns the name of the Geography of type T that Location.GetParent&lt;T&gt; yields, or
        /// an empty string when the box is hidden or no such parent is found, so the bound text is
        /// never null.
        /// </summary>
        private string GetBoundaryName<T>(bool visible) where T: Geography
        {
            var value = "";
            if (visible)
            {
                T parent = Location.GetParent<T>();
                if (parent != null)
                {
                    value = parent.Name;
                }
            }
            return value;
        }


        /// <summary>
        /// Cluster geographic description
        /// </summary>
        public string ClusterBoundary
        {
            get
            {
                return GetBoundaryName<Cluster>(IsClusterBoundaryVisible);
            }
        }


        /// <summary>
        /// Region geographic description
        /// </summary>
        public string RegionBoundary
        {
            get
            {
                return GetBoundaryName<Region>(IsRegionBoundaryVisible);
            }
        }


        /// <summary>
        /// National Community geographic description
        /// </summary>
        public string NationalCommunityBoundary
        {
            get
            {
                return GetBoundaryName<NationalCommunity>(IsNationalCommunityBoundaryVisible);
            }
        }


        /// <summary>
        /// Indicates whether the Cluster boundary box is visibile
        /// </summary>
        public bool IsClusterBoundaryVisible
        {
            get
            {
                // Depends on the numeric order of GeographyType: only types that sort below
                // Cluster show the cluster box, so a Cluster form hides it because Cluster is not
                // below itself. The Region and national community checks follow the same rule.
                return LocationType < GeographyType.Cluster;
            }
        }


        /// <summary>
        /// Indicates whether the Region boundary box is visibile
        /// </summary>
        public bool IsRegionBoundaryVisible
        {
            get
            {
                return LocationType < GeographyType.Region;
            }
        }


        /// <summary>
        /// Indicates whether the National Community boundary box is visibile
        /// </summary>
        public bool IsNationalCommunityBoundaryVisible
        {
            get
            {
                return LocationType < GeographyType.NationalCommunity;
            }
        }


        /// <summary>
        /// Gets the title to display in the boundary description section
        /// </summary>
        public string BoundaryDescriptionTitle
        {
            get
            {
                switch (LocationType)
                {
                    case GeographyType.Locality:
                        return LocationRes.GeoBoundaryLocality;

                    case GeographyType.Cluster:
                        return LocationRes.GeoBoundaryCluster;

                    case GeographyType.Region:
                        return LocationRes.GeoBoundaryRegion;

                    default:
                        // National communities, and any other type, get an empty title;
                        // IsBoundaryDescriptionTitleVisible hides the title for a national
                        // community anyway.
                        return string.Empty;
                }
            }
        }


        /// <summary>
        /// Indicates whether the boundary description title is visibile based on what data is being entered
        /// </summary>
        public bool IsBoundaryDescriptionTitleVisible
        {
            get
            {
                // Reuses the national community test, so the title shows exactly when the national
                // community box is shown.
                return IsNationalCommunityBoundaryVisible;
            }
        }
        #endregion


        /// <summary>
        /// Geography comments
        /// </summary>
        public string Comments
        {
            get
            {
                return Location.Comments;
            }
            set
            {
                // Unlike Name, comments are stored untrimmed and may be null or empty; only the
                // base validation applies.
                Location.Comments = value;
                this.NotifyOfPropertyChange(() => Comments);
                ValidateProperty("Comments");
            }
        }


        #endregion ----------------- Properties --------------------------------------------


        #region ----------------- Event Handlers --------------------------------------------

        public override void Open()
        {
            // OpenLocationFinder runs before the base Open.
            OpenLocationFinder();
            
            base.Open();
        }


        /// <summary>
        /// Saves the record and switches the form to open mmode.
        /// </summary>
        public override void Save()
        {
            // When validation fails nothing is saved, no message is sent and the mode stays as it
            // was, but base.Save still runs in both cases.
            if (ValidateAll())
            {
                using (new SessionScope())
                {
                    // The SessionScope is disposed before subscribers are notified, so listeners
                    // receive the entity after the save scope has ended.
                    Location.Save();
                }

                Mediator.Instance.NotifySubscribers(MediatorMessages.LocationAddUpdateDelete, Location);
                
                Mode = FormMode.Open;
                NotifyOfPropertyChange(() => DisplayName);
            }

            base.Save();
        }
        #endregion ----------------- Event Handlers ------------------------------------------


        #region ----------------- Overloads -----------------------------------------------


        /// <summary>
        /// Additional initialization.
        /// </summary>
        protected override void OnInitialize()
        {
            // RegisterLocationSelector runs before base.OnInitialize, so the selector and its
            // handlers already exist when the base initialization proceeds.
            TaskCentre = TaskCentre.RecordsLocations;
            RegisterLocationSelector();


            // These names match the properties that UpdateDescriptions raises, plus
            // SelectedLocation; keep the list in step with UpdateDescriptions when adding derived
            // properties, since LocationSelector_LocationChanged sets Dirty itself.
            NonDirtyFields.Add("SelectedLocation");
            NonDirtyFields.Add("IsClusterBoundaryVisible");
            NonDirtyFields.Add("IsRegionBoundaryVisible");
            NonDirtyFields.Add("IsNationalCommunityBoundaryVisible");
            NonDirtyFields.Add("BoundaryDescriptionTitle");
            NonDirtyFields.Add("ClusterBoundary");
            NonDirtyFields.Add("RegionBoundary");
            NonDirtyFields.Add("NationalCommunityBoundary");


            base.OnInitialize();
        }


        /// <summary>
        /// Additional shutdown.
        /// </summary>
        protected override void OnShutdown()
        {
            // The selector is detached and disposed after the base shutdown; it is null when the
            // type has no parent type, hence the check.
            base.OnShutdown();

            if (LocationSelector != null)
            {
                LocationSelector.PropertyChanged -= MonitorChanges;
                LocationSelector.Dispose();
            }
        }


        public override bool Equals(object obj)
        {
            // Two forms are equal only if both are LocationFormViewModel instances of the same
            // location type and the base comparison also agrees; e.g. a Region form and a Cluster
            // form are never equal.
            var other = obj as LocationFormViewModel;

            if (other == null)
            {
                return false;
            }

            if (LocationType != other.LocationType)
            {
                return false;
            }

            return base.Equals(obj);
        }


        public override int GetHashCode()
        {
            // Delegates to the base hash; forms equal here must also pass base.Equals, so they
            // keep matching hash codes as long as the base's pair is consistent.
            return base.GetHashCode();
        }


        /// <summary>
        /// Opens a new location form with a new location.
        /// </summary>
        public override void Create()
        {
            // Opens a fresh New-mode form of the same location type through the Mediator rather
            // than reusing this form.
            Mediator.Instance.NotifySubscribers(MediatorMessages.OpenViewModel, 
                                                new LocationFormViewModel(LocationType));

            base.Create();
        }


        /// <summary>
        /// Deletes a location with user confirmation.
        /// </summary>
        public override void Delete()
        {
            var dialogManager = StructureMap.ObjectFactory.GetInstance<IDialogManager>();

            // A locality is confirmed with a message that includes its activity and individual
            // counts; other types get the generic confirmation and may be refused for still having
            // contents.
            if (LocationType == GeographyType.Locality)
            {
                var message = String.Format(LocationRes.Err_LocalityDeletion, 
                                            Location.GetActivityCount(),
                                            Location.GetIndividualCount());

                var messageResult = dialogManager.ShowMessage(message, 
                                                              GlobalRes.Warning,
                                                              System.Windows.MessageBoxButton.YesNo, 
                                                              System.Windows.MessageBoxImage.Warning);

                // Any answer other than Yes leaves the record untouched and sends no notification.
                if (messageResult == System.Windows.MessageBoxResult.Yes)
                {
                    using (new SessionScope())
                    {
                        base.Delete();
                    }

                    Mediator.Instance.NotifySubscribers(MediatorMessages.LocationAddUpdateDelete, 
                                                        Location);
                }
            }
            else
            {
                var messageResult = dialogManager.ShowMessage(GlobalRes.DeletionConfirmation,
                                                              GlobalRes.Warning,
                                                              System.Windows.MessageBoxButton.YesNo, 
                                                              System.Windows.MessageBoxImage.Warning);

                if (messageResult == System.Windows.MessageBoxResult.Yes)
                {
                    try
                    {
                        using (new SessionScope())
                        {
                            // Refreshes the entity inside the scope so base.Delete works on
                            // current data rather than on what was loaded when the form opened.
                            Location.Refresh();
                            base.Delete();
                        }

                        // Only reached when the delete did not throw, so subscribers hear of a
                        // deletion only after it succeeded.
                        Mediator.Instance.NotifySubscribers(MediatorMessages.LocationAddUpdateDelete, Location);
                    }
                    catch (LocationNotEmptyException)
                    {
                        // A LocationNotEmptyException becomes a type-specific warning and the
                        // record stays; the message remains null for a type not listed in the
                        // switch.
                        string message = null;
                        switch (LocationType)
                        {
                            case GeographyType.Cluster:
                                message = LocationRes.Err_ClusterDeletion;
                                break;

                            case GeographyType.Region:
                                message = LocationRes.Err_RegionDeletion;
                                break;

                            case GeographyType.NationalCommunity:
                                message = LocationRes.Err_NationalCommunityDeletion;
                                break;
                        }

                        dialogManager.ShowMessage(
                                        message,
                                        GlobalRes.Warning,
                                        System.Windows.MessageBoxButton.OK, 
                                        System.Windows.MessageBoxImage.Warning);
                    }
                }
            }
        }
        #endregion ----------------- Overloads -----------------------------------------------

        #region ----------------- Private Methods ------------------------------------

        /// <summary>
        /// Register a the shared location parent/child relation changer if necessary.
        /// </summary>
        private void RegisterLocationSelector()
        {
            // Asks Geography for the parent type; Undefined means there is none, so no selector is
            // created and LocationSelector stays null.
            var parentType = Geography.GetParent(LocationType);
            if (parentType != GeographyType.Undefined)
            {
                // The selector starts at the current parent, which is null for a new location, and
                // searches among locations of the parent type.
                LocationSelector = new LocationSelectorViewModel(Location.Parent,
                                                     GeographySearchFactory.CreateSearch(parentType));

                LocationSelector.LocationChanged += LocationSelector_LocationChanged;
                LocationSelector.PropertyChanged += MonitorChanges;

                // Reading Children.Count after Refresh, inside the open scope, touches the
                // parent's child collection while a session exists; the count itself is not used,
                // and the duplicate-name check in Name later enumerates these children.
                using (var scope = new SessionScope())
                {
                    if (Location.Parent != null)
                    {
                        Location.Parent.Refresh();
                        int kidCount = Location.Parent.Children.Count;
                    }
                }
            }
        }


        /// <summary>
        /// Set parent of this location whenever changed via the locationRelationChanger.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e"></param>
        void LocationSelector_LocationChanged(object sender, LocationSelectorEventArgs e)
        {
            // Captures dirtiness before the change so that a refresh-only event can restore it.
            bool wasDirty = Dirty;

            // A null target leaves the parent as it was, but the descriptions are still re-raised
            // and dirtiness is still updated.
            if (e.TargetLocation != null)
            {
                Location.Parent = e.TargetLocation;

                // Refresh its child list if we can.
                using (var scope = new SessionScope())
                {
                    // Same refresh and child touch as in RegisterLocationSelector, so the new
                    // parent's children are current for the duplicate-name check.
                    Location.Parent.Refresh();
                    int kidCount = Location.Parent.Children.Count;
                }
            }

            UpdateDescriptions();
            // A refresh-only event keeps the earlier state, e.g. a clean form stays clean; a real
            // parent change always marks the form dirty.
            Dirty = e.IsRefreshOnly ? wasDirty : true;
        }


        private void UpdateDescriptions()
        {
            // Raises every derived boundary property, since each is computed from Location and its
            // parents on read and none is stored.
            NotifyOfPropertyChange(() => IsClusterBoundaryVisible);
            NotifyOfPropertyChange(() => IsRegionBoundaryVisible);
            NotifyOfPropertyChange(() => IsNationalCommunityBoundaryVisible);
            NotifyOfPropertyChange(() => BoundaryDescriptionTitle);
            NotifyOfPropertyChange(() => ClusterBoundary);
            NotifyOfPropertyChange(() => RegionBoundary);
            NotifyOfPropertyChange(() => NationalCommunityBoundary);
        }
        #endregion ------------------ Private Methods ---------------------------------
    }
}
