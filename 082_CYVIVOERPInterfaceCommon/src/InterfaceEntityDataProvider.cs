/*
 * Points data access at the interface database: the overridden property gives the framework the
 * INTERFACE constant as the connection-string setting name.
 */
namespace CYVIVO.ERPInterface.Common
{
    using CYVIVO.Domain.ORM;

    /// <summary>
    /// 接口数据提供器
    /// </summary>
    public class InterfaceEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 数据库连接字符配置名
        /// </summary>
        public const string ConnectionStringName = "INTERFACE";

        /// <summary>
        /// 数据库连接字符配置名
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
