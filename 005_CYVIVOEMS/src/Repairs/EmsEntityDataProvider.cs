/*
 * Points the relational data provider at the connection-string setting named "EMS" by overriding
 * ConnectionStringSettingName with the constant below.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// EMS 库的数据提供器：连接字符串名为 "EMS"
    /// </summary>
    public class EmsEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "EMS";

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
