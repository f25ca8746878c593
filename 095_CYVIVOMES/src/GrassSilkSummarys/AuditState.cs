using CYVIVO.ObjectModel;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum AuditState
    {
        /// <summary>
        /// 未审核
        /// </summary>
        [Label("未审核")]
        Unaudited = 0,
        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audited = 1,
    }
}
