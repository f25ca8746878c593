namespace CYVIVO.WorkFlow.Models
{
    /// <summary>
    /// 工作流操作时带的上下文
    /// </summary>
    public class CYVIVOWorkflowContext
    {
        /// <summary>
        /// 业务组织,系统开启业务组织的时候需要知道是当前在哪个业务组织里面办的公
        /// </summary>
        public int? InvOrg { get; set; }
    }
}
