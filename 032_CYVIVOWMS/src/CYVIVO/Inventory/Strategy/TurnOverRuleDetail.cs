/*
 * Child entity for one row of a turnover rule. It points to its parent TurnOverRule and holds
 * optional order type, transaction, customer and department fields, plus five numbered groups of
 * lot sort and range settings. Each group has the same seven fields: sort field, sort type, equal
 * value, lower and upper limit, lower and upper day limit, and a lot-count upper limit. Every
 * value is nullable except the parent id, so a row can leave whole groups empty. Values are read
 * and written through registered static property descriptors, and TurnOverRuleDetailConfig maps
 * them to a table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 周转规则明细：适用的单据类型/事务/客户/部门，与最多五组批次排序与筛选条件。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("周转规则明细")]
    public class TurnOverRuleDetail : DataEntity
    {
        /// <summary>
        /// 周转规则
        /// </summary>
        [Label("周转规则")]
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<TurnOverRuleDetail>.RegisterRefId(e => e.TurnOverRuleId, ReferenceType.Parent);
        /// <summary>
        /// Non-nullable: the value is cast from GetRefId to double, so every detail row is expected
        /// to have a parent rule. It is registered with ReferenceType.Parent, which ties it to
        /// TurnOverRule.DetailList.
        /// </summary>
        public double TurnOverRuleId
        {
            get { return (double)GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }
        /// <summary>
        /// Registered on TurnOverRuleIdProperty, so this reference and TurnOverRuleId describe the
        /// same parent link, keyed by that id.
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<TurnOverRuleDetail>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
        /// <summary>
        /// 周转规则
        /// </summary>
        public TurnOverRule TurnOverRule
        {
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<TurnOverRuleDetail>.Register(e => e.OrderType);
        /// <summary>
        /// Nullable, unlike the parent id; it uses the same OrderType enum as
        /// TurnOverRule.OrderType, but it is stored separately from it.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 事务
        /// </summary>
        [Label("事务")]
        public static readonly Property<double?> TransactionIdProperty = P<TurnOverRuleDetail>.Register(e => e.TransactionId);
        /// <summary>
        /// A plain nullable double registered with Register, not RegisterRefId, so unlike
        /// TurnOverRuleId it has no reference property or parent link attached.
        /// </summary>
        public double? TransactionId
        {
            get { return GetProperty(TransactionIdProperty); }
            set { SetProperty(TransactionIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<TurnOverRuleDetail>.Register(e => e.CustomerId);
        /// <summary>
        /// Also a plain nullable id with no reference property; it is stored independently of the
        /// parent rule's own CustomerId.
        /// </summary>
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]
        public static readonly Property<double?> DepartmentIdProperty = P<TurnOverRuleDetail>.Register(e => e.DepartmentId);
        /// <summary>
        /// Same pattern as TransactionId and CustomerId: a nullable id with no linked entity.
        /// </summary>
        public double? DepartmentId
        {
            get { return GetProperty(DepartmentIdProperty); }
            set { SetProperty(DepartmentIdProperty, value); }
        }

        /// <summary>
        /// 排序字段1
        /// </summary>
        [Label("排序字段1")]
        public static readonly Property<SortField?> SortField1Property = P<TurnOverRuleDetail>.Register(e => e.SortField1);
        /// <summary>
        /// First of five groups that repeat the same seven properties with suffixes 1 to 5. Each
        /// group has its own properties and columns, so editing group 1 never changes another
        /// group.
        /// </summary>
        public SortField? SortField1
        {
            get { return GetProperty(SortField1Property); }
            set { SetProperty(SortField1Property, value); }
        }

        /// <summary>
        /// 排序方式1
        /// </summary>
        [Label("排序方式1")]
        public static readonly Property<SortType?> SortType1Property = P<TurnOverRuleDetail>.Register(e => e.SortType1);
        /// <summary>
        /// SortType1 is nullable separately from SortField1, so a sort field can be stored without
        /// a sort type, and a sort type without a field.
        /// </summary>
        public SortType? SortType1
        {
            get { return GetProperty(SortType1Property); }
            set { SetProperty(SortType1Property, value); }
        }

        /// <summary>
        /// 等于值1
        /// </summary>
        [Label("等于值1")]
        public static readonly Property<string> EqualValue1Property = P<TurnOverRuleDetail>.Register(e => e.EqualValue1);
        /// <summary>
        /// The only string in the group. It has no MaxLength attribute, unlike Code and Name on
        /// TurnOverRule.
        /// </summary>
        public string EqualValue1
        {
            get { return GetProperty(EqualValue1Property); }
            set { SetProperty(EqualValue1Property, value); }
        }

        /// <summary>
        /// 下限1
        /// </summary>
        [Label("下限1")]
        public static readonly Property<decimal?> LowerLimit1Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimit1);
        /// <summary>
        /// LowerLimit1 and UpperLimit1 are independent nullable decimals; the entity stores them as
        /// given and enforces no relation between them.
        /// </summary>
        public decimal? LowerLimit1
        {
            get { return GetProperty(LowerLimit1Property); }
            set { SetProperty(LowerLimit1Property, value); }
        }

        /// <summary>
        /// 上限1
        /// </summary>
        [Label("上限1")]
        public static readonly Property<decimal?> UpperLimit1Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimit1);
        public decimal? UpperLimit1
        {
            get { return GetProperty(UpperLimit1Property); }
            set { SetProperty(UpperLimit1Property, value); }
        }

        /// <summary>
        /// 下限天数1
        /// </summary>
        [Label("下限天数1")]
        public static readonly Property<decimal?> LowerLimitDay1Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimitDay1);
        /// <summary>
        /// The day limits are decimal? rather than an integer type, so a fractional day count can
        /// be stored.
        /// </summary>
        public decimal? LowerLimitDay1
        {
            get { return GetProperty(LowerLimitDay1Property); }
            set { SetProperty(LowerLimitDay1Property, value); }
        }

        /// <summary>
        /// 上限天数1
        /// </summary>
        [Label("上限天数1")]
        public static readonly Property<decimal?> UpperLimitDay1Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimitDay1);
        public decimal? UpperLimitDay1
        {
            get { return GetProperty(UpperLimitDay1Property); }
            set { SetProperty(UpperLimitDay1Property, value); }
        }

        /// <summary>
        /// 批次数上限1
        /// </summary>
        [Label("批次数上限1")]
        public static readonly Property<int?> LotCountUpperLimit1Property = P<TurnOverRuleDetail>.Register(e => e.LotCountUpperLimit1);
        /// <summary>
        /// The group's only int? field, so it holds whole numbers; null and zero are stored as
        /// different values.
        /// </summary>
        public int? LotCountUpperLimit1
        {
            get { return GetProperty(LotCountUpperLimit1Property); }
            set { SetProperty(LotCountUpperLimit1Property, value); }
        }

        /// <summary>
        /// 排序字段2
        /// </summary>
        [Label("排序字段2")]
        public static readonly Property<SortField?> SortField2Property = P<TurnOverRuleDetail>.Register(e => e.SortField2);
        /// <summary>
        /// Second group: the same seven properties as group 1, in the same order, with suffix 2.
        /// </summary>
        public SortField? SortField2
        {
            get { return GetProperty(SortField2Property); }
            set { SetProperty(SortField2Property, value); }
        }

        /// <summary>
        /// 排序方式2
        /// </summary>
        [Label("排序方式2")]
        public static readonly Property<SortType?> SortType2Property = P<TurnOverRuleDetail>.Register(e => e.SortType2);
        /// <summary>
        /// SortType2 pairs only with SortField2; each group carries its own sort type, independent
        /// of SortType1.
        /// </summary>
        public SortType? SortType2
        {
            get { return GetProperty(SortType2Property); }
            set { SetProperty(SortType2Property, value); }
        }

        /// <summary>
        /// 等于值2
        /// </summary>
        [Label("等于值2")]
        public static readonly Property<string> EqualValue2Property = P<TurnOverRuleDetail>.Register(e => e.EqualValue2);
        /// <summary>
        /// EqualValue2 is again free text with no length attribute.
        /// </summary>
        public string EqualValue2
        {
            get { return GetProperty(EqualValue2Property); }
            set { SetProperty(EqualValue2Property, value); }
        }

        /// <summary>
        /// 下限2
        /// </summary>
        [Label("下限2")]
        public static readonly Property<decimal?> LowerLimit2Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimit2);
        /// <summary>
        /// LowerLimit2 and UpperLimit2 are nullable decimals, and as in group 1 no ordering is
        /// enforced between them.
        /// </summary>
        public decimal? LowerLimit2
        {
            get { return GetProperty(LowerLimit2Property); }
            set { SetProperty(LowerLimit2Property, value); }
        }

        /// <summary>
        /// 上限2
        /// </summary>
        [Label("上限2")]
        public static readonly Property<decimal?> UpperLimit2Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimit2);
        public decimal? UpperLimit2
        {
            get { return GetProperty(UpperLimit2Property); }
            set { SetProperty(UpperLimit2Property, value); }
        }

        /// <summary>
        /// 下限天数2
        /// </summary>
        [Label("下限天数2")]
        public static readonly Property<decimal?> LowerLimitDay2Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimitDay2);
        /// <summary>
        /// Day limits for group 2 are decimal? as well, independent of the plain limits above them.
        /// </summary>
        public decimal? LowerLimitDay2
        {
            get { return GetProperty(LowerLimitDay2Property); }
            set { SetProperty(LowerLimitDay2Property, value); }
        }

        /// <summary>
        /// 上限天数2
        /// </summary>
        [Label("上限天数2")]
        public static readonly Property<decimal?> UpperLimitDay2Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimitDay2);
        public decimal? UpperLimitDay2
        {
            get { return GetProperty(UpperLimitDay2Property); }
            set { SetProperty(UpperLimitDay2Property, value); }
        }

        /// <summary>
        /// 批次数上限2
        /// </summary>
        [Label("批次数上限2")]
        public static readonly Property<int?> LotCountUpperLimit2Property = P<TurnOverRuleDetail>.Register(e => e.LotCountUpperLimit2);
        /// <summary>
        /// LotCountUpperLimit2 is int?, limited to whole numbers within the int range.
        /// </summary>
        public int? LotCountUpperLimit2
        {
            get { return GetProperty(LotCountUpperLimit2Property); }
            set { SetProperty(LotCountUpperLimit2Property, value); }
        }

        /// <summary>
        /// 排序字段3
        /// </summary>
        [Label("排序字段3")]
        public static readonly Property<SortField?> SortField3Property = P<TurnOverRuleDetail>.Register(e => e.SortField3);
        /// <summary>
        /// Third group, with suffix 3, registered the same way as groups 1 and 2.
        /// </summary>
        public SortField? SortField3
        {
            get { return GetProperty(SortField3Property); }
            set { SetProperty(SortField3Property, value); }
        }

        /// <summary>
        /// 排序方式3
        /// </summary>
        [Label("排序方式3")]
        public static readonly Property<SortType?> SortType3Property = P<TurnOverRuleDetail>.Register(e => e.SortType3);
        public SortType? SortType3
        {
            get { return GetProperty(SortType3Property); }
            set { SetProperty(SortType3Property, value); }
        }

        /// <summary>
        /// 等于值3
        /// </summary>
        [Label("等于值3")]
        public static readonly Property<string> EqualValue3Property = P<TurnOverRuleDetail>.Register(e => e.EqualValue3);
        /// <summary>
        /// EqualValue3 is a string, while the limits below are decimals, so one group can hold a
        /// text value and numeric bounds side by side.
        /// </summary>
        public string EqualValue3
        {
            get { return GetProperty(EqualValue3Property); }
            set { SetProperty(EqualValue3Property, value); }
        }

        /// <summary>
        /// 下限3
        /// </summary>
        [Label("下限3")]
        public static readonly Property<decimal?> LowerLimit3Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimit3);
        public decimal? LowerLimit3
        {
            get { return GetProperty(LowerLimit3Property); }
            set { SetProperty(LowerLimit3Property, value); }
        }

        /// <summary>
        /// 上限3
        /// </summary>
        [Label("上限3")]
        public static readonly Property<decimal?> UpperLimit3Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimit3);
        public decimal? UpperLimit3
        {
            get { return GetProperty(UpperLimit3Property); }
            set { SetProperty(UpperLimit3Property, value); }
        }

        /// <summary>
        /// 下限天数3
        /// </summary>
        [Label("下限天数3")]
        public static readonly Property<decimal?> LowerLimitDay3Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimitDay3);
        /// <summary>
        /// Day limits for group 3, decimal? like those of the other groups.
        /// </summary>
        public decimal? LowerLimitDay3
        {
            get { return GetProperty(LowerLimitDay3Property); }
            set { SetProperty(LowerLimitDay3Property, value); }
        }

        /// <summary>
        /// 上限天数3
        /// </summary>
        [Label("上限天数3")]
        public static readonly Property<decimal?> UpperLimitDay3Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimitDay3);
        public decimal? UpperLimitDay3
        {
            get { return GetProperty(UpperLimitDay3Property); }
            set { SetProperty(UpperLimitDay3Property, value); }
        }

        /// <summary>
        /// 批次数上限3
        /// </summary>
        [Label("批次数上限3")]
        public static readonly Property<int?> LotCountUpperLimit3Property = P<TurnOverRuleDetail>.Register(e => e.LotCountUpperLimit3);
        /// <summary>
        /// Lot-count limit for group 3, int? like the others.
        /// </summary>
        public int? LotCountUpperLimit3
        {
            get { return GetProperty(LotCountUpperLimit3Property); }
            set { SetProperty(LotCountUpperLimit3Property, value); }
        }

        /// <summary>
        /// 排序字段4
        /// </summary>
        [Label("排序字段4")]
        public static readonly Property<SortField?> SortField4Property = P<TurnOverRuleDetail>.Register(e => e.SortField4);
        /// <summary>
        /// Fourth group, with suffix 4; the same seven fields and the same nullable types.
        /// </summary>
        public SortField? SortField4
        {
            get { return GetProperty(SortField4Property); }
            set { SetProperty(SortField4Property, value); }
        }

        /// <summary>
        /// 排序方式4
        /// </summary>
        [Label("排序方式4")]
        public static readonly Property<SortType?> SortType4Property = P<TurnOverRuleDetail>.Register(e => e.SortType4);
        public SortType? SortType4
        {
            get { return GetProperty(SortType4Property); }
            set { SetProperty(SortType4Property, value); }
        }

        /// <summary>
        /// 等于值4
        /// </summary>
        [Label("等于值4")]
        public static readonly Property<string> EqualValue4Property = P<TurnOverRuleDetail>.Register(e => e.EqualValue4);
        /// <summary>
        /// Free-text equal value for group 4, with no length attribute.
        /// </summary>
        public string EqualValue4
        {
            get { return GetProperty(EqualValue4Property); }
            set { SetProperty(EqualValue4Property, value); }
        }

        /// <summary>
        /// 下限4
        /// </summary>
        [Label("下限4")]
        public static readonly Property<decimal?> LowerLimit4Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimit4);
        public decimal? LowerLimit4
        {
            get { return GetProperty(LowerLimit4Property); }
            set { SetProperty(LowerLimit4Property, value); }
        }

        /// <summary>
        /// 上限4
        /// </summary>
        [Label("上限4")]
        public static readonly Property<decimal?> UpperLimit4Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimit4);
        /// <summary>
        /// Upper bound for group 4, a nullable decimal stored independently of LowerLimit4.
        /// </summary>
        public decimal? UpperLimit4
        {
            get { return GetProperty(UpperLimit4Property); }
            set { SetProperty(UpperLimit4Property, value); }
        }

        /// <summary>
        /// 下限天数4
        /// </summary>
        [Label("下限天数4")]
        public static readonly Property<decimal?> LowerLimitDay4Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimitDay4);
        public decimal? LowerLimitDay4
        {
            get { return GetProperty(LowerLimitDay4Property); }
            set { SetProperty(LowerLimitDay4Property, value); }
        }

        /// <summary>
        /// 上限天数4
        /// </summary>
        [Label("上限天数4")]
        public static readonly Property<decimal?> UpperLimitDay4Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimitDay4);
        public decimal? UpperLimitDay4
        {
            get { return GetProperty(UpperLimitDay4Property); }
            set { SetProperty(UpperLimitDay4Property, value); }
        }

        /// <summary>
        /// 批次数上限4
        /// </summary>
        [Label("批次数上限4")]
        public static readonly Property<int?> LotCountUpperLimit4Property = P<TurnOverRuleDetail>.Register(e => e.LotCountUpperLimit4);
        /// <summary>
        /// Lot-count limit for group 4, int?.
        /// </summary>
        public int? LotCountUpperLimit4
        {
            get { return GetProperty(LotCountUpperLimit4Property); }
            set { SetProperty(LotCountUpperLimit4Property, value); }
        }

        /// <summary>
        /// 排序字段5
        /// </summary>
        [Label("排序字段5")]
        public static readonly Property<SortField?> SortField5Property = P<TurnOverRuleDetail>.Register(e => e.SortField5);
        /// <summary>
        /// Fifth and last group, with suffix 5; the entity defines no group beyond this one.
        /// </summary>
        public SortField? SortField5
        {
            get { return GetProperty(SortField5Property); }
            set { SetProperty(SortField5Property, value); }
        }

        /// <summary>
        /// 排序方式5
        /// </summary>
        [Label("排序方式5")]
        public static readonly Property<SortType?> SortType5Property = P<TurnOverRuleDetail>.Register(e => e.SortType5);
        public SortType? SortType5
        {
            get { return GetProperty(SortType5Property); }
            set { SetProperty(SortType5Property, value); }
        }

        /// <summary>
        /// 等于值5
        /// </summary>
        [Label("等于值5")]
        public static readonly Property<string> EqualValue5Property = P<TurnOverRuleDetail>.Register(e => e.EqualValue5);
        /// <summary>
        /// Free-text equal value for group 5.
        /// </summary>
        public string EqualValue5
        {
            get { return GetProperty(EqualValue5Property); }
            set { SetProperty(EqualValue5Property, value); }
        }

        /// <summary>
        /// 下限5
        /// </summary>
        [Label("下限5")]
        public static readonly Property<decimal?> LowerLimit5Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimit5);
        public decimal? LowerLimit5
        {
            get { return GetProperty(LowerLimit5Property); }
            set { SetProperty(LowerLimit5Property, value); }
        }

        /// <summary>
        /// 上限5
        /// </summary>
        [Label("上限5")]
        public static readonly Property<decimal?> UpperLimit5Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimit5);
        /// <summary>
        /// Upper bound for group 5, a nullable decimal with no relation enforced to LowerLimit5.
        /// </summary>
        public decimal? UpperLimit5
        {
            get { return GetProperty(UpperLimit5Property); }
            set { SetProperty(UpperLimit5Property, value); }
        }

        /// <summary>
        /// 下限天数5
        /// </summary>
        [Label("下限天数5")]
        public static readonly Property<decimal?> LowerLimitDay5Property = P<TurnOverRuleDetail>.Register(e => e.LowerLimitDay5);
        public decimal? LowerLimitDay5
        {
            get { return GetProperty(LowerLimitDay5Property); }
            set { SetProperty(LowerLimitDay5Property, value); }
        }

        /// <summary>
        /// 上限天数5
        /// </summary>
        [Label("上限天数5")]
        public static readonly Property<decimal?> UpperLimitDay5Property = P<TurnOverRuleDetail>.Register(e => e.UpperLimitDay5);
        public decimal? UpperLimitDay5
        {
            get { return GetProperty(UpperLimitDay5Property); }
            set { SetProperty(UpperLimitDay5Property, value); }
        }

        /// <summary>
        /// 批次数上限5
        /// </summary>
        [Label("批次数上限5")]
        public static readonly Property<int?> LotCountUpperLimit5Property = P<TurnOverRuleDetail>.Register(e => e.LotCountUpperLimit5);
        /// <summary>
        /// Last property of the last group. Another group would need all seven properties and their
        /// registrations added in the same pattern.
        /// </summary>
        public int? LotCountUpperLimit5
        {
            get { return GetProperty(LotCountUpperLimit5Property); }
            set { SetProperty(LotCountUpperLimit5Property, value); }
        }
    }

    /// <summary>
    /// Table mapping for the detail entity, covering every registered property, including all five
    /// groups.
    /// </summary>
    internal class TurnOverRuleDetailConfig : EntityConfig<TurnOverRuleDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
