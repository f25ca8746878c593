/*
 * A relational data provider whose connection string setting is the one named "EMS". That name is
 * public as ConnectionStringName.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.Equipments.EquipUsageRecords
{
    /// <summary>
    /// 设备模块的数据提供器：设备数据在 EMS 库，连接字符串名为 "EMS"
    /// </summary>
    public class EquipmentEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "EMS";

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
