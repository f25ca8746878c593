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
    }
}
