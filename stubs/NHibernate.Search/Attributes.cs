// Stand-in for NHibernate.Search's mapping attributes: they decide what goes into the full-text index.
using System;

namespace NHibernate.Search.Attributes
{
    public enum Index
    {
        Tokenized
    }

    /// <summary>The class is indexed; its index is named after the top-most indexed class of its hierarchy.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class IndexedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DocumentIdAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute(Index index)
        {
        }
    }

    /// <summary>The fields of the referenced object are indexed with this object, under "Property.".</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedEmbeddedAttribute : Attribute
    {
    }

    /// <summary>The objects of this property embed this one: they are indexed again when it changes.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ContainedInAttribute : Attribute
    {
    }
}
