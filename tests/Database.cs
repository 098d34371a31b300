using System;
using System.IO;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using StructureMap;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELVELIO.Tests
{
    /// <summary>The data folders of one test, under the system's temporary folder.</summary>
    public class TestDataPaths : IDataPaths
    {
        public TestDataPaths()
        {
            DatabaseFolderPath = Path.Combine(Path.GetTempPath(), "pelvelio-" + Guid.NewGuid().ToString("N"), "PELVELIO");
            DatabaseFilePath = Path.Combine(DatabaseFolderPath, "PELVELIO.sdf");
            DatabaseRestoreFilePath = Path.Combine(DatabaseFolderPath, "RESTORESRPI.sdf");
            IndexFolderPath = Path.Combine(DatabaseFolderPath, "Index");
            ImportTempFolder = Path.Combine(DatabaseFolderPath, "Temp");
            GpgFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GPG");
        }

        public string DatabaseFolderPath { get; private set; }
        public string DatabaseFilePath { get; private set; }
        public string DatabaseRestoreFilePath { get; private set; }
        public string IndexFolderPath { get; private set; }
        public string GpgFolderPath { get; private set; }
        public string ImportTempFolder { get; private set; }
        public string BackupFileName { get { return "backup.srpib"; } }
    }

    /// <summary>A test on its own database, started as the program starts it.</summary>
    public abstract class DatabaseTest : IDisposable
    {
        protected readonly TestDataPaths Paths = new TestDataPaths();

        protected DatabaseTest()
        {
            ObjectFactory.Initialize(x => x.For<IDataPaths>().Use(Paths));
        }

        /// <summary>Starts the persistence layer, as the program does, and tells whether a restore was taken in.</summary>
        protected bool Start()
        {
            ActiveRecordStarter.ResetInitializationFlag();
            bool restored;
            Initializer.InitializePersistenceLayer(out restored);
            return restored;
        }

        public virtual void Dispose()
        {
            Initializer.UninitializePersistenceLayer();
            Directory.Delete(Path.GetDirectoryName(Paths.DatabaseFolderPath), true);
        }
    }
}
