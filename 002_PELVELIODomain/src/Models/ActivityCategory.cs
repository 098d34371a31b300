/*
 * Maps an activity category row whose key is assigned rather than generated. It stores resource
 * keys for its name and facilitator titles and turns them into localized text through the
 * project's resource manager when read. It owns its activity types as a lazily loaded child
 * collection, and equality and hashing go by Id.
 */
using System.Collections.Generic;
using Castle.ActiveRecord;
using NHibernate.Search.Attributes;
using PELVELIO.Domain.Properties;
using NHibernate.Criterion;

namespace PELVELIO.Domain.Models
{
  [ActiveRecord("activity_categories")]
  public class ActivityCategory : ActiveRecordBase
  {
    #region rm keys
    /// <summary>
    /// Because the key is assigned, Id must be set before the category is saved.
    /// </summary>
    [PrimaryKey("id", Generator = PrimaryKeyType.Assigned)]
    public ActivityCategoryId Id { get; set; }
    [Property("Name")]
    public string NameKey { get; set; }
    [Property("FacilitatorTitle")]
    public string FacilitatorTitleKey { get; set; }
    [Property("CoFacilitatorTitle")]
    public string CoFacilitatorTitleKey { get; set; }
    #endregion

    #region localized text
    /// <summary>
    /// Name is read from the resources via NameKey each time it is accessed, and the result is
    /// indexed as tokenized text; a null or empty key gives an empty string without a lookup.
    /// </summary>
    [Field(Index.Tokenized)]
    public string Name
    {
      get
      {
        if (!string.IsNullOrEmpty(NameKey))
          return Resources.ResourceManager.GetString(NameKey);
        return string.Empty;
      }
    }

    public string FacilitatorTitle
    {
      get
      {
        if (!string.IsNullOrEmpty(FacilitatorTitleKey))
          return Resources.ResourceManager.GetString(FacilitatorTitleKey);
        return string.Empty;
      }
    }

    public string CoFacilitatorTitle
    {
      get
      {
        if (!string.IsNullOrEmpty(CoFacilitatorTitleKey))
          return Resources.ResourceManager.GetString(CoFacilitatorTitleKey);
        return string.Empty;
      }
    }
    #endregion

    private IList<ActivityType> _activityTypes = new List<ActivityType>();
    /// <summary>
    /// AllDeleteOrphan carries saves and deletes through to the types, and deletes any type removed
    /// from this list.
    /// </summary>
    [HasMany(typeof (ActivityType), Table = "activity_types", ColumnKey = "activity_category_id",
      Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, Lazy = true)]
    [ContainedIn]
    public IList<ActivityType> ActivityTypes
    {
      get { return _activityTypes; }
      set { _activityTypes = value; }
    }

    #region Helper methods
    public override bool Equals(object obj)
    {
      if (obj == null || GetType() != obj.GetType())
        return false;
      // Two objects of the same runtime type with equal Ids are equal; otherwise the base
      // comparison decides.
      if (Id == ((ActivityCategory)obj).Id)
        return true;
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      // The hash uses only Id, so it matches Equals.
      return Id.GetHashCode();
    }
    #endregion

    #region Finders
    public static ActivityCategory[] FindByIds(ActivityCategoryId[] ids)
    {
      // One IN query fetches the categories; ids without a row are simply missing from the result.
      return ActiveRecordBase<ActivityCategory>.FindAll(Restrictions.In("id", ids));
    }
    #endregion
  }
}
