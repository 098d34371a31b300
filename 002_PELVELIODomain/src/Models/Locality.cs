/*
 * Locality is the lowest regular level of the place hierarchy and holds the individuals and
 * activity series stored against its geography_id. ClusterName, RegionName and
 * NationalCommunityName walk one, two and three Parent steps and are indexed, so a search document
 * can carry the whole chain. Static finders select the localities below a cluster, region or
 * national community by matching the Id one, two or three Parent levels up. Deletion is not
 * blocked by the emptiness check; BeforeDelete instead deletes every individual and activity
 * series that points to this locality first.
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
    [ActiveRecord(DiscriminatorValue = "locality")]
    [Indexed]
    public class Locality : Geography
    {
        public Locality()
        {
        }

        /// <summary>
        /// With cascade None, series are not saved or deleted through this list. ContainedIn
        /// carries changes to this locality into the search documents of the linked records.
        /// </summary>
        [HasMany(typeof(ActivitySeries), ColumnKey = "geography_id", Cascade = ManyRelationCascadeEnum.None,
             Lazy = true)]
        [ContainedIn]
        public virtual IList<ActivitySeries> ActivitySeries
        {
            get { return _activitySeries; }
            set { _activitySeries = value; }
        }

        /// <summary>
        /// Same mapping for individuals, whose search documents embed this locality through
        /// Individual.Location.
        /// </summary>
        [HasMany(typeof(Individual), ColumnKey = "geography_id", Cascade = ManyRelationCascadeEnum.None, Lazy = true)]
        [ContainedIn]
        public virtual IList<Individual> Individuals
        {
            get { return _individuals; }
            set { _individuals = value; }
        }
      
        private IList<ActivitySeries> _activitySeries = new List<ActivitySeries>();
        private IList<Individual> _individuals = new List<Individual>(); 

        /// <summary>
        /// Null when there is no parent; under a cluster it returns that cluster's name.
        /// </summary>
        [Field(Index.Tokenized)]
        public string ClusterName
        {
            get
            {
                if (Parent != null)
                    return Parent.Name;
                else
                    return null;
            }
        }

        [Field(Index.Tokenized)]
        public string RegionName
        {
            get
            {
                // Needs two levels above this locality, and is null if either is missing.
                if (Parent != null && Parent.Parent != null)
                    return Parent.Parent.Name;
                else
                    return null;
            }
        }

        [Field(Index.Tokenized)]
        public string NationalCommunityName
        {
            get
            {
                // Needs three levels above, and is null when the chain is shorter.
                if (Parent != null && Parent.Parent != null && Parent.Parent.Parent != null)
                    return Parent.Parent.Parent.Name;
                else
                    return null;
            }
        }
        
        public override GeographyType Type()
        {
            return GeographyType.Locality;
        }

        public override GeographyType ParentType()
        {
            return GeographyType.Cluster;
        }

        /// <summary>
        /// Matches on the parent's Id, so only direct children of the cluster are returned.
        /// </summary>
        public static Locality[] FindByCluster(Cluster cluster)
        {
            SimpleQuery<Locality> sq = new SimpleQuery<Locality>(@"
                select locality
                from Locality locality 
                where locality.Parent.Id = ? ", cluster.Id);

            return sq.Execute();
        }

        /// <summary>
        /// The region is two Parent steps above each locality.
        /// </summary>
        public static Locality[] FindByRegion(Region region)
        {
            SimpleQuery<Locality> sq = new SimpleQuery<Locality>(@"
                select locality
                from Locality locality 
                where locality.Parent.Parent.Id = ? ", region.Id);

            return sq.Execute();
        }

        /// <summary>
        /// The national community is three Parent steps above each locality.
        /// </summary>
        public static Locality[] FindByNationalCommunity(NationalCommunity national)
        {
            SimpleQuery<Locality> sq = new SimpleQuery<Locality>(@"
                select locality
                from Locality locality 
                where locality.Parent.Parent.Parent.Id = ? ", national.Id);

            return sq.Execute();
        }
        
        protected override void BeforeDelete(System.Collections.IDictionary adapter)
        {
            // The base hook runs first. Then each dependant is deleted one at a time, and each
            // Individual delete also removes its participation and facilitation rows through their
            // cascade.
            base.BeforeDelete(adapter);

            //attempting to delete any associated individual and activity records
            Individual[] individuals = ActiveRecordBase<Individual>.FindAllByProperty("Location", this);

            foreach (Individual ind in individuals)
            {
                ind.Delete();
            }

            ActivitySeries[] activities = ActiveRecordBase<ActivitySeries>.FindAllByProperty("Location", this);

            foreach (ActivitySeries activity in activities)
            {
                activity.Delete();
            }
        }
    }
}
