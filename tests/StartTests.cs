using System.IO;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using Xunit;

namespace PELVELIO.Tests
{
    public class StartTests : DatabaseTest
    {
        [Fact]
        public void FirstStartCreatesTheDatabaseAndLaterStartsOpenIt()
        {
            Assert.False(Start());
            Assert.True(File.Exists(Paths.DatabaseFilePath));
            Assert.Equal(8, SchemaInfo.GetVersion());
            Assert.Equal(new[] { "1", "2", "3", "3 (G2)", "3 (G3)", "4", "5", "6", "7", "8" },
                ActivityType.GetAllRuhiBooks().Select(b => b.Level).OrderBy(l => l).ToArray());
            new NationalCommunity { Name = "Kept" }.Create();

            Assert.False(Start());
            Assert.Equal("Kept", ActiveRecordBase<NationalCommunity>.FindAll().Single().Name);
        }

        [Fact]
        public void WaitingRestoreFileReplacesTheDatabase()
        {
            Start();
            new NationalCommunity { Name = "Backed up" }.Create();
            var copy = Paths.DatabaseFilePath + ".copy";
            File.Copy(Paths.DatabaseFilePath, copy);
            new NationalCommunity { Name = "Later" }.Create();
            File.Move(copy, Paths.DatabaseRestoreFilePath);

            Assert.True(Start());
            Assert.False(File.Exists(Paths.DatabaseRestoreFilePath));
            Assert.Equal("Backed up", ActiveRecordBase<NationalCommunity>.FindAll().Single().Name);
        }

        [Fact]
        public void SchemaInfoKeepsTheRebuildIndexFlag()
        {
            Start();
            SchemaInfo.SetRebuildIndex(false);
            Assert.False(SchemaInfo.GetRebuildIndex());
            SchemaInfo.SetRebuildIndex(true);
            Assert.True(SchemaInfo.GetRebuildIndex());
        }
    }
}
