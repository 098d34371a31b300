/*
 * Models the place hierarchy as one geographies table, where the type column picks the subclass
 * and each row points to its parent through parent_id. Instances walk up that chain with
 * GetParent<T>, list their siblings, and count the individuals and activity series linked to them.
 * Static finders look places up by parent and name, by class name, through the shared search
 * helper, or by LegacyId. Delete and DeleteAndFlush first run EnsureCanDelete, which relies on
 * each subclass overriding Type(). Equality and hash codes rest on the Id, and a hash taken before
 * the first save is kept for the object's whole life.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;
using Castle.Components.Validator;
using NHibernate.Search.Attributes;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    /// <summary>
    /// This is an Active Record model that defines geographies. Geographies could include,
    /// for example, Arviat, Western Arctic, Baffin and Nunavut.
    /// </summary>
    [Indexed]
    [ActiveRecord(DiscriminatorType="String", DiscriminatorColumn="type", DiscriminatorValue="geography", Table="geographies")]
    public class Geography : PELVELIOActiveRecordBase
    {
        public Geography()
        {
        }

        public Geography(string name)
        {
            Name = name;
        }

        /// <summary>
        /// We always generate an Id each new Location we create, available to us on Save().
        /// </summary>
        [PrimaryKey(PrimaryKeyType.GuidComb), DocumentId]
        public override Guid Id { get; set; }

        [Property]
        public string LegacyId { get; set; }

        /// <summary>
        /// Required, at most 255 characters, and tokenized in the search index, so
        /// FindByName(GeographyType, string) can match single words within a name.
        /// </summary>
        [Property, ValidateLength(0, 255, ErrorMessageKey = "Err_GeographyNameTooLong", ResourceType = typeof (Resources)),
            Field(Index.Tokenized), ValidateNonEmpty(ErrorMessageKey = "Err_GeographyNameRequired", ResourceType = typeof(Resources))]
        public string Name { get; set; }

        [Property(Length=1000), ValidateLength(0, 1000, ErrorMessageKey = "Err_CommentTooLong", ResourceType = typeof (Resources))]
        public string Comments { get; set; }

        /// <summary>
        /// Null for a top-level place; FindSiblings and GetParent&lt;T&gt; treat a null Parent as
        /// the root of the chain.
        /// </summary>
        [BelongsTo("parent_id")]
        public Geography Parent { get; set; }

        /// <summary>
        /// Mapped over the same parent_id column as Parent. With no cascade, saving or deleting a
        /// geography does not save or delete its children, and EnsureCanDelete refuses to delete a
        /// parent that still has any.
        /// </summary>
        [HasMany(typeof(Geography), Table = "geographies", ColumnKey = "parent_id",
                 Cascade = ManyRelationCascadeEnum.None, Lazy = true)]
        public virtual IList<Geography> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        /// <summary>
        /// Deletes this instance.
        /// IMPORTANT: This is only supposed to delete empty geographies: 
        /// regions without any clusters, and clusters without any localitie
        /// </summary>
        public override void Delete()
        {
            // The check runs before the base delete, so a refused delete throws and the row stays
            // in place.
            EnsureCanDelete();
            base.Delete();
        }

        public override void DeleteAndFlush()
        {
            // Same guard as Delete, applied before the flushing variant.
            EnsureCanDelete();
            base.DeleteAndFlush();
        }

        /// <summary>
        /// Standard Equals() override for NHibernate
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two geographies match only when they are the same instance or share a non-empty Id.
            // Two unsaved instances, both with Guid.Empty, never match unless they are the same
            // object, and no other property is compared.
            Boolean isMatch = false;
            Geography compare = obj as Geography;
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
            // Once a hash has been taken while the Id was empty, that value is returned from then
            // on, even after Save assigns an Id, so the hash never changes during the object's
            // life.
            if (this._oldHashCode.HasValue)
                return this._oldHashCode.Value;

            // An unsaved object falls back to the reference-based hash. A saved object whose hash
            // was never taken before uses the Id's hash, which agrees with Equals.
            if (this.Id.Equals(Guid.Empty))
            {
                this._oldHashCode = base.GetHashCode();
                return this._oldHashCode.Value;
            }
            return Id.GetHashCode(); 
        }

        /// <summary>
        /// Walks up from this instance until the runtime type equals T exactly and returns that
        /// ancestor, or this instance itself if it is already a T; it returns null once the chain
        /// ends. Example: a Locality asked for Region checks itself, then its Cluster parent, then
        /// that cluster's Region parent, and returns the region.
        /// </summary>
        public T GetParent<T>() where T : class
        {
            Geography current = this;
            while (current.GetType() != (typeof(T)))
            {
                if (current.Parent == null)
                    return null;
                else
                    current = current.Parent;
            }
            return current as T;
        }

        /// <summary>
        /// Subclasses override this and ParentType. On a plain Geography both throw, and so do
        /// Delete and DeleteAndFlush through EnsureCanDelete.
        /// </summary>
        public virtual GeographyType Type() { throw new NotImplementedException("This should be implemented in the base class"); }

        public virtual GeographyType ParentType() { throw new NotImplementedException("This should be implemented in the base class"); }

        /// <summary>
        /// Returns the geographies that share the same parent.
        /// </summary>
        public Geography[] FindSiblings()
        {
            // With a parent, the siblings are that parent's Children, so the result includes this
            // instance as well.
            if(Parent != null)
            {
                return Parent.Children.ToArray();
            }
            var geographyType = this.GetType();
            if (geographyType == null)
            {
                throw new InvalidOperationException("Parent type of this location could not be determined");
            }

            // A root has no parent collection, so the query selects every parentless row of the
            // same class by class name; e.g. a NationalCommunity gives "from NationalCommunity g
            // where Parent is null".
            var queryTemplate = String.Format("from {0} g where Parent is null", geographyType.Name);

            var query = new SimpleQuery(geographyType, typeof (Geography), queryTemplate);
            return (Geography[]) ActiveRecordBase.ExecuteQuery(query);
        }

        /// <summary>
        /// Identifies the number of individuals linked to this geography
        /// </summary>
        public int GetIndividualCount()
        {
            // Counts the Individual rows whose Location is this instance, without loading them.
            CountQuery query = new CountQuery(typeof (Individual), "Location = :location");
            query.SetParameter("location", this);

            return (int)ActiveRecordMediator.ExecuteQuery(query);
        }

        /// <summary>
        /// Identifies the number of activities linked to this geography
        /// </summary>
        public int GetActivityCount()
        {
            // Same count for ActivitySeries rows whose Location is this instance.
            CountQuery query = new CountQuery(typeof(ActivitySeries), "Location = :location");
            query.SetParameter("location", this);

            return (int)ActiveRecordMediator.ExecuteQuery(query);
        }


        /// <summary>
        /// Determines relationship between locations - extremely simple and dependent on the fixed presentation type list!
        /// Only use when this assumption holds.
        /// </summary>
        /// <param name="type">The type of location for which to determine the expected parent's type.</param>
        /// <returns>The parent of the input type.</returns>
        public static GeographyType GetParent(GeographyType type)
        {
            // Each type maps one level up; e.g. Cluster gives Region, and Region gives
            // NationalCommunity. NationalCommunity, Undefined and any other value give Undefined.
            switch (type)
            {
                case GeographyType.Subdivision:
                    return GeographyType.Locality;
                case GeographyType.Locality:
                    return GeographyType.Cluster;
                case GeographyType.Cluster:
                    return GeographyType.Region;
                case GeographyType.Region:
                    return GeographyType.NationalCommunity;
                case GeographyType.NationalCommunity:
                default:
                    return GeographyType.Undefined;
            }
        }

        /// <summary>
        /// Identifies the ActiveRecord class associated with a GeographyType. For example,
        /// the type corresponding to the 'Locality' geography type is
        /// PELVELIO.Domain.Models.Locality.
        /// </summary>
        public static Type GetType(GeographyType type)
        {
            // Undefined, or any value not listed, gives null.
            switch (type)
            {
                    case GeographyType.Subdivision:
                        return typeof(SubDivision);
                    case GeographyType.Locality:
                        return typeof(Locality);
                    case GeographyType.Cluster:
                        return typeof(Cluster);
                    case GeographyType.Region:
                        return typeof(Region);
                    case GeographyType.NationalCommunity:
                        return typeof(NationalCommunity);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Identifies a child geography by its name.
        /// Geography names should be unique except across different types
        /// </summary>
        public static T FindByName<T>(string name, Geography parentGeography) where T : class
        {
            // Matches on parent and exact name across every Geography subclass and returns the
            // first row, or null when none match. With duplicate names, the first row the database
            // returns is the one kept.
            var sq = new SimpleQuery<T>(@"
             from Geography g where g.Parent = :parent AND g.Name = :name ");
            sq.SetParameter("parent", parentGeography);
            sq.SetParameter("name", name);

            T[] result = sq.Execute();
            if (result.Length == 0)
                return null;
            else
                return result.First();
        }

        /// <summary>
        /// Identifies a geography by the specified name. This method differs from FindByName<T>() in that we don't need a parent
        /// geography because we already know the type of geography that we're looking for.
        /// </summary>
        public static T FindByName<T>(string name) where T : class
        {
            var type = typeof (T);
            
            // The HQL entity is T's class name, so only that class is searched; e.g. T = Region
            // gives "from Region g where g.Name = :name". Returns the first match, or null.
            var sq = new SimpleQuery<T>(String.Format("from {0} g where g.Name = :name", type.Name));            
            sq.SetParameter("name", name);

            T[] result = sq.Execute();
            if (result.Length == 0)
                return null;
            else
                return result.First();
        }

        public static Geography[] FindByName(GeographyType targetType, string name)
        {
            // Undefined has no mapped class, so it is rejected here before GetType(targetType)
            // could return null; any other type is searched through the shared helper.
            if (targetType == GeographyType.Undefined)
                throw new ArgumentException("goegraphy type is undefined", "targetType");
            else
            {
                return SearchFor<Geography>(GetType(targetType), name, "Name", new[] { "Name" }).ToArray();
            }
        }

        public static Geography FindByLegacyId(string legacyId)
        {
            // Loads every row with this LegacyId and keeps the first, or returns null when none
            // exist.
            var results = ActiveRecordBase<Geography>.FindAllByProperty("LegacyId", legacyId);
            if (results.Length == 0)
                return null;

            return results.First();
        }
     
        /// <summary>
        /// Starts empty so that an unsaved instance has a usable Children list instead of null.
        /// </summary>
        private IList<Geography> _children = new List<Geography>();
        /// <summary>
        /// Holds the hash taken while the Id was still empty; see GetHashCode.
        /// </summary>
        private Nullable<int> _oldHashCode;

        private void EnsureCanDelete()
        {
            // Undefined always throws. Cluster, Region and NationalCommunity may be deleted only
            // when they have no children. Locality and Subdivision pass without a check;
            // Locality's BeforeDelete removes its individuals and activity series instead.
            switch (this.Type())
            {
                case GeographyType.Undefined:
                    throw new InvalidOperationException("cannot delete an undefined location");
                case GeographyType.Cluster:
                case GeographyType.Region:
                case GeographyType.NationalCommunity:
                    if (Children.Count > 0)
                        throw new LocationNotEmptyException();
                    else
                        return;
                // only allow the deletion of empty geographies                    
            }                                
        }
    }
}
