/*
 * Holds one supply row of a historical material-requirement report: the supply order code and
 * line, a special number, an item extension attribute and its value, expected, customer and
 * suggested purchase dates, lead time and available quantity, plus links to a warehouse, a
 * workshop, a supplier, an item and the owning history report. Each plain value has no backing
 * field; it is read and written through its static property descriptor with GetProperty and
 * SetProperty. Each link is a pair: a key property and an entity property that is registered
 * against that key property. Queries for these rows are described by
 * MrpAssignHistorySupplyCriteria, which is named in the class attribute. ItemName is a read-only
 * view over the linked item.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources;
using CYVIVO.CSM;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 供应物料(历史版本） 
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(MrpAssignHistorySupplyCriteria))]
    [CYVIVO.ObjectModel.Label("供应物料(历史版本)")]
    public partial class MrpAssignHistorySupply : DataEntity
    {

        #region 属性
        /// <summary>
        /// 供给编码
        /// 1）订单转工单，存工单号；采购订单转序列，存订单号；
        /// 如果是物料消耗件，存“物料消耗件”，或者物料消耗件对应的单据
        /// </summary>
        [CYVIVO.ObjectModel.Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpAssignHistorySupply>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            // The value lives in the base entity under SupplyOrderCodeProperty, so a new property
            // must follow the same pattern: a static descriptor plus a getter and setter that call
            // GetProperty and SetProperty with it.
            get { return GetProperty(SupplyOrderCodeProperty); }
            set { SetProperty(SupplyOrderCodeProperty, value); }
        }


        /// <summary>
        /// 供给行号
        /// 需求行号，适用于销售订单转供给
        /// </summary>
        [CYVIVO.ObjectModel.Label("供给行号")]
        public static readonly Property<string> SupplyLineNoProperty = P<MrpAssignHistorySupply>.Register(e => e.SupplyLineNo);
        public string SupplyLineNo
        {
            get { return GetProperty(SupplyLineNoProperty); }
            set { SetProperty(SupplyLineNoProperty, value); }
        }



        /// <summary>
        /// 专用号（WCS考虑骑缝章用的）
        /// </summary>
        [CYVIVO.ObjectModel.Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = P<MrpAssignHistorySupply>.Register(e => e.SpecialNo);
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }


        /// <summary>
        /// 扩展属性
        /// </summary>
        [CYVIVO.ObjectModel.Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<MrpAssignHistorySupply>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }


        /// <summary>
        /// 扩展属性值
        /// </summary>
        [CYVIVO.ObjectModel.Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpAssignHistorySupply>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 预计到货日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty = P<MrpAssignHistorySupply>.Register(e => e.ExpectedDeliveryDate);
        /// <summary>
        /// Nullable, like every date on this entity, so a row can be stored with no expected date,
        /// and any code that reads it must handle null.
        /// </summary>
        public DateTime? ExpectedDeliveryDate
        {
            get { return GetProperty(ExpectedDeliveryDateProperty); }
            set { SetProperty(ExpectedDeliveryDateProperty, value); }
        }


        /// <summary>
        /// 客户交期
        /// </summary>
        [CYVIVO.ObjectModel.Label("客户交期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty = P<MrpAssignHistorySupply>.Register(e => e.RequireDelivery);
        public DateTime? RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }


        /// <summary>
        /// 采购提前期(采购建议）
        /// 决算提供物料的采购提前期
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购提前期(采购建议)")]
        public static readonly Property<decimal?> PurchaseAdvanceProperty = P<MrpAssignHistorySupply>.Register(e => e.PurchaseAdvance);
        /// <summary>
        /// PurchaseAdvance is a nullable decimal, but AvailableQty below is a plain decimal. Code
        /// that reads the lead time must handle a missing value, while the available quantity
        /// always holds a number.
        /// </summary>
        public decimal? PurchaseAdvance
        {
            get { return GetProperty(PurchaseAdvanceProperty); }
            set { SetProperty(PurchaseAdvanceProperty, value); }
        }


        /// <summary>
        /// 建议采购日期(采购建议）
        /// </summary>
        [CYVIVO.ObjectModel.Label("建议采购日期(采购建议)")]
        public static readonly Property<DateTime?> PurchaseDateProperty = P<MrpAssignHistorySupply>.Register(e => e.PurchaseDate);
        public DateTime? PurchaseDate
        {
            get { return GetProperty(PurchaseDateProperty); }
            set { SetProperty(PurchaseDateProperty, value); }
        }


        /// <summary>
        /// 建议到货日期(采购建议）
        /// </summary>
        [CYVIVO.ObjectModel.Label("建议到货日期(采购建议)")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<MrpAssignHistorySupply>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }


        /// <summary>
        /// 供应可用量
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应可用量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<MrpAssignHistorySupply>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }


        #region 引用：仓库
        /// <summary>
        /// The warehouse, workshop and supplier keys are nullable doubles read with
        /// GetRefNullableId, so these links are optional. The history report and item keys further
        /// down are plain doubles read with GetRefId.
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<MrpAssignHistorySupply>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetRefNullableId<double>(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// The entity property is registered with WarehouseIdProperty as its key, so the two must
        /// stay paired. Registering it against another id property would point the Warehouse
        /// navigation at the wrong key.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<MrpAssignHistorySupply>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        #endregion


        #region 引用：生产准备部门
        public static readonly IRefIdProperty WorkShopIdProperty = P<MrpAssignHistorySupply>.RegisterRefId(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetRefNullableId<double>(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// The workshop link is typed as Enterprise, not as a separate workshop type, so any
        /// Enterprise entity can be assigned here.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<MrpAssignHistorySupply>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        #endregion

        #region 引用：物料需求表(历史报告)
        /// <summary>
        /// This key to the owning history report is not nullable, so every supply row carries a
        /// report id. MrpAssignHistorySupplyConfig puts an index on this column.
        /// </summary>
        public static readonly IRefIdProperty HistoryReportIdProperty = P<MrpAssignHistorySupply>.RegisterRefId(e => e.HistoryReportId);
        public double HistoryReportId
        {
            get { return GetRefId(HistoryReportIdProperty); }
            set { SetRefId(HistoryReportIdProperty, value); }
        }

        /// <summary>
        /// This navigation is paired with HistoryReportIdProperty in the same way as the other
        /// links.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryReport> HistoryReportProperty = P<MrpAssignHistorySupply>.RegisterRef(e => e.HistoryReport, HistoryReportIdProperty);
        public MrpAssignHistoryReport HistoryReport
        {
            get { return GetRefEntity(HistoryReportProperty); }
            set { SetRefEntity(HistoryReportProperty, value); }
        }
        #endregion

        #region 引用：供应商
        public static readonly IRefIdProperty SupplierIdProperty = P<MrpAssignHistorySupply>.RegisterRefId(e => e.SupplierId);
        public double? SupplierId
        {
            get { return GetRefNullableId<double>(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<MrpAssignHistorySupply>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        #endregion


        /// <summary>
        /// 供应物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<MrpAssignHistorySupply>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// The item key is also a plain double, so a row always names an item. ItemName below is
        /// read through this link.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpAssignHistorySupply>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 供应来源类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应来源类型")]
        public static readonly Property<SupplySourceType> SupplySourceTypeProperty = P<MrpAssignHistorySupply>.Register(e => e.SupplySourceType);
        /// <summary>
        /// A non-nullable enum, so a row always has some source type.
        /// </summary>
        public SupplySourceType SupplySourceType
        {
            get { return GetProperty(SupplySourceTypeProperty); }
            set { SetProperty(SupplySourceTypeProperty, value); }
        }
        #endregion


        /// <summary>
        /// This is a view property. It is registered with RegisterView and the path Item.Name, so
        /// its value comes from the name of the linked Item, not from a value set on this entity.
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly
        Property<string> ItemNameProperty = P<MrpAssignHistorySupply>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            // There is no setter, so the only way to change the name is to change Item or ItemId.
            get { return GetProperty(ItemNameProperty); }
        }

    }
}
