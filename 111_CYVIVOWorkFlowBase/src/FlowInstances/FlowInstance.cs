/*
 * Holds one workflow run as a persisted root entity, mapped to a table by FlowInstanceConfig and
 * queried through FlowInstanceCriteria. Each value lives in a managed property registered through
 * P<FlowInstance>, and the accessors only read or write that property. References to the starter,
 * canceler and flow definition each pair a double id property with an entity property built on it.
 * Three read-only view properties take their values from the referenced FlowDefinition.
 * CurrentHandleNames has no column and is filled by FlowInstanceBaseController when instances are
 * listed.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using System.Linq.Expressions;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 工作流实例
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FlowInstanceCriteria))]
    [DisplayMember("Code")]
    [Label("工作流实例")]
    public class FlowInstance : DataEntity
    {
        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<FlowInstance>.Register(e => e.Code);
        /// <summary>
        /// Display member of the entity, and matched by substring when the criteria Code is filled.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set {SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 实例ID
        /// </summary>
        [Label("实例ID")]
        public static readonly Property<string> WorkflowInstanceIdProperty = P<FlowInstance>.Register(e => e.WorkflowInstanceId);
        /// <summary>
        /// Stored as plain text with no reference registration, unlike FlowDefinitionId, so nothing
        /// here loads or checks what it names.
        /// </summary>
        public string WorkflowInstanceId
        {
            get { return GetProperty(WorkflowInstanceIdProperty); }
            set {SetProperty(WorkflowInstanceIdProperty, value); }
        }

        /// <summary>
        /// 蓝图ID
        /// </summary>
        [Label("蓝图ID")]
        public static readonly Property<string> WorkflowBlueprintIdProperty = P<FlowInstance>.Register(e => e.WorkflowBlueprintId);
        public string WorkflowBlueprintId
        {
            get { return GetProperty(WorkflowBlueprintIdProperty); }
            set {SetProperty(WorkflowBlueprintIdProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<FlowInstance>.Register(e => e.Version);
        /// <summary>
        /// A plain int value that nothing in this class changes, so any increment is up to the code
        /// that saves the instance.
        /// </summary>
        public int Version
        {
            get { return GetProperty(VersionProperty); }
            set {SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 终止原因
        /// </summary>
        [Label("终止原因")]
        [MaxLength(1000)]
        public static readonly Property<string> CancelReasonProperty = P<FlowInstance>.Register(e => e.CancelReason);
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set {SetProperty(CancelReasonProperty, value); }
        }

        /// <summary>
        /// 发起人
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty StarterIdProperty = P<FlowInstance>.RegisterRefId<double>(e => e.StarterId);
        /// <summary>
        /// Non-nullable, so every instance carries a starter id; the criteria copy of this id is
        /// nullable so that filter can be left out.
        /// </summary>
        public double StarterId
        {
            // The cast to double matches the RegisterRefId<double> key type used for this
            // property.
            get { return (double)GetRefId(StarterIdProperty);}
            set { SetRefId(StarterIdProperty, value); }
        }
        /// <summary>
        /// Built on StarterIdProperty, so the Employee returned here is the one StarterId points
        /// at.
        /// </summary>
        public static readonly RefEntityProperty<Employee> StarterProperty = P<FlowInstance>.RegisterRef(e => e.Starter, StarterIdProperty);
        public Employee Starter
        {
            get { return GetRefEntity(StarterProperty); }
            set { SetRefEntity(StarterProperty, value); }
        }

        /// <summary>
        /// 流程状态
        /// </summary>
        [Label("流程状态")]
        public static readonly Property<WorkFlowStatus> WorkFlowStatusProperty = P<FlowInstance>.Register(e => e.WorkFlowStatus);
        /// <summary>
        /// Only instances in Unsent or Flowing status get CurrentHandleNames filled by
        /// GetFlowInstances; the others are left untouched there.
        /// </summary>
        public WorkFlowStatus WorkFlowStatus
        {
            get { return GetProperty(WorkFlowStatusProperty); }
            set {SetProperty(WorkFlowStatusProperty, value); }
        }

        /// <summary>
        /// 流程定义
        /// </summary>
        [Label("流程定义")]
        public static readonly IRefIdProperty FlowDefinitionIdProperty = P<FlowInstance>.RegisterRefId<double>(e => e.FlowDefinitionId);
        /// <summary>
        /// Required reference, and FlowDefinitionName, WorkFlowDefinitionId and FlowCategoryName
        /// all read their values through the definition it points at.
        /// </summary>
        public double FlowDefinitionId
        {
            get { return (double)GetRefId(FlowDefinitionIdProperty);}
            set { SetRefId(FlowDefinitionIdProperty, value); }
        }
        public static readonly RefEntityProperty<FlowDefinition> FlowDefinitionProperty = P<FlowInstance>.RegisterRef(e => e.FlowDefinition, FlowDefinitionIdProperty);
        public FlowDefinition FlowDefinition
        {
            get { return GetRefEntity(FlowDefinitionProperty); }
            set { SetRefEntity(FlowDefinitionProperty, value); }
        }

        /// <summary>
        /// 终止人
        /// </summary>
        [Label("终止人")]
        public static readonly IRefIdProperty CancelerIdProperty = P<FlowInstance>.RegisterRefId<double>(e => e.CancelerId);
        /// <summary>
        /// Nullable, unlike StarterId, so an instance can be saved with no canceler; the getter
        /// casts to double? to carry that null through.
        /// </summary>
        public double? CancelerId
        {
            get { return (double?)GetRefNullableId(CancelerIdProperty);}
            set { SetRefNullableId(CancelerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CancelerProperty = P<FlowInstance>.RegisterRef(e => e.Canceler, CancelerIdProperty);
        public Employee Canceler
        {
            get { return GetRefEntity(CancelerProperty); }
            set { SetRefEntity(CancelerProperty, value); }
        }

        /// <summary>
        /// Child list of process records belonging to this instance.
        /// </summary>
        public static readonly ListProperty<EntityList<FlowProcessRecord>> ProcessRecListProperty = P<FlowInstance>.RegisterList<EntityList<FlowProcessRecord>>(e => e.ProcessRecList);
        public EntityList<FlowProcessRecord> ProcessRecList
        {
            // GetLazyList loads the records when the property is first read, not together with the
            // instance itself.
            get { return GetLazyList(ProcessRecListProperty); }
        }

        /// <summary>
        /// 流程描述
        /// </summary>
        [Label("流程描述")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<FlowInstance>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [MaxLength(100)]
        [Label("流程来源")]
        public static readonly Property<string> SourceProperty = P<FlowInstance>.Register(e => e.Source);
        /// <summary>
        /// Source and SourceId carry MaxLength(100), while SourceType has no length attribute.
        /// </summary>
        public string Source
        {
            get { return GetProperty(SourceProperty); }
            set {SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("流程来源类型")]
        public static readonly Property<string> SourceTypeProperty = P<FlowInstance>.Register(e => e.SourceType);
        public string SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set {SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 来源Id
        /// </summary>
        [MaxLength(100)]
        [Label("流程来源Id")]
        public static readonly Property<string> SourceIdProperty = P<FlowInstance>.Register(e => e.SourceId);
        public string SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set {SetProperty(SourceIdProperty, value); }
        }

        /// <summary>
        /// 是否允许终止
        /// </summary>
        [Label("是否允许撤销")]
        public static readonly Property<bool> CanCancelProperty = P<FlowInstance>.Register(e => e.CanCancel);
        /// <summary>
        /// A stored flag only; this class enforces nothing when it is false, so any check belongs
        /// to the code that performs the cancel.
        /// </summary>
        public bool CanCancel
        {
            get { return GetProperty(CanCancelProperty); }
            set { SetProperty(CanCancelProperty, value); }
        }

        /// <summary>
        /// 工作流名称
        /// </summary>
        [Label("工作流名称")]
        public static readonly Property<string> FlowDefinitionNameProperty = P<FlowInstance>.RegisterView(e => e.FlowDefinitionName, p => p.FlowDefinition.Name);
        /// <summary>
        /// View property with no setter, taken from FlowDefinition.Name; GetFlowInstances asks for
        /// view properties with LoadWithViewProperty so it is available in listings.
        /// </summary>
        public string FlowDefinitionName
        {
            get { return GetProperty(FlowDefinitionNameProperty); }
        }

        /// <summary>
        /// 定义ID
        /// </summary>
        [Label("工作流定义ID")]
        public static readonly Property<string> WorkFlowDefinitionIdProperty = P<FlowInstance>.RegisterView(e => e.WorkFlowDefinitionId, p => p.FlowDefinition.DefinitionId);
        /// <summary>
        /// Read from FlowDefinition.DefinitionId the same way, giving the definition's string id
        /// without loading the definition separately.
        /// </summary>
        public string WorkFlowDefinitionId
        {
            get { return GetProperty(WorkFlowDefinitionIdProperty); }
        }

        /// <summary>
        /// 当前处理人
        /// </summary>
        [Label("当前处理人")]
        public static readonly Property<string> CurrentHandleNamesProperty = P<FlowInstance>.Register(e => e.CurrentHandleNames);
        /// <summary>
        /// FlowInstanceConfig maps no column for this, and GetFlowInstances sets it to the handler
        /// names of the instance's open tasks joined by ';'.
        /// </summary>
        public string CurrentHandleNames
        {
            get { return GetProperty(CurrentHandleNamesProperty); }
            set { SetProperty(CurrentHandleNamesProperty, value); }
        }

        /// <summary>
        /// 流程分类
        /// </summary>
        [Label("流程分类")]
        public static readonly Property<string> FlowCategoryNameProperty = P<FlowInstance>.RegisterView(e => e.FlowCategoryName, p => p.FlowDefinition.CategoryName);
        /// <summary>
        /// Read from FlowDefinition.CategoryName like the other view properties.
        /// </summary>
        public string FlowCategoryName
        {
            get { return GetProperty(FlowCategoryNameProperty); }
        }

        #endregion
    }

}
