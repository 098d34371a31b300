/*
 * Runs each migration in one transaction and offers SQL helpers bound to it. Run opens the
 * transaction, calls the subclass's OnRun, and commits, or rolls back and rethrows on any
 * exception; the helpers attach CurrentTransaction to each command, so schema changes, data copies
 * and UpdateVersion commit or fail together.
 */
using System;
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class MigrationBase : IMigration
    {
        private SqlCeConnection Connection { get; set; }
        /// <summary>
        /// Set by Run, so helpers belong inside OnRun.
        /// </summary>
        private SqlCeTransaction CurrentTransaction { get; set; }

        public MigrationBase(SqlCeConnection connection)
        {
            Connection = connection;
        }

        public void Run()
        {
            CurrentTransaction = Connection.BeginTransaction();
            try
            {
                OnRun();
                CurrentTransaction.Commit();
            }
            catch (Exception)
            {
                CurrentTransaction.Rollback();
                throw;
            }
            finally
            {
                CurrentTransaction.Dispose();
            }
        }

        /// <summary>
        /// Subclasses put their steps here; the base version throws, so a migration without an
        /// override is rolled back.
        /// </summary>
        protected virtual void OnRun()
        {
            throw new NotImplementedException("This method must be implemented!");
        }

        protected void ExecuteNonQuery(string query, params SqlCeParameter[] parameters)
        {
            using (var command = new SqlCeCommand(query, Connection, CurrentTransaction))
            {
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns a scrollable result set tied to the current transaction; the caller owns it and
        /// must dispose it, as M001 and M007 do with using or finally.
        /// </summary>
        protected SqlCeResultSet ExecuteResultSet(string query, params SqlCeParameter[] parameters)
        {
            using (var command = new SqlCeCommand(query, Connection, CurrentTransaction))
            {
                command.Parameters.AddRange(parameters);
                return command.ExecuteResultSet(ResultSetOptions.Scrollable);
            }
        }

        /// <summary>
        /// Table and column names are bracketed and the type is inserted as written:
        /// ("individuals", "Comments", "nvarchar(1000)") gives Alter Table [individuals] add
        /// [Comments] nvarchar(1000).
        /// </summary>
        protected void AddColumn(string table, string name, string datatype)
        {
            string addColumn = string.Format("Alter Table [{0}] add [{1}] {2}", table, name, datatype);
            ExecuteNonQuery(addColumn);
        }

        protected void ChangeColumn(string table, string name, string datatype)
        {
            string alterColumn = string.Format("ALTER TABLE [{0}] ALTER COLUMN [{1}] {2}", table, name, datatype);
            ExecuteNonQuery(alterColumn);
        }

        protected void DropTable(string table)
        {
            string dropTable = string.Format("DROP TABLE [{0}]", table);
            ExecuteNonQuery(dropTable);
        }

        /// <summary>
        /// Updates every schema_info row; M000 inserts exactly one, so this sets the single stored
        /// version.
        /// </summary>
        protected void UpdateVersion(int version)
        {
            string query = string.Format("UPDATE [schema_info] set [version] = {0}", version);
            ExecuteNonQuery(query);
        }

        protected void RequestRebuildIndex()
        {
            const string query = "UPDATE [schema_info] set [RebuildIndex] = 1";
            ExecuteNonQuery(query);
        }
    }
}
