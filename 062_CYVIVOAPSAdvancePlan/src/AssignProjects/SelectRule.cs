/*
 * Describes one filter condition under an AssignProjectItem. It holds a SelectProperty to test, an
 * OperatorType, a TargetValue, an optional LogicalType, TargetCode and TargetType strings, and an
 * ExecuteOrder. The parent item is held as AssignProjectItemId and as the AssignProjectItem entity
 * registered on that id. Values go through static registered descriptors, and SelectRuleConfig
 * maps the entity to APS_ASSIGN_SELECT_RULE, giving TargetType its own column length.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// Rows of this type make up AssignProjectItem.SelectRuleList; each row points back to its
    /// item.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntity]
    [Label("筛选规则")]
    public class SelectRule : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 属性属性
        /// </summary>
        [Label("属性")]
        public static readonly Property<SelectProperty> PropertyProperty =
            P<SelectRule>.Register(e => e.Property);

        /// <summary>
        /// 属性
        /// </summary>
        public SelectProperty Property
        {
            // The chosen SelectProperty can be passed to the GetTargetType extension, which
            // returns the string from its SelectPropertyAttribute, or "Str" when none is set.
            get { return GetProperty(PropertyProperty); }
            set { SetProperty(PropertyProperty, value); }
        }

        /// <summary>
        /// 值属性
        /// </summary>
        [Label("值")]
        public static readonly Property<string> TargetValueProperty =
            P<SelectRule>.Register(e => e.TargetValue);

        /// <summary>
        /// 值
        /// </summary>
        public string TargetValue
        {
            // TargetValue is a plain string whatever SelectProperty is chosen; no typed conversion
            // happens in this class.
            get { return GetProperty(TargetValueProperty); }
            set { SetProperty(TargetValueProperty, value); }
        }

        /// <summary>
        /// 逻辑类型属性
        /// </summary>
        [Label("逻辑运算符")]
        public static readonly Property<LogicalType?> LogicalTypeProperty =
            P<SelectRule>.Register(e => e.LogicalType);

        /// <summary>
        /// 逻辑类型
        /// </summary>
        public LogicalType? LogicalType
        {
            // Nullable, unlike the other enum-typed properties here, so a rule can be stored with
            // no logical operator at all.
            get { return GetProperty(LogicalTypeProperty); }
            set { SetProperty(LogicalTypeProperty, value); }
        }

        /// <summary>
        /// 操作符属性
        /// </summary>
        [Label("操作运算符")]
        public static readonly Property<OperatorType> OperatorTypeProperty =
            P<SelectRule>.Register(e => e.OperatorType);

        /// <summary>
        /// 操作符
        /// </summary>
        public OperatorType OperatorType
        {
            // OperatorType is non-nullable, so every stored rule carries some operator value.
            get { return GetProperty(OperatorTypeProperty); }
            set { SetProperty(OperatorTypeProperty, value); }
        }

        /// <summary>
        /// 执行顺序属性
        /// </summary>
        [Label("执行顺序")]
        public static readonly Property<int> ExecuteOrderProperty =
            P<SelectRule>.Register(e => e.ExecuteOrder);

        /// <summary>
        /// 执行顺序
        /// </summary>
        public int ExecuteOrder
        {
            // Kept per row; this class does not sort by it or check it for duplicates.
            get { return this.GetProperty(ExecuteOrderProperty); }
            set { this.SetProperty(ExecuteOrderProperty, value); }
        }

        /// <summary>
        /// 分配方案明细引用属性
        /// </summary>
        public static readonly IRefIdProperty AssignProjectItemIdProperty =
            P<SelectRule>.RegisterRefId(e => e.AssignProjectItemId, ReferenceType.Parent);

        /// <summary>
        /// 分配方案明细引用
        /// </summary>
        public double AssignProjectItemId
        {
            // Cast to double like the other parent ids; ReferenceType.Parent marks
            // AssignProjectItem as the parent side.
            get { return (double)(this.GetRefId(AssignProjectItemIdProperty)); }
            set { SetRefId(AssignProjectItemIdProperty, value); }
        }


        /// <summary>
        /// 分配方案明细属性
        /// </summary>
        public static readonly RefEntityProperty<AssignProjectItem> AssignProjectItemProperty =
            P<SelectRule>.RegisterRef(e => e.AssignProjectItem, AssignProjectItemIdProperty);

        /// <summary>
        /// 分配方案明细
        /// </summary>
        public AssignProjectItem AssignProjectItem
        {
            // Registered on AssignProjectItemIdProperty, so this reference and AssignProjectItemId
            // are one parent link.
            get { return this.GetRefEntity(AssignProjectItemProperty); }
            set { this.SetRefEntity(AssignProjectItemProperty, value); }
        }

        /// <summary>
        /// 目标编码属性
        /// </summary>
        [Label("目标编码")]
        public static readonly Property<string> TargetCodeProperty =
            P<SelectRule>.Register(e => e.TargetCode);
        /// <summary>
        /// 目标编码
        /// </summary>
        public string TargetCode
        {
            // Free string, not a reference property, so nothing here ties TargetCode to another
            // entity.
            get { return this.GetProperty(TargetCodeProperty); }
            set { this.SetProperty(TargetCodeProperty, value); }
        }

        /// <summary>
        /// 目标类型属性
        /// </summary>
        [Label("目标类型")]
        [MaxLength(2000)]
        public static readonly Property<string> TargetTypeProperty =
            P<SelectRule>.Register(e => e.TargetType);
        /// <summary>
        /// 目标类型
        /// </summary>
        public string TargetType
        {
            // Its column length is set separately in SelectRuleConfig, after the bulk property
            // mapping.
            get { return this.GetProperty(TargetTypeProperty); }
            set { this.SetProperty(TargetTypeProperty, value); }
        }

    }


    internal class SelectRuleConfig : EntityConfig<SelectRule>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_ASSIGN_SELECT_RULE").MapAllProperties();

            // Only this property gets a column length of its own here, applied after
            // MapAllProperties has mapped the rest.
            this.Meta.Property(SelectRule.TargetTypeProperty).ColumnMeta.HasLength(4000);

            this.Meta.EnablePhantoms();
        }
    }
}
