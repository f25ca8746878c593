using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles.ViewModels
{
    /// <summary>
    /// Whether a station program has been confirmed.
    /// </summary>
    public enum ConfirmStatus
    {
        /// <summary>
        /// 未确认
        /// </summary>
        [Label("未确认")]
        NotConfirm = 0,
        /// <summary>
        /// 已确认
        /// </summary>
        [Label("已确认")]
        Confirm = 1
    }
}
