using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 显示任务类型
    /// </summary>
    public enum ShowTaskType
    {
        /// <summary>
        /// 无配置，根据设备资源上的主副资源类型配置。
        /// </summary>
        [Label("无配置")]
        None = 0,

        /// <summary>
        /// 批注
        /// </summary>
        [Label("批注")]
        Annotation = 1,

        /// <summary>
        /// 内容
        /// </summary>
        [Label("内容")]
        Content = 2
    }
}
