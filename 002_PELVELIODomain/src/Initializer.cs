/*
 * Sets up the application's local SQL Server Compact database through Castle ActiveRecord and
 * NHibernate, and in debug builds fills it with sample records. InitializePersistenceLayer
 * resolves the file locations from the StructureMap container, swaps in a pending restore file if
 * one is waiting, configures ActiveRecord for the whole domain assembly, and then either creates a
 * fresh database from a baseline script or opens the existing one, running migrations in both
 * cases. UninitializePersistenceLayer clears ActiveRecord's initialization flag so that setup can
 * run again in the same process. The Generate methods insert reference categories and activity
 * types first and then small, medium or very large sets of sample people and activities that look
 * those types up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework.Config;
using log4net;
using log4net.Config;
using PELVELIO.Domain.Models;
using PELVELIO.Migrations;
using StructureMap;

namespace PELVELIO.Domain
{
  /// <summary>
  /// Holds no fields. The only state linking its methods is ActiveRecordStarter's initialization
  /// flag and the database files on disk, so the order of calls matters: initialize before any
  /// Generate method runs, and uninitialize before initializing again.
  /// </summary>
  public static class Initializer
  {
    /// <summary>
    /// Prepares the database in a fixed order: logging, folders, a pending restore, ActiveRecord
    /// configuration, then creation or migration. The out flag tells the caller whether a restore
    /// file replaced the live database during this call; it is false whenever no restore file was
    /// found.
    /// </summary>
    public static void InitializePersistenceLayer(out bool databaseRestored)
    {
      // With no arguments this reads log4net settings from the application's configuration file.
      // It runs first so that logging is set up before the persistence libraries start.
      XmlConfigurator.Configure();

      // Resolved from StructureMap's static container, so an IDataPaths registration has to exist
      // before this method is called. Every path used below, for the database file, the restore
      // file, the folders and the search index, comes from this single instance.
      var dataPaths = ObjectFactory.GetInstance<IDataPaths>();

      // Creates the database folder on first run. The later steps create, move and open files but
      // do not create folders themselves; File.Move, for one, needs the target folder to exist.
      if (!Directory.Exists(dataPaths.DatabaseFolderPath))
      {
        Directory.CreateDirectory(dataPaths.DatabaseFolderPath);
      }

      // An out parameter has to be assigned on every path, so false is set here as the result
      // whenever no restore happens.
      databaseRestored = false;

      // A waiting restore file takes the place of the live database. The live file is deleted
      // first because File.Move throws when the destination already exists, and File.Delete does
      // nothing when the file is missing, so a restore with no live database also works. This runs
      // before ActiveRecord is configured so that every connection opens the restored file. The
      // restored file then exists, so the creation branch below is skipped and only the migrations
      // run against it.
      if (File.Exists(dataPaths.DatabaseRestoreFilePath))
      {
        File.Delete(dataPaths.DatabaseFilePath);
        File.Move(dataPaths.DatabaseRestoreFilePath, dataPaths.DatabaseFilePath);

        // Set only after the move succeeds. If Delete or Move throws, the exception leaves the
        // method before this flag is reported.
        databaseRestored = true;
      }

      // NHibernate settings passed to ActiveRecord by their standard property names: the SQL
      // Server CE driver and dialect, the Castle proxy factory, a connection string that points at
      // the database file, and the NHibernate Search index folder with Lucene's standard analyzer.
      var config = new Dictionary<string, string>
                                  {
                                    {"connection.driver_class", "NHibernate.Driver.SqlServerCeDriver"},
                                    {"dialect", "NHibernate.Dialect.MsSqlCeDialect"},
                                    {"connection.provider", "NHibernate.Connection.DriverConnectionProvider"},
                                    {"proxyfactory.factory_class", "NHibernate.ByteCode.Castle.ProxyFactoryFactory,NHibernate.ByteCode.Castle"},
                                    {"connection.connection_string", "Data Source=" + dataPaths.DatabaseFilePath},
                                    {"hibernate.search.default.indexBase", dataPaths.IndexFolderPath},
                                    {"hibernate.search.analyzer", "Lucene.Net.Analysis.Standard.StandardAnalyzer, Lucene.Net"},
                                  };

      // Registering the settings against ActiveRecordBase makes them the root configuration, which
      // every ActiveRecord type deriving from that base shares.
      var source = new InPlaceConfigurationSource();
      source.Add(typeof(ActiveRecordBase), config);

      // Scans this assembly for ActiveRecord model types and builds the NHibernate configuration
      // from the settings above. It has to come after the restore swap and before
      // CreateSchemaFromFile, which runs through this configuration. A second call in the same
      // process needs UninitializePersistenceLayer first.
      ActiveRecordStarter.Initialize(Assembly.GetExecutingAssembly(), source);

      // Points at the same file as the NHibernate connection string and is used by SqlCeEngine and
      // the migration runner, which work outside ActiveRecord.
      var connectionString = "Data Source = " + dataPaths.DatabaseFilePath;

      // Whether the file exists decides the path. On a first run with no file and no restore, an
      // empty database is created, the baseline script is applied and then migrations run. After a
      // restore, or on any later start, the file exists and only migrations run.
      if (!File.Exists(dataPaths.DatabaseFilePath))
      {
        // SqlCeEngine writes a new, empty database file at the connection string's data source.
        // The using block disposes the engine once the file exists.
        using (var engine = new System.Data.SqlServerCe.SqlCeEngine(connectionString))
        {
          engine.CreateDatabase();
        }

        // The relative path is resolved against the process's current directory, so the Scripts
        // folder has to be reachable from there. The script runs through ActiveRecord, which is
        // why Initialize has to come first.
        ActiveRecordStarter.CreateSchemaFromFile(@"Scripts\baseline.sql");

        // Runs right after the baseline so that a new database and an existing one go through the
        // same migration step.
        MigrationManager.RunMigrations(connectionString, "PELVELIO.Migrations");
      }
      else
      {
        // Runs on every start against an existing or just-restored file, with the same arguments
        // as the new-database branch.
        MigrationManager.RunMigrations(connectionString, "PELVELIO.Migrations");
      }
    }

    /// <summary>
    /// Only resets ActiveRecord's initialization flag and touches no files. Calling it and then
    /// InitializePersistenceLayer again re-reads the paths, applies any waiting restore file,
    /// reconfigures ActiveRecord and runs the migrations again.
    /// </summary>
    public static void UninitializePersistenceLayer()
    {
      ActiveRecordStarter.ResetInitializationFlag();
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled only when DEBUG is
    /// defined; in other builds they are removed, though the method itself remains. It inserts the
    /// activity categories and types. The other Generate methods never create types and only look
    /// them up through ActivityType getters, so this method has to run before them.
    /// </summary>
    [Conditional("DEBUG")]
    public static void GenerateTestActivityData()
    {
      // All inserts below share one ActiveRecord session, which ends when the scope is disposed at
      // the end of the block.
      using (new SessionScope())
      {
        // The category's Id is set from ActivityCategoryId, and its facilitator title keys are the
        // ones used for this category's facilitators.
        var juniorYouthGroupCategory = new ActivityCategory { NameKey = "JuniorYouthGroup", Id = ActivityCategoryId.JuniorYouthGroup, FacilitatorTitleKey = "Animator", CoFacilitatorTitleKey = "CoAnimator" };
        juniorYouthGroupCategory.Create();

        // A single activity type with no Level. Its FullNameKey is the enum member's name as text,
        // "JuniorYouthGroup", produced by ToString.
        new ActivityType { Category = juniorYouthGroupCategory, FullNameKey = ActivityCategoryId.JuniorYouthGroup.ToString(), ShortNameKey = "JuniorYouthGroup_ShortName" }.Create();

        // Each helper inserts its own category before the types that reference it, so the types
        // never point at an unsaved category.
        CreateChildrensClasses();
        CreateJuniorYouthBooks();
        CreateStudyCircles();
      }
    }

    /// <summary>
    /// Small, hand-shaped data set, compiled in only under DEBUG like the other generators. It
    /// relies on the study circle, junior youth book and junior youth group types from
    /// GenerateTestActivityData, which it looks up through the ActivityType getters.
    /// </summary>
    [Conditional("DEBUG")]
    public static void GenerateTestData()
    {
      using (new SessionScope())
      {
        // The area hierarchy is linked through Parent in memory: a national community above a
        // region, a cluster and two localities.
        var australia = new NationalCommunity { Name = "Australia" };
        var wa = new Region { Name = "WA", Parent = australia };
        var perth = new Cluster { Name = "Perth", Parent = wa };
        var melville = new Locality { Name = "Melville", Parent = perth };
        var fremantle = new Locality { Name = "Fremantle", Parent = perth };

        // Inserted parent first, so each Parent reference points at a row that is already saved.
        australia.Create();
        wa.Create();
        perth.Create();
        melville.Create();
        fremantle.Create();

        // The only individual in this set. Every participation and the facilitation below refer to
        // this record.
        var john = new Individual { GivenName = "John", Gender = "M", DateOfBirth = new DateTime(1983, 2, 4), Location = melville };
        john.Create();

        // A completed series: it starts and ends today and is flagged complete. The next two
        // series set only a start date, so they stay open.
        var johnBook3 = new ActivitySeries { Type = ActivityType.GetRuhiBook(3), Location = fremantle, StartDate = DateTime.Today, EndDate = DateTime.Today, IsCompleted = true };
        johnBook3.Create();

        var johnBook7 = new ActivitySeries { StartDate = DateTime.Today, Type = ActivityType.GetRuhiBook(7), Location = melville };
        johnBook7.Create();

        var johnJrBook2 = new ActivitySeries { StartDate = DateTime.Today, Location = melville, Type = ActivityType.GetJuniorYouthBook(2) };
        johnJrBook2.Create();

        // A junior youth group with explicit head counts that takes the already-created book
        // series as a child activity before the group itself is inserted.
        var johnJrGroup = new ActivitySeries { StartDate = DateTime.Today, Type = ActivityType.GetJuniorYouthGroupType(), Location = melville, TotalParticipantCount = 6, BahaiParticipantCount = 2 };
        johnJrGroup.AddChildActivity(johnJrBook2);
        johnJrGroup.Create();

        // Marks the individual as the primary, current facilitator of the group.
        var johnFacilitation = new ActivityFacilitation { Individual = john, ActivitySeries = johnJrGroup, IsPrimary = true, IsCurrent = true };
        johnFacilitation.Create();

        // This participation is completed and tied to the completed book 3 series. The one after
        // it points at the open book 7 series and carries no completion.
        var participationBook3 = new ActivityParticipation { Individual = john, ActivitySeries = johnBook3, ActivityType = johnBook3.Type, IsCompleted = true, DateCompleted = DateTime.Today };
        participationBook3.Create();

        var participationBook4 = new ActivityParticipation { Individual = john, ActivitySeries = johnBook7, ActivityType = johnBook7.Type };
        participationBook4.Create();

        // A completed participation with no series at all, which records book 4 as done without
        // linking it to any activity.
        var otherCompletedParticipationBook = new ActivityParticipation { Individual = john, ActivityType = ActivityType.GetRuhiBook(4), IsCompleted = true };
        otherCompletedParticipationBook.Create();
      }
    }

    /// <summary>
    /// Medium-sized set, compiled in only under DEBUG, all inside one session: 10 localities under
    /// one cluster, 200 individuals per locality (2,000 in all) and 30 book 1 series per locality
    /// (300 in all).
    /// </summary>
    [Conditional("DEBUG")]
    public static void GenerateHugeTestData()
    {
      using (new SessionScope())
      {
        var australia = new NationalCommunity { Name = "National Community" };
        var wa = new Region { Name = "Region", Parent = australia };
        var perth = new Cluster { Name = "Cluster", Parent = wa };

        australia.Create();
        wa.Create();
        perth.Create();

        // The loop index only feeds the name, so the localities are called "Locality0" to
        // "Locality9".
        for (var i = 0; i < 10; i++)
        {
          var locality = new Locality { Name = "Locality" + i, Parent = perth };
          locality.Create();

          //Create 200 participants
          var participants = new List<Individual>();
          for (var j = 0; j < 200; j++)
          {
            // Only a given name, a locality and a birth year are set. The names "Individual0" to
            // "Individual199" repeat in every locality.
            var participant = new Individual { GivenName = "Individual" + j, Location = locality, YearOfBirth = 1983 };
            participants.Add(participant);
            participant.Create();
          }

          //Create 30 book series with those participants
          for (var j = 0; j < 30; j++)
          {
            // All 30 series in a locality take the same first five individuals, so each of those
            // five belongs to 30 book 1 series there. The newTags output is overwritten by each
            // call and never read.
            var series = new ActivitySeries { Location = locality, Type = ActivityType.GetRuhiBook(1), StartDate = DateTime.Today };

            string newTags;
            series.AddParticipant(participants[0], out newTags);
            series.AddParticipant(participants[1], out newTags);
            series.AddParticipant(participants[2], out newTags);
            series.AddParticipant(participants[3], out newTags);
            series.AddParticipant(participants[4], out newTags);

            series.Create();
          }
        }
      }
    }

    /// <summary>
    /// Very large set, compiled in only under DEBUG. One region, 6 clusters and 10 localities per
    /// cluster make 60 localities. Each locality gets 110 adults, 300 junior youth and 200 children
    /// (610 individuals, 36,600 in all), plus study circles, junior youth groups and children's
    /// classes whose member ranges are laid out by list index. The national community, region and
    /// clusters are inserted outside any SessionScope; only the work for each locality runs inside
    /// one.
    /// </summary>
    [Conditional("DEBUG")]
    public static void GenerateMassiveTestData()
    {
      var australia = new NationalCommunity { Name = "National Community" };
      australia.Create();
      // This loop runs once (r is always 0), and r only appears in names, for example "Region0".
      for (var r = 0; r < 1; r++)
      {
        var wa = new Region { Name = "Region" + r, Parent = australia };
        wa.Create();
        for (var c = 0; c < 6; c++)
        {
          // Cluster names carry both indexes, for example "Cluster_r0_3" when r is 0 and c is 3.
          var perth = new Cluster { Name = "Cluster_r" + r + "_" + c, Parent = wa };
          perth.Create();
          for (var l = 0; l < 10; l++)
          {
            // Each locality gets its own session, which ends when the scope closes, so one session
            // never holds the records of all 60 localities.
            using (new SessionScope())
            {
              var locality = new Locality { Name = "Locality_r" + r + "_c" + c + "_" + l, Parent = perth };
              locality.Create();

              //Create 110 Adult participants
              var participants = new List<Individual>();
              for (var j = 0; j < 110; j++)
              {
                // FamilyName encodes where the record came from; for r=0, c=2, l=5 and j=7 it is
                // "Adult_r0_c2_l5_007", with j padded to three digits. Enrolled is false for
                // multiples of 3, which is 37 of the 110 adults (0, 3, ... 108).
                var participant = new Individual
                                    {
                                      GivenName = "Individual" + j,
                                      FamilyName = "Adult_r" + r + "_c" + c + "_l" + l + "_" + j.ToString().PadLeft(3, '0'),
                                      Location = locality,
                                      YearOfBirth = 1983,
                                      Email = "individual" + j + "@gmail.com",
                                      PrimaryPhone = "555-0100",
                                      Address = "1234 Main St.",
                                      Enrolled = j % 3 == 0 ? false : true
                                    };
                participants.Add(participant);
                participant.Create();
              }

              // The loops below add completed participations with no series: book 1 for adults 0
              // to 9, books 2, 5 and 6 for adults 0 to 4, and books 3, "3a", 4, 7 and 8 for adults
              // 0 to 3. So adults 0 to 3 have every book, adult 4 has books 1, 2, 5 and 6, and
              // adults 5 to 9 have only book 1.
              for (var i = 0; i < 10; i++)
              {
                var l1 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(1), IsCompleted = true, Individual = participants[i] };
                l1.Create();
              }
              for (var i = 0; i < 5; i++)
              {
                var l2 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(2), IsCompleted = true, Individual = participants[i] };
                l2.Create();
              }
              for (var i = 0; i < 4; i++)
              {
                var l3 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(3), IsCompleted = true, Individual = participants[i] };
                l3.Create();

              }
              for (var i = 0; i < 4; i++)
              {
                // Uses the string overload of GetRuhiBook, since this book's key is "3a" and not a
                // number.
                var l3a = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook("3a"), IsCompleted = true, Individual = participants[i] };
                l3a.Create();

              }
              for (var i = 0; i < 4; i++)
              {
                var l4 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(4), IsCompleted = true, Individual = participants[i] };
                l4.Create();

              }
              for (var i = 0; i < 5; i++)
              {
                var l5 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(5), IsCompleted = true, Individual = participants[i] };
                l5.Create();

              }
              for (var i = 0; i < 5; i++)
              {
                var l6 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(6), IsCompleted = true, Individual = participants[i] };
                l6.Create();

              }
              for (var i = 0; i < 4; i++)
              {
                var l7 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(7), IsCompleted = true, Individual = participants[i] };
                l7.Create();

              }
              for (var i = 0; i < 4; i++)
              {
                var l8 = new ActivityParticipation { ActivityType = ActivityType.GetRuhiBook(8), IsCompleted = true, Individual = participants[i] };
                l8.Create();

              }

              // Ten completed book 1 series. Series i takes adults 10*i+10 to 10*i+19, so i=0 gets
              // 10 to 19 and i=9 gets 100 to 109, the last index in the 110-adult list. Adult i
              // facilitates series i. Each series records 10 in all, 7 of them counted in
              // BahaiParticipantCount.
              for (var i = 0; i < 10; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(1),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                // Here participants are added before the series is inserted, while the junior
                // youth groups and classes further down add members after Create.
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                // The facilitation refers to the series, so the series is inserted first.
                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Five completed book 2 series built the same way: adults 10 to 59 as members,
              // adults 0 to 4 as facilitators.
              for (var i = 0; i < 5; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(2),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Four completed book 3 series: adults 10 to 49 as members, adults 0 to 3 as
              // facilitators.
              for (var i = 0; i < 4; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(3),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Three completed "3a" series, adults 10 to 39. Because every block uses the same
              // index formula, adults 10 to 19 end up in every completed study circle series of
              // each book.
              for (var i = 0; i < 3; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook("3a"),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Four completed book 4 series, adults 10 to 49.
              for (var i = 0; i < 4; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(4),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Three completed book 5 series, adults 10 to 39.
              for (var i = 0; i < 3; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(5),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Three completed book 6 series, adults 10 to 39.
              for (var i = 0; i < 3; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(6),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              // Two completed book 7 series, adults 10 to 29. No completed book 8 series is
              // created; book 8 appears only as participations without a series.
              for (var i = 0; i < 2; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(7),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 7
                               };
                string newTags;
                series.AddParticipant(participants[10 * i + 10], out newTags);
                series.AddParticipant(participants[10 * i + 11], out newTags);
                series.AddParticipant(participants[10 * i + 12], out newTags);
                series.AddParticipant(participants[10 * i + 13], out newTags);
                series.AddParticipant(participants[10 * i + 14], out newTags);
                series.AddParticipant(participants[10 * i + 15], out newTags);
                series.AddParticipant(participants[10 * i + 16], out newTags);
                series.AddParticipant(participants[10 * i + 17], out newTags);
                series.AddParticipant(participants[10 * i + 18], out newTags);
                series.AddParticipant(participants[10 * i + 19], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[i],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }
              //Bulk up to oddly sized circles to make doing "Active" circles hard
              for (var i = 0; i < 1; i++)
              {
                // The loops from here to the junior youth section each run once (i is unused) and
                // create open series: they have no EndDate and are not marked complete, and their
                // sizes vary between 4 and 6. Each TotalParticipantCount equals the number of
                // members added. This one has adults 30 to 33 and is facilitated by adult 15.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(7),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 4,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[30], out newTags);
                series.AddParticipant(participants[31], out newTags);
                series.AddParticipant(participants[32], out newTags);
                series.AddParticipant(participants[33], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[15],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Book 6 with adults 34 to 37, again facilitated by adult 15, so that adult holds
                // two current primary facilitations.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(6),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 4,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[34], out newTags);
                series.AddParticipant(participants[35], out newTags);
                series.AddParticipant(participants[36], out newTags);
                series.AddParticipant(participants[37], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[15],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Book 5 with six members, adults 40 to 45, of whom 4 are counted in
                // BahaiParticipantCount; facilitated by adult 16.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(5),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 6,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[40], out newTags);
                series.AddParticipant(participants[41], out newTags);
                series.AddParticipant(participants[42], out newTags);
                series.AddParticipant(participants[43], out newTags);
                series.AddParticipant(participants[44], out newTags);
                series.AddParticipant(participants[45], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[16],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Two separate open book 4 series follow: adults 46 to 49 facilitated by adult 17,
                // then adults 50 to 53 facilitated by adult 18.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(4),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 4,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[46], out newTags);
                series.AddParticipant(participants[47], out newTags);
                series.AddParticipant(participants[48], out newTags);
                series.AddParticipant(participants[49], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[17],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(4),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 4,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[50], out newTags);
                series.AddParticipant(participants[51], out newTags);
                series.AddParticipant(participants[52], out newTags);
                series.AddParticipant(participants[53], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[18],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Open book 3 with adults 54 to 57, facilitated by adult 19.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(3),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 4,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[54], out newTags);
                series.AddParticipant(participants[55], out newTags);
                series.AddParticipant(participants[56], out newTags);
                series.AddParticipant(participants[57], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[19],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Open book 3 with five members, adults 58 to 62. Adults 60 to 62 are also in the
                // book 2 series that follows.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(3),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 5,
                                 BahaiParticipantCount = 4
                               };
                string newTags;
                series.AddParticipant(participants[58], out newTags);
                series.AddParticipant(participants[59], out newTags);
                series.AddParticipant(participants[60], out newTags);
                series.AddParticipant(participants[61], out newTags);
                series.AddParticipant(participants[62], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[20],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Book 2 with adults 60 to 65, so three members also sit in the open book 3 series
                // above. Facilitated by adult 23.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(2),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 6,
                                 BahaiParticipantCount = 2
                               };
                string newTags;
                series.AddParticipant(participants[60], out newTags); //Overlapping books
                series.AddParticipant(participants[61], out newTags);
                series.AddParticipant(participants[62], out newTags);
                series.AddParticipant(participants[63], out newTags);
                series.AddParticipant(participants[64], out newTags);
                series.AddParticipant(participants[65], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[23],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Book 2 with adults 66 to 70, facilitated by adult 24.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(2),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 5,
                                 BahaiParticipantCount = 2
                               };
                string newTags;
                series.AddParticipant(participants[66], out newTags); //Overlapping books
                series.AddParticipant(participants[67], out newTags);
                series.AddParticipant(participants[68], out newTags);
                series.AddParticipant(participants[69], out newTags);
                series.AddParticipant(participants[70], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[24],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Open book 1 with adults 100 to 104, who already belong to the tenth completed
                // book 1 series (i=9 above). Facilitated by adult 10.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(1),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 5,
                                 BahaiParticipantCount = 3
                               };
                string newTags;
                series.AddParticipant(participants[100], out newTags); //Overlapping books
                series.AddParticipant(participants[101], out newTags);
                series.AddParticipant(participants[102], out newTags);
                series.AddParticipant(participants[103], out newTags);
                series.AddParticipant(participants[104], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[10],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              for (var i = 0; i < 1; i++)
              {
                // Open book 1 with adults 105 to 109, who are also in that completed series.
                // Facilitated by adult 11.
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetRuhiBook(1),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 5,
                                 BahaiParticipantCount = 3
                               };
                string newTags;
                series.AddParticipant(participants[105], out newTags); //Overlapping books
                series.AddParticipant(participants[106], out newTags);
                series.AddParticipant(participants[107], out newTags);
                series.AddParticipant(participants[108], out newTags);
                series.AddParticipant(participants[109], out newTags);

                series.Create();

                var facilitation = new ActivityFacilitation
                                     {
                                       Individual = participants[11],
                                       ActivitySeries = series,
                                       IsPrimary = true,
                                       IsCurrent = true
                                     };
                facilitation.Create();
              }

              //Create 300 jy participants
              var jyParticipants = new List<Individual>();
              for (var j = 0; j < 300; j++)
              {
                // Birth years use integer division: j from 0 to 99 gives 1997, 100 to 199 gives
                // 1998 and 200 to 299 gives 1999. Enrolled is true for multiples of 3 here, 100 of
                // the 300, the reverse of the adult rule.
                var participant = new Individual
                                    {
                                      GivenName = "Individual" + j,
                                      FamilyName = "JY_r" + r + "_c" + c + "_l" + l + "_" + j.ToString().PadLeft(3, '0'),
                                      Location = locality,
                                      YearOfBirth = 1997 + j / 100,
                                      Email = "individual" + j + "@gmail.com",
                                      PrimaryPhone = "555-0100",
                                      Address = "1234 Main St.",
                                      Enrolled = j % 3 == 0
                                    };
                jyParticipants.Add(participant);
                participant.Create();
              }

              // These four loops give adults 90 to 99 from the adult list completed junior youth
              // books 6 to 9, with no series.
              for (var i = 90; i < 100; i++)
              {
                var b1 = new ActivityParticipation { ActivityType = ActivityType.GetJuniorYouthBook(6), IsCompleted = true, Individual = participants[i] };
                b1.Create();

              }
              for (var i = 90; i < 100; i++)
              {
                var b2 = new ActivityParticipation { ActivityType = ActivityType.GetJuniorYouthBook(7), IsCompleted = true, Individual = participants[i] };
                b2.Create();

              }
              for (var i = 90; i < 100; i++)
              {
                var b3 = new ActivityParticipation { ActivityType = ActivityType.GetJuniorYouthBook(8), IsCompleted = true, Individual = participants[i] };
                b3.Create();

              }
              for (var i = 90; i < 100; i++)
              {
                var b4 = new ActivityParticipation { ActivityType = ActivityType.GetJuniorYouthBook(9), IsCompleted = true, Individual = participants[i] };
                b4.Create();

              }

              // Two completed junior youth groups. Group i takes junior youth 10*i to 10*i+9, so 0
              // to 9 and 10 to 19. The group is inserted first and its members are added
              // afterwards.
              for (var i = 0; i < 2; i++)
              {
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 6
                               };
                series.Create();

                for (var j = 0; j < 10; j++)
                {
                  string newTags;
                  series.AddParticipant(jyParticipants[10 * i + j], out newTags);
                }

                //Create jy books in the series
                for (var j = 1; j < 10; j++)
                {
                  // Each completed group gets nine completed child books, levels 1 to 9. Each book
                  // is inserted, linked to the group and then given the same ten members as the
                  // group.
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 6
                                 };
                  jybook.Create();
                  series.AddChildActivity(jybook);

                  for (var k = 0; k < 10; k++)
                  {
                    string newTags;
                    jybook.AddParticipant(jyParticipants[10 * i + k], out newTags);
                  }
                }

                // Adults 36 and 37 facilitate these two groups.
                var johnFacilitation = new ActivityFacilitation { Individual = participants[36 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 2 more jy series
              for (var i = 0; i < 2; i++)
              {
                // Open groups from here on follow one pattern. A block with base b takes junior
                // youth 10*i+b to 10*i+b+9 for group i, sets them as members after the group is
                // inserted, adds completed books 1 to m-1 and an open book m, and each later block
                // has one book fewer. This block uses b=20 for two groups (20 to 39) with
                // completed books 1 to 8 and open book 9.
                var participants2 = new List<Individual>();
                for (var j = 20; j < 30; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                // SetParticipants takes the whole member list at once, and the same list is passed
                // to every book of this group.
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 9; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };

                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                // The open book has no EndDate and is not flagged complete, which sets it apart
                // from the completed books created in the loop above.
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(9),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };

                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                // Adults 38 and 39 facilitate these two groups.
                var johnFacilitation = new ActivityFacilitation { Individual = participants[38 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 3 more jy series
              for (var i = 0; i < 3; i++)
              {
                // Base 40 with three groups covers junior youth 40 to 69: completed books 1 to 7
                // and open book 8, facilitated by adults 10 to 12.
                var participants2 = new List<Individual>();
                for (var j = 40; j < 50; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 8; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(8),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[10 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 3 more jy series
              for (var i = 0; i < 3; i++)
              {
                // Base 70 covers junior youth 70 to 99: completed books 1 to 6 and open book 7,
                // facilitated by adults 13 to 15.
                var participants2 = new List<Individual>();
                for (var j = 70; j < 80; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 7; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(7),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[13 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 3 more jy series
              for (var i = 0; i < 3; i++)
              {
                // Base 100 covers junior youth 100 to 129: completed books 1 to 5 and open book 6.
                // It is again facilitated by adults 13 to 15, so each of them leads two groups.
                var participants2 = new List<Individual>();
                for (var j = 100; j < 110; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 6; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(6),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[13 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 3 more jy series
              for (var i = 0; i < 3; i++)
              {
                // Base 130 covers junior youth 130 to 159: completed books 1 to 4 and open book 5,
                // facilitated by adults 16 to 18.
                var participants2 = new List<Individual>();
                for (var j = 130; j < 140; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 5; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(5),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[16 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 4 more jy series
              for (var i = 0; i < 4; i++)
              {
                // Four groups from base 160 cover junior youth 160 to 199: completed books 1 to 3
                // and open book 4, facilitated by adults 19 to 22.
                var participants2 = new List<Individual>();
                for (var j = 160; j < 170; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 4; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(4),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[19 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 3 more jy series
              for (var i = 0; i < 3; i++)
              {
                // Base 200 covers junior youth 200 to 229: completed books 1 and 2 and open book
                // 3, facilitated by adults 22 to 24. Adult 22 also led a group in the previous
                // block.
                var participants2 = new List<Individual>();
                for (var j = 200; j < 210; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 3; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(3),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[22 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 3 more jy series
              for (var i = 0; i < 3; i++)
              {
                // Base 230 covers junior youth 230 to 259. The inner loop runs only for j=1, so
                // book 1 is completed and book 2 is open. Facilitated by adults 25 to 27.
                var participants2 = new List<Individual>();
                for (var j = 230; j < 240; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                for (var j = 1; j < 2; j++)
                {
                  var jybook = new ActivitySeries
                                 {
                                   StartDate = DateTime.Today,
                                   EndDate = DateTime.Today,
                                   IsCompleted = true,
                                   Location = locality,
                                   Type = ActivityType.GetJuniorYouthBook(j),
                                   TotalParticipantCount = 10,
                                   BahaiParticipantCount = 3
                                 };
                  jybook.Create();

                  jybook.SetParticipants(participants2);

                  series.AddChildActivity(jybook);
                }
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(2),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[25 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 4 more jy series
              for (var i = 0; i < 4; i++)
              {
                // Four groups from base 260 cover junior youth 260 to 299. The last index,
                // 10*3+269, is 299, the final entry of the 300-entry list. Together the blocks
                // split junior youth 0 to 299 so that each belongs to exactly one group; changing
                // a base or a group count makes ranges overlap or run past the list.
                var participants2 = new List<Individual>();
                for (var j = 260; j < 270; j++)
                {
                  participants2.Add(jyParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 StartDate = DateTime.Today,
                                 Type = ActivityType.GetJuniorYouthGroupType(),
                                 Location = locality,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                //Create jy books in the series
                var jybook2 = new ActivitySeries
                                {
                                  StartDate = DateTime.Today,
                                  Location = locality,
                                  Type = ActivityType.GetJuniorYouthBook(1),
                                  TotalParticipantCount = 10,
                                  BahaiParticipantCount = 3
                                };
                // The only book in these groups is an open book 1, with no completed books before
                // it. Adults 27 to 30 facilitate, and adult 27 also led a group in the previous
                // block.
                jybook2.Create();

                jybook2.SetParticipants(participants2);

                series.AddChildActivity(jybook2);

                var johnFacilitation = new ActivityFacilitation { Individual = participants[27 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                johnFacilitation.Create();
              }

              //Create 200 cc participants
              var ccParticipants = new List<Individual>();
              for (var j = 0; j < 200; j++)
              {
                // Birth years run in blocks of 50: j from 0 to 49 gives 2001 and 150 to 199 gives
                // 2004. Enrolled is true for multiples of 3, 67 of the 200.
                var participant = new Individual
                                    {
                                      GivenName = "Individual" + j,
                                      FamilyName = "Child_r" + r + "_c" + c + "_l" + l + "_" + j.ToString().PadLeft(3, '0'),
                                      Location = locality,
                                      YearOfBirth = 2001 + j / 50,
                                      Email = "individual" + j + "@gmail.com",
                                      PrimaryPhone = "555-0100",
                                      Address = "1234 Main St.",
                                      Enrolled = j % 3 == 0
                                    };
                ccParticipants.Add(participant);
                participant.Create();
              }

              // These loops give junior youth 250 to 299, the members of the last two open group
              // blocks, completed children's class grades 4 down to 1, with no series.
              for (var i = 250; i < 300; i++)
              {
                var b1 = new ActivityParticipation { ActivityType = ActivityType.GetChildrensClassGrade(4), IsCompleted = true, Individual = jyParticipants[i] };
                b1.Create();

              }
              for (var i = 250; i < 300; i++)
              {
                var b2 = new ActivityParticipation { ActivityType = ActivityType.GetChildrensClassGrade(3), IsCompleted = true, Individual = jyParticipants[i] };
                b2.Create();

              }
              for (var i = 250; i < 300; i++)
              {
                var b3 = new ActivityParticipation { ActivityType = ActivityType.GetChildrensClassGrade(2), IsCompleted = true, Individual = jyParticipants[i] };
                b3.Create();

              }
              for (var i = 250; i < 300; i++)
              {
                var b4 = new ActivityParticipation { ActivityType = ActivityType.GetChildrensClassGrade(1), IsCompleted = true, Individual = jyParticipants[i] };
                b4.Create();

              }

              // Completed grade 4 classes for children 0 to 19, facilitated by adults 33 and 34.
              // The class blocks split the 200 children so that each belongs to one class: 0-19
              // and 20-49 for grade 4, 50-69 and 70-99 for grade 3, 100-119 and 120-149 for grade
              // 2, 150-169 and 170-199 for grade 1, the first range of each pair completed and the
              // second open.
              for (var i = 0; i < 2; i++)
              {
                var participants2 = new List<Individual>();
                for (var j = 0; j < 10; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(4),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l4Facilitation = new ActivityFacilitation { Individual = participants[33 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l4Facilitation.Create();
              }

              //Create 2 more grade 3 series
              for (var i = 0; i < 2; i++)
              {
                // Completed grade 3 classes for children 50 to 69, facilitated by adults 35 and
                // 36.
                var participants2 = new List<Individual>();
                for (var j = 50; j < 60; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(3),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l3Facilitation = new ActivityFacilitation { Individual = participants[35 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l3Facilitation.Create();
              }

              //Create 2 grade 2 series
              for (var i = 0; i < 2; i++)
              {
                // Completed grade 2 classes for children 100 to 119, facilitated by adults 20 and
                // 21.
                var participants2 = new List<Individual>();
                for (var j = 100; j < 110; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(2),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l2Facilitation = new ActivityFacilitation { Individual = participants[20 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l2Facilitation.Create();
              }

              //Create 2 grade 1 series
              for (var i = 0; i < 2; i++)
              {
                // Completed grade 1 classes for children 150 to 169, facilitated by adults 23 and
                // 24.
                var participants2 = new List<Individual>();
                for (var j = 150; j < 160; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(1),
                                 StartDate = DateTime.Today,
                                 EndDate = DateTime.Today,
                                 IsCompleted = true,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l1Facilitation = new ActivityFacilitation { Individual = participants[23 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l1Facilitation.Create();
              }

              //Create 3 more level 4 series
              for (var i = 0; i < 3; i++)
              {
                // Open grade 4 classes, with no EndDate and not flagged complete, for children 20
                // to 49, facilitated by adults 21 to 23.
                var participants2 = new List<Individual>();
                for (var j = 20; j < 30; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(4),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l4Facilitation = new ActivityFacilitation { Individual = participants[21 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l4Facilitation.Create();
              }

              //Create 3 grade 3 series
              for (var i = 0; i < 3; i++)
              {
                // Open grade 3 classes for children 70 to 99, facilitated by adults 25 to 27.
                var participants2 = new List<Individual>();
                for (var j = 70; j < 80; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(3),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l3Facilitation = new ActivityFacilitation { Individual = participants[25 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l3Facilitation.Create();
              }

              //Create 3 grade 2 series
              for (var i = 0; i < 3; i++)
              {
                // Open grade 2 classes for children 120 to 149, facilitated by adults 28 to 30.
                var participants2 = new List<Individual>();
                for (var j = 120; j < 130; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(2),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l2Facilitation = new ActivityFacilitation { Individual = participants[28 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l2Facilitation.Create();
              }

              //Create 3 grade 1 series
              for (var i = 0; i < 3; i++)
              {
                // Open grade 1 classes for children 170 to 199, facilitated by adults 30 to 32, so
                // adult 30 leads classes in two blocks.
                var participants2 = new List<Individual>();
                for (var j = 170; j < 180; j++)
                {
                  participants2.Add(ccParticipants[10 * i + j]);
                }
                var series = new ActivitySeries
                               {
                                 Location = locality,
                                 Type = ActivityType.GetChildrensClassGrade(1),
                                 StartDate = DateTime.Today,
                                 TotalParticipantCount = 10,
                                 BahaiParticipantCount = 3
                               };
                series.Create();
                series.SetParticipants(participants2);

                var l1Facilitation = new ActivityFacilitation { Individual = participants[30 + i], ActivitySeries = series, IsPrimary = true, IsCurrent = true };
                l1Facilitation.Create();
              }

            }//using
          }
        }
      }
    }

    /// <summary>
    /// Builds a per-user path under the roaming application data folder, ending in "PELVELIO\Temp".
    /// It only combines strings and neither creates nor checks the folder, so callers that write
    /// there have to create it.
    /// </summary>
    public static string GetAreaFileTempFolder()
    {
      var temp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PELVELIO");
      return Path.Combine(temp, "Temp");
    }

    /// <summary>
    /// Inserts a category with Id JuniorYouthGroupBook and nine book types whose Level is the text
    /// "1" to "9". The category's NameKey and title keys match those of the group category created
    /// in GenerateTestActivityData; only the Id differs.
    /// </summary>
    private static void CreateJuniorYouthBooks()
    {
      var juniorYouthBookCategory = new ActivityCategory { NameKey = "JuniorYouthGroup", Id = ActivityCategoryId.JuniorYouthGroupBook, FacilitatorTitleKey = "Animator", CoFacilitatorTitleKey = "CoAnimator" };
      juniorYouthBookCategory.Create();

      new ActivityType { Category = juniorYouthBookCategory, Level = "1", ShortNameKey = "JuniorYouthGroupBook1", FullNameKey = "JuniorYouthGroupBook1_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "2", ShortNameKey = "JuniorYouthGroupBook2", FullNameKey = "JuniorYouthGroupBook2_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "3", ShortNameKey = "JuniorYouthGroupBook3", FullNameKey = "JuniorYouthGroupBook3_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "4", ShortNameKey = "JuniorYouthGroupBook4", FullNameKey = "JuniorYouthGroupBook4_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "5", ShortNameKey = "JuniorYouthGroupBook5", FullNameKey = "JuniorYouthGroupBook5_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "6", ShortNameKey = "JuniorYouthGroupBook6", FullNameKey = "JuniorYouthGroupBook6_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "7", ShortNameKey = "JuniorYouthGroupBook7", FullNameKey = "JuniorYouthGroupBook7_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "8", ShortNameKey = "JuniorYouthGroupBook8", FullNameKey = "JuniorYouthGroupBook8_Name" }.Create();
      new ActivityType { Category = juniorYouthBookCategory, Level = "9", ShortNameKey = "JuniorYouthGroupBook9", FullNameKey = "JuniorYouthGroupBook9_Name" }.Create();
    }

    /// <summary>
    /// Inserts the study circle category with tutor titles and ten book types. The levels "3 (G2)"
    /// and "3 (G3)" are text placed between "3" and "4", with short name keys "Book3a" and
    /// "Book3b".
    /// </summary>
    private static void CreateStudyCircles()
    {
      var studyCircleCategory = new ActivityCategory { NameKey = "StudyCircle", Id = ActivityCategoryId.StudyCircle, FacilitatorTitleKey = "Tutor", CoFacilitatorTitleKey = "CoTutor" };
      studyCircleCategory.Create();

      new ActivityType { Category = studyCircleCategory, Level = "1", ShortNameKey = "Book1", FullNameKey = "Book1_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "2", ShortNameKey = "Book2", FullNameKey = "Book2_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "3", ShortNameKey = "Book3", FullNameKey = "Book3_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "3 (G2)", ShortNameKey = "Book3a", FullNameKey = "Book3a_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "3 (G3)", ShortNameKey = "Book3b", FullNameKey = "Book3b_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "4", ShortNameKey = "Book4", FullNameKey = "Book4_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "5", ShortNameKey = "Book5", FullNameKey = "Book5_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "6", ShortNameKey = "Book6", FullNameKey = "Book6_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "7", ShortNameKey = "Book7", FullNameKey = "Book7_Name" }.Create();
      new ActivityType { Category = studyCircleCategory, Level = "8", ShortNameKey = "Book8", FullNameKey = "Book8_Name" }.Create();
    }

    /// <summary>
    /// Inserts the children's class category with teacher titles and six grade types, levels "1" to
    /// "6". The large generator only uses grades 1 to 4.
    /// </summary>
    private static void CreateChildrensClasses()
    {
      var classCategory = new ActivityCategory { NameKey = "ChildrensClass", Id = ActivityCategoryId.ChildrensClass, FacilitatorTitleKey = "Teacher", CoFacilitatorTitleKey = "CoTeacher" };
      classCategory.Create();

      new ActivityType { Category = classCategory, Level = "1", ShortNameKey = "ChildrensClassGrade1", FullNameKey = "Book3_Name" }.Create();
      new ActivityType { Category = classCategory, Level = "2", ShortNameKey = "ChildrensClassGrade2", FullNameKey = "Book3a_Name" }.Create();
      new ActivityType { Category = classCategory, Level = "3", ShortNameKey = "ChildrensClassGrade3", FullNameKey = "Book3b_Name" }.Create();
      new ActivityType { Category = classCategory, Level = "4", ShortNameKey = "ChildrensClassGrade4", FullNameKey = "Book3c_Name" }.Create();
      new ActivityType { Category = classCategory, Level = "5", ShortNameKey = "ChildrensClassGrade5", FullNameKey = "Book3d_Name" }.Create();
      new ActivityType { Category = classCategory, Level = "6", ShortNameKey = "ChildrensClassGrade6", FullNameKey = "Book3e_Name" }.Create();
    }
  }
}
