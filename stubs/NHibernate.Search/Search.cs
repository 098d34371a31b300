// Stand-in for NHibernate.Search's session, query, listener, factory and workspace types (members the domain calls).
using System;
using System.Collections.Generic;
using Lucene.Net.Index;
using NHibernate.Cfg;
using NHibernate.Event;
using NHibernate.Search.Impl;
using NHibernate.Search.Store;

namespace NHibernate.Search
{
    public interface IFullTextSession : ISession
    {
        void Index(object entity);
        void PurgeAll(System.Type type);
        IFullTextQuery CreateFullTextQuery(Lucene.Net.Search.Query query, params System.Type[] entities);
    }

    public interface IFullTextQuery
    {
        IFullTextQuery SetCriteriaQuery(ICriteria criteria);
        IList<T> List<T>();
    }

    public static class Search
    {
        public static IFullTextSession CreateFullTextSession(ISession session)
        {
            throw new NotImplementedException("full-text search");
        }
    }
}

namespace NHibernate.Search.Store
{
    public interface IDirectoryProvider
    {
        Lucene.Net.Store.Directory Directory { get; }
    }
}

namespace NHibernate.Search.Engine
{
}

namespace NHibernate.Search.Impl
{
    public class SearchFactoryImpl
    {
        public static SearchFactoryImpl GetSearchFactory(Configuration cfg)
        {
            throw new NotImplementedException("full-text search");
        }

        public IDirectoryProvider[] GetDirectoryProviders(System.Type type)
        {
            throw new NotImplementedException("full-text search");
        }
    }
}

namespace NHibernate.Search.Backend
{
    public class Workspace : IDisposable
    {
        public Workspace(SearchFactoryImpl searchFactory)
        {
            throw new NotImplementedException("full-text search");
        }

        public IndexWriter GetIndexWriter(IDirectoryProvider provider)
        {
            throw new NotImplementedException("full-text search");
        }

        public void Dispose()
        {
        }
    }
}

namespace NHibernate.Search.Event
{
    public class FullTextIndexEventListener : IPostInsertEventListener, IPostUpdateEventListener, IPostDeleteEventListener
    {
        public void Initialize(Configuration cfg)
        {
            throw new NotImplementedException("full-text search");
        }

        public void OnPostInsert(PostInsertEvent @event)
        {
            throw new NotImplementedException("full-text search");
        }

        public System.Threading.Tasks.Task OnPostInsertAsync(PostInsertEvent @event, System.Threading.CancellationToken cancellationToken)
        {
            throw new NotImplementedException("full-text search");
        }

        public void OnPostUpdate(PostUpdateEvent @event)
        {
            throw new NotImplementedException("full-text search");
        }

        public System.Threading.Tasks.Task OnPostUpdateAsync(PostUpdateEvent @event, System.Threading.CancellationToken cancellationToken)
        {
            throw new NotImplementedException("full-text search");
        }

        public void OnPostDelete(PostDeleteEvent @event)
        {
            throw new NotImplementedException("full-text search");
        }

        public System.Threading.Tasks.Task OnPostDeleteAsync(PostDeleteEvent @event, System.Threading.CancellationToken cancellationToken)
        {
            throw new NotImplementedException("full-text search");
        }
    }
}
