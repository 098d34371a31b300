/*
 * Checks full-text lookups of individuals, activities and geographies against a small data set. It
 * also checks that the search index follows saves, deletes, purges and rebuilds. The constructor
 * writes every row first and calls StartWithIndex last, so searching starts over complete data.
 * John lives in Springfield and belongs to a Book 1 circle there; Mary lives in Shelbyville and
 * facilitates that circle.
 */
using System;
using System.IO;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using Xunit;

namespace PELVELIO.Tests
{
    public class SearchTests : DatabaseTest
    {
        private readonly Individual _john;
        private readonly Individual _mary;
        private readonly Locality _shelbyville;

        public SearchTests()
        {
            Start();
            CreateLocations();
            _shelbyville = NewLocality("Shelbyville", Cluster);
            _john = new Individual { GivenName = "John", FamilyName = "Smith", Address = "12 Elm Street", Email = "john@example.org", Location = Locality };
            _john.Create();
            _mary = NewIndividual("Mary", "O'Neil", _shelbyville);
            var circle = NewStudyCircle(Locality, 1, _john);
            string error;
            // The circle is reloaded by Id inside the session scope, so Mary is added to an
            // instance loaded in that scope before it is saved.
            using (new SessionScope())
            {
                circle = ActiveRecordBase<ActivitySeries>.Find(circle.Id);
                circle.AddFacilitator(_mary, out error);
                circle.Save();
            }
            StartWithIndex();
        }

        /// <summary>
        /// Given names are sorted, so the assertions do not depend on the order results come back
        /// in.
        /// </summary>
        private static string[] Names(Individual[] individuals)
        {
            return individuals.Select(i => i.GivenName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void IndividualsAreFoundByNameAddressLocalityAndActivity()
        {
            // Name search ignores case, matches prefixes and needs every word to match, so "john
            // neil" finds nobody. Quotes, balanced or not, do not stop a match.
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("john")));
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("jo")));
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("John Smith")));
            Assert.Empty(Individual.FindByName("john neil"));
            Assert.Equal(new[] { "Mary" }, Names(Individual.FindByName("o'neil")));
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("\"smith\"")));
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("\"smith")));
            Assert.Equal(new[] { "John" }, Names(Individual.FindByAddress("elm")));
            Assert.Equal(new[] { "Mary" }, Names(Individual.FindByLocalityName("shelby")));
            // Both are found by activity type: John through his circle, Mary as its facilitator.
            Assert.Equal(new[] { "John", "Mary" }, Names(Individual.FindByActivityType("ruhi")));
        }

        [Fact]
        public void ActivitiesAreFoundByLocalityTypeAndFacilitator()
        {
            // Activity search follows the activity's locality, not where people live. Mary lives
            // in Shelbyville, but the circle is in Springfield.
            Assert.Single(ActivitySeries.FindByLocality("springfield"));
            Assert.Empty(ActivitySeries.FindByLocality("shelbyville"));
            Assert.Single(ActivitySeries.FindByType("book"));
            Assert.Single(ActivitySeries.FindByFacilitator("mary"));
            Assert.Empty(ActivitySeries.FindByFacilitator("john"));
            Assert.Single(ActivitySeries.FindCurrentActivities(ActivityCategoryId.StudyCircle, "o'neil"));
        }

        [Fact]
        public void GeographiesAreFoundByNameAtTheirLevel()
        {
            Assert.Equal("Springfield", Geography.FindByName(GeographyType.Locality, "spring").Single().Name);
            // Lakes names a cluster, so a region-level search does not return it.
            Assert.Empty(Geography.FindByName(GeographyType.Region, "lakes"));
        }

        [Fact]
        public void IndexFollowsSavesAndDeletes()
        {
            var zed = NewIndividual("Zed", "Young", _shelbyville);
            Assert.Equal(new[] { "Zed" }, Names(Individual.FindByName("zed")));

            _shelbyville.Name = "Capital City";
            _shelbyville.Save();
            // Renaming the locality makes both of its residents findable under the new name.
            Assert.Equal(new[] { "Mary", "Zed" }, Names(Individual.FindByLocalityName("capital")));

            zed.Delete();
            Assert.Empty(Individual.FindByName("zed"));
            // An empty query returns everyone left, expected in the order O'Neil then Smith.
            Assert.Equal(new[] { "O'Neil", "Smith" }, Individual.FindByName("").Select(i => i.FamilyName).ToArray());
        }

        [Fact]
        public void PurgedIndexFindsNothingUntilItIsBuiltAgain()
        {
            // After a purge, both individual and geography searches come back empty until
            // InitializeIndex(true) refills the index.
            IndexManager.OptimizeIndex();
            IndexManager.PurgeIndex();
            Assert.Empty(Individual.FindByName("john"));
            Assert.Empty(Geography.FindByName(GeographyType.Locality, "spring"));

            IndexManager.InitializeIndex(true);
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("john")));
        }

        [Fact]
        public void RebuildIndexFlagRebuildsTheIndexFromTheDatabase()
        {
            SchemaInfo.SetRebuildIndex(true);
            // Empties each index subfolder. With the flag set, the next start must rebuild from
            // the database and then clear the flag.
            foreach (var folder in Directory.GetDirectories(Paths.IndexFolderPath))
                foreach (var file in Directory.GetFiles(folder)) File.Delete(file);

            StartWithIndex();

            Assert.False(SchemaInfo.GetRebuildIndex());
            Assert.Equal(new[] { "John" }, Names(Individual.FindByName("smith")));
        }
    }
}
