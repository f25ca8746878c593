/*
 * Relational data provider for SPC entities whose connection string is taken from the
 * configuration name "SPC"; SpcEntityRepository binds to it through its DataProvider attribute.
 */
using CYVIVO.Domain.ORM;
using CYVIVO.Services;

namespace CYVIVO.SPC
{
    /// <summary>
    /// SPC数据提供方。
    /// </summary>
    public class SpcEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 指定配置文件中的数据库连接字符串名。此名称由用户指定，如果未指定则为默认连接字符串。
        /// </summary>
        public const string ConnectionStringName = "SPC";

        /// <summary>
        /// 获取或设置数据库连接字符串名。此名称定义于配置文件，如果未指定，则使用默认连接字符串。
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return SpcEntityDataProvider.ConnectionStringName; }
        }
    }
}
