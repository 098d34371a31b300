/*
 * Manages the Lucene full-text indexes that NHibernate.Search keeps for seven ActiveRecord model
 * types, one subfolder per type under the index folder. InitializeIndex attaches the full-text
 * listener to the NHibernate configuration once per process. When forced, or when the schema flags
 * a rebuild, it wipes the index folder. It then creates and fills any missing per-type index,
 * clears the rebuild flag and merges every index down to one segment. OptimizeIndex and PurgeIndex
 * act on the same seven types in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Search;
using NHibernate.Search.Backend;
using NHibernate.Search.Engine;
using NHibernate.Search.Event;
using NHibernate.Search.Impl;
using NHibernate.Search.Store;
using PELVELIO.Domain.Models;
using StructureMap;

namespace PELVELIO.Domain
{
    public static class IndexManager
    {

        /// <summary>
        /// A process-wide flag, so the listeners are attached only on the first call to
        /// InitializeIndex.
        /// </summary>
        private static bool ListenersInitialized { get; set; }

        public static void InitializeIndex(bool force)
        {
            var dataPaths = ObjectFactory.GetInstance<IDataPaths>();
            var indexFolder = new DirectoryInfo(dataPaths.IndexFolderPath);
            InitializeIndexListeners();
            if (SchemaInfo.GetRebuildIndex() || force)
            {
                if (indexFolder.Exists)
                {
                    // MoveTo repoints this DirectoryInfo at the renamed path, so Delete removes
                    // the renamed copy and the original path is free again.
                    indexFolder.MoveTo(dataPaths.IndexFolderPath + Path.GetRandomFileName());
                    indexFolder.Delete(true);
                }
            }
            // A fresh DirectoryInfo is needed because the old instance now refers to the renamed
            // path.
            indexFolder = new DirectoryInfo(dataPaths.IndexFolderPath);
            if (!indexFolder.Exists)
            {
                indexFolder.Create();
            }

            InitializeIndex<Geography>(dataPaths.IndexFolderPath);
            InitializeIndex<NationalCommunity>(dataPaths.IndexFolderPath);
            InitializeIndex<Region>(dataPaths.IndexFolderPath);
            InitializeIndex<Cluster>(dataPaths.IndexFolderPath);
            InitializeIndex<Locality>(dataPaths.IndexFolderPath);
            InitializeIndex<Individual>(dataPaths.IndexFolderPath);
            InitializeIndex<ActivitySeries>(dataPaths.IndexFolderPath);
            // Cleared only after all seven indexes are initialized; an exception earlier leaves
            // the flag set, so the next start rebuilds.
            SchemaInfo.SetRebuildIndex(false);
            OptimizeIndex();
        }

        public static void InitializeIndex()
        {
            InitializeIndex(false);
        }

        public static void OptimizeIndex()
        {
            OptimizeIndex<Geography>();
            OptimizeIndex<NationalCommunity>();
            OptimizeIndex<Region>();
            OptimizeIndex<Cluster>();
            OptimizeIndex<Locality>();
            OptimizeIndex<Individual>();
            OptimizeIndex<ActivitySeries>();
        }

        public static void PurgeIndex()
        {
            PurgeIndex<Geography>();
            PurgeIndex<NationalCommunity>();
            PurgeIndex<Region>();
            PurgeIndex<Cluster>();
            PurgeIndex<Locality>();
            PurgeIndex<Individual>();
            PurgeIndex<ActivitySeries>();
        }

        private static void InitializeIndexListeners()
        {
            if (!ListenersInitialized)
            {
                var fullTextListener =
                    new FullTextIndexEventListener();
                var sessionHolder =
                    ActiveRecordMediator.GetSessionFactoryHolder();
                var cfg = sessionHolder.GetConfiguration(
                    typeof(ActiveRecordBase));
                fullTextListener.Initialize(cfg);
                // Post-insert, post-update and post-delete events keep the index in step with
                // changes saved through ActiveRecord sessions.
                cfg.SetListener(
                    NHibernate.Event.ListenerType.PostInsert, fullTextListener);
                cfg.SetListener(
                    NHibernate.Event.ListenerType.PostUpdate, fullTextListener);
                cfg.SetListener(
                    NHibernate.Event.ListenerType.PostDelete, fullTextListener);
                ListenersInitialized = true;
            }
        }

        private static void InitializeIndex<T>(string rootPath) where T : ActiveRecordBase
        {
            var indexPath = Path.Combine(rootPath, typeof (T).Name);
            // When true, the per-type folder has just been created and is filled from the database
            // below; an existing folder is left as it is.
            var disablePopulateIndex = false;

            var indexFolder = new DirectoryInfo(indexPath);

            if (!indexFolder.Exists)
            {
                disablePopulateIndex = true;
                var fsDirectory = FSDirectory.Open(indexPath);
                try
                {
                    // OpenMode.CREATE writes an empty index, so the folder holds a valid index
                    // before any documents are added.
                    var writer = new IndexWriter(fsDirectory, new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)) { OpenMode = OpenMode.CREATE });

                    writer.Dispose();
                }
                finally
                {
                    fsDirectory.Dispose();
                }
            }

            if (disablePopulateIndex)
            {
                try
                {
                    using (var session = ActiveRecordMediator.GetSessionFactoryHolder().CreateSession(typeof (ActiveRecordBase)))
                    {
                        var ftSession = Search.CreateFullTextSession(session);
                        int batchNum = 0;
                        while (true)
                        {
                            // Pages are read by position, 1000 at a time; batch 2, for example,
                            // reads rows 2000 to 2999.
                            ICriteria criteria = ftSession.CreateCriteria<T>()
                                .SetFirstResult(batchNum*1000)
                                .SetMaxResults(1000);
                            batchNum++;

                            ITransaction tx = ftSession.BeginTransaction();
                            IList<T> results = criteria.List<T>();
                            // An empty page means every row has been indexed; its transaction only
                            // read data, so rolling it back loses nothing.
                            if (results.Count == 0)
                            {
                                tx.Rollback();
                                break;
                            }
                            foreach (T item in results)
                            {
                                ftSession.Index(item);
                            }
                            // Each page gets its own transaction, and the indexing work that Index
                            // queues is applied when that transaction commits.
                            tx.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    // Removing the half-filled folder makes the next call find it missing and
                    // repeat the full fill.
                    indexFolder.Delete(true);
                    throw;
                }
            }
        }

        private static void OptimizeIndex<T>() where T : ActiveRecordBase
        {
            Configuration sessionCfg =
                ActiveRecordMediator.GetSessionFactoryHolder().GetConfiguration(typeof (ActiveRecordBase));
            using (var ws = new Workspace(SearchFactoryImpl.GetSearchFactory(sessionCfg)))
            {
                var directoryProviders = SearchFactoryImpl.GetSearchFactory(sessionCfg).GetDirectoryProviders(typeof(T));
                foreach (var directoryProvider in directoryProviders)
                {
                    // The Workspace hands out the writer and disposes it when the using block
                    // ends.
                    IndexWriter writer = ws.GetIndexWriter(directoryProvider);
                    // ForceMerge(1) rewrites all segments into one, which can take a while on
                    // large indexes.
                    writer.ForceMerge(1);
                }
            }
        }

        private static void PurgeIndex<T>() where T : ActiveRecordBase
        {
            using (var session = ActiveRecordMediator.GetSessionFactoryHolder().CreateSession(typeof(ActiveRecordBase)))
            {
                var ftSession = Search.CreateFullTextSession(session);
                var transaction = ftSession.BeginTransaction();
                // PurgeAll removes every document of this type from the index only; the database
                // rows remain.
                ftSession.PurgeAll(typeof (T));
                transaction.Commit();
            }
        }
    }
}
