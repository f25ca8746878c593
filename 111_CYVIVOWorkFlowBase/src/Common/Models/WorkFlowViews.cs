namespace CYVIVO.WorkFlow.Base.Common.Models
{
    public static class WorkFlowViews
    {
        /// <summary>
        /// 流程详情页
        /// </summary>
        public const string WorkFlowDetailsView = "WorkFlowDetailsView";

        /// <summary>
        /// 流程详情页 - 只读
        /// </summary>
        public const string WorkFlowReadonlyView = "WorkFlowReadonlyView";
    }
}
