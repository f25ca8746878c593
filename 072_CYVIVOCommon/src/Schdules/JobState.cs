using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Schdules
{
    /// <summary>
    ///   任务运行状态。
    /// </summary>
    public enum JobState
    {
        /// <summary>
        ///   开始执行。
        /// </summary>
        [Label("开始")] Start = 0,
        /// <summary>
        ///   执行成功。
        /// </summary>
        [Label("成功")] Success = 1,
        /// <summary>
        ///   执行出错。
        /// </summary>
        [Label("错误")] Error = 2,
        /// <summary>
        ///   任务已锁，本次跳过。
        /// </summary>
        [Label("跳过")] Skip = 3
    }
}
