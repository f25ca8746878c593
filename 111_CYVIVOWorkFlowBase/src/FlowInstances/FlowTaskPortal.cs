using System;
using CYVIVO;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 工作流任务（门户）
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FlowTaskCriteria))]
    [Label("工作流任务（门户）")]
    [DisplayMember(nameof(FlowTaskPortal.ActivityTypeName))]
    public class FlowTaskPortal : FlowTask
    {
    }
}
