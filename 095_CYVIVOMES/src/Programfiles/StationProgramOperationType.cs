using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// Station program actions: confirmation or download.
    /// </summary>
    public enum StationProgramOperationType
    {
        /// <summary>
        /// 确认
        /// </summary>
        [Label("确认")]
        Confirm = 0,

        /// <summary>
        /// 下载
        /// </summary>
        [Label("下载")]
        Downloaded = 1
    }
}
