/*
 * Models one workflow task as a root entity. It stores the handling status, the handler reference,
 * the activity fields and a reference to its FlowInstance. Most other properties are read-only
 * views that follow expressions through FlowInstance, and in some cases on to its FlowDefinition,
 * Starter or Canceler, so their values come from whatever instance FlowInstanceId points to.
 * IsHandled is computed from the stored handling status, and attachments are a lazily loaded child
 * list. FlowTaskConfig maps the entity to table WF_TASK, removes CurrentHandleNames from the
 * column mapping and enables phantoms.
 */
namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    using System;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.WorkFlow.Base.FlowDefinitions;
    using System.Linq.Expressions;

    /// <summary>
    /// 工作流任务
    /// </summary>
    [Serializable]
    [RootEntity, ConditionQueryType(typeof(FlowTaskCriteria))]
    [Label("工作流任务")]
    [DisplayMember("ActivityTypeName")]
    public class FlowTask : DataEntity
    {
       

        /// <summary>
        /// Gets WorkFlowHandleStatusProperty
        /// </summary>
        [Label("处理状态")]
        public static readonly Property<WorkFlowHandleStatus> WorkFlowHandleStatusProperty = P<FlowTask>.Register(e => e.WorkFlowHandleStatus);
        /// <summary>
        /// 处理状态
        /// </summary>
        public WorkFlowHandleStatus WorkFlowHandleStatus
        {
            // This stored value is the only input to the IsHandled view.
            get { return this.GetProperty(WorkFlowHandleStatusProperty); }
            set { this.SetProperty(WorkFlowHandleStatusProperty, value); }
        }

        /// <summary>
        /// 是否已处理：处理状态不是待处理、处理中
        /// </summary>
        [Label("是否已处理")]
        public static readonly Property<bool> IsHandledProperty = P<FlowTask>.RegisterView(e => e.IsHandled, p => p.WorkFlowHandleStatus != WorkFlowHandleStatus.Todo && p.WorkFlowHandleStatus != WorkFlowHandleStatus.Doing);
        public bool IsHandled
        {
            get { return this.GetProperty(IsHandledProperty); }
        }

        /// <summary>
        /// 业务Id：流程实例的来源Id
        /// </summary>
        [Label("业务Id")]
        public static readonly Property<double> BusinessIdProperty = P<FlowTask>.RegisterView(e => e.BusinessId, p => p.FlowInstance.SourceId);
        /// <summary>
        /// Read-only view of FlowInstance.SourceId, reached through the FlowInstance reference.
        /// </summary>
        public double BusinessId
        {
            get { return this.GetProperty(BusinessIdProperty); }
        }

        #region 处理人


        /// <summary>
        /// Gets HandlerIdProperty
        /// </summary>
        [Label("处理人")]
        public static readonly IRefIdProperty HandlerIdProperty = P<FlowTask>.RegisterRefId(e => e.HandlerId, ReferenceType.None);

        /// <summary>
        /// Gets HandlerProperty
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> HandlerProperty = P<FlowTask>.RegisterRef(e => e.Handler, HandlerIdProperty);
        /// <summary>
        /// 处理人Id
        /// </summary>
        public double HandlerId
        {
            // GetRefId's result is cast to double to match the id type this property exposes;
            // HandlerIdProperty is registered with ReferenceType.None.
            get { return (double)GetRefId(HandlerIdProperty); }
            set { this.SetRefId(HandlerIdProperty, value); }
        }
        /// <summary>
        /// 处理人
        /// </summary>
        public Resources.Employees.Employee Handler
        {
            // HandlerProperty is registered on HandlerIdProperty, so this reference and HandlerId
            // describe the same link to an Employee.
            get { return this.GetRefEntity(HandlerProperty); }
            set { this.SetRefEntity(HandlerProperty, value); }
        }
        #endregion

        #region 节点

        /// <summary>
        /// Gets ActivityIdProperty
        /// </summary>
        [Label("节点")]
        public static readonly Property<string> ActivityIdProperty = P<FlowTask>.Register(e => e.ActivityId);
        /// <summary>
        /// Gets ActivityTypeNameProperty
        /// </summary>
        [Label("流程节点")]
        public static readonly Property<string> ActivityTypeNameProperty = P<FlowTask>.Register(e => e.ActivityTypeName);
        /// <summary>
        /// Gets ActivityTypeProperty
        /// </summary>
        [Label("节点类型")]
        public static readonly Property<string> ActivityTypeProperty = P<FlowTask>.Register(e => e.ActivityType);
        /// <summary>
        /// 节点
        /// </summary>
        public string ActivityId
        {
            // A plain stored string, set independently of ActivityTypeName and ActivityType.
            get { return this.GetProperty(ActivityIdProperty); }
            set { this.SetProperty(ActivityIdProperty, value); }
        }

        /// <summary>
        /// 流程节点
        /// </summary>
        public string ActivityTypeName
        {
            // The class's DisplayMember attribute names this property, so it supplies the task's
            // display text.
            get { return this.GetProperty(ActivityTypeNameProperty); }
            set { this.SetProperty(ActivityTypeNameProperty, value); }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public string ActivityType
        {
            get { return this.GetProperty(ActivityTypeProperty); }
            set { this.SetProperty(ActivityTypeProperty, value); }
        }
        #endregion
        #region 关联流程

        /// <summary>
        /// Gets FlowInstanceIdProperty
        /// </summary>
        [Label("流程进度")]
        public static readonly IRefIdProperty FlowInstanceIdProperty = P<FlowTask>.RegisterRefId(e => e.FlowInstanceId, ReferenceType.None);

        /// <summary>
        /// Gets FlowInstanceProperty
        /// </summary>
        public static readonly RefEntityProperty<FlowInstance> FlowInstanceProperty = P<FlowTask>.RegisterRef(e => e.FlowInstance, FlowInstanceIdProperty);
        /// <summary>
        /// 流程进度Id
        /// </summary>
        public double FlowInstanceId
        {
            // This key drives every property in the region below that reads through FlowInstance;
            // changing it changes what those views return.
            get { return (double)GetRefId(FlowInstanceIdProperty); }
            set { this.SetRefId(FlowInstanceIdProperty, value); }
        }
        /// <summary>
        /// 流程进度
        /// </summary>
        public FlowInstance FlowInstance
        {
            // Uses FlowInstanceIdProperty as its key, so setting this reference and setting
            // FlowInstanceId refer to the same link.
            get { return this.GetRefEntity(FlowInstanceProperty); }
            set { this.SetRefEntity(FlowInstanceProperty, value); }
        }
        #endregion

        #region 任务附件
        /// <summary>
        /// Gets AttachmentListProperty
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<FlowTaskAttachment>> AttachmentListProperty = P<FlowTask>.RegisterList(e => e.AttachmentList);
        /// <summary>
        /// 附件清单
        /// </summary>
        public EntityList<FlowTaskAttachment> AttachmentList
        {
            // GetLazyList loads the FlowTaskAttachment children on first access rather than with
            // the task itself.
            get { return GetLazyList(AttachmentListProperty); }
        }
        #endregion

        #region 来自流程进度

        /// <summary>
        /// Gets FlowDefintionNameProperty
        /// </summary>
        [Label("流程名称")]
        public static readonly Property<string> FlowDefintionNameProperty = P<FlowTask>.RegisterView(e => e.FlowDefintionName, p => p.FlowInstance.FlowDefinition.Name);
        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowDefintionName
        {
            // Two hops: FlowInstance to FlowDefinition to Name. The property keeps the spelling
            // FlowDefintionName.
            get { return this.GetProperty(FlowDefintionNameProperty); }
        }

        /// <summary>
        /// Gets FlowDefintionIDProperty
        /// </summary>
        [Label("流程名称ID")]
        public static readonly Property<string> FlowDefintionIDProperty = P<FlowTask>.RegisterView(e => e.FlowDefintionID, p => p.FlowInstance.FlowDefinition.Id);
        /// <summary>
        /// 流程名称ID
        /// </summary>
        public string FlowDefintionID
        {
            // Reads FlowDefinition.Id, which is not the same field as WorkFlowDefinitionId, which
            // reads FlowDefinition.DefinitionId.
            get { return this.GetProperty(FlowDefintionIDProperty); }
        }
        /// <summary>
        /// Gets FlowCategoryNameProperty
        /// </summary>
        [Label("流程名称ID")]
        public static readonly Property<string> FlowCategoryNameProperty = P<FlowTask>.RegisterView(e => e.FlowCategoryName, p => p.FlowInstance.FlowDefinition.CategoryName);
        /// <summary>
        /// 流程分类名称
        /// </summary>
        public string FlowCategoryName
        {
            // Reads FlowDefinition.CategoryName through FlowInstance.
            get { return this.GetProperty(FlowCategoryNameProperty); }
        }


       

        /// <summary>
        /// Gets WorkFlowStatusProperty
        /// </summary>
        [Label("流程状态")]
        public static readonly Property<WorkFlowStatus> WorkFlowStatusProperty = P<FlowTask>.RegisterView(e => e.WorkFlowStatus, p => p.FlowInstance.WorkFlowStatus);
        /// <summary>
        /// 流程状态
        /// </summary>
        public WorkFlowStatus WorkFlowStatus
        {
            // The instance-level status from FlowInstance.WorkFlowStatus, separate from this
            // task's own WorkFlowHandleStatus.
            get { return this.GetProperty(WorkFlowStatusProperty); }
        }

        /// <summary>
        /// Gets InstanceCancelReasonProperty
        /// </summary>
        [Label("撤销原因")]
        public static readonly Property<string> InstanceCancelReasonProperty = P<FlowTask>.RegisterView(e => e.InstanceCancelReason, p => p.FlowInstance.CancelReason);
        /// <summary>
        /// 撤销原因
        /// </summary>
        public string InstanceCancelReason
        {
            // Reads FlowInstance.CancelReason.
            get { return this.GetProperty(InstanceCancelReasonProperty); }
        }

        /// <summary>
        /// Gets FlowDefinitionVersionProperty
        /// </summary>
        [Label("流程版本")]
        public static readonly Property<string> FlowDefinitionVersionProperty = P<FlowTask>.RegisterView(e => e.Version, p => p.FlowInstance.Version);
        /// <summary>
        /// 流程版本
        /// </summary>
        public string Version
        {
            // The registered field is FlowDefinitionVersionProperty, but the expression reads
            // FlowInstance.Version, not a version on FlowDefinition.
            get { return this.GetProperty(FlowDefinitionVersionProperty); }
        }

        /// <summary>
        /// Gets StarterNameProperty
        /// </summary>
        [Label("发起人")]
        public static readonly Property<string> StarterNameProperty = P<FlowTask>.RegisterView(e => e.StarterName, p => p.FlowInstance.Starter.Name);
        /// <summary>
        /// 发起人
        /// </summary>
        public string StarterName
        {
            // Three hops: FlowInstance to Starter to Name.
            get { return this.GetProperty(StarterNameProperty); }
        }

        /// <summary>
        /// Gets InstanceCancelerProperty
        /// </summary>
        [Label("撤销人")]
        public static readonly Property<string> InstanceCancelerProperty = P<FlowTask>.RegisterView(e => e.InstanceCanceler, p => p.FlowInstance.Canceler.Name);
        /// <summary>
        /// 撤销人
        /// </summary>
        public string InstanceCanceler
        {
            // Three hops: FlowInstance to Canceler to Name.
            get { return this.GetProperty(InstanceCancelerProperty); }
        }

        /// <summary>
        /// Gets WorkFlowInstanceIdProperty
        /// </summary>
        [Label("工作流实例ID")]
        public static readonly Property<string> WorkFlowInstanceIdProperty = P<FlowTask>.RegisterView(e => e.WorkFlowInstanceId, p => p.FlowInstance.WorkflowInstanceId);
        /// <summary>
        /// 工作流实例ID
        /// </summary>
        public string WorkFlowInstanceId
        {
            // A string read from FlowInstance.WorkflowInstanceId. It is separate from
            // FlowInstanceId, which is the double key of the FlowInstance reference.
            get { return this.GetProperty(WorkFlowInstanceIdProperty); }
        }

        /// <summary>
        /// Gets WorkFlowDefinitionIdProperty
        /// </summary>
        [Label("工作流定义ID")]
        public static readonly Property<string> WorkFlowDefinitionIdProperty = P<FlowTask>.RegisterView(e => e.WorkFlowDefinitionId, p => p.FlowInstance.FlowDefinition.DefinitionId);
        /// <summary>
        /// 工作流定义ID
        /// </summary>
        public string WorkFlowDefinitionId
        {
            // Reads FlowDefinition.DefinitionId, which differs from FlowDefintionID
            // (FlowDefinition.Id).
            get { return this.GetProperty(WorkFlowDefinitionIdProperty); }
        }

        /// <summary>
        /// Gets RemarkProperty
        /// </summary>
        [Label("流程描述")]
        public static readonly Property<string> RemarkProperty = P<FlowTask>.RegisterView(e => e.Remark, p => p.FlowInstance.Remark);
        /// <summary>
        /// 流程描述
        /// </summary>
        public string Remark
        {
            // Reads FlowInstance.Remark.
            get { return this.GetProperty(RemarkProperty); }
        }

        /// <summary>
        /// Gets SourceProperty
        /// </summary>
        [Label("流程来源")]
        public static readonly Property<string> SourceProperty = P<FlowTask>.RegisterView(e => e.Source, p => p.FlowInstance.Source);
        /// <summary>
        /// 流程来源
        /// </summary>
        public string Source
        {
            // Reads FlowInstance.Source.
            get { return this.GetProperty(SourceProperty); }
        }

        /// <summary>
        /// Gets InstanceCanCancelProperty
        /// </summary>
        [Label("是否允许撤销")]
        public static readonly Property<bool> InstanceCanCancelProperty = P<FlowTask>.RegisterView(e => e.InstanceCanCancel, p => p.FlowInstance.CanCancel);
        /// <summary>
        /// 是否允许撤销
        /// </summary>
        public bool InstanceCanCancel
        {
            // Mirrors FlowInstance.CanCancel for this task.
            get { return this.GetProperty(InstanceCanCancelProperty); }
        }

        /// <summary>
        /// Gets FlowInstanceCodeProperty
        /// </summary>
        [Label("流程编码")]
        public static readonly Property<string> FlowInstanceCodeProperty= P<FlowTask>.RegisterView(e => e.FlowInstanceCode, p => p.FlowInstance.Code);
        /// <summary>
        /// 流程编码
        /// </summary>
        public string FlowInstanceCode
        {
            // Reads FlowInstance.Code.
            get { return this.GetProperty(FlowInstanceCodeProperty); }
        }


        /// <summary>
        /// Gets CurrentHandleNamesProperty
        /// </summary>
        [Label("当前处理人")]
        public static readonly Property<string> CurrentHandleNamesProperty = P<FlowTask>.Register(e => e.CurrentHandleNames);
        /// <summary>
        /// 当前处理人
        /// </summary>
        public string CurrentHandleNames
        {
            // Unlike its neighbours in this region, this is a plain settable property rather than
            // a view. FlowTaskConfig removes its column mapping, so the value is neither loaded
            // from nor saved to WF_TASK through a column and holds only what code sets on the
            // entity.
            get { return this.GetProperty(CurrentHandleNamesProperty); }
            set { this.SetProperty(CurrentHandleNamesProperty, value); }
        }


        #endregion
    }
    /// <summary>
    /// Metadata for FlowTask; each step in ConfigMeta changes how the entity maps to storage.
    /// </summary>
    internal class FlowTaskConfig : EntityConfig<FlowTask>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property of FlowTask to WF_TASK, including
            // CurrentHandleNames.
            Meta.MapTable("WF_TASK").MapAllProperties();
            // Must follow MapAllProperties so that the column mapping it created for
            // CurrentHandleNames is removed again.
            Meta.Property(FlowTask.CurrentHandleNamesProperty).DontMapColumn();
            // Enables phantoms for FlowTask as the last metadata step.
            Meta.EnablePhantoms();
        }
    }
}
