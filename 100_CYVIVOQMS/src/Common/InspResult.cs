using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 外观检查情况（有/无）
    /// </summary>
    public enum InspResult
    {
        /// <summary>
        /// 有
        /// </summary>
        [Label("有")]
        Found = 1,
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        Missed = 2
    }
}
