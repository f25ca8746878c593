/*
 * Runs migrations on demand and reports per-connection results. Migrate takes the requested
 * connection names, or all configured MySQL-style names, and for each one runs DbMigrationRunner's
 * table creation and then its manual migrations. It optionally builds entity metadata and collects
 * successes and failures into a MigrationResult while the global migrating flag is set. Execute
 * condenses that result into text. One failing name does not stop the others; DbMigrationException
 * is thrown only when every name fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Domain.ORM.DbMigration;
using CYVIVO.MetaModel;

namespace CYVIVO.Data.DbMigration
{
    /// <summary>
    /// 数据库迁移的选项
    /// </summary>
    [Serializable]
    public class MigratingOptions
    {
        /// <summary>要迁移的连接名；为空时迁移设置中的所有连接名</summary>
        public string[] Databases { get; set; }

        /// <summary>迁移后为映射到这些库的实体生成元数据</summary>
        public bool InitMetadata { get; set; }

        /// <summary>会丢失数据的操作的处理方式</summary>
        public DataLossOperation RunDataLossOperation { get; set; }

        /// <summary>保留迁移历史（手工迁移运行后总是记入历史表）</summary>
        public bool ReserveHistory { get; set; } = true;

        /// <summary>刷新表与列的注释（MySql 的列注释随建表写入）</summary>
        public bool RefreshComments { get; set; }

        /// <summary>在结果中记录每个连接名的明细</summary>
        public bool LogDetails { get; set; }
    }

    /// <summary>
    /// 一次迁移的结果
    /// </summary>
    [Serializable]
    public class MigrationResult
    {
        /// <summary>成功的部分（每个连接名一段）</summary>
        public string SqlSuccess { get; set; } = string.Empty;

        /// <summary>失败的部分（每个连接名一段）</summary>
        public string SqlFaild { get; set; } = string.Empty;

        /// <summary>建立或检查过的表数</summary>
        public int TableCount { get; set; }

        /// <summary>出错的连接名数</summary>
        public int FailedCount { get; set; }
    }

    /// <summary>
    /// 数据库迁移时出的错
    /// </summary>
    [Serializable]
    public class DbMigrationException : Exception
    {
        public DbMigrationException() { }
        public DbMigrationException(string message) : base(message) { }
        public DbMigrationException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// 数据库迁移服务：按选项为连接名建表补列、运行手工迁移，并可生成实体元数据
    /// </summary>
    public class MigrateService
    {
        /// <summary>
        /// 执行迁移，返回结果说明。连接名出错时记入结果并继续下一个；全部失败时抛出 <see cref="DbMigrationException"/>。
        /// </summary>
        public virtual string Execute(MigratingOptions options)
        {
            // The returned text holds the table count and the failure section only; SqlSuccess is
            // left out.
            var result = this.Migrate(options);
            var text = new StringBuilder();
            text.AppendLine("已迁移 " + result.TableCount + " 个表。");
            if (!string.IsNullOrEmpty(result.SqlFaild)) text.Append(result.SqlFaild);
            return text.ToString();
        }

        /// <summary>执行迁移，返回每个连接名的结果</summary>
        public virtual MigrationResult Migrate(MigratingOptions options)
        {
            options = options ?? new MigratingOptions();
            // Blank entries are dropped and duplicates removed case-insensitively:
            // {"master","MASTER"," "} becomes one name. A null or empty array falls back to the
            // configured names.
            var names = (options.Databases != null && options.Databases.Length > 0)
                ? options.Databases.Where(n => !string.IsNullOrWhiteSpace(n)).Distinct(StringComparer.OrdinalIgnoreCase).ToList()
                : DbMigrationRunner.GetConfiguredNames().ToList();

            var result = new MigrationResult();
            var entityTypes = DbMigrationRunner.GetMappedEntityTypes();
            // Restored in finally, as in MigrateAll, so an outer migration keeps its flag.
            var wasRunning = DbMigration.IsRuning;
            DbMigration.IsRuning = true;
            Exception last = null;
            try
            {
                foreach (var name in names)
                {
                    try
                    {
                        // Unlike MigrateAll, tables and manual migrations run back to back per
                        // name. TableCount grows only when both steps finish without throwing;
                        // per-entity and per-migration errors are logged inside those calls.
                        var count = DbMigrationRunner.MigrateTables(name, entityTypes);
                        DbMigrationRunner.RunManualMigrations(name);
                        result.TableCount += count;
                        // With LogDetails and 12 tables on master this appends "--Db:master", then
                        // "-- 12 table(s)", each line ending in CRLF.
                        result.SqlSuccess += "--Db:" + name + "\r\n" + (options.LogDetails ? "-- " + count + " table(s)\r\n" : string.Empty);
                        // Metadata is built only after the name migrated without an exception.
                        if (options.InitMetadata) InitMetadata(name, entityTypes);
                    }
                    catch (Exception ex)
                    {
                        last = ex;
                        result.FailedCount++;
                        result.SqlFaild += "--Db:" + name + "\r\n-- " + ex.Message + "\r\n";
                        AppRuntime.Logger.Error("连接 " + name + " 迁移失败", ex);
                    }
                }
            }
            finally
            {
                DbMigration.IsRuning = wasRunning;
            }
            // If both of two names fail, the exception carries the last error. With zero names
            // nothing is thrown and an empty result is returned.
            if (names.Count > 0 && result.FailedCount == names.Count)
                throw new DbMigrationException("数据库迁移失败：" + last?.Message, last);
            return result;
        }

        /// <summary>为映射到连接名的实体生成（并缓存）元数据</summary>
        private static void InitMetadata(string name, IList<Type> entityTypes)
        {
            foreach (var type in entityTypes)
            {
                try
                {
                    if (!string.Equals(DbMigrationRunner.GetDbSettingName(type), name, StringComparison.OrdinalIgnoreCase)) continue;
                    // The return value is discarded; an entity's failure is logged as a warning
                    // and the loop continues.
                    EntityConfig.GetMeta(type);
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Warn("实体 " + type.FullName + " 的元数据未能生成：" + ex.Message);
                }
            }
        }
    }
}
