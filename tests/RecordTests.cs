/*
 * Tests the domain records on a started database holding the Nation > North > Lakes > Springfield
 * chain. It covers finding, counting and deleting locations, validating names, gender and email,
 * and the participant, facilitator and completion rules of activities. Validation is read through
 * IsValid and the error message collections, and Create throws ActiveRecordValidationException for
 * an invalid record. Tests that change a loaded activity do so inside a SessionScope, then read it
 * back with FindById after the scope ends, so the checks see what was stored.
 */
using System;
using System.Collections;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Domain;
using PELVELIO.Domain.Models;
using PELVELIO.Domain.Properties;
using Xunit;

namespace PELVELIO.Tests
{
    public class RecordTests : DatabaseTest
    {
        public RecordTests()
        {
            Start();
            CreateLocations();
        }

        private static string FirstMessage(ActiveRecordValidationBase model, string property)
        {
            // Messages are keyed by PropertyInfo and held in an ArrayList. Only the first is
            // returned, and the helper is used only on properties that failed.
            var messages = (ArrayList)model.PropertiesValidationErrorMessages[model.GetType().GetProperty(property)];
            return (string)messages[0];
        }

        [Fact]
        public void LocationsAreFoundCountedAndDeleted()
        {
            NewIndividual("Ann", "Lee", Locality);
            NewStudyCircle(Locality, 1);
            var other = NewLocality("Shelbyville", Cluster);

            Assert.Equal(new[] { "Shelbyville", "Springfield" }, Locality.FindByCluster(Cluster).Select(l => l.Name).OrderBy(n => n));
            Assert.Equal(2, Locality.FindByRegion(Region).Length);
            Assert.Equal(2, Locality.FindByNationalCommunity(Nation).Length);
            // Springfield holds Ann and the study circle. Shelbyville, just created, holds nobody.
            Assert.Equal(1, Locality.GetIndividualCount());
            Assert.Equal(1, Locality.GetActivityCount());
            Assert.Equal(0, other.GetIndividualCount());

            // The cluster, loaded again inside a session, refuses deletion with
            // LocationNotEmptyException while it still holds localities.
            using (new SessionScope())
                Assert.Throws<LocationNotEmptyException>(() => ActiveRecordBase<Cluster>.Find(Cluster.Id).Delete());

            // Deleting Springfield takes Ann and the study circle with it, while Shelbyville and
            // the cluster remain.
            Locality.Delete();
            Assert.Empty(ActiveRecordBase<Individual>.FindAll());
            Assert.Empty(ActiveRecordBase<ActivitySeries>.FindAll());
            Assert.Single(ActiveRecordBase<Locality>.FindAll());
            Assert.Single(ActiveRecordBase<Cluster>.FindAll());
        }

        [Fact]
        public void LocationNameMustBeGivenAndShort()
        {
            // 256 characters exceed the name limit, and Create then throws instead of storing the
            // record.
            var locality = new Locality { Name = new string('x', 256), Parent = Cluster };
            Assert.False(locality.IsValid());
            Assert.Equal(Resources.Err_GeographyNameTooLong, FirstMessage(locality, "Name"));
            Assert.Throws<ActiveRecordValidationException>(() => locality.Create());

            locality.Name = "";
            Assert.False(locality.IsValid());
            Assert.Equal(Resources.Err_GeographyNameRequired, FirstMessage(locality, "Name"));
        }

        [Fact]
        public void IndividualsAreKeptFoundAndDeleted()
        {
            // Born exactly 13 years ago today, so Age is 13 and the category is JrYouth. The
            // birthday itself already counts.
            var ann = new Individual { GivenName = "Ann", FamilyName = "Lee", Gender = "F", Email = "ann@example.org", Location = Locality, DateOfBirth = DateTime.Today.AddYears(-13) };
            Assert.True(ann.IsValid());
            ann.Create();
            NewIndividual("Bob", "Ray", NewLocality("Shelbyville", Cluster));

            var found = Individual.FindByLocation(GeographyType.Locality, Locality).Single();
            Assert.Equal(13, found.Age);
            Assert.Equal(AgeCat.JrYouth, found.AgeCategory);
            Assert.Equal("ann@example.org", found.Email);
            // The GeographyType sets the level searched: both the cluster and the nation find Ann
            // and Bob.
            Assert.Equal(2, Individual.FindByLocation(GeographyType.Cluster, Cluster).Length);
            Assert.Equal(2, Individual.FindByLocation(GeographyType.NationalCommunity, Nation).Length);

            found.Delete();
            Assert.Empty(Individual.FindByLocation(GeographyType.Locality, Locality));
        }

        [Fact]
        public void InvalidGenderOrEmailIsRefused()
        {
            // Gender X and an email that is not an address each give their own message.
            var individual = new Individual { GivenName = "Ann", Gender = "X", Email = "not an address", Location = Locality };
            Assert.False(individual.IsValid());
            Assert.Equal(Resources.Err_InvalidGender, FirstMessage(individual, "Gender"));
            Assert.Equal(Resources.Err_InvalidEmail, FirstMessage(individual, "Email"));
            Assert.Throws<ActiveRecordValidationException>(() => individual.Create());
            Assert.Empty(ActiveRecordBase<Individual>.FindAll());
        }

