/*
 * Runs schema migration for one connection name. It filters the mapped entity types to that name
 * and makes sure the database exists. Then, in one opened accessor, it reads the schema once and
 * creates or completes each entity's table, raising ItemMigrated after each one. If no handler
 * cancels, manual migrations run, and a history row is written when HistoryRepository is set. Run
 * listens to the factory's global command and error events only while its accessor is open, and
 * forwards only events from that accessor.
 */
using System;
using System.Linq;
using System.Reflection;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;

namespace CYVIVO.Domain.ORM.DbMigration
{
    /// <summary>
    /// 一个连接名的数据库迁移：AutoMigrate 为映射到它的实体建表、补列、补索引并运行手工迁移，
    /// 执行的每条 SQL 以 SqlRunSuccess / SqlRunFaild 报告，每个实体迁移后报告 ItemMigrated（可取消）
    /// </summary>
    public class PlatformDbMigrationContext : IDisposable
    {
        /// <summary>
        /// Resolved once in the constructor and reused by EnsureDatabase and by each Run.
        /// </summary>
        private readonly DbSetting _setting;
        /// <summary>
        /// The accessor currently open inside Run, otherwise null; the forwarding handlers compare
        /// the event sender against it.
        /// </summary>
        private IDbAccesser _db;

        public PlatformDbMigrationContext(string dbSettingName)
        {
            this.DbSettingName = dbSettingName;
            _setting = DbSetting.FindOrCreate(dbSettingName);
        }

        /// <summary>连接名</summary>
        public string DbSettingName { get; }

        /// <summary>会丢失数据的操作的处理方式（本平台的迁移从不删表删列）</summary>
        public DataLossOperation RunDataLossOperation { get; set; }

        /// <summary>迁移历史；设置时，每次迁移记入历史表</summary>
        public DbHistoryRepository HistoryRepository { get; set; }

        /// <summary>一条 SQL 执行成功之后</summary>
        public event EventHandler<MigrationRunEventArgs> SqlRunSuccess;

        /// <summary>一条 SQL 执行失败之后</summary>
        public event EventHandler<MigrationRunEventArgs> SqlRunFaild;

        /// <summary>状态的说明</summary>
        public event EventHandler<string> StatusChanged;

        /// <summary>一个实体的表迁移之后（设置 Cancel 结束迁移）</summary>
        public event EventHandler<MigrationItemEventArgs> ItemMigrated;

        /// <summary>为映射到本连接名的实体建表、补列、补索引，然后运行尚未运行的手工迁移</summary>
        public void AutoMigrate()
        {
            var types = DbMigrationRunner.GetMappedEntityTypes()
                .Where(t => string.Equals(DbMigrationRunner.GetDbSettingName(t), this.DbSettingName, StringComparison.OrdinalIgnoreCase)).ToList();
            DbMigrationRunner.EnsureDatabase(_setting);
            this.StatusChanged?.Invoke(this, "连接 " + this.DbSettingName + " 上有 " + types.Count + " 个实体");
            var cancelled = false;
            this.Run(db =>
            {
                // The schema is read once before the loop, and the same schema object is passed to
                // every table.
                var schema = DbSchema.Read(db);
                for (int i = 0; i < types.Count; i++)
                {
                    var table = DbTable.For(types[i]);
                    // Views and types with no table mapping are skipped, but ItemMigrated is still
                    // raised for them so progress reaches the total.
                    if (table != null && !table.IsView)
                    {
                        // A failing table is reported through StatusChanged, and the loop
                        // continues with the next entity.
                        try { table.EnsureCreated(db, schema); }
                        catch (Exception ex) { this.StatusChanged?.Invoke(this, "实体 " + types[i].FullName + " 的表未能建立：" + ex.Message); }
                    }
                    // Index is 1-based: with 3 types the events carry 1/3, 2/3 and 3/3.
                    var e = new MigrationItemEventArgs(i + 1, types.Count);
                    this.ItemMigrated?.Invoke(this, e);
                    // Cancelling stops the loop; after Run returns, the manual migrations and the
                    // history entry are skipped.
                    if (e.Cancel) { cancelled = true; break; }
                }
            });
            if (cancelled) return;
            this.StatusChanged?.Invoke(this, "运行连接 " + this.DbSettingName + " 的手工迁移");
            DbMigrationRunner.RunManualMigrations(this.DbSettingName);
            // The history name joins the connection name and the local time formatted
            // yyyyMMddHHmmss; the description records how many entity types were considered,
            // including skipped ones.
            this.HistoryRepository?.Add(this.DbSettingName, "AutoMigrate." + this.DbSettingName + "." + DateTime.Now.ToString("yyyyMMddHHmmss"), types.Count + " 个实体");
        }

