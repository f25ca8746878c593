/*
 * Points the item module's data provider at the framework's default connection setting.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料模块的数据提供程序：物料主数据在默认连接上
    /// </summary>
    public class ItemEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 物料模块使用的连接名
        /// </summary>
        public static readonly string ConnectionStringName = DbSetting.DefaultName;

        /// <summary>
        /// The framework reads this override to pick the connection, which always resolves to
        /// DbSetting.DefaultName.
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
