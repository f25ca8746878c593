/*
 * Defines one supply row of an MRP assignment report as a root data entity, with every value held
 * in a registered managed property that the accessors read and write through GetProperty and
 * SetProperty. The links to warehouse, workshop, report, supplier and item are each registered as
 * an id property plus an entity property bound to that id, so the id and the object form one pair.
 * Four read-only view properties take codes and names through the Item, Warehouse and WorkShop
 * links. MrpAssignSupplyConfig maps this type to its table, and the class attribute names
 * MrpAssignSupplyCriteria as its query type.
 */
using CYVIVO;
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Warehouses;


namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 供应物料
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MrpAssignSupplyCriteria))]
    [Label("供应物料")]
    public class MrpAssignSupply : DataEntity
    {
        /// <summary>
        /// Supply order code, held as free text; nothing in this type checks its format, emptiness
        /// or uniqueness.
        /// </summary>
        [Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpAssignSupply>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            get { return GetProperty(SupplyOrderCodeProperty); }
            set { this.SetProperty(SupplyOrderCodeProperty, value); }
        }
        /// <summary>
        /// The line number is a string too, so if rows are sorted by it, "10" comes before "2" as
        /// text.
        /// </summary>
        [Label("供给行号")]
        public static readonly Property<string> SupplyLineNoProperty = P<MrpAssignSupply>.Register(e => e.SupplyLineNo);
        public string SupplyLineNo
        {
            get { return GetProperty(SupplyLineNoProperty); }
            set { this.SetProperty(SupplyLineNoProperty, value); }
        }
        /// <summary>
        /// Free-text value labelled as the special number; null and empty are both allowed here.
        /// </summary>
        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = P<MrpAssignSupply>.Register(e => e.SpecialNo);
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { this.SetProperty(SpecialNoProperty, value); }
        }
        /// <summary>
        /// ItemExtProp and ItemExtPropName below are labelled as the extension property and its
        /// value, and both are plain strings with no link to each other enforced here.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpAssignSupply>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpAssignSupply>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// Nullable, so a supply with no expected arrival keeps null instead of a placeholder date.
        /// </summary>
        [Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty = P<MrpAssignSupply>.Register(e => e.ExpectedDeliveryDate);
        public DateTime? ExpectedDeliveryDate
        {
            get { return GetProperty(ExpectedDeliveryDateProperty); }
            set { this.SetProperty(ExpectedDeliveryDateProperty, value); }
        }
        /// <summary>
        /// Customer delivery date, also nullable and independent of the expected arrival date
        /// above.
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty = P<MrpAssignSupply>.Register(e => e.RequireDelivery);
        public DateTime? RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// The labels tie this lead time and the two dates below to purchase suggestions; all three
        /// are nullable, so a supply can leave them empty.
        /// </summary>
        [Label("采购提前期(采购建议)")]
        public static readonly Property<decimal?> PurchaseAdvanceProperty = P<MrpAssignSupply>.Register(e => e.PurchaseAdvance);
        public decimal? PurchaseAdvance
        {
            get { return GetProperty(PurchaseAdvanceProperty); }
            set { this.SetProperty(PurchaseAdvanceProperty, value); }
        }
        [Label("建议采购日期(采购建议)")]
        public static readonly Property<DateTime?> PurchaseDateProperty = P<MrpAssignSupply>.Register(e => e.PurchaseDate);
        public DateTime? PurchaseDate
        {
            get { return GetProperty(PurchaseDateProperty); }
            set { this.SetProperty(PurchaseDateProperty, value); }
        }
        [Label("建议到货日期(采购建议)")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<MrpAssignSupply>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { this.SetProperty(ArrivalDateProperty, value); }
        }
        /// <summary>
        /// Unlike the nullable values above, the available quantity is a non-nullable decimal, so
        /// readers never need a null check for it.
        /// </summary>
        [Label("供应可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<MrpAssignSupply>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { this.SetProperty(AvailableQtyProperty, value); }
        }
        /// <summary>
        /// Optional link: the id is registered as double but exposed as double?, read through
        /// GetRefNullableId and cast back, so null means no warehouse.
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<MrpAssignSupply>.RegisterRefId<double>(e => e.WarehouseId);
        [Label("仓库Id")]
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Bound to WarehouseIdProperty, so this object and WarehouseId describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<MrpAssignSupply>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// Optional workshop link, typed as an Enterprise rather than a dedicated workshop type;
        /// null means none.
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<MrpAssignSupply>.RegisterRefId<double>(e => e.WorkShopId);
        [Label("车间Id")]
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<MrpAssignSupply>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return this.GetRefEntity(WorkShopProperty); }
            set { this.SetRefEntity(WorkShopProperty, value); }
        }
        /// <summary>
        /// Required link: unlike the warehouse, workshop and supplier ids this uses GetRefId and a
        /// non-nullable double, and the config puts an index on this column.
        /// </summary>
        public static readonly IRefIdProperty MrpAssignReportIdProperty = P<MrpAssignSupply>.RegisterRefId<double>(e => e.MrpAssignReportId);
        [Label("Mrp分配报告Id")]
        public double MrpAssignReportId
        {
            get { return (double)GetRefId(MrpAssignReportIdProperty); }
            set { SetRefId(MrpAssignReportIdProperty, value); }
        }
        /// <summary>
        /// Bound to MrpAssignReportIdProperty, so setting either side sets the same report link.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignReport> MrpAssignReportProperty = P<MrpAssignSupply>.RegisterRef(e => e.MrpAssignReport, MrpAssignReportIdProperty);
        public MrpAssignReport MrpAssignReport
        {
            get { return this.GetRefEntity(MrpAssignReportProperty); }
            set { this.SetRefEntity(MrpAssignReportProperty, value); }
        }
        /// <summary>
        /// Optional supplier link, nullable like the warehouse id, and the only id here without a
        /// label.
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<MrpAssignSupply>.RegisterRefId<double>(e => e.SupplierId);
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<MrpAssignSupply>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return this.GetRefEntity(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }
        /// <summary>
        /// Required item link like the report id; the ItemCode and ItemName views below read
        /// through this reference.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<MrpAssignSupply>.RegisterRefId<double>(e => e.ItemId);
        [Label("物料Id")]
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpAssignSupply>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// View property with no setter: its value follows p.Item.Code, so change ItemId or Item
        /// rather than trying to write this.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpAssignSupply>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignSupply>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// Read-only, follows p.Warehouse.Code through the optional warehouse link.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<MrpAssignSupply>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }
        /// <summary>
        /// Read-only, follows p.WorkShop.Name through the optional workshop link.
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = P<MrpAssignSupply>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }
        /// <summary>
        /// Non-nullable enum, so every supply row carries a source type.
        /// </summary>
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType> SupplySourceTypeProperty = P<MrpAssignSupply>.Register(e => e.SupplySourceType);
        public SupplySourceType SupplySourceType
        {
            get { return GetProperty(SupplySourceTypeProperty); }
            set { this.SetProperty(SupplySourceTypeProperty, value); }
        }
    }
}
