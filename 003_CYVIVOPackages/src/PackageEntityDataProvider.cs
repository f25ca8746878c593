/*
 * Data provider for the packaging entities, pointing them at the connection setting named by
 * DbSetting.DefaultName.
 */
using CYVIVO.Data;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 包装模块（物料标签、包装标签）的数据提供程序：数据在默认连接上
    /// </summary>
    public class PackageEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 包装模块使用的连接名
        /// </summary>
        public static readonly string ConnectionStringName = DbSetting.DefaultName;

        /// <summary>
        /// Reads the static field, so the override and the field always agree.
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
