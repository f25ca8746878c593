/*
 * Reasons an equipment stops: a normal stop (10) or a device fault (20).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.Enums
{
    public enum FaultType
    {
        [Label("正常停机")]
        NormalStop = 10,
        [Label("设备故障")]
        DeviceFault = 20,
    }
}
