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
            var books = ActivityType.GetAllRuhiBooks().ToArray();
            Assert.Equal(new[] { "1", "2", "3", "3 (G2)", "3 (G3)", "4", "5", "6", "7", "8" },
                books.Select(b => b.Level).OrderBy(l => l).ToArray());
            Assert.Equal("Book3a", books.Single(b => b.Level == "3 (G2)").ShortNameKey);
            Assert.Equal("Book3b_Name", books.Single(b => b.Level == "3 (G3)").FullNameKey);
            Assert.Equal("ChildrensClassGrade6_Name", ActivityType.GetChildrensClassGrade(6).FullNameKey);
            Assert.Equal("CoAnimator", ActivityCategory.FindByIds(new[] { ActivityCategoryId.JuniorYouthGroupBook }).Single().CoFacilitatorTitleKey);
            new NationalCommunity { Name = "Kept" }.Create();

            Assert.False(Start());
            Assert.Equal("Kept", ActiveRecordBase<NationalCommunity>.FindAll().Single().Name);
        }
    }
}
