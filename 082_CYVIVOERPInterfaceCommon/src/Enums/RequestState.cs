using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Enums
{
    /// <summary>
    /// 请求状态
    /// </summary>
    public enum RequestState
    {
        /// <summary>
        /// 成功
        /// </summary>
        [Label("成功")] Success= 0,
        /// <summary>
        /// 失败
        /// </summary>
        [Label("失败")] Failed=1,
        /// <summary>
        /// 异常
        /// </summary>
        [Label("异常")] Abnormal=2,
        /// <summary>
        /// 重试
        /// </summary>
        [Label("重试")] Retry=3,
        /// <summary>
        /// 放弃
        /// </summary>
        [Label("放弃")] Abandon=4,
        [Label("执行中")] Running=5,
        [Label("失败")] Fail=Failed,
        [Label("异常")] Error=Abnormal
    }
}
