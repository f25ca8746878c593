/*
 * Describes one packaging level of a work order. As a child entity it hangs off its WorkOrder
 * through a Parent reference. In turn it owns a lazily loaded list of WorkOrderProcessPackingUnit
 * rows that name processes. Each reference is registered as an id property plus an entity property
 * bound to that id. The unit type, master-unit flag and unit name are read-only view values taken
 * through PackageUnit. The config enables sorting, so the order of details within one work order
 * matters.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单包装规则明细：工单每级包装单位的数量、条码规则、打印模板，表 WO_PACK_RULE_DTL
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单包装规则明细")]
    public class WorkOrderPackageRuleDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderPackageRuleDetail>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// The Parent reference type links this row to its owning work order. The getter casts to a
        /// non-nullable double, unlike the optional references below, which use GetRefNullableId.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// This entity property is registered against WorkOrderIdProperty, so WorkOrder and
        /// WorkOrderId describe the same link. GetRefEntity fetches the entity when it is accessed.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderPackageRuleDetail>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 包装单位
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty PackageUnitIdProperty = P<WorkOrderPackageRuleDetail>.RegisterRefId(e => e.PackageUnitId, ReferenceType.Normal);
        /// <summary>
        /// The packing unit is a required reference, read with a non-nullable cast. The three view
        /// properties below are all read through it.
        /// </summary>
        public double PackageUnitId
        {
            get { return (double)GetRefId(PackageUnitIdProperty); }
            set { SetRefId(PackageUnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<PackingUnit> PackageUnitProperty = P<WorkOrderPackageRuleDetail>.RegisterRef(e => e.PackageUnit, PackageUnitIdProperty);
        public PackingUnit PackageUnit
        {
            get { return GetRefEntity(PackageUnitProperty); }
            set { SetRefEntity(PackageUnitProperty, value); }
        }

        /// <summary>
        /// 包装单位类型
        /// </summary>
        [Label("包装单位类型")]
        public static readonly Property<PackageUnitType> PackageUnitTypeProperty = P<WorkOrderPackageRuleDetail>.RegisterView(e => e.PackageUnitType, p => p.PackageUnit.PackageUnitType);
        /// <summary>
        /// A read-only view value taken from PackageUnit.PackageUnitType. It has no setter, so
        /// changing it means pointing the detail at a different packing unit.
        /// </summary>
        public PackageUnitType PackageUnitType
        {
            get { return this.GetProperty(PackageUnitTypeProperty); }
        }

        /// <summary>
        /// 主单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<bool> IsMasterUnitProperty = P<WorkOrderPackageRuleDetail>.RegisterView(e => e.IsMasterUnit, p => p.PackageUnit.IsMasterUnit);
        /// <summary>
        /// IsMasterUnit mirrors PackageUnit.IsMasterUnit in the same way and cannot be set on the
        /// detail itself.
        /// </summary>
        public bool IsMasterUnit
        {
            get { return this.GetProperty(IsMasterUnitProperty); }
        }

        /// <summary>
        /// 包装单位名称
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<WorkOrderPackageRuleDetail>.RegisterView(e => e.PackageUnitName, p => p.PackageUnit.Name);
        /// <summary>
        /// The unit name comes from PackageUnit.Name and is not stored separately on this row.
        /// </summary>
        public string PackageUnitName
        {
            get { return this.GetProperty(PackageUnitNameProperty); }
        }

        /// <summary>
        /// 产品数量
        /// </summary>
        [Label("产品数量")]
        public static readonly Property<decimal> QtyProperty = P<WorkOrderPackageRuleDetail>.Register(e => e.Qty);
        /// <summary>
        /// Qty and LevelQty are both stored decimals. This class computes neither from the other,
        /// so any relation between them is kept by the callers that set them.
        /// </summary>
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 本级数量
        /// </summary>
        [Label("本级数量")]
        public static readonly Property<decimal> LevelQtyProperty = P<WorkOrderPackageRuleDetail>.Register(e => e.LevelQty);
        public decimal LevelQty
        {
            get { return this.GetProperty(LevelQtyProperty); }
            set { this.SetProperty(LevelQtyProperty, value); }
        }

        /// <summary>
        /// 入库标签
        /// </summary>
        [Label("入库标签")]
        public static readonly Property<bool> IsInStockLabelProperty = P<WorkOrderPackageRuleDetail>.Register(e => e.IsInStockLabel);
        /// <summary>
        /// The in-stock label, by-sequence and print flags below are independent booleans stored on
        /// the row.
        /// </summary>
        public bool IsInStockLabel
        {
            get { return this.GetProperty(IsInStockLabelProperty); }
            set { this.SetProperty(IsInStockLabelProperty, value); }
        }

        /// <summary>
        /// 按序号
        /// </summary>
        [Label("按序号")]
        public static readonly Property<bool> IsSequenceProperty = P<WorkOrderPackageRuleDetail>.Register(e => e.IsSequence);
        public bool IsSequence
        {
            get { return this.GetProperty(IsSequenceProperty); }
            set { this.SetProperty(IsSequenceProperty, value); }
        }

        /// <summary>
        /// 打印
        /// </summary>
        [Label("打印")]
        public static readonly Property<bool> IsPrintProperty = P<WorkOrderPackageRuleDetail>.Register(e => e.IsPrint);
        public bool IsPrint
        {
            get { return this.GetProperty(IsPrintProperty); }
            set { this.SetProperty(IsPrintProperty, value); }
        }

        /// <summary>
        /// 物料包装规则明细（工单包装规则从它复制）
        /// </summary>
        [Label("物料包装规则明细")]
        public static readonly IRefIdProperty DetailIdProperty = P<WorkOrderPackageRuleDetail>.RegisterRefId(e => e.DetailId, ReferenceType.Normal);
        /// <summary>
        /// Nullable link to the item package rule detail. A work order detail can therefore exist
        /// with no source item rule.
        /// </summary>
        public double? DetailId
        {
            get { return (double?)GetRefNullableId(DetailIdProperty); }
            set { SetRefNullableId(DetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Packages.ItemPackageRuleDetail> DetailProperty = P<WorkOrderPackageRuleDetail>.RegisterRef(e => e.Detail, DetailIdProperty);
        public CYVIVO.Packages.ItemPackageRuleDetail Detail
        {
            get { return GetRefEntity(DetailProperty); }
            set { SetRefEntity(DetailProperty, value); }
        }

        /// <summary>
        /// 条码规则
        /// </summary>
        [Label("条码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<WorkOrderPackageRuleDetail>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// The barcode rule is optional, and so is the print template below. Code that generates
        /// barcodes or prints must handle a null id.
        /// </summary>
        public double? NumberRuleId
        {
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<WorkOrderPackageRuleDetail>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 打印模板
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<WorkOrderPackageRuleDetail>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Normal);
        public double? PrintTemplateId
        {
            get { return (double?)GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> PrintTemplateProperty = P<WorkOrderPackageRuleDetail>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        public CYVIVO.Common.Prints.PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }


        /// <summary>
        /// A child list whose rows point back here through a Parent reference. GetLazyList loads it
        /// on first access instead of together with the detail.
        /// </summary>
        [Label("适用工序")]
        public static readonly ListProperty<EntityList<WorkOrderProcessPackingUnit>> WorkOrderProcessPackingUnitListProperty = P<WorkOrderPackageRuleDetail>.RegisterList(e => e.WorkOrderProcessPackingUnitList);
        public EntityList<WorkOrderProcessPackingUnit> WorkOrderProcessPackingUnitList
        {
            get { return GetLazyList(WorkOrderProcessPackingUnitListProperty); }
        }
        #endregion
    }

    /// <summary>
    /// 工单包装规则明细表映射
    /// </summary>
    internal class WorkOrderPackageRuleDetailConfig : EntityConfig<WorkOrderPackageRuleDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table WO_PACK_RULE_DTL and maps its registered properties to
            // columns.
            Meta.MapTable("WO_PACK_RULE_DTL").MapAllProperties();
            Meta.EnablePhantoms();
            // 包装层级按排序号从内到外（包装采集按 GetIndex 找上一层）
            Meta.EnableSort();
        }
    }
}
