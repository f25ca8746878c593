/*
 * Resolves connection names to settings built from the ConnectionStrings configuration and caches
 * them in a process-wide, case-insensitive dictionary. Settings placed by SetSetting are marked
 * explicit and returned ahead of configuration. Configuration-derived settings are rebuilt when
 * the configured string changes, and names without a string borrow master's. Provider checks are
 * substring matches on ProviderName; anything not recognized as SQL Server, PostgreSQL or Oracle
 * counts as MySQL.
 */
using System;
using System.Collections.Concurrent;

namespace CYVIVO.Data
{
    /// <summary>
    /// 数据库连接设置：按连接名从配置 ConnectionStrings 中读取连接字符串。
    /// 未配置的连接名使用 "master" 的连接字符串。
    /// </summary>
    [Serializable]
    public class DbSetting
    {
        /// <summary>
        /// 默认连接名
        /// </summary>
        public const string DefaultName = "master";

        /// <summary>
        /// ProviderMySql is the default wherever no provider is given.
        /// </summary>
        public const string ProviderMySql = "MySql";
        public const string ProviderSqlServer = "SqlServer";
        public const string ProviderOracle = "Oracle";

        /// <summary>
        /// Keys compare case-insensitively, so "Master" and "master" share one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DbSetting> _settings =
            new ConcurrentDictionary<string, DbSetting>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 连接名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// 数据库提供程序（MySql / SqlServer / Oracle）
        /// </summary>
        public string ProviderName { get; private set; }

        /// <summary>
        /// 查找或按配置创建指定连接名的设置
        /// </summary>
        public static DbSetting FindOrCreate(string dbSettingName)
        {
            // A blank name means master.
            if (string.IsNullOrWhiteSpace(dbSettingName)) dbSettingName = DefaultName;
            // An explicit entry from SetSetting is returned without consulting configuration.
            if (_settings.TryGetValue(dbSettingName, out var existing) && existing.IsExplicit) return existing;
            var cs = AppRuntime.Config.GetConnectionString(dbSettingName)?.ConnectionString;
            if (string.IsNullOrWhiteSpace(cs) && !string.Equals(dbSettingName, DefaultName, StringComparison.OrdinalIgnoreCase))
            {
                // 未配置的连接名使用 master（也可能是用 SetSetting 设置的 master）
                if (_settings.TryGetValue(DefaultName, out var master) && master.IsExplicit) cs = master.ConnectionString;
                else cs = AppRuntime.Config.GetConnectionString(DefaultName)?.ConnectionString;
            }
            // Throws only when neither the name nor master yields a connection string.
            if (string.IsNullOrWhiteSpace(cs))
                throw new InvalidOperationException("没有找到数据库连接字符串：" + dbSettingName);
            // 设置文件变化（如服务器重新读取设置）后按新的连接字符串重建
            if (existing != null && existing.ConnectionString == cs) return existing;
            // The provider is read under the requested name, not master's, even when master's
            // string was borrowed. For example, ConnectionProviders.report = Npgsql makes "report"
            // a PostgreSQL setting.
            var provider = AppRuntime.Config.Get<string>("ConnectionProviders." + dbSettingName, null) ?? ProviderMySql;
            var setting = new DbSetting { Name = dbSettingName, ConnectionString = cs, ProviderName = provider };
            // Replaces any stale entry; when callers race, the last write wins.
            _settings[dbSettingName] = setting;
            return setting;
        }

        /// <summary>
        /// 设置（覆盖）指定连接名的连接字符串
        /// </summary>
        public static DbSetting SetSetting(string dbSettingName, string connectionString, string providerName = ProviderMySql)
        {
            // Marked explicit, so FindOrCreate returns it regardless of configuration until it is
            // replaced; a null provider becomes MySql.
            var setting = new DbSetting { Name = dbSettingName, ConnectionString = connectionString, ProviderName = providerName ?? ProviderMySql, IsExplicit = true };
            _settings[dbSettingName] = setting;
            return setting;
        }

        /// <summary>
        /// 直接由连接字符串建立的设置（不登记连接名）
        /// </summary>
        public static DbSetting FromConnectionString(string connectionString, string providerName = ProviderMySql)
        {
            if (string.IsNullOrWhiteSpace(connectionString)) throw new ArgumentNullException(nameof(connectionString));
            // Not stored in the cache; the connection string doubles as Name, so ToString returns
            // it.
            return new DbSetting { Name = connectionString, ConnectionString = connectionString, ProviderName = string.IsNullOrWhiteSpace(providerName) ? ProviderMySql : providerName, IsExplicit = true };
        }

        /// <summary>
        /// 连接名是否有连接字符串（设置文件中有，或已由 SetSetting 设置）
        /// </summary>
        public static bool IsConfigured(string dbSettingName)
        {
            if (string.IsNullOrWhiteSpace(dbSettingName)) return false;
            // Only an explicit cached entry counts here, because a configuration-derived entry may
            // hold master's borrowed string. The Name comparison is case-sensitive, so an entry
            // set as "Report" and queried as "report" falls through to configuration.
            if (_settings.TryGetValue(dbSettingName, out var s) && s.Name == dbSettingName && s.IsExplicit) return true;
            return !string.IsNullOrWhiteSpace(AppRuntime.Config.GetConnectionString(dbSettingName)?.ConnectionString);
        }

        /// <summary>
        /// Set only by SetSetting and FromConnectionString.
        /// </summary>
        private bool IsExplicit { get; set; }

        /// <summary>
        /// 是否 Oracle 数据库
        /// </summary>
        public bool IsOracleDbServer() => (this.ProviderName ?? string.Empty).IndexOf(ProviderOracle, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// 是否 SQL Server 数据库
        /// </summary>
        public bool IsSqlserverDbServer() => (this.ProviderName ?? string.Empty).IndexOf(ProviderSqlServer, StringComparison.OrdinalIgnoreCase) >= 0
            || (this.ProviderName ?? string.Empty).IndexOf("SqlClient", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// 是否 MySql/MariaDB 数据库
        /// </summary>
        public bool IsMySqlDbServer() => !this.IsOracleDbServer() && !this.IsSqlserverDbServer() && !this.IsPostgreSqlServer();

        /// <summary>
        /// 是否 MySql/MariaDB 数据库（同 IsMySqlDbServer）
        /// </summary>
        public bool IsMysqlDbServer() => this.IsMySqlDbServer();

        /// <summary>
        /// 是否 PostgreSQL 数据库
        /// </summary>
        public bool IsPostgreSqlServer() => (this.ProviderName ?? string.Empty).IndexOf("Npgsql", StringComparison.OrdinalIgnoreCase) >= 0
            || (this.ProviderName ?? string.Empty).IndexOf("PostgreSql", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// 物理数据库（连接字符串相同的设置共用一个物理库）
        /// </summary>
        public string Database
        {
            get
            {
                // Returns null when the MySQL connection string builder cannot parse the string.
                try { return new MySqlConnector.MySqlConnectionStringBuilder(this.ConnectionString).Database; }
                catch { return null; }
            }
        }

        public override string ToString() => this.Name;
    }
}
