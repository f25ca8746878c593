using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.ViewModels
{
    /// <summary>
    /// 错误状态
    /// </summary>
    public enum InterfaceState
    {
        /// <summary>
        /// 失败
        /// </summary>
        [Label("失败")] Failed=2,
        /// <summary>
        /// 重试
        /// </summary>
        [Label("重试")] Retry=3,
        /// <summary>
        /// 异常
        /// </summary>
        [Label("异常")] Abnormal=4
    }
}
