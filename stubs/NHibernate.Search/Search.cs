// Stand-in for NHibernate.Search: the full-text session and query, the listener that keeps the index current, the
// search factory with one Lucene.Net index folder per indexed hierarchy under hibernate.search.default.indexBase,
// and the workspace that hands out index writers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate.Engine;
using NHibernate.Event;
using NHibernate.Search.Attributes;
using NHibernate.Search.Engine;
using NHibernate.Search.Event;
using NHibernate.Search.Impl;
using NHibernate.Search.Store;

namespace NHibernate.Search
{
    public interface IFullTextSession : ISession
    {
        void Index(object entity);
        void PurgeAll(System.Type type);
        IFullTextQuery CreateFullTextQuery(Query query, params System.Type[] entities);
    }

    public interface IFullTextQuery
    {
        IFullTextQuery SetCriteriaQuery(ICriteria criteria);
        IList<T> List<T>();
    }

    public static class Search
    {
        /// <summary>The session, with the full-text members added; the index is the one of its configuration.</summary>
        public static IFullTextSession CreateFullTextSession(ISession session)
        {
            return (IFullTextSession)new FullTextSessionProxy(session).GetTransparentProxy();
        }
    }

    /// <summary>Passes the session's own members on to it; it can be cast to every interface the session has.</summary>
    internal class FullTextSessionProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly ISession _session;
        private readonly SearchFactoryImpl _factory;

        public FullTextSessionProxy(ISession session)
            : base(typeof(IFullTextSession))
        {
            _session = session;
            _factory = SearchFactoryImpl.For(session);
        }

        public string TypeName { get; set; }

        public bool CanCastTo(System.Type fromType, object o)
        {
            return fromType == typeof(IFullTextSession) || fromType.IsInstanceOfType(_session);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            try
            {
                object result;
                switch (method.DeclaringType == typeof(IFullTextSession) ? method.Name : null)
                {
                    case "Index":
                        _factory.Index(call.Args[0]);
                        result = null;
                        break;
                    case "PurgeAll":
                        _factory.PurgeAll((System.Type)call.Args[0]);
                        result = null;
                        break;
                    case "CreateFullTextQuery":
                        result = new FullTextQuery(_session, _factory, (Query)call.Args[0], (System.Type[])call.Args[1]);
                        break;
                    default:
                        result = method.Invoke(_session, call.Args);
                        break;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }
    }

    /// <summary>Finds the ids in the index, then loads the objects through the criteria (or one by one).</summary>
    internal class FullTextQuery : IFullTextQuery
    {
        private readonly ISession _session;
        private readonly SearchFactoryImpl _factory;
        private readonly Query _query;
        private readonly System.Type[] _types;
        private ICriteria _criteria;

        public FullTextQuery(ISession session, SearchFactoryImpl factory, Query query, System.Type[] types)
        {
            _session = session;
            _factory = factory;
            _query = query;
            _types = types;
        }

        public IFullTextQuery SetCriteriaQuery(ICriteria criteria)
        {
            _criteria = criteria;
            return this;
        }

        public IList<T> List<T>()
        {
            // With no types given, nothing is searched and the list is empty; the library then
            // searches every indexed class.
            var ids = _types.SelectMany(t => ParseIds(t, _factory.FindIds(_query, t))).Distinct().ToArray();
            if (ids.Length == 0) return new List<T>();
            if (_criteria != null) return _criteria.Add(Restrictions.In(Projections.Id(), ids)).List<T>();
            // Without criteria, every id is loaded as the first of the types given in this stub;
            // the library loads each hit as the class stored in its document.
            return ids.Select(id => (T)_session.Get(_types[0], id)).Where(x => x != null).ToList();
        }

        private IEnumerable<object> ParseIds(System.Type type, IEnumerable<string> ids)
        {
            var idType = _session.SessionFactory.GetClassMetadata(type).IdentifierType.ReturnedClass;
            return ids.Select(id => idType == typeof(Guid) ? (object)new Guid(id) : Convert.ChangeType(id, idType));
        }
    }
}

namespace NHibernate.Search.Store
{
    public interface IDirectoryProvider
    {
        string Path { get; }
    }

