namespace CYVIVO.WorkFlow.Base.Common
{
    /// <summary>
    /// 执行前事件
    /// </summary>
    public class BeforeExecuteEvent
    {
    }
}
