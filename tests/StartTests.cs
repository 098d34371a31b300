/*
 * Checks that the first Start creates the database file at schema version 8 with the index-rebuild
 * flag set. It also checks that a second Start keeps a row written in between, and that Start
 * returns false both times.
 */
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
            Assert.True(SchemaInfo.GetRebuildIndex());
            new NationalCommunity { Name = "Kept" }.Create();

            Assert.False(Start());
            Assert.Equal("Kept", ActiveRecordBase<NationalCommunity>.FindAll().Single().Name);
        }
    }
}
