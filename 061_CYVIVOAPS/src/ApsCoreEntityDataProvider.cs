/*
 * Supplies the relational data provider for APS core entities, binding them to the
 * connection-string setting named by ConnectionStringName.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.APS
{
    /// <summary>
    /// 核心实体的数据提供器
    /// </summary>
    public class ApsCoreEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 连接字符串约定名称
        /// </summary>
        public static string ConnectionStringName
        {
            get { return "APS"; }
        }
        /// <summary>
        /// 连接字符串配置项名称
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            // Overrides the base setting name so entities using this provider read the "APS"
            // connection entry.
            get { return ConnectionStringName; }
        }
    }
}
