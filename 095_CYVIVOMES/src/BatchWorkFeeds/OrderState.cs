using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BatchWorkFeeds
{
    /// <summary>
    /// 单据状态
    /// </summary>
    public enum OrderState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Created = 0,
        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Audited = 1,
        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finished = 2,
        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 3
    }
}
