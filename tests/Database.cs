/*
 * Gives each test its own data folders and database, and starts the persistence layer the way the
 * program does. DatabaseTest registers its TestDataPaths as IDataPaths in StructureMap, so the
 * domain code reads and writes this test's files. Subclasses call Start or StartWithIndex in their
 * constructor and build records with the helpers. Dispose shuts the layer down and deletes the
 * folders. The assembly attribute runs the tests one at a time, because they share the static
 * StructureMap container and the ActiveRecord starter.
 */
using System;
using System.IO;
using System.Reflection;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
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
            // A new GUID-named folder for each test instance. Dispose deletes that folder, the
            // parent of DatabaseFolderPath, with everything in it.
            DatabaseFolderPath = Path.Combine(Path.GetTempPath(), "pelvelio-" + Guid.NewGuid().ToString("N"), "PELVELIO");
            DatabaseFilePath = Path.Combine(DatabaseFolderPath, "PELVELIO.sdf");
            DatabaseRestoreFilePath = Path.Combine(DatabaseFolderPath, "RESTORESRPI.sdf");
            IndexFolderPath = Path.Combine(DatabaseFolderPath, "Index");
            ImportTempFolder = Path.Combine(DatabaseFolderPath, "Temp");
            // GPG alone is read from the test binaries' folder, outside the folder that Dispose
            // deletes.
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
            // Registered before any Start, so the domain resolves IDataPaths to this test's
            // folders.
            ObjectFactory.Initialize(x => x.For<IDataPaths>().Use(Paths));
        }

        /// <summary>Starts the persistence layer, as the program does, and tells whether a restore was taken in.</summary>
        protected bool Start()
        {
            // Clearing ActiveRecord's flag lets the layer be initialized again in one process:
            // once for each test, and again within a test that restarts, as the backup tests do.
            ActiveRecordStarter.ResetInitializationFlag();
            bool restored;
            Initializer.InitializePersistenceLayer(out restored);
            return restored;
        }

        /// <summary>Starts as the program does, then builds the index as the program does next.</summary>
        protected bool StartWithIndex()
        {
            var restored = Start();
            // A new process starts without listeners; the tests start several times in one.
            typeof(IndexManager).GetProperty("ListenersInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false, null);
            IndexManager.InitializeIndex(restored);
            return restored;
        }

        protected NationalCommunity Nation;
        protected Region Region;
        protected Cluster Cluster;
        protected Locality Locality;

        /// <summary>
        /// Builds Nation &gt; North &gt; Lakes &gt; Springfield, creating each parent before the
        /// child that points to it.
        /// </summary>
        protected void CreateLocations()
        {
            Nation = new NationalCommunity { Name = "Nation" };
            Nation.Create();
            Region = new Region { Name = "North", Parent = Nation };
            Region.Create();
            Cluster = new Cluster { Name = "Lakes", Parent = Region };
            Cluster.Create();
            Locality = NewLocality("Springfield", Cluster);
        }

        protected static Locality NewLocality(string name, Cluster cluster)
        {
            var locality = new Locality { Name = name, Parent = cluster };
            locality.Create();
            return locality;
        }

        protected static Individual NewIndividual(string given, string family, Locality locality, int age = 30)
        {
            // Born the given number of years and one day ago, so that birthday fell yesterday, not
            // today.
            var individual = new Individual { GivenName = given, FamilyName = family, Gender = "F", Location = locality, DateOfBirth = DateTime.Today.AddYears(-age).AddDays(-1) };
            individual.Create();
            return individual;
        }

        protected static ActivitySeries NewStudyCircle(Locality locality, int book, params Individual[] participants)
        {
            var circle = new ActivitySeries { Type = ActivityType.GetRuhiBook(book), Location = locality, StartDate = DateTime.Today.AddMonths(-2) };
            string error;
            // AddParticipant's error is not checked. Participants are added before Create stores
            // the circle.
            foreach (var participant in participants) circle.AddParticipant(participant, out error);
            circle.Create();
            return circle;
        }

        public virtual void Dispose()
        {
            // The layer is shut down first. Then the whole GUID folder is deleted, including
            // backups and area files written beside PELVELIO.
            Initializer.UninitializePersistenceLayer();
            Directory.Delete(Path.GetDirectoryName(Paths.DatabaseFolderPath), true);
        }
    }
}
