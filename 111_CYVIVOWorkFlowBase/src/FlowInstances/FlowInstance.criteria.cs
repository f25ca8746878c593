/*
 * Carries the filter values for listing workflow instances: code, definition name, starter, remark
 * and status. Fetch hands the whole object to FlowInstanceBaseController.GetFlowInstances. That
 * method turns each filled value into a condition and applies the paging and ordering that the
 * base Criteria carries.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 工作流实例查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工作流实例查询实体")]
    public class FlowInstanceCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<FlowInstanceCriteria>.Register(e => e.Code);
        /// <summary>
        /// Matched as a substring of FlowInstance.Code, and an empty value means no code filter.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 工作流名称
        /// </summary>
        [Label("工作流名称")]
        public static readonly Property<string> FlowDefinitionNameProperty = P<FlowInstanceCriteria>.Register(e => e.FlowDefinitionName);
        /// <summary>
        /// The controller joins FlowDefinition and substring-matches its Name only when this is
        /// filled.
        /// </summary>
        public string FlowDefinitionName
        {
            get { return GetProperty(FlowDefinitionNameProperty); }
            set { SetProperty(FlowDefinitionNameProperty, value); }
        }

        /// <summary>
        /// 发起人
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty StarterIdProperty = P<FlowInstanceCriteria>.RegisterRefId<double>(e => e.StarterId);
        /// <summary>
        /// Nullable so that no value means any starter; when set, it must equal
        /// FlowInstance.StarterId exactly.
        /// </summary>
        public double? StarterId
        {
            get { return (double?)GetRefNullableId(StarterIdProperty);}
            set { SetRefNullableId(StarterIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> StarterProperty = P<FlowInstanceCriteria>.RegisterRef(e => e.Starter, StarterIdProperty);
        public Employee Starter
        {
            get { return GetRefEntity(StarterProperty); }
            set { SetRefEntity(StarterProperty, value); }
        }

        /// <summary>
        /// 流程描述
        /// </summary>
        [Label("流程描述")]
        public static readonly Property<string> RemarkProperty = P<FlowInstanceCriteria>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 流程状态
        /// </summary>
        [Label("流程状态")]
        public static readonly Property<WorkFlowStatus?> WorkFlowStatusProperty = P<FlowInstanceCriteria>.Register(e => e.WorkFlowStatus);
        /// <summary>
        /// Nullable counterpart of FlowInstance.WorkFlowStatus, and null leaves the status
        /// unfiltered.
        /// </summary>
        public WorkFlowStatus? WorkFlowStatus
        {
            get { return GetProperty(WorkFlowStatusProperty); }
            set {SetProperty(WorkFlowStatusProperty, value); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// The controller is resolved from the service container rather than constructed here, so a
        /// registered subclass that overrides the virtual GetFlowInstances supplies the result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FlowInstanceBaseController>().GetFlowInstances(this);
        }

        #endregion
    }
}
