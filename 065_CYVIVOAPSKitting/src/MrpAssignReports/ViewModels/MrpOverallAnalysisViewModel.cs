/*
 * Defines a flat report row for MRP overall analysis that is read from a joined query rather than
 * from a table of its own. Each row pairs one demand with one of its detail lines and, where one
 * exists, one supply-demand relation and its supply. Every column is exposed through a static
 * property registration with a matching CLR property. The nested config class maps those
 * properties onto the query's column aliases. Some properties have no setter and are not query
 * columns: they read a name or code through the Item, DemandItem, SupplyItem or Warehouse
 * reference. The ConditionQueryType attribute ties the entity to
 * MrpOverallAnalysisViewModelCriteria as its query-condition type.
 */
using System;

#region Usings

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Query;

#endregion Usings

namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    /// <summary>
    /// 用于总体分析
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MrpOverallAnalysisViewModelCriteria))]
    [Label("总体分析")]
    public class MrpOverallAnalysisViewModel : Entity<string>
    {
        /// <summary>
        /// Copied from demand.MrpAssignReportId, so it identifies the assignment report the demand
        /// row belongs to. It is a plain double value, not a registered reference like ItemId.
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ReportId);
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        /// Read from the demand header's KittingState. DetailKittingState holds the detail line's
        /// own state, so the two can differ on the same row.
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.KittingState);
        public KittingState KittingState
        {
            get { return GetProperty(KittingStateProperty); }
            set { SetProperty(KittingStateProperty, value); }
        }

        /// <summary>
        /// Read from demand.ReleaseStatus, so every row of one demand repeats the same value.
        /// </summary>
        [Label("下达状态")]
        public static readonly Property<ReleaseStatus> ReleaseStatusProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ReleaseStatus);
        public ReleaseStatus ReleaseStatus
        {
            get { return GetProperty(ReleaseStatusProperty); }
            set { SetProperty(ReleaseStatusProperty, value); }
        }

        /// <summary>
        /// Read from demand_detail, not from the demand header, even though it sits among the
        /// header fields. It can therefore change from one detail line to the next within a single
        /// demand.
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<decimal> KittingQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.KittingQty);
        public decimal KittingQty
        {
            get { return GetProperty(KittingQtyProperty); }
            set { SetProperty(KittingQtyProperty, value); }
        }

        /// <summary>
        /// Also taken from demand_detail. It is nullable, so a detail line without an expected
        /// kitting date comes through empty.
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ExpectKittingDate);
        public DateTime? ExpectKittingDate
        {
            get { return GetProperty(ExpectKittingDateProperty); }
            set { SetProperty(ExpectKittingDateProperty, value); }
        }

        /// <summary>
        /// Read from demand.DemandSourceType and repeated on each row of that demand.
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.DemandSourceType);
        public DemandSourceType DemandSourceType
        {
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// This field and the order and plan codes after it, down to WoNo, are copied straight from
        /// the demand header. Filtering on any of them returns all detail and relation rows of the
        /// matching demands.
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<String> SaleOrderCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SaleOrderCode);
        public String SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        [Label("生产订单")]
        public static readonly Property<String> ProductOrderCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ProductOrderCode);
        public String ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        [Label("上层订单")]
        public static readonly Property<String> AboveOrderCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.AboveOrderCode);
        public String AboveOrderCode
        {
            get { return GetProperty(AboveOrderCodeProperty); }
            set { SetProperty(AboveOrderCodeProperty, value); }
        }

        [Label("顶层订单")]
        public static readonly Property<String> TopOrderCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.TopOrderCode);
        public String TopOrderCode
        {
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }

        [Label("制程工艺单")]
        public static readonly Property<String> ProcessOrderCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ProcessOrderCode);
        public String ProcessOrderCode
        {
            get { return GetProperty(ProcessOrderCodeProperty); }
            set { SetProperty(ProcessOrderCodeProperty, value); }
        }

        [Label("计划编号")]
        public static readonly Property<String> PlanCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.PlanCode);
        public String PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }

        [Label("在制工单编号")]
        public static readonly Property<String> WoNoProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.WoNo);
        public String WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        #region Iten
        /// <summary>
        /// Set from demand.ItemId, the item of the demand header. DemandItemId is the detail line's
        /// item and SupplyItemId is the supply's item. Only the id is selected by the query; the
        /// Item reference below is registered against this id property.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<MrpOverallAnalysisViewModel>.RegisterRefId(e => e.ItemId);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Registered with ItemIdProperty as its key, so the Item reference and ItemId describe the
        /// same link. The ItemName and ItemCode view properties read through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpOverallAnalysisViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// View property with no setter and no query column. Its value is Item.Name reached through
        /// the reference, so it depends on ItemId pointing at an existing Item.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Taken from the demand header's ItemExtProp. ItemExtPropName below carries the same label
        /// text, so only the property name tells the two apart.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Non-nullable and read from demand.RequireDate; RequireDelivery below comes from
        /// demand.RequireDelivery in the same way.
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> RequireDateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.RequireDate);
        public DateTime RequireDate
        {
            get { return GetProperty(RequireDateProperty); }
            set { SetProperty(RequireDateProperty, value); }
        }

        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// The header's quantity from demand.DemandQty. DetailDemandQty holds the detail line's own
        /// quantity, and neither is computed here.
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.DemandQty);
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// Read from demand.ProductAdvance as a decimal; the entity does no date arithmetic with
        /// it.
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<decimal> ProductAdvanceProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ProductAdvance);
        public decimal ProductAdvance
        {
            get { return GetProperty(ProductAdvanceProperty); }
            set { SetProperty(ProductAdvanceProperty, value); }
        }

        /// <summary>
        /// Taken from demand_detail.KittingState, giving the state of this one detail line rather
        /// than of the whole demand.
        /// </summary>
        [Label("需求齐套状态")]
        public static readonly Property<KittingState> DetailKittingStateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.DetailKittingState);
        public KittingState DetailKittingState
        {
            get { return GetProperty(DetailKittingStateProperty); }
            set { SetProperty(DetailKittingStateProperty, value); }
        }

        /// <summary>
        /// Set from demand_detail.ItemId, the item required by this detail line. DemandItemName and
        /// DemandItemCode read through the DemandItem reference registered on this id.
        /// </summary>
        [Label("需求物料编码")]
        public static readonly IRefIdProperty DemandItemIdProperty = P<MrpOverallAnalysisViewModel>.RegisterRefId(e => e.DemandItemId);
        public double? DemandItemId
        {
            get { return GetRefNullableId(DemandItemIdProperty); }
            set { SetRefNullableId(DemandItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> DemandItemProperty = P<MrpOverallAnalysisViewModel>.RegisterRef(e => e.DemandItem, DemandItemIdProperty);
        public Item DemandItem
        {
            get { return GetRefEntity(DemandItemProperty); }
            set { SetRefEntity(DemandItemProperty, value); }
        }

        /// <summary>
        /// Read-only view over DemandItem.Name. It is empty when the detail has no item id to
        /// resolve.
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.DemandItemName, p => p.DemandItem.Name);
        public string DemandItemName
        {
            get { return GetProperty(DemandItemNameProperty); }
        }

        /// <summary>
        /// This field and the one below come from the detail line's ext-prop columns. They share a
        /// label just as the header pair does.
        /// </summary>
        [Label("需求物料扩展属性")]
        public static readonly Property<string> DetailItemExtPropProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.DetailItemExtProp);
        public string DetailItemExtProp
        {
            get { return GetProperty(DetailItemExtPropProperty); }
            set { SetProperty(DetailItemExtPropProperty, value); }
        }

        [Label("需求物料扩展属性")]
        public static readonly Property<string> DetailItemExtPropNameProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.DetailItemExtPropName);
        public string DetailItemExtPropName
        {
            get { return GetProperty(DetailItemExtPropNameProperty); }
            set { SetProperty(DetailItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Read from demand_detail.UnitQty and stored as given.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        /// Read from demand_detail.DemandQty. Each detail line of one demand can carry a different
        /// value.
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DetailDemandQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.DetailDemandQty);
        public decimal DetailDemandQty
        {
            get { return GetProperty(DetailDemandQtyProperty); }
            set { SetProperty(DetailDemandQtyProperty, value); }
        }

        /// <summary>
        /// Supply columns come from MrpAssignSupply, reached through two left joins. For a detail
        /// line with no relation row, this and every other supply column are null in the query
        /// result.
        /// </summary>
        [Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            get { return GetProperty(SupplyOrderCodeProperty); }
            set { SetProperty(SupplyOrderCodeProperty, value); }
        }

        [Label("供给行号")]
        public static readonly Property<string> SupplyLineNoProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplyLineNo);
        public string SupplyLineNo
        {
            get { return GetProperty(SupplyLineNoProperty); }
            set { SetProperty(SupplyLineNoProperty, value); }
        }

        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SpecialNo);
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }

        /// <summary>
        /// Set from supply.ItemId. SupplyItemName and SupplyItemCode resolve through the SupplyItem
        /// reference registered on this id.
        /// </summary>
        [Label("供应物料编码")]
        public static readonly IRefIdProperty SupplyItemIdProperty = P<MrpOverallAnalysisViewModel>.RegisterRefId(e => e.SupplyItemId);
        public double? SupplyItemId
        {
            get { return GetRefNullableId(SupplyItemIdProperty); }
            set { SetRefNullableId(SupplyItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> SupplyItemProperty = P<MrpOverallAnalysisViewModel>.RegisterRef(e => e.SupplyItem, SupplyItemIdProperty);
        public Item SupplyItem
        {
            get { return GetRefEntity(SupplyItemProperty); }
            set { SetRefEntity(SupplyItemProperty, value); }
        }

        /// <summary>
        /// View over SupplyItem.Name. It has no value on rows whose detail line has no linked
        /// supply.
        /// </summary>
        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.SupplyItemName, p => p.SupplyItem.Name);
        public string SupplyItemName
        {
            get { return GetProperty(SupplyItemNameProperty); }
        }

        /// <summary>
        /// This field and the one after it are copied from the supply's ext-prop columns, which
        /// share one label.
        /// </summary>
        [Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplyItemExtProp);
        public string SupplyItemExtProp
        {
            get { return GetProperty(SupplyItemExtPropProperty); }
            set { SetProperty(SupplyItemExtPropProperty, value); }
        }

        [Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropNameProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplyItemExtPropName);
        public string SupplyItemExtPropName
        {
            get { return GetProperty(SupplyItemExtPropNameProperty); }
            set { SetProperty(SupplyItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// This field and the next five come from the relation row, not from the supply. They
        /// describe one particular pairing of a detail line and a supply, so a supply linked to
        /// several details can show different values on each row.
        /// </summary>
        [Label("已固定")]
        public static readonly Property<bool> FixedProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.Fixed);
        public bool Fixed
        {
            get { return GetProperty(FixedProperty); }
            set { SetProperty(FixedProperty, value); }
        }

        /// <summary>
        /// Read from relation.ExecuteNo as an int and not renumbered here.
        /// </summary>
        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ExecuteNo);
        public int ExecuteNo
        {
            get { return GetProperty(ExecuteNoProperty); }
            set { SetProperty(ExecuteNoProperty, value); }
        }

        /// <summary>
        /// Taken from relation.SupplyDate. ExpectedDeliveryDate, further down, is the supply's own
        /// date.
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime?> SupplyDateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplyDate);
        public DateTime? SupplyDate
        {
            get { return GetProperty(SupplyDateProperty); }
            set { SetProperty(SupplyDateProperty, value); }
        }

        /// <summary>
        /// The quantity the relation gives to this detail line. AvailableQty, further down, is the
        /// supply's overall available amount.
        /// </summary>
        [Label("供应数量")]
        public static readonly Property<decimal> SupplyQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplyQty);
        public decimal SupplyQty
        {
            get { return GetProperty(SupplyQtyProperty); }
            set { SetProperty(SupplyQtyProperty, value); }
        }

        /// <summary>
        /// Copied as text from relation.AssignBasis.
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.AssignBasis);
        public string AssignBasis
        {
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// Read from relation.CurAvailableQty, so it belongs to the pairing and differs from the
        /// supply-level AvailableQty.
        /// </summary>
        [Label("当前可用数量")]
        public static readonly Property<decimal> CurAvailableQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.CurAvailableQty);
        public decimal CurAvailableQty
        {
            get { return GetProperty(CurAvailableQtyProperty); }
            set { SetProperty(CurAvailableQtyProperty, value); }
        }

        /// <summary>
        /// The only column whose query expression follows a further reference,
        /// supply.Supplier.Name. Here it is a plain stored string, not a view property.
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        /// <summary>
        /// Set from supply.WarehouseId. WarehouseName reads through the Warehouse reference
        /// registered on this id.
        /// </summary>
        [Label("仓库编码")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<MrpOverallAnalysisViewModel>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<MrpOverallAnalysisViewModel>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Set from supply.WorkShopId. It references an Enterprise row through WorkShop below, and
        /// no name view property is defined for it.
        /// </summary>
        [Label("车间名称")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<MrpOverallAnalysisViewModel>.RegisterRefId(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<MrpOverallAnalysisViewModel>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// Read from supply.SupplySourceType.
        /// </summary>
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType> SupplySourceTypeProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.SupplySourceType);
        public SupplySourceType SupplySourceType
        {
            get { return GetProperty(SupplySourceTypeProperty); }
            set { SetProperty(SupplySourceTypeProperty, value); }
        }

        /// <summary>
        /// Taken from supply.ExpectedDeliveryDate as a nullable date.
        /// </summary>
        [Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ExpectedDeliveryDate);
        public DateTime? ExpectedDeliveryDate
        {
            get { return GetProperty(ExpectedDeliveryDateProperty); }
            set { SetProperty(ExpectedDeliveryDateProperty, value); }
        }

        /// <summary>
        /// This field, PurchaseDate and ArrivalDate come straight from the supply's columns of the
        /// same names. Nothing here derives one from another.
        /// </summary>
        [Label("采购提前期(采购建议)")]
        public static readonly Property<decimal> PurchaseAdvanceProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.PurchaseAdvance);
        public decimal PurchaseAdvance
        {
            get { return GetProperty(PurchaseAdvanceProperty); }
            set { SetProperty(PurchaseAdvanceProperty, value); }
        }

        [Label("建议采购日期(采购建议)")]
        public static readonly Property<DateTime?> PurchaseDateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.PurchaseDate);
        public DateTime? PurchaseDate
        {
            get { return GetProperty(PurchaseDateProperty); }
            set { SetProperty(PurchaseDateProperty, value); }
        }

        [Label("建议到货日期(采购建议)")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// Supply-level amount from supply.AvailableQty, shared by every row linked to that supply.
        /// </summary>
        [Label("供应可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// This view and the two after it read Code through the Item, DemandItem and SupplyItem
        /// references, in the same way the name views read Name.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("需求物料编码")]
        public static readonly Property<string> DemandItemCodeProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.DemandItemCode, p => p.DemandItem.Code);
        public string DemandItemCode
        {
            get { return GetProperty(DemandItemCodeProperty); }
        }

        [Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.SupplyItemCode, p => p.SupplyItem.Code);
        public string SupplyItemCode
        {
            get { return GetProperty(SupplyItemCodeProperty); }
        }

        /// <summary>
        /// View over Warehouse.Name. It is empty when the supply has no warehouse id.
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<MrpOverallAnalysisViewModel>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        #endregion Item

        /// <summary>
        /// Set from relation.Id. Id repeats for every row of one demand, so this is the only column
        /// that identifies the relation behind a row.
        /// </summary>
        [Label("供需关系ID")]
        public static readonly Property<double> RelationIdProperty = P<MrpOverallAnalysisViewModel>.Register(e => e.RelationId);
        public double RelationId
        {
            get { return GetProperty(RelationIdProperty); }
            set { SetProperty(RelationIdProperty, value); }
        }

        /// <summary>
        /// Entity configuration: ConfigMeta maps the entity onto the joined query instead of a
        /// table.
        /// </summary>
        internal class MrpOverallAnalysisViewModelEntityConfig : EntityConfig<MrpOverallAnalysisViewModel>
        {
            /// <summary>
            /// Runs when the framework reads the entity's metadata. It registers the query factory
            /// and marks the entity as non-tree.
            /// </summary>
            protected override void ConfigMeta()
            {
                // The query is wrapped in a delegate and is not run here; MapView receives the
                // factory. The demand-to-detail step is an inner join, so a demand with no detail
                // lines produces no rows. The relation and supply steps are left joins. For
                // example, a demand whose first detail has three relations and whose second has
                // none gives four rows: three with supply data and one with null supply and
                // relation columns, all sharing the demand's Id. Each alias is its property name
                // split into underscore-joined words, so rename both together.
                Func<IQuery> query = () => DB.Query<MrpAssignDemand>("demand")
                    .Join<MrpAssignDemand, MrpAssignDemandDetail>("demand_detail", (de, dedetail) => de.Id == dedetail.MrpAssignDemandId)
                    .LeftJoin<MrpAssignDemandDetail, MrpSupplyDemandRelation>("relation", (dedetail, re) => dedetail.Id == re.MrpAssignDemandDetailId)
                    .LeftJoin<MrpSupplyDemandRelation, MrpAssignSupply>("supply", (re, su) => re.MrpAssignSupplyId == su.Id)
                    .Select<MrpAssignDemand, MrpAssignDemandDetail, MrpSupplyDemandRelation, MrpAssignSupply>((overall, demand, demand_detail, relation, supply) => new
                    {
                        Id = demand.Id,
                        Relation_Id = relation.Id,
                        Report_Id = demand.MrpAssignReportId,
                        Kitting_State = demand.KittingState,
                        Release_Status = demand.ReleaseStatus,
                        Kitting_Qty = demand_detail.KittingQty,
                        Expect_Kitting_Date = demand_detail.ExpectKittingDate,
                        Demand_Source_Type = demand.DemandSourceType,
                        Sale_Order_Code = demand.SaleOrderCode,
                        Product_Order_Code = demand.ProductOrderCode,
                        Above_Order_Code = demand.AboveOrderCode,
                        Top_Order_Code = demand.TopOrderCode,
                        Process_Order_Code = demand.ProcessOrderCode,
                        Plan_Code = demand.PlanCode,
                        Wo_No = demand.WoNo,
                        Item_Id = demand.ItemId,
                        Item_Ext_Prop = demand.ItemExtProp,
                        Item_Ext_Prop_Name = demand.ItemExtPropName,
                        Require_Date = demand.RequireDate,
                        Require_Delivery = demand.RequireDelivery,
                        Demand_Qty = demand.DemandQty,
                        Product_Advance = demand.ProductAdvance,
                        Detail_Kitting_State = demand_detail.KittingState,
                        Demand_Item_Id = demand_detail.ItemId,
                        Detail_Item_Ext_Prop = demand_detail.ItemExtProp,
                        Detail_Item_Ext_Prop_Name = demand_detail.ItemExtPropName,
                        Unit_Qty = demand_detail.UnitQty,
                        Detail_Demand_Qty = demand_detail.DemandQty,
                        Supply_Order_Code = supply.SupplyOrderCode,
                        Supply_Line_No = supply.SupplyLineNo,
                        Special_No = supply.SpecialNo,
                        Supply_Item_Id = supply.ItemId,
                        Supply_Item_Ext_Prop = supply.ItemExtProp,
                        Supply_Item_Ext_Prop_Name = supply.ItemExtPropName,
                        Fixed = relation.Fixed,
                        Execute_No = relation.ExecuteNo,
                        Supply_Date = relation.SupplyDate,
                        Supply_Qty = relation.SupplyQty,
                        Assign_Basis = relation.AssignBasis,
                        Cur_Available_Qty = relation.CurAvailableQty,
                        Supplier_Name = supply.Supplier.Name,
                        Warehouse_Id = supply.WarehouseId,
                        Work_Shop_Id = supply.WorkShopId,
                        Supply_Source_Type = supply.SupplySourceType,
                        Expected_Delivery_Date = supply.ExpectedDeliveryDate,
                        Purchase_Advance = supply.PurchaseAdvance,
                        Purchase_Date = supply.PurchaseDate,
                        Arrival_Date = supply.ArrivalDate,
                        Available_Qty = supply.AvailableQty
                    })
                    .ToQuery();
                // Binds the entity to the query built above. MapAllProperties maps every
                // registered property onto a column, which relies on the aliases matching the
                // property names.
                Meta.MapView(query).MapAllProperties();
                // Rows are treated as a flat list with no parent-child tree, which fits the joined
                // rows above since they carry no tree links.
                Meta.IsTreeEntity = false;
            }
        }
    }

}
