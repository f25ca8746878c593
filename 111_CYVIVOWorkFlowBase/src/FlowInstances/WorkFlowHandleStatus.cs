using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 工作流处理状态
    /// </summary>
    public enum WorkFlowHandleStatus
    {
        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        Todo = 0,

        /// <summary>
        /// 处理中
        /// </summary>
        [Label("处理中")]
        Doing = 1,
        Handling = Doing,

        /// <summary>
        /// 已终止
        /// </summary>
        [Label("已终止")]
        Canceled = 2,

        /// <summary>
        /// 已处理
        /// </summary>
        [Label("已处理")]
        Done=3,

        /// <summary>
        /// 已转办
        /// </summary>
        [Label("已转办")]
        Trun=4,

        /// <summary>
        /// 已驳回
        /// </summary>
        [Label("已驳回")]
        Reject=5,

        /// <summary>
        /// 将终止（不再改变状态）
        /// </summary>
        [Label("将终止")]
        WillCancled = 6,

        /// <summary>
        /// 开始（发起人）
        /// </summary>
        [Label("开始")]
        开始 = 7,

        /// <summary>
        /// 已处理
        /// </summary>
        [Label("已处理")]
        Finished = Done,

        /// <summary>
        /// 已终止
        /// </summary>
        [Label("已终止")]
        Cancled = Canceled,

        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        ToDo = Todo,

        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        NotHandled = Todo,

        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        NoExecuted = Todo,

        /// <summary>
        /// 处理中
        /// </summary>
        [Label("处理中")]
        Processing = Doing,

        /// <summary>
        /// 处理中
        /// </summary>
        [Label("处理中")]
        Executing = Doing,

        /// <summary>
        /// 已转办
        /// </summary>
        [Label("已转办")]
        HasBeenTransferred = Trun,

        /// <summary>
        /// 已驳回
        /// </summary>
        [Label("已驳回")]
        Rejected = Reject,
    }

    public enum WorkFlowHandleStatusCriteria
    {
        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        Todo = 0,

        /// <summary>
        /// 处理中
        /// </summary>
        [Label("处理中")]
        Doing = 1,

        /// <summary>
        /// 已终止
        /// </summary>
        [Label("已终止")]
        Cancled = 2,

        /// <summary>
        /// 已处理
        /// </summary>
        [Label("已处理")]
        Done = 3,

        /// <summary>
        /// 已转办
        /// </summary>
        [Label("已转办")]
        Trun = 4,

        /// <summary>
        /// 已驳回
        /// </summary>
        [Label("已驳回")]
        Reject = 5,

        /// <summary>
        /// 待处理或处理中
        /// </summary>
        [Label("待处理或处理中")]
        TodoOrDoing = 6,
    }
}
