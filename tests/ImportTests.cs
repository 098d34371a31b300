/*
 * Tests the import of an older program's area file through Srp21Importer on a fresh database.
 * AreaFile writes a gzipped tar holding a fixed locality list and member rows built by Member.
 * Import runs the importer under ImmediateContext, records each progress percentage, can cancel at
 * a given percentage, and waits for the completion event. The tests check four things: what gets
 * stored, that a second import adds nothing, that a bad year ends the import with its message, and
 * that a cancelled import leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Castle.ActiveRecord;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using PELVELIO.Domain.Import;
using PELVELIO.Domain.Models;
using Xunit;

namespace PELVELIO.Tests
{
    public class ImportTests : DatabaseTest
    {
        // The blank line is no record: the import skips it.
        private const string Localities =
            "L1,x,Nation,North,Lakes,Springfield\r\n" +
            "\r\n" +
            "L2,x,Nation,North,Lakes,Shelbyville\r\n";

        public ImportTests()
        {
            Start();
        }

        /// <summary>A member row of the area file: 45 columns, with the institute flags from column 17 on.</summary>
        private static string Member(string id, string locality, string given, string year, string email, params int[] books)
        {
            // Column use, as the tests read it back: 0 is the member id, 1 the locality id, 4 and
            // 5 the given and family names, 6 the gender, 10, 9 and 8 the year, month and day of
            // birth, 15 the address and 44 the email.
            var columns = Enumerable.Repeat("", 45).ToArray();
            columns[0] = id;
            columns[1] = locality;
            columns[4] = given;
            columns[5] = "Family";
            columns[6] = "F";
            columns[8] = "5";
            columns[9] = "6";
            columns[10] = year;
            // A quoted field holding a comma and doubled quotes. The import must read it back as
            // 12 Elm Street, "back" door.
            columns[15] = "\"12 Elm Street, \"\"back\"\" door\"";
            for (int i = 17; i < 42; i++) columns[i] = "0";
            // Columns 17 to 41 are flags, with 0 meaning no. Book n sets column 16 + n to -1, so
            // books 1 and 2 mark columns 17 and 18.
            foreach (var book in books) columns[16 + book] = "-1";
            columns[44] = email;
            return string.Join(",", columns) + "\r\n";
        }

        /// <summary>An area file as the older program writes it: Temp/sttp_L.txt and Temp/sttp_M.txt, tarred and gzipped.</summary>
        private string AreaFile(string members)
        {
            var path = Path.Combine(Path.GetDirectoryName(Paths.DatabaseFolderPath), "area.gz");
            using (var tar = new TarOutputStream(new GZipOutputStream(File.Create(path)), Encoding.ASCII))
            {
                foreach (var file in new Dictionary<string, string> { { "Temp/sttp_L.txt", Localities }, { "Temp/sttp_M.txt", members } })
                {
                    var bytes = Encoding.ASCII.GetBytes(file.Value);
                    var entry = TarEntry.CreateTarEntry(file.Key);
                    // The tar header carries the entry size, so the size is set before
                    // PutNextEntry writes that header.
                    entry.Size = bytes.Length;
                    tar.PutNextEntry(entry);
                    tar.Write(bytes, 0, bytes.Length);
                    tar.CloseEntry();
                }
            }
            return path;
        }

        /// <summary>Runs the events of the worker on its own thread, as they come.</summary>
        private class ImmediateContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                d(state);
            }
        }

        private RunWorkerCompletedEventArgs Import(string path, List<int> progress, int cancelAt = int.MaxValue)
        {
            RunWorkerCompletedEventArgs completed = null;
            var done = new ManualResetEvent(false);
            Srp21Importer importer = null;
            var previous = SynchronizationContext.Current;
            // This context must be current when FromAreaFilePathAsync starts the worker, so that
            // the worker's events go through ImmediateContext. The previous context is restored
            // even if starting throws.
            SynchronizationContext.SetSynchronizationContext(new ImmediateContext());
            try
            {
                importer = new Srp21Importer((s, e) => { completed = e; done.Set(); }, (s, e) =>
                {
                    progress.Add(e.ProgressPercentage);
                    // importer is assigned before FromAreaFilePathAsync starts the work, so the
                    // closure can cancel through it.
                    if (e.ProgressPercentage >= cancelAt) importer.CancelImport();
                });
                importer.FromAreaFilePathAsync(path);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            // Fails the test if no completion arrives within a minute. Otherwise completed is set
            // before done is signalled.
            Assert.True(done.WaitOne(TimeSpan.FromMinutes(1)));
            return completed;
        }

        private string Members()
        {
            // Mary's email is not an address and Sam has no book. The first test expects only John
            // and Mary to be stored.
            return Member("M1", "L1", "John", "1990", "john@example.org", 1, 2) +
                   Member("M2", "L2", "Mary", "1985", "not an address", 3) +
                   Member("M3", "L2", "Sam", "1970", "");
        }

        [Fact]
        public void AreaFileImportsLocationsIndividualsAndParticipations()
        {
            var progress = new List<int>();
            var completed = Import(AreaFile(Members()), progress);

            Assert.Null(completed.Error);
            // Progress ends at 100, and ImportTempFolder no longer exists after the import.
            Assert.Equal(100, progress.Last());
            Assert.False(Directory.Exists(Paths.ImportTempFolder));
            var locality = ActiveRecordBase<Locality>.FindAllByProperty("LegacyId", "L1").Single();
            Assert.Equal("Springfield", locality.Name);
            Assert.Equal("Lakes", locality.ClusterName);
            Assert.Equal("North", locality.RegionName);
            Assert.Equal("Nation", locality.NationalCommunityName);
            Assert.Equal(2, Locality.FindByCluster(Geography.FindByName<Cluster>("Lakes")).Length);

            var individuals = ActiveRecordBase<Individual>.FindAll();
            Assert.Equal(new[] { "John", "Mary" }, individuals.Select(i => i.GivenName).OrderBy(n => n));
            var john = Individual.FindByLegacyId("M1");
            Assert.Equal("12 Elm Street, \"back\" door", john.Address);
            Assert.Equal(new DateTime(1990, 6, 5), john.DateOfBirth);
            // Book flags 1 and 2 become participations in the activity types of levels 1 and 2.
            Assert.Equal(new[] { "1", "2" }, Individual.FindById(john.Id).Participation.Select(p => p.ActivityType.Level).OrderBy(l => l));
            var mary = Individual.FindByLegacyId("M2");
            // The invalid email is stored as null rather than refused.
            Assert.Null(mary.Email);
            Assert.Equal("3", Individual.FindById(mary.Id).Participation.Single().ActivityType.Level);
        }

        [Fact]
        public void ImportingTheSameFileAgainAddsNoDuplicates()
        {
            var file = AreaFile(Members());
            Import(file, new List<int>());
            Import(file, new List<int>());

            // The counts equal those of one import: John and Mary, two localities under one
            // cluster, and three participations (John's two and Mary's one).
            Assert.Equal(2, ActiveRecordBase<Individual>.FindAll().Length);
            Assert.Equal(2, ActiveRecordBase<Locality>.FindAll().Length);
            Assert.Single(ActiveRecordBase<Cluster>.FindAll());
            Assert.Equal(3, ActiveRecordBase<ActivityParticipation>.FindAll().Length);
        }

        [Fact]
        public void RowWithAnInvalidYearEndsTheImportWithItsError()
        {
            var completed = Import(AreaFile(Members() + Member("M4", "L1", "Ann", "19x0", "", 1)), new List<int>());

            // The year 19x0 in row M4 ends the whole import, and Error carries this message.
            Assert.Equal("Year for mapping provided is invalid", completed.Error.Message);
        }

        [Fact]
        public void CancelledImportIsRolledBack()
        {
            // Two locality rows are 40%; the first member row asks past 50% and is refused.
            Import(AreaFile(Members()), new List<int>(), 50);

            // The localities stored before the cancel are gone as well, so the import is undone as
            // a whole.
            Assert.Empty(ActiveRecordBase<Geography>.FindAll());
            Assert.Empty(ActiveRecordBase<Individual>.FindAll());
        }
    }
}
