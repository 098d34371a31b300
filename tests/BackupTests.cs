/*
 * Checks backup and restore on a real database. Backup writes the file through GPGWrapper.Encrypt,
 * GPGWrapper.Decrypt stages a chosen file for restore, and the next start reports whether it took
 * that file in. Changes made after the backup must be gone after the restore, and the name search
 * must find the restored records. A file that is not a backup must leave the database as it was.
 */
using System.IO;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using Xunit;

namespace PELVELIO.Tests
{
    public class BackupTests : DatabaseTest
    {
        private readonly string _backup;

        public BackupTests()
        {
            StartWithIndex();
            CreateLocations();
            _backup = Path.Combine(Path.GetDirectoryName(Paths.DatabaseFolderPath), Paths.BackupFileName);
        }

        /// <summary>What Tools > Backup does with the chosen file.</summary>
        private void Backup()
        {
            // The flag is true only while Encrypt runs, so the backup carries it while the live
            // database keeps its own value.
            bool rebuild = SchemaInfo.GetRebuildIndex();
            SchemaInfo.SetRebuildIndex(true);
            new GPGWrapper().Encrypt(_backup);
            SchemaInfo.SetRebuildIndex(rebuild);
        }

        [Fact]
        public void RestoredBackupIsTakenInAtTheNextStart()
        {
            var ann = NewIndividual("Ann", "Lee", Locality);
            Backup();
            // The first 16 bytes differ, so Encrypt wrote something other than a plain copy of the
            // database file.
            Assert.NotEqual(File.ReadAllBytes(Paths.DatabaseFilePath).Take(16), File.ReadAllBytes(_backup).Take(16));
            ann.GivenName = "Zoe";
            ann.Save();
            NewIndividual("Bob", "Ray", Locality);

            new GPGWrapper().Decrypt(_backup);
            // Decrypt only stages the file. The database changes at the next start, which returns
            // true when it takes the file in.
            Assert.True(StartWithIndex());

            Assert.Equal(new[] { "Ann" }, ActiveRecordBase<Individual>.FindAll().Select(i => i.GivenName).ToArray());
            Assert.Equal("Ann", Individual.FindByName("ann").Single().GivenName);
            Assert.False(SchemaInfo.GetRebuildIndex());
        }

        [Fact]
        public void RestoredPlainCopyIsIndexedAfresh()
        {
            var ann = NewIndividual("Ann", "Lee", Locality);
            var copy = _backup + ".sdf";
            File.Copy(Paths.DatabaseFilePath, copy);
            ann.GivenName = "Zoe";
            ann.Save();

            new GPGWrapper().Decrypt(copy);
            Assert.True(StartWithIndex());

            Assert.Equal("Ann", Individual.FindByName("ann").Single().GivenName);
        }

        [Fact]
        public void FileThatIsNoBackupIsRefused()
        {
            NewIndividual("Ann", "Lee", Locality);
            File.WriteAllText(_backup, "not a backup");
            // Plain text is refused with a SqlCeException. The bytes written next give an
            // IOException whose message names gpg.
            Assert.Throws<System.Data.SqlServerCe.SqlCeException>(() => new GPGWrapper().Decrypt(_backup));
            File.WriteAllBytes(_backup, new byte[] { 0x8c, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 });
            var error = Assert.Throws<IOException>(() => new GPGWrapper().Decrypt(_backup));
            Assert.Contains("gpg", error.Message);

            // Neither refusal leaves a restore file, so the next start takes nothing in and Ann is
            // still stored.
            Assert.False(File.Exists(Paths.DatabaseRestoreFilePath));
            Assert.False(Start());
            Assert.Equal("Ann", ActiveRecordBase<Individual>.FindAll().Single().GivenName);
        }
    }
}
