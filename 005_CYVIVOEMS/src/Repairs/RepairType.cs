/*
 * Repair category: equipment repair (0), which is also the default value, or IT repair (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// 维修类型
    /// </summary>
    public enum RepairType
    {
        [Label("设备维修")]
        Equipment = 0,

        [Label("IT维修")]
        IT = 1
    }
}
