using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.InputDatas
{
    /// <summary>
    /// Defines the stage of production a monitored item's data comes from.
    /// </summary>
    public enum MonitorType
    {
        /// <summary>
        /// 过程数据
        /// </summary>
        [Label("过程")]
        Process,
        /// <summary>
        /// 成品数据
        /// </summary>
        [Label("成品")]
        Product,
        /// <summary>
        /// 来料数据
        /// </summary>
        [Label("来料")]
        Material,
        /// <summary>
        /// 设备数据
        /// </summary>
        [Label("设备")]
        Equipment
    }
}
