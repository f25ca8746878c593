using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 工作流状态
    /// </summary>
    public enum WorkFlowStatus
    {
	    /// <summary>
	    /// 已发起
	    /// </summary>
	    [Label("已发起")]
	    Start = 0,

	    /// <summary>
	    /// 处理中
	    /// </summary>
	    [Label("处理中")]
	    Flowing = 1,

	    /// <summary>
	    /// 已结束
	    /// </summary>
	    [Label("已结束")]
	    Finished = 2,

	    /// <summary>
	    /// 已终止
	    /// </summary>
	    [Label("已终止")]
	    Cancel = 3,

	    /// <summary>
	    /// 未发送（待处理，同已发起）
	    /// </summary>
	    [Label("已发起")]
	    Unsent = Start,

	    /// <summary>
	    /// 待办（同已发起）
	    /// </summary>
	    [Label("已发起")]
	    Todo = Start,

	    /// <summary>
	    /// 处理中
	    /// </summary>
	    [Label("处理中")]
	    Processing = Flowing,

	    /// <summary>
	    /// 已发起
	    /// </summary>
	    [Label("已发起")]
	    InProcessing = Start,

	    /// <summary>
	    /// 处理中
	    /// </summary>
	    [Label("处理中")]
	    Running = Flowing,

	    /// <summary>
	    /// 处理中
	    /// </summary>
	    [Label("处理中")]
	    审批中 = Flowing,

	    /// <summary>
	    /// 已结束
	    /// </summary>
	    [Label("已结束")]
	    Complete = Finished,

	    /// <summary>
	    /// 已终止
	    /// </summary>
	    [Label("已终止")]
	    Allterminate = Cancel,

	    /// <summary>
	    /// 已终止
	    /// </summary>
	    [Label("已终止")]
	    取消 = Cancel,
    }
}
