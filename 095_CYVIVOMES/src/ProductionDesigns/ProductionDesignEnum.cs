/*
 * Codes for an accounting sheet: the production audit result and state, how much of the sheet has
 * been created, and its business type.
 */
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.ProductionDesigns
{
    /// <summary>
    /// 核算单生产审核结果
    /// </summary>
    public enum ProductionAuditResult
    {
        /// <summary>
        /// Pass is 0, so an unset audit result reads as passed.
        /// </summary>
        [Label("通过")]
        Pass=0,

        [Label("不通过")]
        Fail=1
    }

    /// <summary>
    /// 核算单生产审核状态
    /// </summary>
    public enum ProductionAuditState
    {
        [Label("待审核")]
        ToAudit = 0,

        [Label("已审核")]
        Audited = 1,
    }

    /// <summary>
    /// 核算单状态
    /// </summary>
    public enum ProductionDesignState
    {
        [Label("新建")]
        New=0,

        [Label("部分创建")]
        PartCreate = 1,

        [Label("全部创建")]
        AllCreate = 2,
    }

    /// <summary>
    /// 核算单业务类型
    /// </summary>
    public enum ProductionType
    {
        [Label("正常")]
        Normal = 0,

        [Label("重产")]
        Reproduction = 1,

        [Label("返工")]
        Rework = 2,

        [Label("样机")]
        SampleOrder = 3,
        // 调用方使用的值
        General = 4,
        /// <summary>
        /// General (4), Order and PMC have no Label, while the Chinese-named members 7 to 9 that
        /// follow do.
        /// </summary>
        Order = 5,
        PMC = 6,
        [Label("样订单")]
        样订单 = 7,
        [Label("纳入成品")]
        纳入成品 = 8,
        [Label("量产订单")]
        量产订单 = 9,
    }
}
