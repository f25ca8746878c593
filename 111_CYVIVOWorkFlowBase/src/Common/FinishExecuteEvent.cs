namespace CYVIVO.WorkFlow.Base.Common
{
    /// <summary>
    /// 执行结束事件
    /// </summary>
    public class FinishExecuteEvent
    {
    }
}