    internal class FSDirectoryProvider : IDirectoryProvider
    {
        public FSDirectoryProvider(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace NHibernate.Search.Impl
{
    public class SearchFactoryImpl
    {
        private static readonly ConditionalWeakTable<Configuration, SearchFactoryImpl> Factories = new ConditionalWeakTable<Configuration, SearchFactoryImpl>();
        private readonly string _indexBase;

        private SearchFactoryImpl(IDictionary<string, string> properties)
        {
            string indexBase;
            properties.TryGetValue("hibernate.search.default.indexBase", out indexBase);
            _indexBase = indexBase ?? ".";
        }

        public static SearchFactoryImpl GetSearchFactory(Configuration cfg)
        {
            return Factories.GetValue(cfg, c => new SearchFactoryImpl(c.Properties));
        }

        /// <summary>The search factory of the listener that the session runs.</summary>
        internal static SearchFactoryImpl For(ISession session)
        {
            var listener = ((ISessionImplementor)session).Listeners.PostInsertEventListeners
                .OfType<FullTextIndexEventListener>().FirstOrDefault();
            if (listener == null)
                throw new InvalidOperationException("No FullTextIndexEventListener is registered with the session's factory.");
            return listener.Factory;
        }

        public IDirectoryProvider[] GetDirectoryProviders(System.Type type)
        {
            var root = DocumentBuilder.IndexRoot(type);
            return root == null ? new IDirectoryProvider[0] : new IDirectoryProvider[] { new FSDirectoryProvider(Path.Combine(_indexBase, root.Name)) };
        }

        internal static IndexWriter OpenWriter(IDirectoryProvider provider)
        {
            var config = new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)) { OpenMode = OpenMode.CREATE_OR_APPEND };
            return new IndexWriter(FSDirectory.Open(provider.Path), config);
        }

        /// <summary>
        /// In this stub each call opens a writer, then commits and closes it at once, even inside
        /// an open transaction that may still roll back; the library queues this work and applies
        /// it when the transaction completes.
        /// </summary>
        private void Write(System.Type type, Action<IndexWriter> work)
        {
            foreach (var provider in GetDirectoryProviders(type))
            {
                var writer = OpenWriter(provider);
                try
                {
                    work(writer);
                }
                finally
                {
                    writer.Dispose();
                    writer.Directory.Dispose();
                }
            }
        }

        /// <summary>Adds the object's document, in place of the one it had.</summary>
        internal void Index(object entity)
        {
            var type = DocumentBuilder.ClassOf(entity);
            Write(type, w => w.UpdateDocument(new Term(DocumentBuilder.IdField, DocumentBuilder.GetId(entity).ToString()), DocumentBuilder.Build(entity)));
        }

        internal void Remove(System.Type type, object id)
        {
            Write(type, w => w.DeleteDocuments(new Term(DocumentBuilder.IdField, id.ToString())));
        }

        internal void PurgeAll(System.Type type)
        {
            Write(type, w => w.DeleteDocuments(new Term(DocumentBuilder.ClassField, type.FullName)));
        }

        internal IEnumerable<string> FindIds(Query query, System.Type type)
        {
            var ids = new List<string>();
            foreach (var provider in GetDirectoryProviders(type))
            {
                if (!System.IO.Directory.Exists(provider.Path)) continue;
                using (var directory = FSDirectory.Open(provider.Path))
                {
                    if (!DirectoryReader.IndexExists(directory)) continue;
                    using (var reader = DirectoryReader.Open(directory))
                    {
                        var searcher = new IndexSearcher(reader);
                        var ofType = new BooleanQuery
                        {
                            { query, Occur.MUST },
                            { new TermQuery(new Term(DocumentBuilder.ClassField, type.FullName)), Occur.MUST }
                        };
                        foreach (var hit in searcher.Search(ofType, Math.Max(1, reader.MaxDoc)).ScoreDocs)
                            ids.Add(searcher.Doc(hit.Doc).Get(DocumentBuilder.IdField));
                    }
                }
            }
            return ids;
        }
    }
}

namespace NHibernate.Search.Backend
{
    /// <summary>Hands out one index writer per directory, closed with the workspace.</summary>
    public class Workspace : IDisposable
    {
        private readonly Dictionary<string, IndexWriter> _writers = new Dictionary<string, IndexWriter>();

