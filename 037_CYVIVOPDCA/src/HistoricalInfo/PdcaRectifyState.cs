using CYVIVO.ObjectModel;

namespace CYVIVO.PDCA.HistoricalInfo
{
    /// <summary>
    /// 整改状态
    /// </summary>
    public enum PdcaRectifyState
    {
        /// <summary>
        /// 进行中
        /// </summary>
        [Label("进行中")]
        Processed,

        /// <summary>
        /// 已关闭
        /// </summary>
        [Label("已关闭")]
        Closed,
    }
}
