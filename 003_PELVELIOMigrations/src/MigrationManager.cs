/*
 * Applies a named assembly's pending migrations to a SQL Server CE database. RunMigrations opens
 * the static Connection, reads the stored version once, then creates and runs, in name order, each
 * exported type named like M<digits>_ whose number exceeds it, passing the open connection to its
 * constructor.
 */
using System;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PELVELIO.Migrations
{
    class ConnectionException : Exception
    {
        public ConnectionException(string msg)
            : base(msg)
        {
        }
    }
    public static class MigrationManager
    {
        private static SqlCeConnection Connection { get; set; }

        /// <summary>
        /// Returns -1 when schema_info does not exist yet, so M000 (version 0) runs on a fresh
        /// database; other SqlCe errors are rethrown.
        /// </summary>
        private static int GetCurrentVersion()
        {
            int currentVersion = 0;

            using (var command = new SqlCeCommand("select [version] from schema_info",
                Connection))
            {
                try
                {
                    currentVersion = (int)command.ExecuteScalar();
                }
                catch (SqlCeException ex)
                {
                    if (ex.Message == "The specified table does not exist. [ schema_info ]")
                        currentVersion = -1;
                    else
                        throw;
                }
            }

            return currentVersion;
        }
        
        public static void RunMigrations(string connString, string assemblyName)
        {
            using (Connection = new SqlCeConnection(connString))
            {
                Connection.Open();

                var pattern = new Regex(@"M([0-9]*)_.*");
                int currentVersion = GetCurrentVersion();

                // Sorting is by string, which matches numeric order because the numbers are
                // zero-padded to the same width, e.g. M005 before M010.
                var migrations = (from x in Assembly.Load(assemblyName).GetExportedTypes()
                                  where pattern.IsMatch(x.Name)
                                  orderby x.Name
                                  select x);
                foreach (var migration in migrations)
                {
                    var match = pattern.Match(migration.Name);
                    int version = int.Parse(match.Groups[1].Value);
                    // M005_CreateDatabaseIndexes parses to 5. currentVersion is not reread after
                    // each run; with 3 stored, M000 through M003 are skipped and the rest run in
                    // turn.
                    if (currentVersion < version)
                    {
                        IMigration instance = (IMigration)Activator.CreateInstance(migration, Connection);
                        instance.Run();
                    }
                }
            }

            Connection = null;
        }
    }
}
