using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.EMS.EquipAccount
{
    /// <summary>
    /// 设备台账接口（设备使用单）
    /// </summary>
    [Service(FallbackType = typeof(CYVIVO.EMS.EquipUses.EquipUseAccountController))]
    public interface IEquipAccount
    {
        /// <summary>
        /// 其他未完成设备使用单（不含 billId 这张）中已有的设备台账Id
        /// </summary>
        List<double> GetUseEquipIds(double billId);
    }
}
