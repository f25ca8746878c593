/*
 * Exposes each connection name configured in DbMigrationRunner as a DbSettingItem, so a connection
 * can be picked during database upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;

namespace CYVIVO.Mda.DbManagement
{
    /// <summary>
    /// 数据库升级中可选的一个连接（连接名）
    /// </summary>
    [Serializable]
    public class DbSettingItem
    {
        /// <summary>连接名</summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 数据库连接的查询
    /// </summary>
    public class DbSettingItemController : DomainController
    {
        /// <summary>
        /// 设置中实体所用的全部连接名
        /// </summary>
        public virtual IList<DbSettingItem> GetAll()
        {
            // Names keep the order GetConfiguredNames returns, and duplicates are not removed
            // here.
            return DbMigrationRunner.GetConfiguredNames().Select(name => new DbSettingItem { Name = name }).ToList();
        }
    }
}