        [Fact]
        public void StudyCircleKeepsParticipantsAndFacilitators()
        {
            var ann = NewIndividual("Ann", "Lee", Locality);
            var bob = NewIndividual("Bob", "Ray", Locality);
            var circle = NewStudyCircle(Locality, 2, ann);
            string error;
            using (new SessionScope())
            {
                circle = ActiveRecordBase<ActivitySeries>.Find(circle.Id);
                // Errors come back through the out argument, not as exceptions. Each call
                // overwrites error, so it is checked right after the call it belongs to.
                circle.AddParticipant(ann, out error);
                Assert.Equal(Resources.Err_ParticipantAlreadyAdded, error);
                circle.AddParticipant(bob, out error);
                // A participant may also be a facilitator, so the first addition of Ann gives no
                // error.
                circle.AddFacilitator(ann, out error);
                Assert.Null(error);
                circle.AddFacilitator(ann, out error);
                Assert.Equal(Resources.Err_FacilitatorAlreadyAdded, error);
                // Bob is a participant but not a facilitator, so removing him as facilitator
                // fails.
                circle.RemoveFacilitator(bob, out error);
                Assert.Equal(Resources.Err_FacilitatorNotExist, error);
                circle.Save();
            }

            circle = ActivitySeries.FindById(circle.Id);
            Assert.Equal(new[] { "Ann", "Bob" }, circle.Participation.Select(p => p.Individual.GivenName).OrderBy(n => n));
            Assert.Equal("Ann", circle.GetPrimaryFacilitator().GivenName);
            // The name is built from the book and the locality.
            Assert.Equal("Book 2, Springfield", circle.Name);

            using (new SessionScope())
            {
                circle = ActiveRecordBase<ActivitySeries>.Find(circle.Id);
                circle.RemoveParticipant(bob, out error);
                Assert.Null(error);
                circle.RemoveParticipant(bob, out error);
                Assert.Equal(Resources.Err_ParticipantNotExist, error);
                circle.Save();
            }
            Assert.Single(ActivitySeries.FindById(circle.Id).Participation);

            using (new SessionScope())
            {
                circle = ActiveRecordBase<ActivitySeries>.Find(circle.Id);
                // No Save follows, yet after the scope ends the stored participants are only Bob,
                // with Ann dropped.
                circle.SetParticipants(new[] { bob });
            }
            Assert.Equal("Bob", ActivitySeries.FindById(circle.Id).Participation.Single().Individual.GivenName);
        }

        [Fact]
        public void CompletingAnActivityChecksItsDatesAndCounts()
        {
            var circle = NewStudyCircle(Locality, 1, NewIndividual("Ann", "Lee", Locality));
            using (new SessionScope())
            {
                circle = ActiveRecordBase<ActivitySeries>.Find(circle.Id);
                circle.SetCompleted(true);
                // A completion date one day before the start is refused.
                circle.SetCompletedDate(circle.StartDate.Value.AddDays(-1));
                Assert.False(circle.IsValid());
                Assert.Contains(Resources.Err_EndDateBeforeStartDate, circle.ValidationErrorMessages);

                circle.SetCompletedDate(DateTime.Today);
                circle.TotalParticipantCount = 1;
                // A Bahai count above the total count is refused.
                circle.BahaiParticipantCount = 2;
                Assert.False(circle.IsValid());
                Assert.Contains(Resources.Err_BahaiParticipantsGreaterThanTotal, circle.ValidationErrorMessages);

                circle.BahaiParticipantCount = 1;
                circle.Save();
            }

            circle = ActivitySeries.FindById(circle.Id);
            Assert.True(circle.IsCompleted);
            // Completion reaches the participation, whose DateCompleted is the circle's completion
            // date.
            Assert.Equal(DateTime.Today, circle.Participation.Single().DateCompleted);
            Assert.Empty(ActivitySeries.FindCurrentActivities(ActivityCategoryId.Undefined, ""));
        }

        [Fact]
        public void ActivitiesAreFoundByGeographyAndCategory()
        {
            var ann = NewIndividual("Ann", "Lee", Locality, 13);
            NewStudyCircle(Locality, 1);
            // A junior youth group with one book as a child activity. Ann joins the book, not the
            // group, and the book is linked both ways before the group is created.
            var group = new ActivitySeries { Type = ActivityType.GetJuniorYouthGroupType(), Location = Locality, StartDate = DateTime.Today.AddMonths(-1) };
            var book = new ActivitySeries { Type = ActivityType.GetJuniorYouthBook(1), StartDate = DateTime.Today.AddMonths(-1) };
            string error;
            book.AddParticipant(ann, out error);
            group.AddChildActivity(book);
            book.Parent = group;
            group.Location = Locality;
            group.Create();

            var current = ActivitySeries.FindCurrentActivities(ActivityCategoryId.Undefined, "");
            // Two activities are current in all, and the only current junior youth group is the
            // group itself.
            Assert.Equal(2, current.Count);
            Assert.Equal(group.Id, ActivitySeries.FindCurrentActivities(ActivityCategoryId.JuniorYouthGroup, "").Single().Id);
            Assert.Equal(ActivityCategoryId.StudyCircle, ActivitySeries.FindByGeographyAndActivity(GeographyType.Region, Region, ActivityCategoryId.StudyCircle).Single().CategoryId);
            var found = ActivitySeries.FindByGeographyAndActivity(GeographyType.Locality, Locality, ActivityCategoryId.JuniorYouthGroup).Single();
            // The activity found under JuniorYouthGroup is named after the text and the locality.
            Assert.Equal("Junior youth text 1, Springfield", found.Name);
            // The group's participants come from its child book, which holds only Ann.
            Assert.Equal("Ann", ActivitySeries.FindJYGParticipants(group.Id).Single().GivenName);
            Assert.Equal(2, ActivitySeries.FindByLocation(Locality).Length);
        }
    }
}
