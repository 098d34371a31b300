/*
 * Tests MigrationManager.RunMigrations on a database file in its own temporary folder, working
 * through the SqlCe classes without starting the domain. CreateBaseline builds the starting
 * schema. Scalar and Execute each open a fresh connection, run one parameterized command and close
 * it. One test brings a version-0 database up to version 8, checks the data the migrations move
 * and add, and checks that a second run changes nothing. The other makes the final version update
 * fail and checks that the version and rows stay as they were.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using PELVELIO.Migrations;
using Xunit;

namespace PELVELIO.Tests
{
    public class MigrationTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pelvelio-" + Guid.NewGuid().ToString("N"));
        private readonly string _connectionString;

        public MigrationTests()
        {
            Directory.CreateDirectory(_folder);
            _connectionString = "Data Source = " + Path.Combine(_folder, "PELVELIO.sdf");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // What the domain's starter does on a new database: create the file, then run baseline.sql statement by statement.
        private void CreateBaseline()
        {
            new SqlCeEngine(_connectionString).CreateDatabase();
            var baseline = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "baseline.sql"));
            // The script is split at every ';', and blank pieces, such as the one after the last
            // statement, are skipped.
            foreach (var statement in baseline.Split(';'))
                if (statement.Trim().Length > 0) Execute(statement);
        }

        /// <summary>A command whose values are the parameters @p0, @p1, ...</summary>
        private static SqlCeCommand Command(SqlCeConnection connection, string sql, object[] values)
        {
            var command = new SqlCeCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.Add(new SqlCeParameter("@p" + i, values[i]));
            return command;
        }

        private object Scalar(string sql, params object[] values)
        {
            // Each call opens and disposes its own connection, so no connection stays open between
            // steps.
            using (var connection = new SqlCeConnection(_connectionString))
            {
                connection.Open();
                return Command(connection, sql, values).ExecuteScalar();
            }
        }

        private void Execute(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(_connectionString))
            {
                connection.Open();
                Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        [Fact]
        public void ExistingDatabaseGetsOnlyTheLaterMigrations()
        {
            CreateBaseline();
            var individual = Guid.NewGuid();
            Execute("INSERT INTO [individuals] ([Id], [YearOfBirth], [MonthOfBirth], [DayOfBirth]) VALUES (@p0, @p1, @p2, @p3)", individual, 1990, 1, 1);
            Execute("INSERT INTO [comments] ([RecordId], [RecordType], [Text]) VALUES (@p0, @p1, @p2)", individual, "Individual", "first");
            // A database left at version 0: schema_info exists, the comments are still apart.
            Execute("CREATE TABLE [schema_info] ([version] int NOT NULL)");
            Execute("INSERT INTO [schema_info] ([version]) VALUES (@p0)", 0);

            MigrationManager.RunMigrations(_connectionString, "PELVELIO.Migrations");

            // The migrations up to 8 ran and updated the single schema_info row rather than adding
            // one. count(*) comes back as a 64-bit integer, hence 1L.
            Assert.Equal(8, Scalar("select [version] from schema_info"));
            Assert.Equal(1L, Scalar("select count(*) from schema_info"));
            // The separate comment row is now in individuals.Comments, followed by a newline.
            Assert.Equal("first\n", Scalar("select [Comments] from individuals"));
            // The next lines check rows and names that later migrations change or add in
            // activity_types and activity_categories.
            Assert.Equal("Book3a", Scalar("select [ShortName] from activity_types where [Level] = @p0", "3 (G2)"));
            Assert.Equal("Book3b_Name", Scalar("select [FullName] from activity_types where [Level] = @p0", "3 (G3)"));
            Assert.Equal("ChildrensClassGrade6_Name", Scalar("select [FullName] from activity_types where [activity_category_id] = @p0 and [Level] = @p1", 3, "6"));
            Assert.Equal("CoAnimator", Scalar("select [CoFacilitatorTitle] from activity_categories where [id] = @p0", 2));

            // At version 8 nothing runs again: M008's row is not added twice.
            MigrationManager.RunMigrations(_connectionString, "PELVELIO.Migrations");
            Assert.Equal(1L, Scalar("select count(*) from activity_types where [Level] = @p0", "3 (G3)"));
        }

        [Fact]
        public void FailingMigrationRollsBackAndKeepsTheVersion()
        {
            CreateBaseline();
            MigrationManager.RunMigrations(_connectionString, "PELVELIO.Migrations");
            // After a full run the version is set back to 7, so the next run redoes only M008.
            Execute("UPDATE [schema_info] set [version] = @p0", 7);
            // M008 inserts the Book 3b row again, then fails on this trigger when it sets version 8.
            Execute("CREATE TRIGGER [fail_version] BEFORE UPDATE ON [schema_info] BEGIN SELECT RAISE(ABORT, 'refused'); END");

            // The trigger's abort comes out of RunMigrations as a SqlCeException.
            Assert.Throws<SqlCeException>(() => MigrationManager.RunMigrations(_connectionString, "PELVELIO.Migrations"));

            // The version stays at 7 and the Book 3b row is not doubled, so M008's insert was
            // undone along with the failed update.
            Assert.Equal(7, Scalar("select [version] from schema_info"));
            Assert.Equal(1L, Scalar("select count(*) from activity_types where [Level] = @p0", "3 (G3)"));
        }
    }
}
