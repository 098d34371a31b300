// Stand-in for NHibernate.Search's document builder: turns an indexed object into a Lucene document.
using System;
using System.Linq;
using System.Reflection;
using Lucene.Net.Documents;
using NHibernate.Search.Attributes;

namespace NHibernate.Search.Engine
{
    public static class DocumentBuilder
    {
        /// <summary>Holds the class of the object and each indexed class above it, so that a search or purge
        /// for a class also takes its subclasses.</summary>
        public const string ClassField = "_hibernate_class";
        public const string IdField = "_id";
        private const int EmbeddingDepth = 3;

        /// <summary>The top-most [Indexed] class of the type's hierarchy, which names its index.</summary>
        public static System.Type IndexRoot(System.Type type)
        {
            System.Type root = null;
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetCustomAttributes(typeof(IndexedAttribute), false).Length > 0) root = t;
            return root;
        }

        public static object GetId(object entity)
        {
            var id = entity.GetType().GetProperties().First(p => p.IsDefined(typeof(DocumentIdAttribute), true));
            return id.GetValue(entity, null);
        }

        public static Document Build(object entity)
        {
            var document = new Document();
            for (var type = ClassOf(entity); IndexRoot(type) != null; type = type.BaseType)
                document.Add(new StringField(ClassField, type.FullName, Field.Store.YES));
            document.Add(new StringField(IdField, GetId(entity).ToString(), Field.Store.YES));
            AddFields(document, entity, "", EmbeddingDepth);
            return document;
        }

        /// <summary>The mapped class of an object, also when NHibernate hands on a proxy of it.</summary>
        public static System.Type ClassOf(object entity)
        {
            return NHibernateUtil.GetClass(entity);
        }

        private static void AddFields(Document document, object entity, string prefix, int depth)
        {
            foreach (var property in ClassOf(entity).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.IsDefined(typeof(FieldAttribute), true))
                {
                    var value = property.GetValue(entity, null);
                    if (value != null)
                        document.Add(new TextField(prefix + property.Name, value.ToString(), Field.Store.NO));
                }
                else if (depth > 0 && property.IsDefined(typeof(IndexedEmbeddedAttribute), true))
                {
                    var embedded = property.GetValue(entity, null);
                    if (embedded != null) AddFields(document, embedded, prefix + property.Name + ".", depth - 1);
                }
            }
        }
    }
}
