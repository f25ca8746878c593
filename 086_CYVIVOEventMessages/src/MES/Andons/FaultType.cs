using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.MES.Andons
{
    /// <summary>
    /// 停机类型
    /// </summary>
    public enum FaultType
    {
        /// <summary>
        /// 正常停机
        /// </summary>
        [Label("正常停机")]
        NormalStop = 10,
        /// <summary>
        /// 设备故障
        /// </summary>
        [Label("设备故障")]
        DeviceFault = 20,
    }
}