        /// <summary>
        /// The search factory is not kept in this stub; writers are opened from the provider's path
        /// alone.
        /// </summary>
        public Workspace(SearchFactoryImpl searchFactory)
        {
        }

        public IndexWriter GetIndexWriter(IDirectoryProvider provider)
        {
            IndexWriter writer;
            if (!_writers.TryGetValue(provider.Path, out writer))
                _writers[provider.Path] = writer = SearchFactoryImpl.OpenWriter(provider);
            return writer;
        }

        public void Dispose()
        {
            foreach (var writer in _writers.Values)
            {
                writer.Dispose();
                writer.Directory.Dispose();
            }
        }
    }
}

namespace NHibernate.Search.Event
{
    /// <summary>Keeps the index current as NHibernate inserts, updates and deletes objects, and indexes again the
    /// objects that embed a changed one ([ContainedIn]).</summary>
    public class FullTextIndexEventListener : IPostInsertEventListener, IPostUpdateEventListener, IPostDeleteEventListener
    {
        private const int ContainedInDepth = 3;
        internal SearchFactoryImpl Factory { get; private set; }

        public void Initialize(Configuration cfg)
        {
            Factory = SearchFactoryImpl.GetSearchFactory(cfg);
        }

        public void OnPostInsert(PostInsertEvent @event)
        {
            Changed(@event.Entity, @event.Session);
        }

        public void OnPostUpdate(PostUpdateEvent @event)
        {
            Changed(@event.Entity, @event.Session);
        }

        public void OnPostDelete(PostDeleteEvent @event)
        {
            var type = DocumentBuilder.ClassOf(@event.Entity);
            if (DocumentBuilder.IndexRoot(type) != null) Factory.Remove(type, @event.Id);
        }

        public Task OnPostInsertAsync(PostInsertEvent @event, CancellationToken cancellationToken)
        {
            OnPostInsert(@event);
            return Task.CompletedTask;
        }

        public Task OnPostUpdateAsync(PostUpdateEvent @event, CancellationToken cancellationToken)
        {
            OnPostUpdate(@event);
            return Task.CompletedTask;
        }

        public Task OnPostDeleteAsync(PostDeleteEvent @event, CancellationToken cancellationToken)
        {
            OnPostDelete(@event);
            return Task.CompletedTask;
        }

        private void Changed(object entity, IEventSource session)
        {
            if (DocumentBuilder.IndexRoot(DocumentBuilder.ClassOf(entity)) != null) Factory.Index(entity);
            if (!ContainedInProperties(entity).Any()) return;
            // The embedding objects are read in a session of their own on the same connection, so that the flush
            // under way is left alone and the rows it has just written are seen.
            using (var reader = session.SessionWithOptions().Connection().OpenSession())
            {
                var fresh = reader.Get(DocumentBuilder.ClassOf(entity), session.GetIdentifier(entity));
                IndexContainers(fresh, ContainedInDepth);
            }
        }

        private static IEnumerable<PropertyInfo> ContainedInProperties(object entity)
        {
            return DocumentBuilder.ClassOf(entity).GetProperties().Where(p => p.IsDefined(typeof(ContainedInAttribute), true));
        }

        private void IndexContainers(object entity, int depth)
        {
            if (entity == null || depth == 0) return;
            foreach (var property in ContainedInProperties(entity))
            {
                var value = property.GetValue(entity, null);
                var containers = value is IEnumerable ? ((IEnumerable)value).Cast<object>().ToList() : new List<object> { value };
                foreach (var container in containers.Where(c => c != null))
                {
                    if (DocumentBuilder.IndexRoot(DocumentBuilder.ClassOf(container)) != null) Factory.Index(container);
                    IndexContainers(container, depth - 1);
                }
            }
        }
    }
}
