// Stand-in for SQL Server Compact's SqlCeConnection (System.Data.SqlServerCe): one SQLite database file per
// "Data Source", opened through Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : DbConnection
    {
        private string _connectionString;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner { get; private set; }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public override string DataSource
        {
            get { return DataSourceOf(_connectionString); }
        }

        public override string Database
        {
            get { return DataSource; }
        }

        public override string ServerVersion
        {
            get { return Inner == null ? null : Inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : Inner.State; }
        }

        internal static string DataSourceOf(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object value;
            return builder.TryGetValue("Data Source", out value) ? value.ToString().Trim() : null;
        }

        public override void Open()
        {
            if (!File.Exists(DataSource))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + DataSource + " ]");
            // Only the Data Source reaches the SQLite connection. SQL Server Compact also applies
            // other keys, such as Password or Mode, but this stub drops them.
            Inner = new SqliteConnection("Data Source=" + DataSource + ";Version=3");
            try
            {
                Inner.Open();
            }
            catch (SqliteException ex)
            {
                Inner = null;
                throw SqlDialect.Translate(ex);
            }
        }

        public override void Close()
        {
            if (Inner == null) return;
            Inner.Dispose();
            Inner = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new SqlCeTransaction BeginTransaction()
        {
            return (SqlCeTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlCeTransaction(this, isolationLevel == IsolationLevel.Unspecified ? Inner.BeginTransaction() : Inner.BeginTransaction(isolationLevel));
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }
    }

    public class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection _connection;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; private set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeEngine : IDisposable
    {
        public SqlCeEngine(string connectionString)
        {
            LocalConnectionString = connectionString;
        }

        public string LocalConnectionString { get; set; }

        public void CreateDatabase()
        {
            var path = SqlCeConnection.DataSourceOf(LocalConnectionString);
            if (File.Exists(path))
                throw new SqlCeException("The database file already exists. [ " + path + " ]");
            // Writes an empty SQLite file, not a SQL Server Compact database. Like Open, it
            // ignores every key of the connection string except Data Source.
            SqliteConnection.CreateFile(path);
        }

        /// <summary>
        /// Does nothing in this stub, whereas the real engine releases what it holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SqlCeException : DbException
    {
        public SqlCeException(string message)
            : base(message)
        {
        }

        public SqlCeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
