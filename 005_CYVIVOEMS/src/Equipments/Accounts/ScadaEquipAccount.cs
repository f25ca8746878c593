using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// SCADA 使用的设备台账（同表，不按库存组织过滤）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("SCADA设备台账")]
    public class ScadaEquipAccount : EquipAccount
    {
    }
}
