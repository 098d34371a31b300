/*
 * Maps an activity type row through Castle ActiveRecord. Its short and full names are stored as
 * resource keys and turned into localized text from the domain resource file each time they are
 * read. Each type belongs to an ActivityCategory, and the series and participations that refer to
 * it are mapped as lazy collections. Static helpers run HQL through SimpleQuery to fetch one type
 * by category and Level, or every type in a category. Equality and hashing depend only on Id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;
using NHibernate;
using NHibernate.Search;
using NHibernate.Search.Attributes;
using PELVELIO.Domain.Properties;

namespace PELVELIO.Domain.Models
{
    [ActiveRecord("activity_types")]
    public class ActivityType : ActiveRecordBase
    {
        [PrimaryKey("id")]
        public int Id { get; set; }

        /// <summary>
        /// Stored as text. The int overloads below convert their argument with ToString, so 3
        /// matches a Level of "3".
        /// </summary>
        [Property]
        public string Level { get; set; }

        [Property("ShortName")]
        public string ShortNameKey { get; set; }


        [Property("FullName")]
        public string FullNameKey { get; set; }

        /// <summary>
        /// Looked up in the current UI culture on every read. An empty key gives an empty string,
        /// and a key with no resource entry gives null from ResourceManager.GetString.
        /// </summary>
        [Field(Index.Tokenized)]
        public string ShortName
        {
            get
            {
                if (!string.IsNullOrEmpty(ShortNameKey))
                    return Properties.Resources.ResourceManager.GetString(ShortNameKey,CultureInfo.CurrentCulture);
                return string.Empty;
            }
        }

        [Field(Index.Tokenized)]
        public string FullName
        {
            get
            {
                if(!string.IsNullOrEmpty(FullNameKey))
                    return Properties.Resources.ResourceManager.GetString(FullNameKey, CultureInfo.CurrentCulture);
                return string.Empty;
            }
        }

        /// <summary>
        /// True when Level contains anything other than digits. For example, "3" and "" give false,
        /// while "3a" gives true. A null Level makes Regex.IsMatch throw.
        /// </summary>
        public bool IsBranchActivity
        {
            get { return !Regex.IsMatch(Level, @"^\d*$"); }
        }        

        [BelongsTo("activity_category_id")]
        [IndexedEmbedded]
        public ActivityCategory Category { get; set; }

        private IList<ActivitySeries> _activities = new List<ActivitySeries>();
        [ContainedIn]
        [HasMany(typeof(ActivitySeries), ColumnKey = "activity_type_id", Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, Table = "activities", Lazy = true)]
        public virtual IList<ActivitySeries> Activities
        {
            get { return _activities; }
            set { _activities = value; }
        }

        private IList<ActivityParticipation> _participations = new List<ActivityParticipation>();
        [HasMany(typeof(ActivityParticipation), ColumnKey = "activity_type_id", Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, Table = "activity_participation", Lazy = true)]
        public virtual IList<ActivityParticipation> Participations
        {
            get { return _participations; }
            set { _participations = value; }
        }

        public static ActivityType GetRuhiBook(int i)
        {            
            return GetRuhiBook(i.ToString());
        }

        /// <summary>
        /// First throws when no study circle type has this Level. The other single-type getters
        /// behave the same way.
        /// </summary>
        public static ActivityType GetRuhiBook(string level)
        {
            const string hql = @"
             from ActivityType at where at.Category.Id = ? and at.Level = ?";
            
            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, ActivityCategoryId.StudyCircle, level);
            return qry.Execute().First();                        
        }

        public static ActivityType GetJuniorYouthBook(int i)
        {
            return GetJuniorYouthBook(i.ToString());
        }

        public static ActivityType GetJuniorYouthBook(string level)
        {
            const string hql = @"
             from ActivityType at where at.Category.Id = ? and at.Level = ?";

            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, ActivityCategoryId.JuniorYouthGroupBook, level);
            return qry.Execute().First();
        }

        public static ActivityType GetChildrensClassGrade(int grade)
        {
            return GetChildrensClassGrade(grade.ToString());
        }

        public static ActivityType GetChildrensClassGrade(string level)
        {
            const string hql = @"
             from ActivityType at where at.Category.Id = ? and at.Level = ?";

            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, ActivityCategoryId.ChildrensClass, level);
            return qry.Execute().First();
        }


        /// <summary>
        /// Level is a string, so the ordering is textual: "10" sorts before "2".
        /// </summary>
        public static IEnumerable<ActivityType> FindByCategory(ActivityCategory category)
        {
            const string hql = @"
             from ActivityType at where at.Category = ? order by at.Level";

            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, category);            
            return qry.Execute();
        }

        public static IEnumerable<ActivityType> GetAllRuhiBooks()
        {
            const string hql = @"
             from ActivityType at where at.Category.Id = ?";

            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, ActivityCategoryId.StudyCircle);
            return qry.Execute();
        }

        public static IEnumerable<ActivityType> GetAllJuniorYouthBooks()
        {
            const string hql = @"
             from ActivityType at where at.Category.Id = ?";

            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, ActivityCategoryId.JuniorYouthGroupBook);

            return qry.Execute().ToList();
        }

        public static ActivityType GetJuniorYouthGroupType()
        {
            const string hql = @"
             from ActivityType at where at.Category.Id = ?";

            SimpleQuery<ActivityType> qry = new SimpleQuery<ActivityType>(hql, ActivityCategoryId.JuniorYouthGroup);

            // Indexing throws when no junior youth group type exists. When there are several, the
            // first row returned is used.
            return qry.Execute()[0];            
        }

        /// <summary>
        /// Compares Id alone, so two unsaved instances that share the default Id are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool objsEqual = false;
            ActivityType activity = obj as ActivityType;
            if (activity != null)
            {
                objsEqual = activity.Id == Id;
            }
            return objsEqual;
        }

        public override int GetHashCode()
        {           
            return Id.GetHashCode();
        }
    }
}
