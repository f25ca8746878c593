namespace CYVIVO.WorkFlow.Base.Common.Activities.Audit
{
    /// <summary>
    /// 审批完成事件
    /// </summary>
    public class AuditDoneEvent
    {
    }
}
