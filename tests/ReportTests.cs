/*
 * Checks each reporting class against a small community built in the constructor, with all dates
 * counted back from today. The community has two clusters under one region, three localities,
 * study circles, a children's class and a junior youth group with two texts. Each test calls Run,
 * which replaces the report's parameters before reading its data set. It then picks rows by
 * locality or name with In and compares counts. Passing AsOf turns a run into a snapshot three
 * months back. The last test loads each report's localized definition as XML and matches it
 * against its row type, parameters and resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using PELVELIO.Reporting;
using PELVELIO.Reporting.ReportObjects;
using PELVELIO.Reporting.ReportObjects.Impl;
using PELVELIO.Reporting.Resources;
using Xunit;

namespace PELVELIO.Tests
{
    public class ReportTests : DatabaseTest
    {
        /// <summary>
        /// Three months back falls after the Book 7 circle started (six months ago) and before it
        /// ended (one month ago). It also falls before the Book 1 circle and the children's class
        /// started (two months ago), so snapshot runs see only Book 7 among those.
        /// </summary>
        private static readonly DateTime AsOf = DateTime.Today.AddMonths(-3);
        private readonly Cluster _hills;
        private readonly Locality _shelbyville;
        private readonly Locality _ogdenville;
        private readonly Individual _ann, _bob, _dee, _fay;
        private readonly ActivitySeries _group;

        public ReportTests()
        {
            Start();
            CreateLocations();
            // Shelbyville joins the base cluster, so cluster-level runs return it beside
            // Springfield. Ogdenville sits in the new Hills cluster, so only region-level runs
            // reach it; that is why the region summary has three rows.
            _shelbyville = NewLocality("Shelbyville", Cluster);
            _hills = new Cluster { Name = "Hills", Parent = Region };
            _hills.Create();
            _ogdenville = NewLocality("Ogdenville", _hills);
            // Ann, Bob, Eve, Fay and Gus live in Springfield, which gives the individual report
            // its five rows; Cid and Dee live elsewhere.
            _ann = NewIndividual("Ann", "Lee", Locality);
            _bob = NewIndividual("Bob", "Ray", Locality, 25);
            var cid = NewIndividual("Cid", "Moe", _shelbyville, 40);
            _dee = NewIndividual("Dee", "Fox", _ogdenville, 20);
            var eve = NewIndividual("Eve", "Kim", Locality, 8);
            _fay = NewIndividual("Fay", "Oak", Locality, 13);
            var gus = NewIndividual("Gus", "Elm", Locality, 12);

            // Book 1 in Springfield started two months ago and is ongoing: 5 participants, 2
            // counted as Bahai, led by Ann with Bob and Cid studying.
            Activity(ActivityType.GetRuhiBook(1), Locality, 2, null, 5, 2, _ann, _bob, cid);
            // Book 7 ran from six months ago to one month ago, led by Cid with Ann studying. The
            // tests expect a Book 7 graduate and a trained tutor now, but none at AsOf.
            Activity(ActivityType.GetRuhiBook(7), Locality, 6, 1, 3, 1, cid, _ann);
            Activity(ActivityType.GetRuhiBook(2), _ogdenville, 2, null, 4, 4, _ann, _dee);
            Activity(ActivityType.GetChildrensClassGrade(1), Locality, 2, null, 6, 3, _bob, eve);

            // The group holds the participant counts, while its texts carry only individuals. Book
            // 1 finished two months ago with Fay; Book 2 began then with Fay and Gus, so the
            // second text is still open.
            _group = new ActivitySeries { Type = ActivityType.GetJuniorYouthGroupType(), StartDate = DateTime.Today.AddMonths(-4), TotalParticipantCount = 7, BahaiParticipantCount = 2 };
            string error;
            _group.AddFacilitator(_dee, out error);
            var book1 = new ActivitySeries { Type = ActivityType.GetJuniorYouthBook(1), StartDate = DateTime.Today.AddMonths(-4), Parent = _group };
            book1.AddParticipant(_fay, out error);
            book1.SetCompleted(true);
            book1.SetCompletedDate(DateTime.Today.AddMonths(-2));
            var book2 = new ActivitySeries { Type = ActivityType.GetJuniorYouthBook(2), StartDate = DateTime.Today.AddMonths(-2), Parent = _group };
            book2.AddParticipant(_fay, out error);
            book2.AddParticipant(gus, out error);
            _group.AddChildActivity(book1);
            _group.AddChildActivity(book2);
            _group.Location = Locality;
            // Only the group is created here; its two texts reach it through Parent and
            // AddChildActivity.
            _group.Create();
        }

        /// <summary>An activity started some months ago, completed some months ago when given, with its facilitator first.</summary>
        private static void Activity(ActivityType type, Locality locality, int startedMonthsAgo, int? endedMonthsAgo, int total, int bahai, Individual facilitator, params Individual[] participants)
        {
            // The start date is an offset from today, so the snapshot and completion expectations
            // hang on these month counts rather than on fixed dates.
            var series = new ActivitySeries { Type = type, Location = locality, StartDate = DateTime.Today.AddMonths(-startedMonthsAgo), TotalParticipantCount = total, BahaiParticipantCount = bahai };
            string error;
            // Error messages from adding people are discarded. The facilitator goes in before the
            // participants.
            series.AddFacilitator(facilitator, out error);
            foreach (var participant in participants) series.AddParticipant(participant, out error);
            if (endedMonthsAgo.HasValue)
            {
                // Completion flag and date are set together; an activity with no end offset stays
                // ongoing.
                series.SetCompleted(true);
                series.SetCompletedDate(DateTime.Today.AddMonths(-endedMonthsAgo.Value));
            }
            // Saved once, after every person has been added.
            series.Create();
        }

        /// <summary>Runs a report as the report shell does: the chosen parameters, then its data (rows read as T, the
        /// report-object interface or, where that is internal, its class).</summary>
        private static List<T> Run<T>(LocalizedReport report, Geography location, GeographyType level, DateTime? asOf = null, string drillThrough = null)
        {
            // A fresh parameter set replaces the old one but carries over the activity category
            // given to the report's constructor. Level and grouping are the same value, and a
            // given date makes the run a snapshot at that date.
            report.Parameters = new ReportParameters
            {
                ActivityCategoryId = report.Parameters.ActivityCategoryId,
                Location = location,
                GeographicLevel = level,
                GeographicGrouping = level,
                ReportingPeriod = asOf.HasValue ? ReportingPeriodOption.Snapshot : ReportingPeriodOption.Current,
                StartDate = asOf,
                DrillThroughParam = drillThrough
            };
            // The data set is read only after the new parameters are assigned. Cast throws if any
            // row is not a T.
            return ((IEnumerable<IReportObject>)report.ReportDS).Cast<T>().ToList();
        }

        /// <summary>
        /// Returns the one row whose key equals name. Single throws when no row or several rows
        /// match, so each lookup also asserts uniqueness.
        /// </summary>
        private static T In<T>(IEnumerable<T> rows, Func<T, string> locality, string name)
        {
            return rows.Single(r => locality(r) == name);
        }

        [Fact]
        public void SummaryActivityReportCountsActivitiesParticipantsAndFacilitators()
        {
            var report = new SummaryActivityReport(ActivityCategoryId.StudyCircle);
            Assert.Equal(ReportingResources.OngoingStudyCircles, report.DisplayName);
            // Currently only Book 1 runs in Springfield. That gives 1 activity, its 5 and 2
            // participants, and Ann as the one facilitator, local facilitator and trained tutor.
            var springfield = In(Run<ISummaryActivityReportObject>(report, Cluster, GeographyType.Cluster), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 1, 5, 2, 1, 1, 1 }, new[] { springfield.NumActivities, springfield.NumTotalParticiants, springfield.NumBahaiParticipants, springfield.NumTotalFacilitators, springfield.NumLocalFacilitators, springfield.NumTrainedTutors });
            Assert.Equal("Lakes", springfield.Cluster);

            var rows = Run<ISummaryActivityReportObject>(report, Region, GeographyType.Region);
            Assert.Equal(3, rows.Count);
            var ogdenville = In(rows, r => r.Locality, "Ogdenville");
            Assert.Equal(new[] { 1, 4, 4, 1 }, new[] { ogdenville.NumActivities, ogdenville.NumTotalParticiants, ogdenville.NumBahaiParticipants, ogdenville.NumLocalFacilitators });

            // At AsOf only Book 7 runs: 1 activity with 3 participants, and no trained tutor yet
            // because Book 7 completes later.
            springfield = In(Run<ISummaryActivityReportObject>(report, Cluster, GeographyType.Cluster, AsOf), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 1, 3, 0 }, new[] { springfield.NumActivities, springfield.NumTotalParticiants, springfield.NumTrainedTutors });

            // The group's 7 come from its own count. Its one facilitator, Dee, lives in
            // Ogdenville, and no local facilitator is expected.
            var groups = In(Run<ISummaryActivityReportObject>(new SummaryActivityReport(ActivityCategoryId.JuniorYouthGroup), Cluster, GeographyType.Cluster), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 1, 7, 1, 0 }, new[] { groups.NumActivities, groups.NumTotalParticiants, groups.NumTotalFacilitators, groups.NumLocalFacilitators });
            var classes = In(Run<ISummaryActivityReportObject>(new SummaryActivityReport(ActivityCategoryId.ChildrensClass), Cluster, GeographyType.Cluster), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 1, 6, 3 }, new[] { classes.NumActivities, classes.NumTotalParticiants, classes.NumBahaiParticipants });
        }

        [Fact]
        public void ParticipationReportsCountByBookAndGrade()
        {
            var circles = Run<SummarySCParticipationReportObject>(new SummarySCParticipationReport(), Region, GeographyType.Region);
            // Book 1 counts the circle's 5. Book 7 is 0 because that circle is completed, and
            // Shelbyville has a row but no circles.
            Assert.Equal(new[] { 5, 0, 0 }, new[] { In(circles, r => r.Locality, "Springfield").NumParticipantsBook1, In(circles, r => r.Locality, "Springfield").NumParticipantsBook7, In(circles, r => r.Locality, "Shelbyville").NumParticipantsBook1 });
            Assert.Equal(4, In(circles, r => r.Locality, "Ogdenville").NumParticipantsBook2);
            // At AsOf the counts swap: Book 1 has not started, while Book 7's 3 are counted.
            var asOf = In(Run<SummarySCParticipationReportObject>(new SummarySCParticipationReport(), Cluster, GeographyType.Cluster, AsOf), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 0, 3 }, new[] { asOf.NumParticipantsBook1, asOf.NumParticipantsBook7 });

            // All 7 of the group fall under Book 2, the text still open, and none under the
            // completed Book 1.
            var groups = In(Run<SummaryJYGParticipationReportObject>(new SummaryJYGParticipationReport(), Cluster, GeographyType.Cluster), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 0, 7 }, new[] { groups.NumParticipantsBook1, groups.NumParticipantsBook2 });

            var classes = In(Run<ISummaryCCParticipationReportObject>(new SummaryCCParticipationReport(), Cluster, GeographyType.Cluster), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 6, 0 }, new[] { classes.NumParticipantsGrade1, classes.NumParticipantsGrade2 });
        }

        [Fact]
        public void PyramidCountsGraduatesByBook()
        {
            // Graduates come only from completed circles: the ongoing Book 1 gives none and the
            // completed Book 7 gives one. At AsOf, Book 7 has not finished yet.
            var springfield = In(Run<SummaryHRDReportObject>(new SummaryHRDReport(), Cluster, GeographyType.Cluster), r => r.Locality, "Springfield");
            Assert.Equal(new[] { 0, 1 }, new[] { springfield.NumBook1Graduates, springfield.NumBook7Graduates });
            springfield = In(Run<SummaryHRDReportObject>(new SummaryHRDReport(), Cluster, GeographyType.Cluster, AsOf), r => r.Locality, "Springfield");
            Assert.Equal(0, springfield.NumBook7Graduates);
        }

        [Fact]
        public void OngoingActivitiesAndTheGroupProgressByDrillThrough()
        {
            var circles = Run<IActivityReportObject>(new OngoingActivityReport(ActivityCategoryId.StudyCircle), Cluster, GeographyType.Cluster);
            var circle = circles.Single();
            // Book is text, and facilitator names come out as family name, comma, given name.
            Assert.Equal(new object[] { "1", 5, 2, "Lee, Ann", "Springfield" }, new object[] { circle.Book, circle.TotalParticipants, circle.BahaiParticipants, circle.Facilitator, circle.Locality });
            // The snapshot also holds exactly one circle, Book 7 this time.
            Assert.Single(Run<IActivityReportObject>(new OngoingActivityReport(ActivityCategoryId.StudyCircle), Cluster, GeographyType.Cluster, AsOf));
            Assert.Single(Run<IActivityReportObject>(new OngoingActivityReport(ActivityCategoryId.ChildrensClass), Locality, GeographyType.Locality));

            var report = new OngoingActivityReport(ActivityCategoryId.JuniorYouthGroup);
            // The junior youth category switches to its own layout.
            Assert.Equal("Reports.JYGActivityReport.rdlc", report.ReportPath);
            var group = Run<IActivityReportObject>(report, Region, GeographyType.Region).Single();
            // The group shows its open text, one completed text and Dee as facilitator.
            Assert.Equal(new object[] { "Text 2", 1, "Fox, Dee" }, new object[] { group.Book, group.NumBooksCompleted, group.Facilitator });

            // The drill-through report receives the group's ActivityId, the same value the layout
            // passes in the last test. It lists one row per participant per text: Fay twice and
            // Gus once.
            var progress = Run<IJYGProgressReportObject>(report.DrillThroughReport as LocalizedReport, Region, GeographyType.Region, null, group.ActivityId);
            Assert.Equal(3, progress.Count);
            Assert.All(progress, row => Assert.Equal("Fox, Dee", row.Animator));
            // In these expectations 1 marks a completed text and 2 one in progress. So Fay's Book
            // 1 row sums to 1, her Book 2 row to 2, and Gus's Book 2 row is 2.
            Assert.Equal(new[] { 1, 2 }, progress.Where(r => r.Participant == "Oak, Fay").Select(r => r.HasBook1 + r.HasBook2).OrderBy(n => n));
            Assert.Equal(2, progress.Single(r => r.Participant == "Elm, Gus").HasBook2);
        }

        [Fact]
        public void IndividualReportsShowLevelsStudiedAndFacilitated()
        {
            // Levels use the same scale: Ann completed Book 7 (1) and only led Book 1 (0). Bob,
            // Eve and Fay are studying ongoing activities (2), and Fay also completed junior youth
            // Book 1 (1).
            var people = Run<IIndividualHRDReportObject>(new IndividualHRDReport(), Locality, GeographyType.Locality);
            Assert.Equal(5, people.Count);
            Assert.Equal(new[] { 1, 0 }, new[] { In(people, r => r.Name, "Lee, Ann").HasSCLevel7, In(people, r => r.Name, "Lee, Ann").HasSCLevel1 });
            Assert.Equal(2, In(people, r => r.Name, "Ray, Bob").HasSCLevel1);
            Assert.Equal(2, In(people, r => r.Name, "Kim, Eve").HasCCLevel1);
            Assert.Equal(new[] { 1, 2 }, new[] { In(people, r => r.Name, "Oak, Fay").HasJYGLevel1, In(people, r => r.Name, "Oak, Fay").HasJYGLevel2 });

            // Only Springfield residents who facilitate appear, since Cid and Dee live elsewhere.
            // Ann leads the ongoing Book 1 and Book 2 circles (2 each) but only studied Book 7
            // (0).
            var facilitators = Run<IIndividualFacilitationReportObject>(new IndividualFacilitationReport(), Locality, GeographyType.Locality);
            Assert.Equal(new[] { "Lee, Ann", "Ray, Bob" }, facilitators.Select(r => r.Name).OrderBy(n => n));
            Assert.Equal(new[] { 2, 2, 0 }, new[] { In(facilitators, r => r.Name, "Lee, Ann").HasSCLevel1, In(facilitators, r => r.Name, "Lee, Ann").HasSCLevel2, In(facilitators, r => r.Name, "Lee, Ann").HasSCLevel7 });
            Assert.Equal(2, In(facilitators, r => r.Name, "Ray, Bob").HasCCLevel1);
        }

        [Fact]
        public void EachDefinitionLoadsLocalizedWithItsDataSetAndParameters()
        {
            // Every report class, including the drill-through report.
            var reports = new LocalizedReport[]
            {
                new OngoingActivityReport(ActivityCategoryId.StudyCircle), new OngoingActivityReport(ActivityCategoryId.JuniorYouthGroup), new JYGProgressReport(),
                new SummaryActivityReport(ActivityCategoryId.StudyCircle), new SummaryCCParticipationReport(), new SummaryJYGParticipationReport(),
                new SummarySCParticipationReport(), new SummaryHRDReport(), new IndividualHRDReport(), new IndividualFacilitationReport()
            };
            foreach (var report in reports)
            {
                var definition = new XmlDocument();
                definition.Load(report.GetLocalizedReportDefinition());
                var ns = new XmlNamespaceManager(definition.NameTable);
                // The definitions use the RDL 2008 default namespace. XPath needs a prefix for it,
                // so r is mapped here.
                ns.AddNamespace("r", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
                Assert.Equal(report.ReportDsName, definition.SelectSingleNode("//r:DataSet/@Name", ns).Value);
                var fields = definition.SelectNodes("//r:Field/@Name", ns).Cast<XmlNode>().Select(n => n.Value);
                // ReportObjectType is read by reflection, so it must be a public property. Every
                // public property of the row type must appear as a field, and every field must
                // match a property.
                var rowType = (Type)report.GetType().GetProperty("ReportObjectType").GetValue(report, null);
                Assert.Equal(rowType.GetProperties().Select(p => p.Name).OrderBy(n => n), fields.OrderBy(n => n));
                // Each definition declares exactly the parameters that a default ReportParameters
                // lists.
                Assert.Equal(new ReportParameters().GetParameterList().Keys.OrderBy(k => k), definition.SelectNodes("//r:ReportParameter/@Name", ns).Cast<XmlNode>().Select(n => n.Value).OrderBy(n => n));
                Assert.NotNull(definition.SelectSingleNode("//r:Textbox[@Name='Title']//r:Value/@*[local-name()='LocID']", ns));
                // LocID lives in a prefixed namespace that is not registered here, so XPath
                // matches it by local name. Each such value must already hold the resource string
                // its LocID names, which shows the text was localized on load.
                foreach (XmlNode text in definition.SelectNodes("//r:Value[@*[local-name()='LocID']]", ns))
                    Assert.Equal(ReportingResources.ResourceManager.GetString(text.Attributes["rd:LocID"].Value), text.InnerText);
                Assert.Equal(ReportingResources.Cluster, definition.SelectSingleNode("//r:Textbox[@Name='Header_Cluster']//r:Value", ns).InnerText);
                Assert.False(string.IsNullOrEmpty(report.DisplayName));
            }
            var drill = new XmlDocument();
            drill.Load(reports[1].GetLocalizedReportDefinition());
            var drillNs = new XmlNamespaceManager(drill.NameTable);
            drillNs.AddNamespace("r", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
            // The junior youth layout passes each row's ActivityId as its first drill-through
            // parameter, matching what Run passes as DrillThroughParam above.
            Assert.Equal("=Fields!ActivityId.Value", drill.SelectSingleNode("//r:Drillthrough/r:Parameters/r:Parameter[1]/r:Value", drillNs).InnerText);
        }
    }
}
