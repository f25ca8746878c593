using CYVIVO.ObjectModel;

namespace CYVIVO.MES.FirstArticleAssurances
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum FfaState
    {
        /// <summary>
        /// 待审核
        /// </summary>
        [Label("待审核")]
        Save = 0,
        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audit = 1,
    }
}
