/*
 * Stand-in for SQL Server: EF6's own SQL Server provider builds the model and the T-SQL, and this
 * bridge runs that SQL on MariaDB through MySqlConnector. It is registered under its own invariant
 * name (DefaultConnection's providerName) by BridgeConfiguration, named in Web.config. The
 * program's SqlParameter calls pass through; the T-SQL is rewritten into MariaDB's dialect when a
 * command runs, and the reader does SQL Server's implicit conversions where MariaDB returns
 * another type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.SqlServer;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace NgAspCrm.SqlBridge
{
    public class BridgeConfiguration : DbConfiguration
    {
        public const string InvariantName = "NgAspCrm.SqlBridge";

        public BridgeConfiguration()
        {
            SetProviderFactory(InvariantName, BridgeFactory.Instance);
            SetProviderServices(InvariantName, BridgeServices.Instance);
            SetMigrationSqlGenerator(InvariantName, () => new SqlServerMigrationSqlGenerator());
        }
    }

    public class BridgeFactory : DbProviderFactory
    {
        public static readonly BridgeFactory Instance = new BridgeFactory();

        public override DbConnection CreateConnection()
        {
            return new BridgeConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new BridgeCommand();
        }
    }

    /// <summary>
    /// Model, manifest and SQL generation come from SqlProviderServices; the database itself is
    /// checked and created on MariaDB.
    /// </summary>
    public class BridgeServices : DbProviderServices
    {
        public static readonly BridgeServices Instance = new BridgeServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new BridgeCommandDefinition(SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "2008";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(manifestToken);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return Convert.ToInt32(OnServer(connection, "SELECT COUNT(1) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @name")) > 0;
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            OnServer(connection, "CREATE DATABASE IF NOT EXISTS `{0}` CHARACTER SET utf8mb4");
        }

        /// <summary>
        /// Runs a statement about the connection's database on a connection to the server alone.
        /// </summary>
        private static object OnServer(DbConnection connection, string sql)
        {
            var builder = new MySqlConnectionStringBuilder(((BridgeConnection)connection).InnerConnectionString);
            var database = builder.Database;
            builder.Database = string.Empty;
            using (var server = new MySqlConnection(builder.ConnectionString))
            using (var command = new MySqlCommand(string.Format(sql, database.Replace("`", "``")), server))
            {
                server.Open();
                command.Parameters.AddWithValue("@name", database);
                return command.ExecuteScalar();
            }
        }
    }

    public class BridgeCommandDefinition : DbCommandDefinition
    {
        private readonly DbCommandDefinition inner;

        public BridgeCommandDefinition(DbCommandDefinition inner)
        {
            this.inner = inner;
        }

        public override DbCommand CreateCommand()
        {
            var prototype = inner.CreateCommand();
            var command = new BridgeCommand { CommandText = prototype.CommandText, CommandType = prototype.CommandType };
            foreach (DbParameter parameter in prototype.Parameters.Cast<DbParameter>().ToList())
            {
                prototype.Parameters.Remove(parameter);
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }

    public class BridgeConnection : DbConnection
    {
        private readonly MySqlConnection inner = new MySqlConnection();
        private string connectionString = string.Empty;

        public BridgeConnection()
        {
            inner.StateChange += (sender, e) => OnStateChange(e);
        }

        internal MySqlConnection Inner
        {
            get { return inner; }
        }

        internal string InnerConnectionString
        {
            get { return connectionString + ";NoBackslashEscapes=true"; }
        }

        /// <summary>
        /// Kept here: MySqlConnector drops the password from its own copy once open.
        /// </summary>
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? string.Empty;
                inner.ConnectionString = InnerConnectionString;
            }
        }

        public override string Database
        {
            get { return inner.Database; }
        }

        public override string DataSource
        {
            get { return inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return BridgeFactory.Instance; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            inner.Open();
            using (var command = new MySqlCommand("SET SESSION sql_mode = 'MSSQL,NO_BACKSLASH_ESCAPES'", inner))
            {
                command.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new BridgeTransaction(this, inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new BridgeCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class BridgeTransaction : DbTransaction
    {
        private readonly BridgeConnection connection;

        public BridgeTransaction(BridgeConnection connection, MySqlTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        internal MySqlTransaction Inner { get; private set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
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
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class BridgeCommand : DbCommand
    {
        private readonly BridgeParameterCollection parameters = new BridgeParameterCollection();

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new System.Data.SqlClient.SqlParameter();
        }

        public override int ExecuteNonQuery()
        {
            using (var command = ToMySql())
            {
                return command.ExecuteNonQuery();
            }
        }

        public override object ExecuteScalar()
        {
            using (var command = ToMySql())
            {
                return command.ExecuteScalar();
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new BridgeReader(ToMySql().ExecuteReader(behavior));
        }

        private MySqlCommand ToMySql()
        {
            var transaction = DbTransaction as BridgeTransaction;
            var command = new MySqlCommand(SqlRewriter.Rewrite(CommandText), ((BridgeConnection)DbConnection).Inner, transaction == null ? null : transaction.Inner);
            command.CommandTimeout = CommandTimeout;
            foreach (DbParameter parameter in parameters)
            {
                command.Parameters.Add(new MySqlParameter(parameter.ParameterName, parameter.Value ?? DBNull.Value));
            }
            return command;
        }
    }

    /// <summary>
    /// Holds any DbParameter, SqlParameter included, which MySqlParameterCollection refuses.
    /// </summary>
    public class BridgeParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        public override int Count
        {
            get { return items.Count; }
        }

        public override object SyncRoot
        {
            get { return items; }
        }

        public override int Add(object value)
        {
            items.Add((DbParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            items.Clear();
        }

        public override bool Contains(object value)
        {
            return items.Contains((DbParameter)value);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return items.IndexOf((DbParameter)value);
        }

        public override int IndexOf(string parameterName)
        {
            return items.FindIndex(x => x.ParameterName.TrimStart('@') == parameterName.TrimStart('@'));
        }

        public override void Insert(int index, object value)
        {
            items.Insert(index, (DbParameter)value);
        }

        public override void Remove(object value)
        {
            items.Remove((DbParameter)value);
        }

        public override void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            items.RemoveAt(IndexOf(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return items[IndexOf(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            items[index] = value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            items[IndexOf(parameterName)] = value;
        }
    }

    /// <summary>
    /// Passes through, except the typed getters, which convert as SQL Server would.
    /// </summary>
    public class BridgeReader : DbDataReader
    {
        private static readonly DateTime EmptyDate = new DateTime(1900, 1, 1);
        private readonly MySqlDataReader inner;

        public BridgeReader(MySqlDataReader inner)
        {
            this.inner = inner;
        }

        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override object this[int ordinal] { get { return inner[ordinal]; } }
        public override object this[string name] { get { return inner[name]; } }

        public override bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            var value = inner.GetValue(ordinal);
            var text = value as string;
            if (text != null)
            {
                return text.Length == 0 ? EmptyDate : DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public override double GetDouble(int ordinal)
        {
            var value = inner.GetValue(ordinal);
            return "".Equals(value) ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public override int GetInt32(int ordinal)
        {
            return Convert.ToInt32(inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override IEnumerator GetEnumerator() { return ((IEnumerable)inner).GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override void Close() { inner.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// T-SQL in, MariaDB SQL out: only the constructs that EF's SQL Server generator and this
    /// program's own SQL use.
    /// </summary>
    public static class SqlRewriter
    {
        private static readonly string[][] Replacements =
        {
            new[] { @"\[dbo\]\.", "" },
            new[] { @"\[n?varchar\]\(max\)|\[text\]", "LONGTEXT" },
            new[] { @"\[n?varchar\]\((\d+)\)", "VARCHAR($1)" },
            new[] { @"\[varbinary\]\(max\)", "LONGBLOB" },
            new[] { @"\[bit\]", "TINYINT(1)" },
            new[] { @"\[datetime\]", "DATETIME(3)" },
            new[] { @"\[float\]|\bfloat\(53\)", "DOUBLE" },
            new[] { @"\[int\]", "INT" },
            new[] { @"\bcast\(([01]) as bit\)", "cast($1 as SIGNED)" },
            new[] { @"\bAS n?varchar\((max|\d+)\)", "AS CHAR" },
            new[] { @"\bISNULL\s*\(", "IFNULL(" }
        };

        private static readonly Regex Top = new Regex(@"\bSELECT\s+TOP\s*\(\s*([^)]+?)\s*\)", RegexOptions.IgnoreCase);

        public static string Rewrite(string sql)
        {
            var parts = SplitLiterals(sql);
            for (var i = 0; i < parts.Count; i += 2)
            {
                var text = parts[i];
                foreach (var pair in Replacements)
                {
                    text = Regex.Replace(text, pair[0], pair[1], RegexOptions.IgnoreCase);
                }
                parts[i] = text.Replace("+", "||");
            }
            return MoveTop(string.Concat(parts));
        }

        /// <summary>
        /// Splits into code (even indexes) and quoted string literals (odd indexes).
        /// </summary>
        private static List<string> SplitLiterals(string sql)
        {
            var parts = new List<string>();
            var start = 0;
            var inLiteral = false;
            for (var i = 0; i < sql.Length; i++)
            {
                if (sql[i] != '\'')
                {
                    continue;
                }
                if (inLiteral && i + 1 < sql.Length && sql[i + 1] == '\'')
                {
                    i++;
                    continue;
                }
                var end = inLiteral ? i + 1 : i;
                parts.Add(sql.Substring(start, end - start));
                start = end;
                inLiteral = !inLiteral;
            }
            parts.Add(sql.Substring(start));
            if (parts.Count % 2 == 0)
            {
                parts.Add(string.Empty);
            }
            return parts;
        }

        /// <summary>
        /// SELECT TOP (n) ... becomes SELECT ... LIMIT n at the end of the same SELECT level.
        /// </summary>
        private static string MoveTop(string sql)
        {
            Match match;
            while ((match = Top.Match(sql)).Success)
            {
                var depth = 0;
                var quoted = false;
                var end = match.Index + match.Length;
                for (; end < sql.Length; end++)
                {
                    var ch = sql[end];
                    if (ch == '\'')
                    {
                        quoted = !quoted;
                    }
                    else if (!quoted && ch == '(')
                    {
                        depth++;
                    }
                    else if (!quoted && depth == 0 && (ch == ')' || ch == ';'))
                    {
                        break;
                    }
                    else if (!quoted && ch == ')')
                    {
                        depth--;
                    }
                }
                var builder = new StringBuilder(sql);
                builder.Insert(end, " LIMIT " + match.Groups[1].Value + " ");
                builder.Remove(match.Index, match.Length);
                builder.Insert(match.Index, "SELECT");
                sql = builder.ToString();
            }
            return sql;
        }
    }
}
