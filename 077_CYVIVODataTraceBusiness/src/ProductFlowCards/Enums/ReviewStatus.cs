using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.DataTrace.Business.ProductFlowCards.Enums
{
    /// <summary>
    /// The stored integer values must not change, because saved data depends on them.
    /// </summary>
    [Serializable]
    public enum ReviewStatus
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,

        /// <summary>
        /// 已报工
        /// </summary>
        [Label("已报工")]
        Report = 1,

        /// <summary>
        /// 已复核
        /// </summary>
        [Label("已复核")]
        Check = 2,

        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audit = 3,

        /// <summary>
        /// 部分审核
        /// </summary>
        [Label("部分审核")]
        PartAudit = 4
    }
}
