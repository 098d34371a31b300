// Stand-in for SQL Server Compact's SqlCeCommand (System.Data.SqlServerCe): runs the command on SQLite after
// turning the SQL Server Compact dialect into SQLite's, and words SQLite's errors as SQL Server Compact does.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand : DbCommand
    {
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        public SqlCeCommand()
        {
            CommandType = CommandType.Text;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
            : this(commandText, connection, null)
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
            : this()
        {
            CommandText = commandText;
            Connection = connection;
            Transaction = transaction;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// Kept but never read: every command runs as SQL text, whereas SQL Server Compact also
        /// runs TableDirect, which opens the named table.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlCeConnection Connection { get; set; }
        public new SqlCeTransaction Transaction { get; set; }

        public new SqlCeParameterCollection Parameters
        {
            get { return _parameters; }
        }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (SqlCeConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (SqlCeTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlCeParameter();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        public override int ExecuteNonQuery()
        {
            var sql = SqlDialect.ToSqlite(CommandText);
            if (sql == null) return 0;
            return Run(sql, c => c.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            return Run(SqlDialect.ToSqlite(CommandText), c => c.ExecuteScalar());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Run(SqlDialect.ToSqlite(CommandText), c => (DbDataReader)c.ExecuteReader(behavior));
        }

        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            // The options are ignored, and the set can't be updated or scrolled in place, unlike
            // SQL Server Compact's result set, which is an updatable cursor on the data.
            return Run(SqlDialect.ToSqlite(CommandText), c =>
            {
                using (var reader = c.ExecuteReader())
                    return new SqlCeResultSet(reader);
            });
        }

        private T Run<T>(string sql, Func<SqliteCommand, T> execute)
        {
            if (Connection == null || Connection.Inner == null)
                throw new InvalidOperationException("The connection is not open.");
            using (var command = Connection.Inner.CreateCommand())
            {
                command.CommandText = sql;
                if (Transaction != null) command.Transaction = Transaction.Inner;
                foreach (SqlCeParameter p in _parameters)
                    command.Parameters.Add(p.ToSqlite());
                try
                {
                    return execute(command);
                }
                catch (SqliteException ex)
                {
                    throw SqlDialect.Translate(ex);
                }
            }
        }
    }

    public class SqlCeParameter : DbParameter
    {
        private DbType? _dbType;

        public SqlCeParameter()
        {
        }

        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public override DbType DbType
        {
            get { return _dbType ?? DbType.Object; }
            set { _dbType = value; }
        }

        /// <summary>
        /// Not linked to DbType and never passed to SQLite; in SQL Server Compact, setting either
        /// of the two sets the other.
        /// </summary>
        public SqlDbType SqlDbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            _dbType = null;
        }

        internal SqliteParameter ToSqlite()
        {
            var value = Value ?? DBNull.Value;
            var p = new SqliteParameter(ParameterName, value);
            if (_dbType.HasValue && value != DBNull.Value) p.DbType = _dbType.Value;
            return p;
        }
    }

    public class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> _items = new List<SqlCeParameter>();

        public override int Count
        {
            get { return _items.Count; }
        }

        public override object SyncRoot
        {
            get { return _items; }
        }

        public override int Add(object value)
        {
            _items.Add((SqlCeParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values) Add(value);
        }

        public override void Clear()
        {
            _items.Clear();
        }

        public override bool Contains(object value)
        {
            return _items.Contains(value as SqlCeParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return _items.IndexOf(value as SqlCeParameter);
        }

        public override int IndexOf(string parameterName)
        {
            return _items.FindIndex(p => p.ParameterName == parameterName);
        }

        public override void Insert(int index, object value)
        {
            _items.Insert(index, (SqlCeParameter)value);
        }

        public override void Remove(object value)
        {
            _items.Remove(value as SqlCeParameter);
        }

        public override void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(IndexOf(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return _items[IndexOf(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _items[index] = (SqlCeParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            _items[IndexOf(parameterName)] = (SqlCeParameter)value;
        }
    }

    public enum ResultSetOptions
    {
        Scrollable = 2
    }

    /// <summary>The rows of a query, read at once so that the connection is free for other commands while they are enumerated.</summary>
    public class SqlCeResultSet : IEnumerable, IDisposable
    {
        private readonly List<SqlCeUpdatableRecord> _records = new List<SqlCeUpdatableRecord>();

        internal SqlCeResultSet(IDataReader reader)
        {
            while (reader.Read())
            {
                var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                    values[reader.GetName(i)] = reader.GetValue(i);
                _records.Add(new SqlCeUpdatableRecord(values));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class SqlCeUpdatableRecord
    {
        private readonly Dictionary<string, object> _values;

        internal SqlCeUpdatableRecord(Dictionary<string, object> values)
        {
            _values = values;
        }

        public object this[string name]
        {
            get { return _values[name]; }
        }
    }

    /// <summary>Turns the SQL Server Compact dialect that the program sends into SQLite's.</summary>
    internal static class SqlDialect
    {
        private static readonly Regex AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s+\S+\s+ALTER\s+COLUMN\s", RegexOptions.IgnoreCase);
        private static readonly Regex NonClustered = new Regex(@"\bCREATE\s+(UNIQUE\s+)?(NON)?CLUSTERED\s+INDEX\b", RegexOptions.IgnoreCase);
        private static readonly Regex Identity = new Regex(@"\b(int|integer|bigint)\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY\b", RegexOptions.IgnoreCase);
        private static readonly Regex Update = new Regex(@"^\s*UPDATE\s+\[?(\w+)\]?\s+SET\s", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"^(\s*select\s+(distinct\s+)?)top\s*\(?\s*(@?\w+)\s*\)?", RegexOptions.IgnoreCase);
        private static readonly Regex NoTable = new Regex(@"no such table: (\S+)");

        internal static string ToSqlite(string sql)
        {
            // SQLite keeps any length in a column, so widening one is nothing to do.
            if (AlterColumn.IsMatch(sql)) return null;
            sql = NonClustered.Replace(sql, m => "CREATE " + m.Groups[1].Value + "INDEX");
            sql = Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
            sql = Regex.Replace(sql, "@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            var top = Top.Match(sql);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups[3].Value;
            var update = Update.Match(sql);
            if (update.Success)
            {
                // SQLite takes no table name before the columns that SET assigns.
                var where = Regex.Match(sql.Substring(update.Length), @"\sWHERE\s", RegexOptions.IgnoreCase);
                var end = where.Success ? update.Length + where.Index : sql.Length;
                var assignments = Regex.Replace(sql.Substring(update.Length, end - update.Length),
                    @"\[?\b" + update.Groups[1].Value + @"\]?\.", "", RegexOptions.IgnoreCase);
                sql = sql.Substring(0, update.Length) + assignments + sql.Substring(end);
            }
            return sql;
        }

        internal static SqlCeException Translate(SqliteException ex)
        {
            var noTable = NoTable.Match(ex.Message);
            if (noTable.Success)
                return new SqlCeException("The specified table does not exist. [ " + noTable.Groups[1].Value + " ]", ex);
            // Other errors keep SQLite's own wording, not SQL Server Compact's.
            return new SqlCeException(ex.Message, ex);
        }
    }
}
