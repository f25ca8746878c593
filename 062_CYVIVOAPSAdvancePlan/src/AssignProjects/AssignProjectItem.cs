/*
 * Holds one item of an assign project (分配方案). It stores an execution order, flags for continuous
 * assignment and the secondary-resource constraint, four AssignMode settings and an
 * AssignDirection. It also has three child lists of SelectRule, SequenceRule and AssignRule rows,
 * and four string rule properties. Every value is declared as a static registered descriptor and
 * reached only through GetProperty, GetLazyList, GetRefId or GetRefEntity, so the class keeps no
 * fields of its own. The parent AssignProject is held both as AssignProjectId and as an entity
 * reference built on that id, and AssignProjectItemConfig maps the entity to table
 * APS_ASSIGN_PROJECT_ITEM.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// Child entity that sits under AssignProject through the ReferenceType.Parent reference on
    /// AssignProjectIdProperty. It is itself the parent of the rows in its three rule lists, and
    /// each of those rows points back through its own AssignProjectItemIdProperty.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntity]
    [Label("分配方案明细")]
    public class AssignProjectItem : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 执行顺序属性
        /// </summary>
        [Label("执行顺序")]
        public static readonly Property<int> ExecuteOrderProperty =
            P<AssignProjectItem>.Register(e => e.ExecuteOrder);

        /// <summary>
        /// 执行顺序
        /// </summary>
        public int ExecuteOrder
        {
            // Reads through ExecuteOrderProperty, the descriptor registered from this accessor's
            // lambda; the setter writes through the same descriptor, so code using the descriptor
            // directly and code using this property see one value.
            get { return this.GetProperty(ExecuteOrderProperty); }
            set { this.SetProperty(ExecuteOrderProperty, value); }
        }

        /// <summary>
        /// 是否连续分派属性
        /// </summary>
        [Label("是否连续分派")]
        public static readonly Property<bool> IsContinueAssignProperty =
            P<AssignProjectItem>.Register(e => e.IsContinueAssign);

        /// <summary>
        /// 是否连续分派
        /// </summary>
        public bool IsContinueAssign
        {
            get { return GetProperty(IsContinueAssignProperty); }
            set { SetProperty(IsContinueAssignProperty, value); }
        }

        /// <summary>
        /// 是否考虑副资源属性
        /// </summary>
        [Label("考虑副资源约束")]
        public static readonly Property<bool> IsMouldConstraintProperty =
            P<AssignProjectItem>.Register(e => e.IsMouldConstraint);

        /// <summary>
        /// 是否考虑副资源约束
        /// </summary>
        public bool IsMouldConstraint
        {
            get { return GetProperty(IsMouldConstraintProperty); }
            set { SetProperty(IsMouldConstraintProperty, value); }
        }

        /// <summary>
        /// 最早分配方式属性
        /// </summary>
        [Label("分配方式")]
        public static readonly Property<AssignMode> EarliestModeProperty =
            P<AssignProjectItem>.Register(e => e.EarliestMode);

        /// <summary>
        /// 最早分配方式
        /// </summary>
        public AssignMode EarliestMode
        {
            // EarliestMode, LatestMode, AssignEndMode and AssignStartMode share the AssignMode
            // type but each has its own descriptor, so setting one leaves the other three
            // unchanged.
            get { return GetProperty(EarliestModeProperty); }
            set { SetProperty(EarliestModeProperty, value); }
        }

        /// <summary>
        /// 最晚分配方式属性
        /// </summary>
        [Label("分配方式")]
        public static readonly Property<AssignMode> LatestModeProperty =
            P<AssignProjectItem>.Register(e => e.LatestMode);

        /// <summary>
        /// 最晚分配方式
        /// </summary>
        public AssignMode LatestMode
        {
            get { return GetProperty(LatestModeProperty); }
            set { SetProperty(LatestModeProperty, value); }
        }

        /// <summary>
        /// 分配结束方式属性
        /// </summary>
        [Label("分配方式")]
        public static readonly Property<AssignMode> AssignEndModeProperty =
            P<AssignProjectItem>.Register(e => e.AssignEndMode);

        /// <summary>
        /// 分配结束方式
        /// </summary>
        public AssignMode AssignEndMode
        {
            get { return GetProperty(AssignEndModeProperty); }
            set { SetProperty(AssignEndModeProperty, value); }
        }

        /// <summary>
        /// 分配开始方式属性
        /// </summary>
        [Label("分配方式")]
        public static readonly Property<AssignMode> AssignStartModeProperty =
            P<AssignProjectItem>.Register(e => e.AssignStartMode);

        /// <summary>
        /// 分配开始方式
        /// </summary>
        public AssignMode AssignStartMode
        {
            get { return GetProperty(AssignStartModeProperty); }
            set { SetProperty(AssignStartModeProperty, value); }
        }

        /// <summary>
        /// 筛选规则列表属性
        /// </summary>
        public static readonly ListProperty<EntityList<SelectRule>> SelectRuleListProperty =
            P<AssignProjectItem>.RegisterList(e => e.SelectRuleList);

        /// <summary>
        /// 筛选规则列表
        /// </summary>
        public EntityList<SelectRule> SelectRuleList
        {
            // There is no setter: the list comes from GetLazyList on SelectRuleListProperty, so
            // SelectRule children are added or removed on the returned EntityList, never by
            // assigning a new list.
            get { return this.GetLazyList(SelectRuleListProperty); }
        }

        /// <summary>
        /// 排序规则列表属性
        /// </summary>
        public static readonly ListProperty<EntityList<SequenceRule>> SequenceRuleListProperty =
            P<AssignProjectItem>.RegisterList(e => e.SequenceRuleList);

        /// <summary>
        /// 排序规则列表
        /// </summary>
        public EntityList<SequenceRule> SequenceRuleList
        {
            // Read-only like SelectRuleList; SequenceRule rows link back here through their
            // AssignProjectItemIdProperty.
            get { return this.GetLazyList(SequenceRuleListProperty); }
        }

        /// <summary>
        /// 分配规则列表属性
        /// </summary>
        public static readonly ListProperty<EntityList<AssignRule>> AssignRuleListProperty =
            P<AssignProjectItem>.RegisterList(e => e.AssignRuleList);

        /// <summary>
        /// 分配规则列表
        /// </summary>
        public EntityList<AssignRule> AssignRuleList
        {
            // Read-only like the other two lists; holds the AssignRule rows whose
            // AssignProjectItemId points to this item.
            get { return this.GetLazyList(AssignRuleListProperty); }
        }

        /// <summary>
        /// 分配方向属性
        /// </summary>
        [Label("分配方向")]
        public static readonly Property<AssignDirection> AssignDirectionProperty =
            P<AssignProjectItem>.Register(e => e.AssignDirection);

        /// <summary>
        /// 分配方向
        /// </summary>
        public AssignDirection AssignDirection
        {
            // AssignDirection is stored on the item, not on the individual rules in its lists.
            get { return GetProperty(AssignDirectionProperty); }
            set { SetProperty(AssignDirectionProperty, value); }
        }

        /// <summary>
        /// 分配方案引用属性
        /// </summary>
        public static readonly IRefIdProperty AssignProjectIdProperty =
            P<AssignProjectItem>.RegisterRefId(e => e.AssignProjectId, ReferenceType.Parent);

        /// <summary>
        /// 分配方案引用
        /// </summary>
        public double AssignProjectId
        {
            // The value from GetRefId is cast to double, the type every parent id in these
            // entities uses. AssignProjectIdProperty is registered with ReferenceType.Parent,
            // which marks AssignProject as the parent side of the link.
            get { return (double)(this.GetRefId(AssignProjectIdProperty)); }
            set { SetRefId(AssignProjectIdProperty, value); }
        }


        /// <summary>
        /// 分配方案属性
        /// </summary>
        public static readonly RefEntityProperty<AssignProject> AssignProjectProperty =
            P<AssignProjectItem>.RegisterRef(e => e.AssignProject, AssignProjectIdProperty);

        /// <summary>
        /// 分配方案
        /// </summary>
        public AssignProject AssignProject
        {
            // AssignProjectProperty was registered against AssignProjectIdProperty, so this entity
            // reference and AssignProjectId describe the same parent link rather than two separate
            // ones.
            get { return this.GetRefEntity(AssignProjectProperty); }
            set { this.SetRefEntity(AssignProjectProperty, value); }
        }



        /// <summary>
        /// 筛选规则属性
        /// </summary>
        [Label("筛选规则")]
        public static readonly Property<string> SelectRulesProperty =
            P<AssignProjectItem>.Register(e => e.SelectRules);
        /// <summary>
        /// 筛选规则
        /// </summary>
        public string SelectRules
        {
            // String form of rules kept beside the SelectRuleList, SequenceRuleList and
            // AssignRuleList child lists; nothing in this class converts between a string and its
            // list.
            get { return this.GetProperty(SelectRulesProperty); }
            set { this.SetProperty(SelectRulesProperty, value); }
        }

        /// <summary>
        /// 排序规则属性
        /// </summary>
        [Label("排序规则")]
        public static readonly Property<string> SequenceRulesProperty =
            P<AssignProjectItem>.Register(e => e.SequenceRules);
        /// <summary>
        /// 排序规则
        /// </summary>
        public string SequenceRules
        {
            get { return this.GetProperty(SequenceRulesProperty); }
            set { this.SetProperty(SequenceRulesProperty, value); }
        }

        /// <summary>
        /// 分配规则属性
        /// </summary>
        [Label("分配规则")]
        public static readonly Property<string> AssignRulesProperty =
            P<AssignProjectItem>.Register(e => e.AssignRules);
        /// <summary>
        /// 分配规则
        /// </summary>
        public string AssignRules
        {
            get { return this.GetProperty(AssignRulesProperty); }
            set { this.SetProperty(AssignRulesProperty, value); }
        }

        /// <summary>
        /// 执行选项规则属性
        /// </summary>
        [Label("执行选项")]
        public static readonly Property<string> ExecutionOptionRulesProperty =
            P<AssignProjectItem>.Register(e => e.ExecutionOptionRules);
        /// <summary>
        /// 执行选项规则
        /// </summary>
        public string ExecutionOptionRules
        {
            // ExecutionOptionRules has no matching child list, unlike the three rule strings above
            // it.
            get { return this.GetProperty(ExecutionOptionRulesProperty); }
            set { this.SetProperty(ExecutionOptionRulesProperty, value); }
        }

    }


    /// <summary>
    /// Metadata configuration for AssignProjectItem; only ConfigMeta is overridden.
    /// </summary>
    internal class AssignProjectItemConfig : EntityConfig<AssignProjectItem>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to APS_ASSIGN_PROJECT_ITEM and maps its registered properties in
            // one chained call; unlike SelectRuleConfig, no column here gets a separate length
            // setting.
            this.Meta.MapTable("APS_ASSIGN_PROJECT_ITEM").MapAllProperties();

            // Applied after the table mapping on the same Meta, in the same order as
            // AssignRuleConfig and SelectRuleConfig.
            this.Meta.EnablePhantoms();
        }
    }
}
