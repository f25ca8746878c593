/*
 * MySQL data access: an accessor interface and its MySqlConnector implementation, a parameter
 * factory that normalises names to the @ form, command events, a static factory for accessors and
 * transaction scopes, and an in-memory reader wrapper. Each accessor either borrows the connection
 * and transaction of a SingleTransactionScope that is active when it is constructed, or owns a
 * private connection that it opens on the first command and disposes in Dispose. Every command is
 * built by CreateCommand and run through Run, which raises CommandExecuted or Error on the
 * factory. Reader results are buffered into a DataTable so that no live reader holds the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using CYVIVO.Data.Transaction;
using MySqlConnector;

namespace CYVIVO.Data
{
    /// <summary>
    /// 数据库访问器
    /// </summary>
    public interface IDbAccesser : IDisposable
    {
        /// <summary>
        /// 数据库设置
        /// </summary>
        DbSetting DbSetting { get; }

        /// <summary>
        /// 当前连接
        /// </summary>
        IDbConnection Connection { get; }

        /// <summary>
        /// 参数工厂
        /// </summary>
        DbParameterFactory ParameterFactory { get; }

        IDataReader ExecuteReader(string sql, params IDbDataParameter[] parameters);
        IDataReader ExecuteReader(string sql, CommandType commandType, params IDbDataParameter[] parameters);
        IDataReader ExecuteReader(string sql, CommandType commandType, bool pCommondStoreNotification, params IDbDataParameter[] pParameters);
        DataTable ExecuteDataTable(string sql, params IDbDataParameter[] parameters);
        DataTable ExecuteDataTable(string sql, CommandType commandType, params IDbDataParameter[] parameters);
        int ExecuteNonQuery(string sql, params IDbDataParameter[] parameters);
        int ExecuteNonQuery(string sql, CommandType commandType, params IDbDataParameter[] parameters);
        object ExecuteScalar(string sql, params IDbDataParameter[] parameters);
        object ExecuteScalar(string sql, CommandType commandType, params IDbDataParameter[] parameters);
    }

    /// <summary>
    /// 数据库参数工厂
    /// </summary>
    public class DbParameterFactory
    {
        /// <summary>
        /// 创建参数；名称前的 @ : ? 会被统一为 @
        /// </summary>
        public IDbDataParameter CreateParameter(string name, object value)
        {
            // A null value is sent as DBNull so the parameter is still bound. The name is
            // normalised, so ":id", "?id" and "id" all become "@id".
            return new MySqlParameter(NormalizeName(name), value ?? DBNull.Value);
        }

        public IDbDataParameter CreateParameter(string name, object value, DbType dbType)
        {
            return new MySqlParameter(NormalizeName(name), value ?? DBNull.Value) { DbType = dbType };
        }

        public IDbDataParameter CreateParameter(string name, object value, DbType dbType, ParameterDirection direction)
        {
            return new MySqlParameter(NormalizeName(name), value ?? DBNull.Value) { DbType = dbType, Direction = direction };
        }

        public IDbDataParameter CreateParameter(string name, object value, ParameterDirection direction)
        {
            return new MySqlParameter(NormalizeName(name), value ?? DBNull.Value) { Direction = direction };
        }

        private static string NormalizeName(string name)
        {
            // All leading markers are stripped, so "@@id" also becomes "@id", and a null name
            // gives just "@".
            name = (name ?? string.Empty).TrimStart('@', ':', '?');
            return "@" + name;
        }
    }

    /// <summary>
    /// 数据库命令事件参数
    /// </summary>
    public class DbEventArgs : EventArgs
    {
        /// <summary>
        /// Run passes the transaction scope's id when the command ran inside one, and null
        /// otherwise.
        /// </summary>
        public DbEventArgs(DbCommand command, Exception exception, string scopeId)
        {
            this.DbCommand = command;
            this.Exception = exception;
            this.ScopeId = scopeId;
        }

        public DbCommand DbCommand { get; }

        public Exception Exception { get; }

        public string ScopeId { get; }
    }

    /// <summary>
    /// 基于 MySqlConnector 的数据库访问器。在同一物理库的事务范围内时使用该事务的连接。
    /// </summary>
    public class DbAccesser : IDbAccesser
    {
        /// <summary>
        /// Assigned only when no scope was active at construction, so exactly one of _ownConnection
        /// and _scope is non-null.
        /// </summary>
        private readonly MySqlConnection _ownConnection;
        /// <summary>
        /// The scope is captured once, in the constructor. An accessor created before a scope
        /// starts keeps its own connection even while that scope is active.
        /// </summary>
        private readonly SingleTransactionScope _scope;

        public DbAccesser(DbSetting setting)
        {
            this.DbSetting = setting ?? throw new ArgumentNullException(nameof(setting));
            // The scope is matched on the connection string, not the setting name, so two setting
            // names with the same string share the scope's connection.
            _scope = SingleTransactionScope.FindActive(setting.ConnectionString);
            if (_scope == null)
            {
                _ownConnection = new MySqlConnection(setting.ConnectionString);
            }
        }

        public DbAccesser(string dbSettingName) : this(DbSetting.FindOrCreate(dbSettingName)) { }

        /// <summary>
        /// 由连接字符串与提供程序名直接建立（如外部数据源）
        /// </summary>
        public DbAccesser(string connectionString, string providerName) : this(DbSetting.FromConnectionString(connectionString, providerName)) { }

        public DbSetting DbSetting { get; }

        /// <summary>
        /// Gives the scope's connection inside a transaction, otherwise the private one, which
        /// stays closed until the first command opens it.
        /// </summary>
        public IDbConnection Connection => _scope?.Connection ?? (IDbConnection)_ownConnection;

        public DbParameterFactory ParameterFactory { get; } = new DbParameterFactory();

        private MySqlCommand CreateCommand(string sql, CommandType commandType, IDbDataParameter[] parameters)
        {
            var conn = _scope?.Connection ?? _ownConnection;
            // The connection is opened on first use and left open for later commands; a borrowed
            // scope connection is also opened here if it is closed.
            if (conn.State != ConnectionState.Open) conn.Open();
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandType = commandType;
            // The timeout is read from the Data.CommandTimeout setting on every command,
            // defaulting to 300 seconds.
            cmd.CommandTimeout = AppRuntime.Config.Get("Data.CommandTimeout", 300);
            // MySqlConnector expects the command's Transaction to be the connection's active
            // transaction, so commands inside a scope are enlisted explicitly.
            if (_scope != null) cmd.Transaction = _scope.Transaction;
            // Rewriting runs only for text commands that contain ':' and have at least one
            // parameter.
            if (parameters != null && parameters.Length > 0 && commandType == CommandType.Text && cmd.CommandText.IndexOf(':') >= 0)
            {
                // Oracle 风格的 :name 参数写法改为 @name（只改与参数同名的）
                foreach (var p in parameters.Where(p => p != null && !string.IsNullOrEmpty(p.ParameterName)))
                {
                    var name = p.ParameterName.TrimStart('@', ':', '?');
                    // The lookbehind skips a colon that follows a word character, @ or another
                    // colon, so "x:id" and "a::id" are left alone, and \b keeps :id from matching
                    // inside :idx. For example, "where id = :id" with parameter @id becomes "where
                    // id = @id".
                    cmd.CommandText = System.Text.RegularExpressions.Regex.Replace(cmd.CommandText,
                        @"(?<![\w@:]):" + System.Text.RegularExpressions.Regex.Escape(name) + @"\b", "@" + name);
                }
            }
            if (parameters != null)
            {
                // Null entries are skipped. Parameters from other providers are rebuilt with only
                // the @ name, the value (null as DBNull) and the direction. Because copies are
                // added, output values land on the command's copies, not on the caller's objects.
                foreach (var p in parameters.Where(p => p != null))
                {
                    if (p is MySqlParameter mp)
                    {
                        // 参数可能已属于别的命令，复制一份
                        cmd.Parameters.Add(mp.Clone());
                    }
                    else
                        cmd.Parameters.Add(new MySqlParameter("@" + (p.ParameterName ?? "").TrimStart('@', ':', '?'), p.Value ?? DBNull.Value) { Direction = p.Direction });
                }
            }
            return cmd;
        }

        /// <summary>
        /// Success raises CommandExecuted after the action completes. Any failure raises Error with
        /// the exception and then rethrows with the original stack, and this includes an exception
        /// thrown by a CommandExecuted handler.
        /// </summary>
        private T Run<T>(MySqlCommand cmd, Func<MySqlCommand, T> action)
        {
            try
            {
                var result = action(cmd);
                DbAccesserFactory.OnCommandExecuted(this, new DbEventArgs(cmd, null, _scope?.ScopeId));
                return result;
            }
            catch (Exception ex)
            {
                DbAccesserFactory.OnError(this, new DbEventArgs(cmd, ex, _scope?.ScopeId));
                throw;
            }
        }

        public IDataReader ExecuteReader(string sql, params IDbDataParameter[] parameters)
            => ExecuteReader(sql, CommandType.Text, parameters);

        public IDataReader ExecuteReader(string sql, CommandType commandType, params IDbDataParameter[] parameters)
        {
            // The reader is fully loaded and disposed inside Run, so the caller gets a
            // DataTableReader-backed wrapper that needs no open connection.
            var cmd = CreateCommand(sql, commandType, parameters);
            // 读取器先读入内存，避免占用事务中的连接
            return Run(cmd, c =>
            {
                using (var reader = c.ExecuteReader())
                {
                    var table = new DataTable();
                    // Constraint checking is switched off while loading, as in ExecuteDataTable.
                    var ds = new DataSet { EnforceConstraints = false };
                    ds.Tables.Add(table);
                    ReaderTableLoader.Load(table, reader);
                    // The wrapper maps NULL to null for indexer access only.
                    return (IDataReader)new NullValueDataReader(table.CreateDataReader());
                }
            });
        }

        /// <summary>
        /// pCommondStoreNotification is ignored; the call behaves exactly like the overload without
        /// it.
        /// </summary>
        public IDataReader ExecuteReader(string sql, CommandType commandType, bool pCommondStoreNotification, params IDbDataParameter[] pParameters)
            => ExecuteReader(sql, commandType, pParameters);

        public DataTable ExecuteDataTable(string sql, params IDbDataParameter[] parameters)
            => ExecuteDataTable(sql, CommandType.Text, parameters);

        public DataTable ExecuteDataTable(string sql, CommandType commandType, params IDbDataParameter[] parameters)
        {
            var cmd = CreateCommand(sql, commandType, parameters);
            return Run(cmd, c =>
            {
                using (var reader = c.ExecuteReader())
                {
                    var table = new DataTable();
                    // 不加载约束，避免查询结果中的重复列引起异常
                    var ds = new DataSet { EnforceConstraints = false };
                    ds.Tables.Add(table);
                    ReaderTableLoader.Load(table, reader);
                    // A DataTable can belong to only one DataSet, so detaching it from the
                    // temporary one lets the caller add it elsewhere.
                    ds.Tables.Remove(table);
                    return table;
                }
            });
        }

        public int ExecuteNonQuery(string sql, params IDbDataParameter[] parameters)
            => ExecuteNonQuery(sql, CommandType.Text, parameters);

        public int ExecuteNonQuery(string sql, CommandType commandType, params IDbDataParameter[] parameters)
        {
            var cmd = CreateCommand(sql, commandType, parameters);
            return Run(cmd, c => c.ExecuteNonQuery());
        }

        public object ExecuteScalar(string sql, params IDbDataParameter[] parameters)
            => ExecuteScalar(sql, CommandType.Text, parameters);

        public object ExecuteScalar(string sql, CommandType commandType, params IDbDataParameter[] parameters)
        {
            var cmd = CreateCommand(sql, commandType, parameters);
            // Per ADO.NET, no rows gives null and a NULL first column gives DBNull; nothing is
            // mapped here.
            return Run(cmd, c => c.ExecuteScalar());
        }

        public void Dispose()
        {
            // Only a private connection is disposed. A borrowed scope connection stays with the
            // scope, which owns it.
            _ownConnection?.Dispose();
        }
    }

    /// <summary>
    /// 把读取器读入内存表：只取列，不取源表的主键，联表结果中主键相同的多行各自保留
    /// </summary>
    internal sealed class ReaderTableLoader : DbDataAdapter
    {
        /// <summary>
        /// DbDataAdapter is abstract, so this empty subclass exists only to reach its protected
        /// Fill(DataTable, IDataReader).
        /// </summary>
        public static void Load(DataTable table, IDataReader reader) => new ReaderTableLoader().Fill(table, reader);
    }

    /// <summary>
    /// 读入内存的查询结果：按列序号或列名取到的 NULL 为 null（GetValue、IsDBNull 仍给出 DBNull）
    /// </summary>
    internal sealed class NullValueDataReader : DbDataReader
    {
        private readonly DataTableReader _reader;

        public NullValueDataReader(DataTableReader reader) { _reader = reader; }

        /// <summary>
        /// Only the indexers translate DBNull to null; typed getters behave on NULL as
        /// DataTableReader does.
        /// </summary>
        public override object this[int ordinal] => _reader.IsDBNull(ordinal) ? null : _reader[ordinal];
        /// <summary>
        /// Name access resolves the ordinal first, so it gets the same NULL mapping.
        /// </summary>
        public override object this[string name] => this[_reader.GetOrdinal(name)];
        public override int Depth => _reader.Depth;
        public override int FieldCount => _reader.FieldCount;
        public override bool HasRows => _reader.HasRows;
        public override bool IsClosed => _reader.IsClosed;
        public override int RecordsAffected => _reader.RecordsAffected;
        public override bool GetBoolean(int ordinal) => _reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => _reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _reader.GetDouble(ordinal);
        public override System.Collections.IEnumerator GetEnumerator() => _reader.GetEnumerator();
        public override Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => _reader.GetName(ordinal);
        public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public override string GetString(int ordinal) => _reader.GetString(ordinal);
        public override object GetValue(int ordinal) => _reader.GetValue(ordinal);
        public override int GetValues(object[] values) => _reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);
        public override bool NextResult() => _reader.NextResult();
        public override bool Read() => _reader.Read();
        public override DataTable GetSchemaTable() => _reader.GetSchemaTable();
        public override void Close() => _reader.Close();
    }

    /// <summary>
    /// 数据库访问器工厂与事务范围
    /// </summary>
    public static class DbAccesserFactory
    {
        /// <summary>MES 模块的连接名</summary>
        public const string MES_DB_KEY = "MES";
        /// <summary>WMS 库的连接名</summary>
        public const string WMS_DB_KEY = "WMS";

        /// <summary>
        /// 命令执行出错时触发
        /// </summary>
        public static event EventHandler<DbEventArgs> Error;

        /// <summary>
        /// 命令执行后触发
        /// </summary>
        public static event EventHandler<DbEventArgs> CommandExecuted;

        /// <summary>
        /// Handlers run synchronously on the thread executing the command; with no subscribers,
        /// nothing happens.
        /// </summary>
        internal static void OnError(object sender, DbEventArgs e) => Error?.Invoke(sender, e);

        internal static void OnCommandExecuted(object sender, DbEventArgs e) => CommandExecuted?.Invoke(sender, e);

        /// <summary>
        /// Each call builds a new accessor that owns a connection unless a scope is active, and
        /// disposing it releases that connection.
        /// </summary>
        public static IDbAccesser Create() => new DbAccesser(DbSetting.FindOrCreate(DbSetting.DefaultName));

        public static IDbAccesser Create(string dbSettingName) => new DbAccesser(DbSetting.FindOrCreate(dbSettingName));

        public static IDbAccesser Create(DbSetting dbSetting) => new DbAccesser(dbSetting);

        /// <summary>
        /// Uses the repository's own DbSetting, so the accessor targets the database that
        /// repository is configured for.
        /// </summary>
        public static IDbAccesser Create(CYVIVO.Domain.IRepository repository) => new DbAccesser(repository.DbSetting);

        /// <summary>在连接名（DbSetting 的名称）对应的库上开启事务范围</summary>
        public static SingleTransactionScope TransactionScope(string connectionInfo = DbSetting.DefaultName, IsolationLevel isolationLevel = IsolationLevel.Unspecified)
            => new SingleTransactionScope(DbSetting.FindOrCreate(connectionInfo), isolationLevel, false);

        public static SingleTransactionScope TransactionScope(DbSetting dbSetting, IsolationLevel isolationLevel = IsolationLevel.Unspecified)
            => new SingleTransactionScope(dbSetting, isolationLevel, false);

        public static SingleTransactionScope TransactionScope(CYVIVO.Domain.IRepository repository, IsolationLevel isolationLevel = IsolationLevel.Unspecified)
            => new SingleTransactionScope(repository.DbSetting, isolationLevel, false);

        public static AutonomousTransactionScope AutonomousTransactionScope(string dbSettingName = DbSetting.DefaultName, IsolationLevel isolationLevel = IsolationLevel.Unspecified)
            => new AutonomousTransactionScope(DbSetting.FindOrCreate(dbSettingName), isolationLevel);

        public static AutonomousTransactionScope AutonomousTransactionScope(DbSetting dbSetting, IsolationLevel isolationLevel = IsolationLevel.Unspecified)
            => new AutonomousTransactionScope(dbSetting, isolationLevel);

        public static AutonomousTransactionScope AutonomousTransactionScope(CYVIVO.Domain.IRepository repository, IsolationLevel isolationLevel = IsolationLevel.Unspecified)
            => new AutonomousTransactionScope(repository.DbSetting, isolationLevel);
    }

    /// <summary>
    /// 数据库命令扩展
    /// </summary>
    public static class DbCommandExtension
    {
        /// <summary>
        /// 命令及其参数的文本，用于日志
        /// </summary>
        public static string ToTraceString(this IDbCommand command)
        {
            if (command == null) return string.Empty;
            // The SQL comes first, followed by one line per parameter.
            var parts = new List<string> { command.CommandText };
            foreach (IDbDataParameter p in command.Parameters)
                parts.Add(p.ParameterName + " = " + (p.Value == null || p.Value == DBNull.Value ? "NULL" : p.Value.ToString()));
            return string.Join(Environment.NewLine, parts);
        }
    }
}
