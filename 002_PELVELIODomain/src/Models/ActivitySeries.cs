/*
 * Maps a recurring activity to the activity_series table through Castle ActiveRecord and indexes
 * it for NHibernate Search. Its location, type, facilitators, participants and child series are
 * held as linked records. Instance methods keep these links consistent: adding a participant or
 * facilitator builds a link record that points back to this series, completion flags and end dates
 * are copied down to participations, and a new location is copied to every child. ValidateSelf
 * methods check counts and dates when validation runs. Static finders either run HQL through
 * SimpleQuery or call the inherited SearchFor helper, and some of them replace book-level children
 * with their parent group.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;
using Castle.Components.Validator;
using NHibernate;
using NHibernate.Search;
using NHibernate.Search.Attributes;
using System.Collections;
using System.Data;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    /// <summary>
    /// Series form a tree within the same table through parent_id. A junior youth group keeps its
    /// books as children, as the Name getter and the date validation show.
    /// </summary>
    [Indexed]
    [ActiveRecord("activity_series")]
    public class ActivitySeries : PELVELIOActiveRecordBase, IComparable
    {
        /// <summary>
        /// Guid.Empty marks an unsaved instance, which Equals and GetHashCode treat specially.
        /// </summary>
        [DocumentId]
        [PrimaryKey]
        public override Guid Id { get; set; }

        [Property]
        public DateTime? StartDate { get; set; }

        [Property]
        public DateTime? EndDate { get; set; }

        [Property]
        public bool IsCompleted { get; set; }        

        [Property]
        public int TotalParticipantCount { get; set; }

        /// <summary>
        /// ValidateParticipationCount requires this value to be no greater than
        /// TotalParticipantCount.
        /// </summary>
        [Property]
        public int BahaiParticipantCount { get; set; }

        [Property]
        public bool ServiceProject { get; set; }

        [Property(Length = 1000)]
        [ValidateLength(0, 1000, ErrorMessageKey = "Err_CommentTooLong", ResourceType = typeof(Properties.Resources))]
        public string Comments { get; set; }

        /// <summary>
        /// Position among siblings. AddChildActivity sets it to the current maximum plus one, and
        /// the Children mapping orders by it.
        /// </summary>
        [Property]
        public int ChildSequence { get; set; }

        /// <summary>
        /// Computed on every read and indexed as a tokenized search field. CompareTo and FindByType
        /// sort by it. It needs Type and Location to be loaded. Example: a junior youth group whose
        /// children are a completed book A and an open book B gives "B's full name, locality name".
        /// </summary>
        [Field(Index.Tokenized)]
        public string Name 
        { 
            get 
            {
                if (CategoryId == ActivityCategoryId.JuniorYouthGroup)
                {                    
                    // Children loaded from the database come ordered by ChildSequence, so this
                    // picks the open child with the highest sequence.
                    var activeChild = Children.LastOrDefault(c => !c.IsCompleted);
                    if (activeChild == null)
                    {
                        // Used when every child is completed or there are no children.
                        return Domain.Properties.Resources.JuniorYouthGroup + ", " + Location.Name;
                    }
                    return (activeChild.Type.FullName + ", " + Location.Name);
                }
                return (Type.ShortName + ", " + Location.Name);
            }
        }

        private Locality _location;
        /// <summary>
        /// Dereferences Type and Type.Category, so both must be set before this is read.
        /// </summary>
        public ActivityCategoryId CategoryId
        {
            get { return Type.Category.Id; }
        }

        [BelongsTo("geography_id")]
        [IndexedEmbedded]
        [ValidateNonEmpty]
        public Locality Location
        {
            get 
            { 
                return _location;
            }
            // Assigning to each child runs that child's setter in turn, so the value spreads
            // through the whole subtree.
            set 
            {
                _location = value;
                foreach (ActivitySeries series in Children)
                {
                    series.Location = value;
                }
            }
        }        

        [BelongsTo("activity_type_id")]
        [ValidateNonEmpty]
        [IndexedEmbedded]
        public ActivityType Type { get; set; }

        /// <summary>
        /// With AllDeleteOrphan, removing an entry from this collection deletes its row when the
        /// series is saved.
        /// </summary>
        private ICollection<ActivityFacilitation> _facilitation = new List<ActivityFacilitation>();
        [HasMany(typeof(ActivityFacilitation), ColumnKey = "activity_series_id",
                 Cascade = ManyRelationCascadeEnum.AllDeleteOrphan,
                 RelationType = RelationType.Set, Table = "activity_facilitation", Lazy = true)]
        public virtual ICollection<ActivityFacilitation> Facilitation
        {
            get { return _facilitation; }
            set { _facilitation = value; }
        }

        private ICollection<ActivityParticipation> _participation = new List<ActivityParticipation>();
        [HasMany(typeof(ActivityParticipation), ColumnKey = "activity_series_id",
                 Cascade = ManyRelationCascadeEnum.AllDeleteOrphan,
                 RelationType = RelationType.Set, Table = "activity_participation", Lazy = true)]
        public virtual ICollection<ActivityParticipation> Participation
        {
            get { return _participation; }
            set { _participation = value; }
        }

        [BelongsTo("parent_id")]
        public ActivitySeries Parent { get; set; }

        /// <summary>
        /// Loaded eagerly (Lazy = false) and ordered by ChildSequence. Removing a child from the
        /// collection deletes that child's row on save.
        /// </summary>
        private ICollection<ActivitySeries> _children = new List<ActivitySeries>();
        [HasMany(typeof(ActivitySeries), ColumnKey = "parent_id", 
                 Cascade = ManyRelationCascadeEnum.AllDeleteOrphan,
                 RelationType = RelationType.Set, 
                 Table = "activity_series", Lazy = false, OrderBy="ChildSequence")]
        public virtual ICollection<ActivitySeries> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        /// <summary>
        /// Returns the last entry flagged IsPrimary. If none is flagged, it returns the first entry
        /// in collection order. It returns null when there are no facilitations. Example: entries
        /// [X not primary, Y primary] give Y, and [X, Y] with neither flagged give X.
        /// </summary>
        public Individual GetPrimaryFacilitator()
        {
            Individual primaryFacilitator = null;            
            if (Facilitation.Count > 0)
            {
                foreach (ActivityFacilitation fac in Facilitation)
                {
                    if (fac.IsPrimary)
                    {
                        primaryFacilitator = fac.Individual;
                    }
                }
                if (primaryFacilitator == null)
                {
                    primaryFacilitator = Facilitation.First().Individual;
                }                
            }
            return primaryFacilitator;
        }

        /// <summary>
        /// Duplicates are found with Individual.Equals. On a duplicate, error gets the resource
        /// message and nothing is added. The new participation copies Type and IsCompleted as they
        /// are at this moment, so later changes to completion must go through SetCompleted.
        /// </summary>
        public void AddParticipant(Individual individual, out string error)
        {
            // Check if participant has already been added
            if (Participation.Any(x => x.Individual.Equals(individual)))
            {
                error = Domain.Properties.Resources.Err_ParticipantAlreadyAdded;
                return;
            }

            error = null;
            Participation.Add(new ActivityParticipation()
                                  {
                                      Individual = individual,
                                      ActivitySeries = this,
                                      ActivityType = this.Type,
                                      IsCompleted = this.IsCompleted,                                      
                                  });            
        }

        /// <summary>
        /// Clearing first means any individual left out of the new list loses its participation,
        /// which is deleted on save through the orphan cascade. Duplicates in the input are skipped
        /// without any message, because each error is discarded.
        /// </summary>
        public void SetParticipants(IEnumerable<Individual> individuals)
        {
            Participation.Clear();
            string error;
            foreach (Individual individual in individuals)
            {
                AddParticipant(individual, out error);
            }
        }

        /// <summary>
        /// Leaves error set to the resource message when the individual has no participation;
        /// otherwise error is null and the entry is removed.
        /// </summary>
        public void RemoveParticipant(Individual individual, out string error)
        {
            // Check if participant exists
            var participant = Participation.FirstOrDefault(x => x.Individual.Equals(individual));
            if (participant == null)
            {
                error = Domain.Properties.Resources.Err_ParticipantNotExist;
                return;
            }
            error = null;
            Participation.Remove(participant);
        }

        /// <summary>
        /// Mirrors AddParticipant: a duplicate sets error and adds nothing.
        /// </summary>
        public void AddFacilitator(Individual individual, out string error)
        {
            // Check if facilitator has already been added
            if (Facilitation.Any(x => x.Individual.Equals(individual)))
            {
                error = Domain.Properties.Resources.Err_FacilitatorAlreadyAdded;
                return;
            }
            error = null;
            Facilitation.Add(new ActivityFacilitation()
                                 {
                                     Individual = individual,
                                     ActivitySeries = this,
                                     IsPrimary = this.Facilitation.Count == 0 ? true : false,
                                     IsCurrent = true
                                 });
        }

        public void RemoveFacilitator(Individual individual, out string error)
        {
            // Check if facilitator exists
            var facilitator = Facilitation.FirstOrDefault(x => x.Individual.Equals(individual));
            if (facilitator == null)
            {
                error = Domain.Properties.Resources.Err_FacilitatorNotExist;
                return;
            }
            error = null;
            Facilitation.Remove(facilitator);
        }

        /// <summary>
        /// Reopening a series clears EndDate, so its participations also lose their completion
        /// date. Completing it stamps each participation with the current EndDate, which may still
        /// be null if SetCompletedDate has not been called yet.
        /// </summary>
        public void SetCompleted(bool completed)
        {
            IsCompleted = completed;
            if (!IsCompleted)
            {
                EndDate = null;
            }
            foreach (var participation in Participation)
            {
                participation.IsCompleted = completed;
                participation.DateCompleted = EndDate;
            }
        }

        /// <summary>
        /// Only participations already marked completed receive the date. Because of this, calling
        /// SetCompleted(true) first and then SetCompletedDate also ends with every participation
        /// dated.
        /// </summary>
        public void SetCompletedDate(DateTime? endDate)
        {
            EndDate = endDate;
            foreach (var participation in Participation)
            {
                if (participation.IsCompleted)
                {
                    participation.DateCompleted = endDate;
                }
            }
        }

        /// <summary>
        /// Example: children with sequences 1 and 3 give the new child 4. Gaps left by removed
        /// children are not reused. An empty collection starts at 1.
        /// </summary>
        public void AddChildActivity(ActivitySeries child)
        {
            if (Children.Count > 0)
            {
                child.ChildSequence = Children.Max(x => x.ChildSequence) + 1;
            }
            else
            {
                child.ChildSequence = 1;
            }

            Children.Add(child);
        }

        public void RemoveChildActivity(ActivitySeries child)
        {
            Children.Remove(child);
        }

        /// <summary>
        /// Uses culture-sensitive string comparison of the computed Name. obj must be an
        /// ActivitySeries, because the cast result is dereferenced.
        /// </summary>
        public int CompareTo(object obj)
        {
            ActivitySeries series = obj as ActivitySeries;
            return Name.CompareTo(series.Name);
        }

        [ValidateSelf]
        public void ValidateParticipationCount(ErrorSummary errors)
        {
            if (BahaiParticipantCount > TotalParticipantCount)
            {
                errors.RegisterErrorMessage("BahaiParticipantCount", Properties.Resources.Err_BahaiParticipantsGreaterThanTotal);
            }
        }

        /// <summary>
        /// Only checked when both dates are present; a missing date is handled by
        /// ValidateStartAndEndDateRequired.
        /// </summary>
        [ValidateSelf]
        public void ValidateStartEndDates(ErrorSummary errors)
        {
            if (StartDate != null)
            {
                if (EndDate != null)
                {
                    if (EndDate < StartDate)
                    {
                        errors.RegisterErrorMessage("EndDate", Properties.Resources.Err_EndDateBeforeStartDate);
                    }
                }
            }
        }

        [ValidateSelf]
        public void ValidateStartAndEndDateRequired(ErrorSummary errors)
        {
            // The Type null check lets this run before a type is chosen, in which case the date
            // rules below still apply.
            if (Type != null && Type.Category.Id == ActivityCategoryId.JuniorYouthGroupBook)
                // Book group dates are determined by its parent (the JYG activity)
                return;

            if (StartDate == null)
            {
                errors.RegisterErrorMessage("StartDate", Properties.Resources.Err_StartDateRequired);
            }
            // An open series may have no EndDate, but a completed one needs one.
            if (IsCompleted)
            {
                if (EndDate == null)
                {
                    errors.RegisterErrorMessage("EndDate", Properties.Resources.Err_EndDateRequired);
                }
            }
        }

        /// <summary>
        /// Compares against midnight of the local current day. A value carrying a time later today
        /// therefore also counts as future.
        /// </summary>
        [ValidateSelf]
        public void ValidateDatesNotInFuture(ErrorSummary errors)
        {
            if (EndDate != null)
            {
                if (EndDate > DateTime.Today)
                {
                    errors.RegisterErrorMessage("EndDate", Properties.Resources.Err_DateIsInFuture);
                }
            }
            if (StartDate != null)
            {
                if (StartDate > DateTime.Today)
                {
                    errors.RegisterErrorMessage("StartDate", Properties.Resources.Err_DateIsInFuture);
                }
            }
        }

        #region Equals and GetHashCode

        /// <summary>
        /// Holds the hash given out while the instance was unsaved, so the value stays the same
        /// after an Id is assigned and hashed collections holding the instance still find it.
        /// </summary>
        private int? _oldHashCode;

        /// <summary>
        /// Two unsaved instances are equal only when they are the same reference. Saved instances
        /// are equal when their non-empty Ids match.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool objsEqual = false;
            ActivitySeries activity = obj as ActivitySeries;
            if (activity != null)
            {
                if (ReferenceEquals(this, activity))
                {
                    objsEqual = true;
                }
                else if (Id != Guid.Empty && activity.Id == Id)
                {
                    objsEqual = true;
                }
            }
            return objsEqual;
        }

        /// <summary>
        /// A saved instance that was never hashed while unsaved returns its Id hash each time
        /// without caching it.
        /// </summary>
        public override int GetHashCode()
        {
            // Once we have a hash code we'll never change it
            if (_oldHashCode.HasValue)
            {
                return _oldHashCode.Value;
            }

            // When this instance is transient, we use the GetHashCode()
            // of the base class.
            bool thisIsTransient = Equals(Id, Guid.Empty);

            if (thisIsTransient)
            {
                _oldHashCode = base.GetHashCode();
                return _oldHashCode.Value;
            }

            return Id.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Fetch joins load the facilitations, participations, children and the children's
        /// participations in one query. Distinct collapses the duplicate root rows that those joins
        /// produce. Returns null when no row has the given id.
        /// </summary>
        public static ActivitySeries FindById(Guid id)
        {
            const string fetchSeriesForIdHql = 
                @"select distinct s
                  from ActivitySeries s
				  left join fetch s.Facilitation fac
				  left join fetch s.Participation par
				  left join fetch s.Children child
				  left join fetch child.Participation
				  where s.Id = ? ";

            SimpleQuery<ActivitySeries> qry = new SimpleQuery<ActivitySeries>(fetchSeriesForIdHql, id);
            var result = qry.Execute().FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Passes the locality text to the inherited SearchFor, matched against Location.Name, with
        /// Children and Facilitation as join properties.
        /// </summary>
        public static ActivitySeries[] FindByLocality(string locality)
        {
            string[] joinProperties = {"Children", "Facilitation"};
            string[] matchFields = {"Location.Name"};
            return SearchFor<ActivitySeries>(locality, "Name", joinProperties, matchFields).ToArray();
        }

        /// <summary>
        /// Filters on the geography_id column directly and excludes junior youth book rows, so only
        /// top-level activities at that location are returned.
        /// </summary>
        public static ActivitySeries[] FindByLocation(Geography location)
        {
            const string hql =
                @"select series
                  from ActivitySeries series
                  left join series.Type type
                  where geography_id = ? and type.Category.Id != ?";
            SimpleQuery<ActivitySeries> qry = new SimpleQuery<ActivitySeries>(hql, location.Id, ActivityCategoryId.JuniorYouthGroupBook);
            return qry.Execute();
        }

        /// <summary>
        /// A book that matches the text is replaced by its parent group. Distinct, through Equals
        /// and GetHashCode, then merges repeats. Example: a group and two of its books all matching
        /// give a single entry, sorted by Name.
        /// </summary>
        public static ActivitySeries[] FindByType(string type)
        {
            string[] joinProperties = { "Children", "Facilitation", "Parent.Children", "Parent.Children.Children" };            
            string[] matchFields = { "Type.ShortName", "Type.FullName", "Type.Category.Name" };
            var results = SearchFor<ActivitySeries>(type, "Name", joinProperties, matchFields).ToArray();
            var filteredResults = new List<ActivitySeries>();
            foreach (var result in results)
            {
                filteredResults.Add(result.CategoryId == ActivityCategoryId.JuniorYouthGroupBook ? result.Parent : result);
            }
            return filteredResults.Distinct().OrderBy(x=>x.Name).ToArray();
        }

        public static ActivitySeries[] FindByType(ActivityCategoryId id)
        {
            const string hql =
                @"select series
                  from ActivitySeries series
                  where series.Type.Category.Id = ?";
            SimpleQuery<ActivitySeries> qry = new SimpleQuery<ActivitySeries>(hql, id);
            return qry.Execute();
        }

        /// <summary>
        /// Blank or null text goes to SearchFor with no match fields. Otherwise, individuals found
        /// by name are expanded to the series they facilitate.
        /// </summary>
        public static IList<ActivitySeries> FindByFacilitator(string facilitator)
        {
            if (facilitator == null || facilitator.Trim() == "")
            {
                string[] joinProperties = { "Children", "Facilitation", "Parent.Children", "Parent.Children.Children"};
                return SearchFor<ActivitySeries>(facilitator, "Name", joinProperties, null).ToArray();
            }
            Individual[] individuals = Individual.FindByName(facilitator);

            IList<ActivitySeries> result;
            
            // The SessionScope keeps a session open while each individual's lazy Facilitation
            // collection and its ActivitySeries are read.
            using (new SessionScope())
            {
                var series = new List<ActivitySeries>();
                foreach (Individual individual in individuals)
                {
                    series = series.Concat(individual.Facilitation.Select(x=>x.ActivitySeries)).ToList();
                }
                result = series.Distinct().ToList();
            }

            return result;
        }

        /// <summary>
        /// The level sets how many Parent hops separate the series' location from the given
        /// geography: three for a national community, two for a region, one for a cluster, and an
        /// exact match otherwise. The parameters are passed in the same order as the placeholders:
        /// the category id, then the location.
        /// </summary>
        public static ActivitySeries[] FindByGeographyAndActivity(GeographyType level, Geography location, ActivityCategoryId id)
        {
            string hql = @"select distinct series
                   from ActivitySeries series
                   left join fetch series.Facilitation f
				   left join fetch series.Location
                   left join fetch series.Children c
				   left join fetch c.Children
				   left join fetch c.Type
                   left join fetch f.Individual
                   where series.Type.Category.Id = ?";

            SimpleQuery<ActivitySeries> qry;

            switch (level)
            {
                case GeographyType.NationalCommunity:
                    hql += " and series.Location.Parent.Parent.Parent = ? ";
                    break;
                case GeographyType.Region:
                    hql += " and series.Location.Parent.Parent = ? ";
                    break;
                case GeographyType.Cluster:
                    hql += " and series.Location.Parent = ? ";
                    break;
                default:
                    hql += " and series.Location = ? ";
                    break;
            }
            qry = new SimpleQuery<ActivitySeries>(hql, id, location);
            return qry.Execute();
        }



        /// <summary>
        /// Returns the distinct individuals who take part in any child series of the series with
        /// the given id, such as the books of a junior youth group.
        /// </summary>
        public static IEnumerable<Individual> FindJYGParticipants(Guid guid)
        {
            const string hql = @"select    distinct i
                      from      Individual i
                      left join i.Participation participation 
                      where     participation.ActivitySeries.Parent.Id = ?";
            SimpleQuery<Individual> qry = new SimpleQuery<Individual>(hql,  guid);
            return qry.Execute();
        }

        /// <summary>
        /// Merges series whose own fields match the filter with series facilitated by individuals
        /// whose name, email or phone matches it. Completed series and book series are dropped.
        /// ActivityCategoryId.Undefined skips the category filter.
        /// </summary>
        public static IList<ActivitySeries> FindCurrentActivities(ActivityCategoryId categoryId, string filter)
        {
            string[] joinProperties = { "Facilitation", "Children", "Children.Children", "Parent.Children", "Parent.Children.Children" };
            IList<ActivitySeries> seriesByName = SearchFor<ActivitySeries>(filter, "Name", joinProperties, "Name", "Type.ShortName", "Type.FullName", "Location.Name", "Location.ClusterName", "Location.RegionName", "Location.NationalCommunityName");

            List<ActivitySeries> seriesByFacilitator = new List<ActivitySeries>();
            IList<Individual> individualsByName = SearchFor<Individual>(filter, "FamilyName", joinProperties, "GivenName", "FamilyName", "Email", "PrimaryPhone");
            foreach (Individual individual in individualsByName)
            {
                foreach (ActivityFacilitation facilitation in individual.Facilitation)
                {
                    seriesByFacilitator.Add(facilitation.ActivitySeries);
                }
            }

            var result = seriesByName.Union(seriesByFacilitator).Where(a => !a.IsCompleted && !(a.Type.Category.Id == ActivityCategoryId.JuniorYouthGroupBook)).Distinct();
            if (categoryId != ActivityCategoryId.Undefined)
            {
                return result.Where(a => a.Type.Category.Id == categoryId).ToList();
            }
            return result.ToList();
        }
    }
}
