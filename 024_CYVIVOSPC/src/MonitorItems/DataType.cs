using CYVIVO.ObjectModel;
namespace CYVIVO.SPC.MonitorItems
{
    /// <summary>
    /// Separates variable data, which uses measurements, from attribute data, which uses counts.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 计量型
        /// </summary>
        [Label("计量型")]
        MeasureType,
        /// <summary>
        /// 计数型
        /// </summary>
        [Label("计数型")]
        CountingType,
    }
}
