using CYVIVO.ObjectModel;

namespace CYVIVO.MES.HybridWorkShares.Enum
{
    /// <summary>
    /// 分享工作状态
    /// </summary>
    public enum WorkShareState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 0,
        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Complete = 1,
    }
}
