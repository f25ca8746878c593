/*
 * Supplies the connection-string setting name "WMS" to the base relational data provider, so every
 * repository that declares this provider works against that one configured database connection.
 */
using CYVIVO.Domain.ORM;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 平台数据仓储提供者
    /// </summary>
    public class PortalEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 连接字符串名称
        /// </summary>
        public const string ConnectionStringName = "WMS";

        /// <summary>
        /// 连接字符串配置名称
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get
            {
                // The constant is returned rather than a literal so that code can refer to
                // PortalEntityDataProvider.ConnectionStringName and stay in step with this
                // override.
                return ConnectionStringName;
            }
        }

    }
}
