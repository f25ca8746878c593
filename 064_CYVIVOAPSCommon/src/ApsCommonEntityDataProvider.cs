/*
 * Data provider for the shared APS entities, bound to a connection string setting named through a
 * static property.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.APS.Common
{
    /// <summary>
    /// APS 公共实体的数据提供器
    /// </summary>
    public class ApsCommonEntityDataProvider : RdbDataProvider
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
            // Returns the static name, so this override and outside callers that read
            // ConnectionStringName use the same setting.
            get { return ConnectionStringName; }
        }
    }
}
