/*
 * Data provider that sends elec core entities to the connection string setting named "master" by
 * overriding the setting name.
 */
namespace CYVIVO.Elec.Core
{
    using CYVIVO.Domain.ORM;

    internal class ElecCoreEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "master";

        /// <summary>
        /// 连接字符串名称。
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
