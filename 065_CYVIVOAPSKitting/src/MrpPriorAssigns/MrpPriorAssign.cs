/*
 * Persisted record that pins one demand to one supply. The demand side holds order codes, the item
 * and its extended property. The supply side holds the supply order and line, item, date and
 * quantity, plus an optional warehouse and workshop. Values live in registered Property fields
 * that are read and written through GetProperty and SetProperty. The item, warehouse and workshop
 * links are each an id property paired with a reference property, and the name and code columns
 * are read-only views over those references. MrpPriorAssignConfig binds the registered properties
 * to the APS_MRP_PRIOR_ASSIGN table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.Common;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Data;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Resources.Enterprises;



namespace CYVIVO.APS.Kitting.MrpPriorAssigns
{
    /// <summary>
    /// Root entity queried through MrpPriorAssignCriteria; MrpPriorAssignService builds each
    /// instance from one MrpSupplyDemandRelation, copying its codes and quantities.
    /// </summary>
    [Serializable]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(MrpPriorAssignCriteria))]
    [Label("优先分配表")]
    [RootEntity]
    public class MrpPriorAssign : DataEntity
    {
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpPriorAssign>.Register(e => e.SaleOrderCode);
        public string SaleOrderCode { get { return GetProperty(SaleOrderCodeProperty); } set { SetProperty(SaleOrderCodeProperty, value); } }

        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpPriorAssign>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode { get { return GetProperty(ProductOrderCodeProperty); } set { SetProperty(ProductOrderCodeProperty, value); } }

        [Label("制程工艺单")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpPriorAssign>.Register(e => e.ProcessOrderCode);
        public string ProcessOrderCode { get { return GetProperty(ProcessOrderCodeProperty); } set { SetProperty(ProcessOrderCodeProperty, value); } }

        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpPriorAssign>.Register(e => e.PlanCode);
        public string PlanCode { get { return GetProperty(PlanCodeProperty); } set { SetProperty(PlanCodeProperty, value); } }

        /// <summary>
        /// ItemExtProp and ItemExtPropName come from the demand detail, while the Supply-prefixed
        /// pair below comes from the supply row, so the two sides of one pairing can carry
        /// different extended properties.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpPriorAssign>.Register(e => e.ItemExtProp);
        public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { SetProperty(ItemExtPropProperty, value); } }

        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpPriorAssign>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { SetProperty(ItemExtPropNameProperty, value); } }

        [Label("供应单号")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpPriorAssign>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode { get { return GetProperty(SupplyOrderCodeProperty); } set { SetProperty(SupplyOrderCodeProperty, value); } }

        [Label("供应行号")]
        public static readonly Property<string> SupplyLineNoProperty = P<MrpPriorAssign>.Register(e => e.SupplyLineNo);
        public string SupplyLineNo { get { return GetProperty(SupplyLineNoProperty); } set { SetProperty(SupplyLineNoProperty, value); } }

        [Label("供应扩展属性")]
        public static readonly Property<string> SupplyItemExtPropProperty = P<MrpPriorAssign>.Register(e => e.SupplyItemExtProp);
        public string SupplyItemExtProp { get { return GetProperty(SupplyItemExtPropProperty); } set { SetProperty(SupplyItemExtPropProperty, value); } }

        [Label("供应扩展属性值")]
        public static readonly Property<string> SupplyItemExtPropNameProperty = P<MrpPriorAssign>.Register(e => e.SupplyItemExtPropName);
        public string SupplyItemExtPropName { get { return GetProperty(SupplyItemExtPropNameProperty); } set { SetProperty(SupplyItemExtPropNameProperty, value); } }

        /// <summary>
        /// SupplyDate and the two quantities are copied from the relation itself, not from the
        /// supply or demand rows, so they hold the amount fixed for this one pairing rather than
        /// the full supply or demand.
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime> SupplyDateProperty = P<MrpPriorAssign>.Register(e => e.SupplyDate);
        public DateTime SupplyDate { get { return GetProperty(SupplyDateProperty); } set { SetProperty(SupplyDateProperty, value); } }

        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpPriorAssign>.Register(e => e.SupplyQty);
        public decimal SupplyQty { get { return GetProperty(SupplyQtyProperty); } set { SetProperty(SupplyQtyProperty, value); } }

        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpPriorAssign>.Register(e => e.DemandQty);
        public decimal DemandQty { get { return GetProperty(DemandQtyProperty); } set { SetProperty(DemandQtyProperty, value); } }

        /// <summary>
        /// The demand item is stored as a double id; DemandItemProperty below is registered with
        /// this id property as its key, so DemandItem and DemandItemId describe the same link.
        /// </summary>
        public static readonly IRefIdProperty DemandItemIdProperty = P<MrpPriorAssign>.RegisterRefId<double>(e => e.DemandItemId);
        public double DemandItemId { get { return GetRefId(DemandItemIdProperty); } set { SetRefId(DemandItemIdProperty, value); } }
        public static readonly RefEntityProperty<Item> DemandItemProperty = P<MrpPriorAssign>.RegisterRef<Item>(e => e.DemandItem, DemandItemIdProperty);
        public Item DemandItem { get { return GetRefEntity(DemandItemProperty); } set { SetRefEntity(DemandItemProperty, value); } }

        /// <summary>
        /// Set from the supply row's ItemId independently of DemandItemId, so the supplied item
        /// need not match the demanded one.
        /// </summary>
        public static readonly IRefIdProperty SupplyItemIdProperty = P<MrpPriorAssign>.RegisterRefId<double>(e => e.SupplyItemId);
        public double SupplyItemId { get { return GetRefId(SupplyItemIdProperty); } set { SetRefId(SupplyItemIdProperty, value); } }
        public static readonly RefEntityProperty<Item> SupplyItemProperty = P<MrpPriorAssign>.RegisterRef<Item>(e => e.SupplyItem, SupplyItemIdProperty);
        public Item SupplyItem { get { return GetRefEntity(SupplyItemProperty); } set { SetRefEntity(SupplyItemProperty, value); } }

        /// <summary>
        /// Both source types are enums copied at creation: DemandSourceType from the demand header
        /// and SupplySourceType from the supply.
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpPriorAssign>.Register(e => e.DemandSourceType);
        public DemandSourceType DemandSourceType { get { return GetProperty(DemandSourceTypeProperty); } set { SetProperty(DemandSourceTypeProperty, value); } }
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType> SupplySourceTypeProperty = P<MrpPriorAssign>.Register(e => e.SupplySourceType);
        public SupplySourceType SupplySourceType { get { return GetProperty(SupplySourceTypeProperty); } set { SetProperty(SupplySourceTypeProperty, value); } }

        /// <summary>
        /// Registered as a double id but exposed as double? through the nullable getters, so a
        /// prior may have no warehouse, in which case WarehouseName has no reference to read.
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<MrpPriorAssign>.RegisterRefId<double>(e => e.WarehouseId);
        public double? WarehouseId { get { return GetRefNullableId(WarehouseIdProperty); } set { SetRefNullableId(WarehouseIdProperty, value); } }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<MrpPriorAssign>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse { get { return GetRefEntity(WarehouseProperty); } set { SetRefEntity(WarehouseProperty, value); } }

        /// <summary>
        /// The workshop follows the same nullable pattern and points at an Enterprise record.
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<MrpPriorAssign>.RegisterRefId<double>(e => e.WorkShopId);
        public double? WorkShopId { get { return GetRefNullableId(WorkShopIdProperty); } set { SetRefNullableId(WorkShopIdProperty, value); } }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<MrpPriorAssign>.RegisterRef<Enterprise>(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop { get { return GetRefEntity(WorkShopProperty);}set { SetRefEntity(WorkShopProperty,value);} }


        /// <summary>
        /// View properties have only a getter; the value follows the linked item's Name through
        /// DemandItem and cannot be assigned.
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty =
            P<MrpPriorAssign>.RegisterView(e => e.DemandItemName, p => p.DemandItem.Name);
        public string DemandItemName { get { return GetProperty(DemandItemNameProperty); } }

        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty =
            P<MrpPriorAssign>.RegisterView(e => e.SupplyItemName, p => p.SupplyItem.Name);
        public string SupplyItemName { get { return GetProperty(SupplyItemNameProperty); } }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty =
            P<MrpPriorAssign>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName { get { return GetProperty(WarehouseNameProperty); } }

        /// <summary>
        /// Unlike the other views, this one reads the referenced Enterprise's Code rather than its
        /// Name.
        /// </summary>
        [Label("车间编码")]
        public static readonly Property<string> WorkShopCodeProperty =
            P<MrpPriorAssign>.RegisterView(e => e.WorkShopCode, p => p.WorkShop.Code);
        public string WorkShopCode { get { return GetProperty(WorkShopCodeProperty); } }

        /// <summary>
        /// A plain value, not a reference: it holds the Id of the MrpSupplyDemandRelation this
        /// prior was generated from, set in GeneratePriorsAccordingtoRelation.
        /// </summary>
        [Label("供需关系ID")]
        public static readonly Property<double> RelationIdProperty = P<MrpPriorAssign>.Register(e => e.RelationId);
        public double RelationId { get { return GetProperty(RelationIdProperty); } set { SetProperty(RelationIdProperty, value); } }

    }

    class MrpPriorAssignConfig : EntityConfig<MrpPriorAssign>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties picks up each registered property, so a property added above
            // becomes part of the table mapping without a change here.
            this.Meta.MapTable("APS_MRP_PRIOR_ASSIGN").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
        public MrpPriorAssignConfig() { }
    }
}
