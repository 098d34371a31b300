/*
 * Models a person: names, birth date parts, gender, contact details and home locality, plus the
 * sets of activity series they take part in or facilitate. The birth date is kept as three
 * integers, where 0 marks an unknown part, and DateOfBirth, Age and AgeCategory are worked out
 * from them on every read. Static finders either run HQL that fetch-joins roles and series in one
 * query, or pass names, addresses or locality names to the shared search helper. FindByAgeCategory
 * instead filters all individuals in memory. Equality and hash codes follow the same Id rules as
 * Geography, and FindByActivityType relies on them when it removes duplicate people.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using Castle.Components.Validator;
using PELVELIO.Domain.Properties;
using Castle.ActiveRecord.Queries;
using NHibernate.Search.Attributes;
#endregion

namespace PELVELIO.Domain.Models
{
    /// <summary>
    /// This is an Active Record model that defines an individual.
    /// Every participant would have a profle consisting of the properties defined herein.
    /// </summary>
    /// <remarks>
    /// This object is used in every single Activity in a 'cradle-to-grave' fashion.
    /// Along with <see cref="Location"/>, it is also required at all times.
    /// </remarks>
    [Indexed]
    [ActiveRecord("individuals")]
    public class Individual : PELVELIOActiveRecordBase
    {
        /// <summary>
        /// Holds the hash taken while the Id was still empty; see GetHashCode.
        /// </summary>
        private Nullable<int> _oldHashCode;

        [PrimaryKey(PrimaryKeyType.GuidComb), DocumentId]
        public override Guid Id { get; set; }
        
        [Property]        
        public string LegacyId { get; set; }

        /// <summary>
        /// Required, at most 255 characters and tokenized for search; FullName always includes it.
        /// </summary>
        [Property, ValidateLength(0, 255, ErrorMessageKey = "Err_GivenNameTooLong", ResourceType = typeof(Resources)),
    ValidateNonEmpty(ErrorMessageKey = "Err_GivenNameRequired", ResourceType = typeof(Resources))
        , Field(Index.Tokenized)]
        public string GivenName { get; set; }

        /// <summary>
        /// Optional; when it is blank or whitespace, FullName shows only the given name.
        /// </summary>
        [Property, ValidateLength(0, 255, ErrorMessageKey = "Err_FamilyNameTooLong", ResourceType = typeof(Resources))
        , Field(Index.Tokenized)]
        public string FamilyName { get; set; }

        /// <summary>
        /// Year, month and day are stored separately, and 0 in any part means unknown, which is how
        /// the DateOfBirth and Age setters write it.
        /// </summary>
        [Property]
        public int YearOfBirth { get; set; }
        [Property]
        public int MonthOfBirth { get; set; }
        [Property]
        public int DayOfBirth { get; set; }

        /// <summary>
        /// Returns the value when it lies in 1..max and null otherwise, including for null; e.g.
        /// CheckValue(13, 12) gives null and CheckValue(5, 12) gives 5.
        /// </summary>
        public static int? CheckValue(int? value, int max)
        {
            return value < 1 || value > max ? null : value;
        }

        /// <summary>
        /// Only "M", "F", an empty string or null pass validation.
        /// </summary>
        [Property, ValidateSet(new[] { "M", "F", "", null }, ErrorMessageKey = "Err_InvalidGender", ResourceType = typeof(Resources))]
        public string Gender { get; set; }
   
        /// <summary>
        /// Nullable, so an unknown enrolment state stays distinct from false.
        /// </summary>
        [Property]
        public Nullable<bool> Enrolled { get; set; }
    
        [Property(Length = 1000), ValidateLength(0, 1000, ErrorMessageKey = "Err_AddressTooLong", ResourceType = typeof(Resources))
        ,Field(Index.Tokenized)]
		public string Address {get; set;}

        [Property,Field(Index.Tokenized)]
        public string PrimaryPhone { get; set; }

        [Property, Field(Index.Tokenized)
        , ValidateEmail(ErrorMessageKey="Err_InvalidEmail",ResourceType=typeof(Resources))]
        public string Email { get; set; }

        [Property(Length = 1000), ValidateLength(0, 1000, ErrorMessageKey = "Err_CommentTooLong", ResourceType = typeof(Resources))]
        public string Comments { get; set; }
		
		/// <summary>
		/// Gives "Family, Given" when FamilyName has non-blank text, and the given name alone
		/// otherwise, with both parts trimmed; e.g. FamilyName " X " and GivenName "Y" give "X, Y".
		/// </summary>
		public string FullName
		{
			get
			{
				if (FamilyName != null &&  FamilyName.Trim().Length > 0)
				{					
					return FamilyName.Trim() + ", " + GivenName.Trim();
				}
				else
				{
					return GivenName.Trim();
				}
			}
		}

        #region Properties DateOfBirth and Age

        public DateTime? DateOfBirth
        {
            get
            {
                // The DateTime constructor throws for a 0 part or an impossible date such as month
                // 2, day 30, so any unknown or invalid part yields null.
                try
                {
                    return new DateTime(YearOfBirth, MonthOfBirth, DayOfBirth);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                // Null clears all three parts to 0, the unknown marker.
                YearOfBirth=value == null ? 0 : value.Value.Year;
                MonthOfBirth=value == null ? 0 :value.Value.Month;
                DayOfBirth=value == null ? 0 :value.Value.Day;
            }
        }

        public int Age
        {
            get
            {
                // Counts whole years: the year difference, less one if this year's birthday has
                // not come yet. Example: a difference of 20, with current month 3 and birth month
                // 6, gives 19. With month and day at 0, as the Age setter leaves them, the
                // decrement never applies.
                var now = DateTime.Now;
                int age = now.Year - YearOfBirth;
                if (now.Month < MonthOfBirth ||
                  (now.Month == MonthOfBirth && now.Day < DayOfBirth))
                    age--;
                return age;
            }
            set
            {
                // Keeps only the birth year and clears month and day to 0. DateOfBirth then reads
                // null, and Age reads back the value that was set until the calendar year changes.
                YearOfBirth = DateTime.Now.Year - value;
                MonthOfBirth = 0;
                DayOfBirth = 0;
            }
        }

        public AgeCat AgeCategory
        {
            get
            {
                int age = this.Age;
                // Bands: under 12 is Child, 12 to 14 JrYouth, 15 to 20 Youth, and 21 and up Adult;
                // e.g. 14 is JrYouth and 15 is Youth.
                if (age < 12)
                    return AgeCat.Child;
                else if (age < 15)
                    return AgeCat.JrYouth;
                else if (age < 21)
                    return AgeCat.Youth;
                else return AgeCat.Adult;
            }
        }

        #endregion

        /// <summary>
        /// Required. The locality's indexed fields, such as its name and the cluster, region and
        /// national community names, are embedded in this person's search document, which
        /// FindByLocalityName queries through Location.Name.
        /// </summary>
        [BelongsTo("geography_id"), ValidateNonEmpty, IndexedEmbedded]
        public Locality Location { get; set; }
               
        /// <summary>
        /// With AllDeleteOrphan, saving or deleting a person saves or deletes its participation
        /// rows too, and a row removed from the set is deleted.
        /// </summary>
        [HasMany(typeof(ActivityParticipation), Table = "activity_participation",
             ColumnKey = "individual_id", Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, Lazy = true, RelationType = RelationType.Set)]
        public virtual ICollection<ActivityParticipation> Participation
        {
            get { return _participation; }
            set { _participation = value; }
        }

        /// <summary>
        /// Same cascade and set rules for facilitation rows.
        /// </summary>
        [HasMany(typeof(ActivityFacilitation), Table = "activity_facilitation",
             ColumnKey = "individual_id", Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, Lazy = true, RelationType = RelationType.Set)]
        public virtual ICollection<ActivityFacilitation> Facilitation
        {
            get { return _facilitation; }
            set { _facilitation = value; }
        }

        /// <summary>
        /// Both sets start empty so that an unsaved person has usable collections instead of null.
        /// </summary>
        private ICollection<ActivityFacilitation> _facilitation = new List<ActivityFacilitation>();
        private ICollection<ActivityParticipation> _participation = new List<ActivityParticipation>();

        /// <summary>
        /// Standard Equals() override for NHibernate
        /// </summary>
        public override bool Equals(object obj)
        {
            // Matches only the same instance or a shared non-empty Id; two unsaved people never
            // match unless they are the same object.
            Boolean isMatch = false;
            Individual compare = obj as Individual;
            if (compare != null)
            { // check if the types are compatible
                if (object.ReferenceEquals(compare, this))
                {
                    isMatch = true;
                }
                else if (compare.Id == Id && Id != Guid.Empty)
                {  // only match when Id's (guids) are the same, or when empty attributes of the same type are compared
                    isMatch = true;
                }
                // else no properties will be compared for match: full (property) equality is too dangerous: changes in user-editable properties
                // will be important to match on (changes such as a change in name)
            }
            return isMatch;
        }

        /// <summary>
        /// Standard GetHasCode() for NHibernate override.
        /// Note: This can/should not be called when the object is in a transient state.
        /// Invoke Save() once to prevent this.
        /// 
        /// The drawback w.r.t. the complete Active Record model is that transient objects
        /// will have different hashcodes after being saved for the first time.
        /// In a Hashtable or HashSet this could lead to inconsistent behavior.
        /// This issue does not occur when using IList.
        /// </summary>
        public override int GetHashCode()
        {
            // A hash taken while the Id was empty is kept for good, so it does not change when
            // Save assigns an Id; otherwise the Id's hash is used.
            if (this._oldHashCode.HasValue)
                return this._oldHashCode.Value;

            if (this.Id.Equals(Guid.Empty))
            {
                this._oldHashCode = base.GetHashCode();
                return this._oldHashCode.Value;
            }
            return Id.GetHashCode(); 
        }

        public static Individual[] FindByLocalityName(string locality)
        {
            // Searches the embedded Location.Name field, so people are found by words in their
            // locality's name.
            return SearchFor<Individual>(locality, "FullName", new[] { "Location.Name" }).ToArray();
        }

        public static Individual[] FindByLocation(GeographyType locationType, Geography location)
        {
            // The fetch joins load locality, cluster, roles and series in the same query, and
            // distinct removes the repeated root rows that collection fetches produce.
            var query = @"select distinct i
                      from Individual i
                      left join fetch i.Location locality
                      left join fetch locality.Parent cluster
                      left join fetch i.Participation p
                      left join fetch i.Facilitation f  
                      left join fetch p.ActivitySeries s 
                      left join fetch s.Children";
            
            // The filter climbs one Parent per level above Locality: one for Cluster, two for
            // Region, three for NationalCommunity. Any other type adds no where clause.
            switch (locationType)
            {
                case GeographyType.Locality:
                    query += " where i.Location = :location";
                    break;
                case GeographyType.Cluster:
                    query += " where i.Location.Parent = :location";
                    break;
                case GeographyType.Region:
                    query += " where i.Location.Parent.Parent = :location";
                    break;
                case GeographyType.NationalCommunity:
                    query += " where i.Location.Parent.Parent.Parent = :location";
                    break;
            }
            
            var sq = new SimpleQuery<Individual>(query);
            sq.SetParameter("location", location);
            return sq.Execute();
        }

        public static Individual FindById(Guid id)
        {
            // Loads the person with both role sets, their series and those series' children in one
            // query; FirstOrDefault gives null for an unknown id.
            var sq = new SimpleQuery<Individual>(@"
                select distinct i
				from Individual i
				left join fetch i.Participation par
				left join fetch i.Facilitation fac
                left join fetch par.ActivitySeries series1
                left join fetch fac.ActivitySeries series2
                left join fetch series1.Children
                left join fetch series2.Children
				where i.Id = ? ", id);

            Individual[] result = sq.Execute();
            return result.FirstOrDefault();
        }

        public static Individual FindByLegacyId(string legacyId)
        {
            // Returns the first person with this LegacyId, or null.
            var sq = new SimpleQuery<Individual>(@"
             from Individual i where i.LegacyId = ? ", legacyId);
            
            Individual[] result = sq.Execute();
            if (result.Length == 0)
                return null;
            else
                return result.First();
        }

        public static Individual[] FindByName(string names)
        {
            // The same text is matched against both the given and the family name fields.
            return SearchFor<Individual>(names, "FullName", new[] { "GivenName", "FamilyName" }).ToArray();
        }

        public static Individual[] FindByAgeCategory(string ageCategory)
        {
            // Every individual is loaded, because AgeCategory is computed in memory from the
            // current date and is not a database column.
            Individual[] all = ActiveRecordBase<Individual>.FindAll();

            // Null or empty input returns everyone.
            if (String.IsNullOrEmpty(ageCategory))
			{
				return all;
			}

            var results = new List<Individual>();

            // Each localized category label is tested, ignoring case, for containing the input. A
            // short term can therefore match several labels and return the union of those groups,
            // in the order Adult, Youth, JrYouth, Child. A term that matches no label gives an
            // empty array.
            if (Resources.AgeCat_Adult.ToLowerInvariant().Contains(ageCategory.ToLowerInvariant()))
                results.AddRange(all.Where(i => i.AgeCategory == AgeCat.Adult));

            if (Resources.AgeCat_Youth.ToLowerInvariant().Contains(ageCategory.ToLowerInvariant()))
                results.AddRange(all.Where(i => i.AgeCategory == AgeCat.Youth));

            if (Resources.AgeCat_JrYouth.ToLowerInvariant().Contains(ageCategory.ToLowerInvariant()))
                results.AddRange(all.Where(i => i.AgeCategory == AgeCat.JrYouth));

            if (Resources.AgeCat_Child.ToLowerInvariant().Contains(ageCategory.ToLowerInvariant()))
                results.AddRange(all.Where(i => i.AgeCategory == AgeCat.Child));

            return results.ToArray();
		}


        public static Individual[] FindByAddress(string address)
        {
            // Searches the tokenized Address field.
            return SearchFor<Individual>(address, "FullName", new[] { "Address" }).ToArray();    
        }
		
            
        public static Individual[] FindByActivityType(string activity)
        {
            // Null or whitespace input is passed to the search helper with no text and no fields,
            // instead of matching any series.
            if(activity == null || activity.Trim() == "")
            {
                return SearchFor<Individual>(null, "FullName", new string[0]).ToArray();
            }
            List<Individual> individuals = new List<Individual>();
            // The session scope stays open while the lazy Facilitation and Participation
            // collections of each series are read below.
            using (new SessionScope())
            {
                var properties = new[] { "Facilitation", "Participation", "Parent.Children", "Parent.Children.Children" };
                // Matches series by their type's short name, full name or category name; the four
                // association paths are handed to the helper with the query.
                IList<ActivitySeries> series = SearchFor<ActivitySeries>(activity, "Name", properties, new[] { "Type.ShortName", "Type.FullName", "Type.Category.Name"});
                foreach (var s in series)
                {                    
                    // Adds every facilitator, and every participant whose participation is not
                    // dropped.
                    individuals = individuals.Concat(s.Facilitation.Select(x=>x.Individual).Concat(s.Participation.Where(x=>!x.IsDropped).Select(x=>x.Individual))).ToList();
                }
                // Distinct uses the Id-based Equals and GetHashCode, so a person found through
                // several series appears once; the result is ordered by FullName.
                return individuals.Distinct().OrderBy(x => x.FullName).ToArray();
            }
           
        }

        #region ValidatorMethods
        /// <summary>
        /// Called by the Castle validator during validation. A birth date later than today gives a
        /// negative Age and records an error against DateOfBirth.
        /// </summary>
        [ValidateSelf]
        public void ValidateAge(ErrorSummary errors)
        {
            if (this.Age < 0)
            {
                errors.RegisterErrorMessage(
                  "DateOfBirth",
                  Resources.Err_AgeLessThanZero);
            }
        }
        #endregion
    }
}
