/*
 * Describes a workflow definition entity: its name, logical definition ID, state, soft-delete
 * flag, category with its configuration JSON and display text, and published version. The values
 * live in registered managed properties that DesignWorkFlowConfig maps to the WF_DEF table.
 * FlowDefinitionController reads and filters these fields. FlowDefinitionNameNotDuplicateRule
 * keeps Name unique among non-cancelled definitions, and FlowDefinitionRule keeps each category
 * and config pair unique. The attributes attach WorkflowTaskNotificationConifg as its task
 * notification setting and make FlowDefinitionCriteria its query type.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Config;
using System;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{

    /// <summary>
    /// 工作流定义实体
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(FlowDefinitionCriteria))]
    [Label("流程定义")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    [EntityWithConfig(typeof(WorkflowTaskNotificationConifg))]
    [EntityWithConfig(typeof(NoConfig), "流程编码配置项", "流程的流程编码配置规则")]
    public class FlowDefinition : DataEntity, IStateEntity
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public FlowDefinition()
        {

        }

        #region 属性

        /// <summary>
        /// 名称
        /// </summary>
        [Label("流程定义")]
        [Required]
        public static readonly Property<string> NameProperty = P<FlowDefinition>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        [Label("流程定义")]
        public string Name
        {
            // Required; the name rule compares it by exact equality, while the criteria search
            // matches it as a substring.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 流程定义ID
        /// </summary>
        [Label("流程逻辑ID")]
        public static readonly Property<string> DefinitionIdProperty = P<FlowDefinition>.Register(e => e.DefinitionId);
        /// <summary>
        /// 流程定义ID
        /// </summary>
        [Label("流程逻辑ID")]
        public string DefinitionId
        {
            // The controller finds definitions by this value and updates the version by it, and it
            // does not filter those lookups on IsCancel.
            get { return GetProperty(DefinitionIdProperty); }
            set { SetProperty(DefinitionIdProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<FlowDefinition>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public State State
        {
            // The category query compares this state as an int, so enum values are matched by
            // their numeric value.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否已删除
        /// </summary>
        [Label("删除标识")]
        public static readonly Property<bool> IsCancelProperty = P<FlowDefinition>.Register(e => e.IsCancel);
        /// <summary>
        /// 是否已删除
        /// </summary>
        [Label("删除标识")]
        public bool IsCancel
        {
            // Acts as a soft delete: list queries and both duplicate checks skip rows where this
            // is true, while lookups by Id or DefinitionId still return them.
            get { return GetProperty(IsCancelProperty); }
            set { SetProperty(IsCancelProperty, value); }
        }

        /// <summary>
        /// 流程分类
        /// </summary>
        [Label("流程分类")]
        public static readonly Property<string> CategoryNameProperty = P<FlowDefinition>.Register(e => e.CategoryName);
        /// <summary>
        /// 流程分类
        /// </summary>
        [Label("流程分类")]
        public string CategoryName
        {
            // Matched by exact equality in every controller filter, and part of the pair that
            // FlowDefinitionRule checks.
            get { return GetProperty(CategoryNameProperty); }
            set { SetProperty(CategoryNameProperty, value); }
        }

        /// <summary>
        /// 分类配置Json
        /// </summary>
        [Label("分类配置")]
        public static readonly Property<string> CategoryConfigProperty = P<FlowDefinition>.Register(e => e.CategoryConfig);
        /// <summary>
        /// 分类配置Json
        /// </summary>
        [Label("分类配置")]
        public string CategoryConfig
        {
            // Compared as a raw string in Duplicate, so two JSON texts with equal content but
            // different spacing or key order count as different configs.
            get { return GetProperty(CategoryConfigProperty); }
            set { SetProperty(CategoryConfigProperty, value); }
        }


        /// <summary>
        /// 分类配置Json_Display
        /// </summary>
        [Label("分类配置")]
        public static readonly Property<string> CategoryConfigDisplayProperty = P<FlowDefinition>.Register(e => e.CategoryConfigDisplay);
        /// <summary>
        /// 分类配置Json_Display
        /// </summary>
        [Label("分类配置")]
        public string CategoryConfigDisplay
        {
            get { return GetProperty(CategoryConfigDisplayProperty); }
            set { SetProperty(CategoryConfigDisplayProperty, value); }
        }

        /// <summary>
        /// 工作流发布的版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<FlowDefinition>.Register(e => e.Version);
        /// <summary>
        /// 工作流发布的版本
        /// </summary>
        [Label("版本")]
        public int Version
        {
            // UpdateWorkFlowDefVersion writes this value on every row that shares a DefinitionId.
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        #endregion

    }
}
