/*
 * Defines one child line of an allocation rule. It holds a link to the parent AssignRule, a line
 * number, and nullable settings for allocation basis, package level, three sort keys, LPN quantity
 * matching, pick process, an optional storage area and two WithLpnType filters. Each setting is a
 * registered descriptor with an accessor that forwards to the entity's property store. Both
 * references pair a RefId descriptor with a RefEntity descriptor built from it.
 * AssignRuleDetailConfig maps the type and all its properties to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 分配规则明细：按行号顺序取库存，规定分配依据、包装层级、排序与库存范围。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("分配规则明细")]
    public class AssignRuleDetail : DataEntity
    {
        /// <summary>
        /// 分配规则
        /// </summary>
        [Label("分配规则")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<AssignRuleDetail>.RegisterRefId(e => e.AssignRuleId, ReferenceType.Parent);
        /// <summary>
        /// The id is registered with ReferenceType.Parent, which ties this detail under AssignRule.
        /// The getter casts to non-nullable double, so unlike StorageAreaId it has no null to
        /// report for a missing parent.
        /// </summary>
        public double AssignRuleId
        {
            get { return (double)GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }
        /// <summary>
        /// C# runs static field initializers in textual order, so AssignRuleIdProperty must stay
        /// declared above this line. If it were moved below, RegisterRef would receive null.
        /// StorageAreaProperty depends on StorageAreaIdProperty in the same way.
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<AssignRuleDetail>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        /// 分配规则
        /// </summary>
        public AssignRule AssignRule
        {
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<AssignRuleDetail>.Register(e => e.LineNo);
        /// <summary>
        /// LineNo is a string, so any ordering by it uses text comparison. For example, "10" sorts
        /// before "9" unless numbers are padded to one width, such as "09" and "10".
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<AssignBase?> AssignBaseProperty = P<AssignRuleDetail>.Register(e => e.AssignBase);
        public AssignBase? AssignBase
        {
            get { return GetProperty(AssignBaseProperty); }
            set { SetProperty(AssignBaseProperty, value); }
        }

        /// <summary>
        /// 包装层级
        /// </summary>
        [Label("包装层级")]
        public static readonly Property<PackageUnitType?> PackageLevelProperty = P<AssignRuleDetail>.Register(e => e.PackageLevel);
        public PackageUnitType? PackageLevel
        {
            get { return GetProperty(PackageLevelProperty); }
            set { SetProperty(PackageLevelProperty, value); }
        }

        /// <summary>
        /// 排序1
        /// </summary>
        [Label("排序1")]
        public static readonly Property<AssignSortType?> Sort1Property = P<AssignRuleDetail>.Register(e => e.Sort1);
        /// <summary>
        /// Sort1 to Sort3 are three separate nullable slots of one AssignSortType enum. Nothing
        /// here stops two slots holding the same value, or Sort3 being set while Sort2 is null.
        /// </summary>
        public AssignSortType? Sort1
        {
            get { return GetProperty(Sort1Property); }
            set { SetProperty(Sort1Property, value); }
        }

        /// <summary>
        /// 排序2
        /// </summary>
        [Label("排序2")]
        public static readonly Property<AssignSortType?> Sort2Property = P<AssignRuleDetail>.Register(e => e.Sort2);
        public AssignSortType? Sort2
        {
            get { return GetProperty(Sort2Property); }
            set { SetProperty(Sort2Property, value); }
        }

        /// <summary>
        /// 排序3
        /// </summary>
        [Label("排序3")]
        public static readonly Property<AssignSortType?> Sort3Property = P<AssignRuleDetail>.Register(e => e.Sort3);
        public AssignSortType? Sort3
        {
            get { return GetProperty(Sort3Property); }
            set { SetProperty(Sort3Property, value); }
        }

        /// <summary>
        /// LPN数量匹配
        /// </summary>
        [Label("LPN数量匹配")]
        public static readonly Property<LpnQtyMatchType?> LpnQtyMatchTypeProperty = P<AssignRuleDetail>.Register(e => e.LpnQtyMatchType);
        public LpnQtyMatchType? LpnQtyMatchType
        {
            get { return GetProperty(LpnQtyMatchTypeProperty); }
            set { SetProperty(LpnQtyMatchTypeProperty, value); }
        }

        /// <summary>
        /// 拣货作业方式
        /// </summary>
        [Label("拣货作业方式")]
        public static readonly Property<PickProcessType?> PickProcessTypeProperty = P<AssignRuleDetail>.Register(e => e.PickProcessType);
        public PickProcessType? PickProcessType
        {
            get { return GetProperty(PickProcessTypeProperty); }
            set { SetProperty(PickProcessTypeProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<AssignRuleDetail>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// StorageAreaId goes through GetRefNullableId and a double? cast, so null is a valid
        /// stored state meaning no area is referenced. StorageArea resolves through the descriptor
        /// built on this id.
        /// </summary>
        public double? StorageAreaId
        {
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<AssignRuleDetail>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// 库区
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// LPN库存
        /// </summary>
        [Label("LPN库存")]
        public static readonly Property<WithLpnType?> WithLpnTypeProperty = P<AssignRuleDetail>.Register(e => e.WithLpnType);
        /// <summary>
        /// WithLpnType and AutomatedStock share the WithLpnType enum but are stored under separate
        /// descriptors. Each can therefore be set, or left null, independently of the other.
        /// </summary>
        public WithLpnType? WithLpnType
        {
            get { return GetProperty(WithLpnTypeProperty); }
            set { SetProperty(WithLpnTypeProperty, value); }
        }

        /// <summary>
        /// 自动化库区库存
        /// </summary>
        [Label("自动化库区库存")]
        public static readonly Property<WithLpnType?> AutomatedStockProperty = P<AssignRuleDetail>.Register(e => e.AutomatedStock);
        public WithLpnType? AutomatedStock
        {
            get { return GetProperty(AutomatedStockProperty); }
            set { SetProperty(AutomatedStockProperty, value); }
        }
    }

    /// <summary>
    /// This internal config maps the child entity the same way AssignRuleConfig maps the root, by
    /// chaining MapTable and MapAllProperties.
    /// </summary>
    internal class AssignRuleDetailConfig : EntityConfig<AssignRuleDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