        /// <summary>以实体的标签刷新本连接名上各表的注释</summary>
        public void RefreshComments()
        {
            this.Run(db =>
            {
                foreach (var type in DbMigrationRunner.GetMappedEntityTypes()
                    .Where(t => string.Equals(DbMigrationRunner.GetDbSettingName(t), this.DbSettingName, StringComparison.OrdinalIgnoreCase)))
                {
                    var table = DbTable.For(type);
                    var label = type.GetCustomAttribute<CYVIVO.ObjectModel.LabelAttribute>()?.Label;
                    // Tables whose entity type has no non-empty Label are left unchanged.
                    if (table == null || table.IsView || string.IsNullOrEmpty(label)) continue;
                    // The label is bound as a parameter, while the table name is written into the
                    // SQL text between backticks.
                    try { db.ExecuteNonQuery("ALTER TABLE `" + table.Name + "` COMMENT = @c", db.ParameterFactory.CreateParameter("c", label)); }
                    catch (Exception ex) { this.StatusChanged?.Invoke(this, "表 " + table.Name + " 的注释未能刷新：" + ex.Message); }
                }
            });
        }

        private void Run(Action<IDbAccesser> action)
        {
            // Factory events are static and fire for every accessor, so the sender check limits
            // reporting to this context's current accessor.
            EventHandler<DbEventArgs> executed = (s, e) => { if (s == _db) this.SqlRunSuccess?.Invoke(this, new MigrationRunEventArgs(e.DbCommand.CommandText, null)); };
            EventHandler<DbEventArgs> failed = (s, e) => { if (s == _db) this.SqlRunFaild?.Invoke(this, new MigrationRunEventArgs(e.DbCommand.CommandText, e.Exception)); };
            DbAccesserFactory.CommandExecuted += executed;
            DbAccesserFactory.Error += failed;
            try
            {
                // Assigning the field in the using header lets the handlers recognise this
                // accessor; it is disposed when the action ends.
                using (_db = DbAccesserFactory.Create(_setting))
                    action(_db);
            }
            finally
            {
                // Handlers are removed and the field is cleared even if the action throws, so the
                // static events keep no reference to this context.
                DbAccesserFactory.CommandExecuted -= executed;
                DbAccesserFactory.Error -= failed;
                _db = null;
            }
        }

        public void Dispose()
        {
            // Only clears the field; the accessor itself is disposed by Run.
            _db = null;
        }
    }

    /// <summary>执行的一条迁移 SQL</summary>
    public class MigrationRun
    {
        public string Sql { get; set; }
    }

    /// <summary>迁移 SQL 执行之后的参数：SQL 与出错时的异常</summary>
    public class MigrationRunEventArgs : EventArgs
    {
        public MigrationRunEventArgs(string sql, Exception error)
        {
            // A null SQL gives a null MigrationRun rather than one with empty text.
            this.MigrationRun = sql == null ? null : new MigrationRun { Sql = sql };
            this.Error = error;
        }

        public MigrationRun MigrationRun { get; }

        public Exception Error { get; }
    }

    /// <summary>一个迁移项完成后的参数：序号（从 1 起）、总数与是否取消</summary>
    public class MigrationItemEventArgs : EventArgs
    {
        public MigrationItemEventArgs(int index, int totalCount)
        {
            this.Index = index;
            this.TotalCount = totalCount;
        }

        public int Index { get; }

        public int TotalCount { get; }

        /// <summary>
        /// Starts false; a handler sets it to stop AutoMigrate after the current item.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 迁移历史：记入迁移历史连接名（<see cref="ConnectionStringNames.DbMigrationHistory"/>）的历史表
    /// </summary>
    public class DbHistoryRepository
    {
        /// <summary>记入一次迁移</summary>
        public void Add(string dbSettingName, string name, string description)
        {
            // Each call opens its own connection to the history connection name, separate from the
            // migrated one, and makes sure the history table exists before inserting.
            var setting = DbSetting.FindOrCreate(ConnectionStringNames.DbMigrationHistory);
            DbMigrationRunner.EnsureHistoryTable(setting);
            using (var db = DbAccesserFactory.Create(setting))
                db.ExecuteNonQuery("INSERT INTO " + DbMigrationRunner.HistoryTable + " (NAME, DB_SETTING, DESCRIPTION, RUN_TIME) VALUES (@n, @s, @d, NOW())",
                    db.ParameterFactory.CreateParameter("n", name), db.ParameterFactory.CreateParameter("s", dbSettingName),
                    db.ParameterFactory.CreateParameter("d", description));
        }
    }
}
