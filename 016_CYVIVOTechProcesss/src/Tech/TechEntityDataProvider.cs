/*
 * Supplies the tech module's relational data provider and returns the default connection setting
 * name as its connection string setting name.
 */
using CYVIVO.Data;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Tech
{
    /// <summary>
    /// 工艺模块（工序、工艺路线）的数据提供程序：工艺数据在默认连接上
    /// </summary>
    public class TechEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 工艺模块使用的连接名
        /// </summary>
        public static readonly string ConnectionStringName = DbSetting.DefaultName;

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
