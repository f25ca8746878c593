/*
 * Brings each configured MySQL-style connection's database up to date. Once all modules are
 * initialized, the data module calls MigrateAll, which sets the global migrating flag. It then
 * creates any missing database, a TO_DATE helper function, the mapped entity tables and their
 * missing columns and indexes. After that it runs each manual migration whose full type name is
 * not yet in the history table, ordered by Name. A manual migration only registers actions from Up
 * or Down, and Run then executes them in one transaction on one accessor. Table creation for every
 * connection finishes before any manual migration starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Modules;

namespace CYVIVO.Data.DbMigration
{
    /// <summary>
    /// 手工迁移的类型
    /// </summary>
    public enum ManualMigrationType
    {
        /// <summary>数据</summary>
        Data,
        /// <summary>只运行一次</summary>
        RunOnce,
        /// <summary>升级</summary>
        Upgrade,
        /// <summary>自定义</summary>
        Custom,
        Schema,
        AfterDeployment,
        CodeData,
        DataGenerated,
        DataInit,
        Execute,
        Init,
        InitData,
        InitialData,
        Initialization,
        New,
        Patch,
        Run,
        RunCode,
    }

    /// <summary>
    /// 手工迁移：服务器启动时，在其连接名的数据库上按类名（时间戳）顺序运行一次 Up
    /// </summary>
    public abstract class ManualDbMigration
    {
        /// <summary>
        /// Holds the actions registered by a single Up or Down call, in registration order; Run
        /// executes them in that order.
        /// </summary>
        private readonly List<Action<IDbAccesser>> _actions = new List<Action<IDbAccesser>>();

        /// <summary>连接名</summary>
        public abstract string DbSetting { get; }

        /// <summary>说明</summary>
        public virtual string Description => this.GetType().Name;

        /// <summary>从服务容器解析服务或控制器（迁移中初始化数据时用）</summary>
        protected T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>类型</summary>
        public virtual ManualMigrationType Type => ManualMigrationType.Data;

        /// <summary>迁移的名称（类名，以时间戳开头）</summary>
        public virtual string Name => this.GetType().Name;

        /// <summary>服务容器：迁移代码用它取控制器或服务</summary>
        protected static CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>升级：用 RunCode / RunSql 登记要做的事</summary>
        protected abstract void Up();

        /// <summary>回滚</summary>
        protected virtual void Down() { }

        /// <summary>登记一段在迁移时运行的代码</summary>
        protected void RunCode(Action<IDbAccesser> action)
        {
            // A null action is ignored rather than stored, so Run never invokes a null delegate.
            if (action != null) _actions.Add(action);
        }

        /// <summary>登记一条在迁移时执行的 SQL</summary>
        protected void RunSql(string sql)
        {
            // Blank or whitespace-only SQL is dropped. The string is captured in the closure and
            // executed later by Run, not here.
            if (!string.IsNullOrWhiteSpace(sql)) _actions.Add(db => db.ExecuteNonQuery(sql));
        }

        /// <summary>
        /// 运行升级：在一个事务中执行登记的代码与 SQL
        /// </summary>
        public void RunUp()
        {
            // Clearing first means that only what this Up call registers gets executed, even when
            // the same instance is run more than once.
            _actions.Clear();
            this.Up();
            this.Run();
        }

        /// <summary>
        /// 运行回滚
        /// </summary>
        public void RunDown()
        {
            // The default Down registers nothing, so Run returns at once without opening a
            // connection.
            _actions.Clear();
            this.Down();
            this.Run();
        }

        /// <summary>
        /// Creates one accessor inside one transaction scope and invokes every action on it. If an
        /// action throws, Complete is never reached and the exception propagates;
        /// RunManualMigrations then logs it and writes no history row.
        /// </summary>
        private void Run()
        {
            // When nothing is registered, no connection or transaction is opened.
            if (_actions.Count == 0) return;
            // Uses the migration's own connection name; FindOrCreate substitutes master's
            // connection string when that name has none.
            var setting = Data.DbSetting.FindOrCreate(this.DbSetting);
            using (var scope = DbAccesserFactory.TransactionScope(setting))
            using (var db = DbAccesserFactory.Create(setting))
            {
                foreach (var a in _actions) a(db);
                scope.Complete();
            }
        }
    }

    /// <summary>
    /// 数据库迁移的状态
    /// </summary>
    public static class DbMigration
    {
        /// <summary>
        /// Only ever holds 0 or 1. Volatile reads and writes make the flag set on the migrating
        /// thread visible to other threads without a lock.
        /// </summary>
        private static int _running;

        /// <summary>
        /// 是否正在做数据库迁移（迁移中保存数据时，提交事件、规则等拦截可据此跳过）
        /// </summary>
        public static bool IsRuning
        {
            get => System.Threading.Volatile.Read(ref _running) > 0;
            set => System.Threading.Volatile.Write(ref _running, value ? 1 : 0);
        }
    }

    /// <summary>
    /// 数据库迁移：按实体映射建表补列，然后运行尚未运行的手工迁移
    /// </summary>
    public static class DbMigrationRunner
    {
        /// <summary>
        /// NAME, the migration's full type name, is the primary key, so each migration has at most
        /// one history row per database.
        /// </summary>
        internal const string HistoryTable = "CYVIVO_DB_MIGRATION_HISTORY";

        /// <summary>
        /// 程序中所有映射到表的实体类型
        /// </summary>
        public static IList<Type> GetMappedEntityTypes()
        {
            var result = new List<Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Dynamic assemblies are skipped.
                if (asm.IsDynamic) continue;
                Type[] types;
                // When some types fail to load, the non-null entries of
                // ReflectionTypeLoadException.Types are still scanned; any other failure skips the
                // whole assembly.
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch { continue; }
                foreach (var t in types)
                {
                    // Only concrete, closed class types assignable to Entity qualify; types that
                    // still have open generic parameters are excluded.
                    if (!t.IsClass || t.IsAbstract || t.ContainsGenericParameters || !typeof(Entity).IsAssignableFrom(t)) continue;
                    result.Add(t);
                }
            }
            return result;
        }

        /// <summary>
        /// 实体使用的连接名（其仓库的数据提供程序给出；未配置的连接名归入 master）
        /// </summary>
        public static string GetDbSettingName(Type entityType)
        {
            var repo = RepositoryFactory.Find(entityType);
            // A repository whose provider is not an RdbDataProvider yields master. For example, an
            // entity bound to "report" when "report" has no connection string resolves to master,
            // and its table is built in master's database.
            var name = (repo.DataProvider as RdbDataProvider)?.DbSettingName ?? Data.DbSetting.DefaultName;
            return ResolveName(name);
        }

        /// <summary>
        /// Maps blank and unconfigured names to master, so entities and migrations are grouped
        /// under the same names that MigrateTables and RunManualMigrations compare against.
        /// </summary>
        private static string ResolveName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return Data.DbSetting.DefaultName;
            return Data.DbSetting.IsConfigured(name) ? name : Data.DbSetting.DefaultName;
        }

        /// <summary>
        /// 设置文件 ConnectionStrings 中实体所用（MySql）的连接名；其他提供程序的连接（如调度作业存储 hangfire）不建表
        /// </summary>
        public static IList<string> GetConfiguredNames()
            => AppRuntime.Config.GetSection("ConnectionStrings").GetChildren().Select(c => c.Key)
                .Where(name => Data.DbSetting.FindOrCreate(name).IsMySqlDbServer()).ToList();

        /// <summary>
        /// 为每个配置的连接名建表补列并运行手工迁移
        /// </summary>
        public static void MigrateAll()
        {
            // The previous value is restored in finally instead of being reset to false, so a call
            // made while already migrating leaves the flag set afterwards.
            var wasRunning = DbMigration.IsRuning;
            DbMigration.IsRuning = true;
            try { MigrateAllCore(); }
            finally { DbMigration.IsRuning = wasRunning; }
        }

        private static void MigrateAllCore()
        {
            var names = GetConfiguredNames();
            // Entity types are scanned once and the list is shared by every connection name.
            var entityTypes = GetMappedEntityTypes();
            // The first loop creates tables for every name before the second loop runs any manual
            // migration, so migrations find mapped tables on all connections. A failure on one
            // name is logged and the remaining names continue.
            foreach (var name in names)
            {
                try { MigrateTables(name, entityTypes); }
                catch (Exception ex) { AppRuntime.Logger.Error("连接 " + name + " 的表未能建立", ex); }
            }
            foreach (var name in names)
            {
                try { RunManualMigrations(name); }
                catch (Exception ex) { AppRuntime.Logger.Error("连接 " + name + " 的迁移未能运行", ex); }
            }
        }

        /// <summary>
        /// 在连接名的数据库上建出映射到它的实体的表，补上缺少的列与索引
        /// </summary>
        public static int MigrateTables(string dbSettingName, IEnumerable<Type> entityTypes)
        {
            var setting = Data.DbSetting.FindOrCreate(dbSettingName);
            // The database and function are ensured before the accessor is opened, because the
            // accessor's connection string names a database that may not exist yet.
            EnsureDatabase(setting);
            EnsureFunctions(setting);
            var count = 0;
            using (var db = DbAccesserFactory.Create(setting))
            {
                // The current schema is read once and passed to EnsureCreated for every entity.
                var schema = DbSchema.Read(db);
                // Table names are counted distinctly and case-insensitively, so two entity types
                // on one table add 1. Existing tables that are only checked still count.
                var done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var type in entityTypes)
                {
                    try
                    {
                        // Skips entities that resolve to another connection name.
                        if (!string.Equals(GetDbSettingName(type), dbSettingName, StringComparison.OrdinalIgnoreCase)) continue;
                        var table = DbTable.For(type);
                        // Types without a table mapping and views get no table.
                        if (table == null || table.IsView) continue;
                        table.EnsureCreated(db, schema);
                        if (done.Add(table.Name)) count++;
                    }
                    catch (Exception ex)
                    {
                        // One entity's failure is logged and is not counted; the remaining
                        // entities continue.
                        AppRuntime.Logger.Error("实体 " + type.FullName + " 的表未能建立", ex);
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 运行连接名上尚未运行的手工迁移（按类名顺序），运行成功的记入历史表
        /// </summary>
        public static void RunManualMigrations(string dbSettingName)
        {
            // Instantiates every concrete ManualDbMigration subclass, allowing non-public
            // parameterless constructors. A type that cannot be constructed is logged and skipped.
            var migrations = new List<ManualDbMigration>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch { continue; }
                foreach (var t in types.Where(t => !t.IsAbstract && typeof(ManualDbMigration).IsAssignableFrom(t)))
                {
                    try { migrations.Add((ManualDbMigration)Activator.CreateInstance(t, true)); }
                    catch (Exception ex) { AppRuntime.Logger.Error("无法创建迁移 " + t.FullName, ex); }
                }
            }
            var setting = Data.DbSetting.FindOrCreate(dbSettingName);
            // The history table must exist before HasRun queries it.
            EnsureHistoryTable(setting);
            // A migration belongs to this name after ResolveName, so one whose DbSetting is
            // unconfigured runs on master. Ordering is ordinal on Name: "M001_A" runs before
            // "M002_B", and "Z" sorts before "a".
            foreach (var m in migrations.Where(m => string.Equals(ResolveName(m.DbSetting), dbSettingName, StringComparison.OrdinalIgnoreCase))
                                        .OrderBy(m => m.Name, StringComparer.Ordinal))
            {
                // The history key is the full type name, not Name, so overriding Name changes the
                // order but not whether a migration has already run.
                var key = m.GetType().FullName;
                if (HasRun(setting, key)) continue;
                try
                {
                    // RunUp commits its own transaction and the history row is inserted afterwards
                    // on a separate accessor. If the insert fails, the migration's changes stay
                    // and it runs again next time.
                    m.RunUp();
                    using (var db = DbAccesserFactory.Create(setting))
                        db.ExecuteNonQuery("INSERT INTO " + HistoryTable + " (NAME, DB_SETTING, DESCRIPTION, RUN_TIME) VALUES (@n, @s, @d, NOW())",
                            db.ParameterFactory.CreateParameter("n", key), db.ParameterFactory.CreateParameter("s", dbSettingName),
                            db.ParameterFactory.CreateParameter("d", m.Description));
                }
                catch (Exception ex)
                {
                    // A failing migration is logged and gets no history row, and later migrations
                    // still run.
                    AppRuntime.Logger.Error("迁移 " + key + " 运行失败", ex);
                }
            }
        }

        /// <summary>
        /// 连接字符串中的数据库不存在时建立它
        /// </summary>
        public static void EnsureDatabase(DbSetting setting)
        {
            // Connects with the database part cleared, since the target may not exist yet. For
            // example, Database=app issues CREATE DATABASE IF NOT EXISTS `app`, and backticks
            // inside the name are doubled.
            var builder = new MySqlConnector.MySqlConnectionStringBuilder(setting.ConnectionString);
            var database = builder.Database;
            // Nothing is created when the connection string names no database.
            if (string.IsNullOrWhiteSpace(database)) return;
            builder.Database = string.Empty;
            using (var conn = new MySqlConnector.MySqlConnection(builder.ConnectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE DATABASE IF NOT EXISTS `" + database.Replace("`", "``") + "` DEFAULT CHARACTER SET utf8mb4";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 部件中按 Oracle 写的 SQL 所用的函数在 MariaDB 上的同名实现：TO_DATE(文本, 'YYYY-MM-DD HH24:MI:SS')
        /// </summary>
        private static void EnsureFunctions(DbSetting setting)
        {
            // The format is upper-cased and its tokens replaced in order: 'YYYY-MM-DD HH24:MI:SS'
            // becomes '%Y-%m-%d %H:%i:%s'. MM is replaced before MI, and MI is unaffected by it.
            // Failures are only logged, so table creation still proceeds.
            try
            {
                using (var db = DbAccesserFactory.Create(setting))
                    db.ExecuteNonQuery("CREATE FUNCTION IF NOT EXISTS TO_DATE(s VARCHAR(64), f VARCHAR(64)) RETURNS DATETIME DETERMINISTIC RETURN STR_TO_DATE(s, " +
                        "REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(UPPER(f), 'YYYY', '%Y'), 'MM', '%m'), 'DD', '%d'), 'HH24', '%H'), 'MI', '%i'), 'SS', '%s'))");
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("连接 " + setting.Name + " 上的函数 TO_DATE 未能建立", ex);
            }
        }

        /// <summary>
        /// Idempotent through IF NOT EXISTS; it runs before each pass of RunManualMigrations.
        /// </summary>
        internal static void EnsureHistoryTable(DbSetting setting)
        {
            using (var db = DbAccesserFactory.Create(setting))
                db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS " + HistoryTable + " (NAME VARCHAR(255) NOT NULL PRIMARY KEY, DB_SETTING VARCHAR(64), DESCRIPTION VARCHAR(1000), RUN_TIME DATETIME) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4");
        }

        /// <summary>
        /// True when a history row with exactly this NAME exists; each call opens its own accessor.
        /// </summary>
        private static bool HasRun(DbSetting setting, string name)
        {
            using (var db = DbAccesserFactory.Create(setting))
                return Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM " + HistoryTable + " WHERE NAME = @n", db.ParameterFactory.CreateParameter("n", name))) > 0;
        }
    }

    /// <summary>
    /// 数据模块：所有模块初始化后，为设置中的每个连接名建表并运行手工迁移（设置 Data.AutoMigrate 为 false 时不做）
    /// </summary>
    internal class DataModule : DomainModule
    {
        protected override int SetupLevel => -1000;

        public override void Initialize(IApp app)
        {
            // Registers the default repository factory service as a singleton only when nothing is
            // registered yet, so an earlier registration is kept.
            if (!AppRuntime.Service.IsRegistered<CYVIVO.Core.Common.IService.IRepositoryFactoryService>())
                AppRuntime.Service.Register<CYVIVO.Core.Common.IService.IRepositoryFactoryService, CYVIVO.Core.Common.IService.RepositoryFactoryService>(CYVIVO.Services.ServiceLifeStyle.Singleton);
            // Migration is deferred to the AllModulesIntialized event and does not run during this
            // Initialize call.
            app.AllModulesIntialized += (s, e) =>
            {
                // AutoMigrate defaults to true when the setting is absent.
                if (!AppRuntime.Config.Get("Data.AutoMigrate", true)) return;
                try
                {
                    DbMigrationRunner.MigrateAll();
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so the event handler does not fail.
                    AppRuntime.Logger.Error("数据库迁移失败", ex);
                }
            };
        }
    }
}
