/*
 * Supplies the relational data provider for this module's repositories and points them at the
 * connection string setting named master.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Print
{
    /// <summary>
    /// CYVIVO.Print 模块的数据提供者。
    /// </summary>
    public class PrintEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 获取数据库连接字符串设置名。
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return "master"; }
        }
    }
}
