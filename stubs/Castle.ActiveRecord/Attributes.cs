// Stand-in for Castle ActiveRecord's mapping attributes: the ones the models carry, with the named arguments they use.
using System;

namespace Castle.ActiveRecord
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ActiveRecordAttribute : Attribute
    {
        public ActiveRecordAttribute()
        {
        }

        public ActiveRecordAttribute(string table)
        {
            Table = table;
        }

        public string Table { get; set; }
        public string DiscriminatorColumn { get; set; }
        public string DiscriminatorType { get; set; }
        public string DiscriminatorValue { get; set; }
    }

    public enum PrimaryKeyType
    {
        Assigned,
        GuidComb
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute()
        {
        }

        public PrimaryKeyAttribute(string column)
        {
            Column = column;
        }

        public PrimaryKeyAttribute(PrimaryKeyType generator)
        {
            Generator = generator;
        }

        public string Column { get; set; }
        public PrimaryKeyType? GeneratorOrNull { get; private set; }

        public PrimaryKeyType Generator
        {
            get { return GeneratorOrNull.GetValueOrDefault(); }
            set { GeneratorOrNull = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        public PropertyAttribute()
        {
        }

        public PropertyAttribute(string column)
        {
            Column = column;
        }

        public string Column { get; set; }
        public int Length { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BelongsToAttribute : Attribute
    {
        public BelongsToAttribute()
        {
        }

        public BelongsToAttribute(string column)
        {
            Column = column;
        }

        public string Column { get; set; }
    }

    public enum ManyRelationCascadeEnum
    {
        None,
        AllDeleteOrphan
    }

    /// <summary>Set maps a set; unset, the relation is a bag.</summary>
    public enum RelationType
    {
        Set
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class HasManyAttribute : Attribute
    {
        public HasManyAttribute(Type mapType)
        {
            MapType = mapType;
        }

        public Type MapType { get; private set; }
        public string Table { get; set; }
        public string ColumnKey { get; set; }
        public ManyRelationCascadeEnum Cascade { get; set; }
        public bool Lazy { get; set; }
        public RelationType? RelationTypeOrNull { get; private set; }

        public RelationType RelationType
        {
            get { return RelationTypeOrNull.GetValueOrDefault(); }
            set { RelationTypeOrNull = value; }
        }
        public string OrderBy { get; set; }
    }
}
