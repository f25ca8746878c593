/*
 * Three enums classify failure handling: whether a failure came from materials or from the
 * production routing, how far a bill has moved through submit and audit, and whether the bill is
 * done. Each member carries a Label attribute with its display text.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.FailProcess
{
    /// <summary>
    /// 失效原因分类
    /// </summary>
    public enum FailReasonType
    {        
        [Label("原材料问题")]
        Item = 0,

        [Label("生产工艺问题")]
        Routing = 1,
    }

    /// <summary>
    /// 单据审核状态
    /// </summary>
    public enum ProcessAuditState
    {
        [Label("待提交")]
        ToSubmit = 0,
        [Label("待审核")]
        ToAudit = 1,
        [Label("已审核")]
        Audited = 2,
    }

    /// <summary>
    /// 单据状态
    /// </summary>
    public enum ProcessBillState
    {
        [Label("待完成")]
        Todo = 0,
        [Label("已完成")]
        Done = 1,
    }      
}
