using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.ScadaDataCollects
{
    /// <summary>
    /// 数采点位的应用方式
    /// </summary>
    public enum AppMethod
    {
        /// <summary>
        /// 实时计数器
        /// </summary>
        [Label("实时计数器")]
        EAltimeCounter = 10,
        /// <summary>
        /// 称重
        /// </summary>
        [Label("称重")]
        Weight = 20,
        /// <summary>
        /// 写入实时数据
        /// </summary>
        [Label("写入实时数据")]
        写入实时数据 = 30,
    }
}
