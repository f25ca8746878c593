using CYVIVO.ObjectModel;

namespace CYVIVO.MES.FirstArticleAssurances
{
    /// <summary>
    /// 首检结果
    /// </summary>
    public enum FfaConfirmResult
    {

        /// <summary>
        /// 合格
        /// </summary>
        [Label("合格")]
        OK = 1,
        /// <summary>
        /// 不合格
        /// </summary>
        [Label("不合格")]
        NG = 2,
    }
}
