/*
 * Declares a serializable root view model that holds the fields of one row in a batch add of sales
 * order details. The row carries the warehouse, shipper, item, quantity, turnover and assignment
 * rules, optional appointed area, location, LPN, lot, project and task, lot attributes, return and
 * purchase order links, audit fields, and read-only style item details. Every value lives in the
 * framework property store, reached through a static registered property and a CLR wrapper that
 * calls GetProperty/SetProperty or the reference id and entity accessors. Each reference is a
 * pair: an id property registered with RegisterRefId<double>, plus an entity property registered
 * with RegisterRef against that id. Properties registered with RegisterView take a path lambda
 * through one of those references, such as p.Item.Code.
 */
using CYVIVO;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// RootEntity marks the view model as a root for the framework. ConditionQueryType names
    /// BatchAddSoDetailCritreia as the criteria type used when querying rows of this model.
    /// Serializable lets the runtime serializer handle instances.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批量添加")]
    [ConditionQueryType(typeof(BatchAddSoDetailCritreia))]
    public class BatchAddSoDetailViewModel : ViewModel
    {
        /// <summary>
        /// The warehouse is held as a plain double rather than through RegisterRefId, so there is
        /// no paired entity property for it as there is for the item or the rules.
        /// </summary>
        [Label("发货仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<BatchAddSoDetailViewModel>.Register(e => e.WarehouseId);
        public double WarehouseId { get { return GetProperty(WarehouseIdProperty); } set { SetProperty(WarehouseIdProperty, value); } }
        /// <summary>
        /// The shipper is a plain string code with no reference or MaxLength attached.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<BatchAddSoDetailViewModel>.Register(e => e.ShipperCode);
        public string ShipperCode { get { return GetProperty(ShipperCodeProperty); } set { SetProperty(ShipperCodeProperty, value); } }
        /// <summary>
        /// Nullable decimal, so a row with no quantity entered can be told apart from a row whose
        /// quantity is 0.
        /// </summary>
        [Label("订货数")]
        public static readonly Property<decimal?> ExpectQtyProperty = P<BatchAddSoDetailViewModel>.Register(e => e.ExpectQty);
        public decimal? ExpectQty { get { return GetProperty(ExpectQtyProperty); } set { SetProperty(ExpectQtyProperty, value); } }
        /// <summary>
        /// Id half of the item reference. ItemProperty below is registered against this same
        /// IRefIdProperty, so the id and the Item entity belong to one reference.
        /// ReferenceType.Normal is passed here, as for every other reference in this class.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Unlike the Appoint* ids further down, the item id is exposed as a non-nullable double
        /// and read with GetRefId plus a cast rather than GetRefNullableId.
        /// </summary>
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
        /// <summary>
        /// Entity half of the item reference, tied to ItemIdProperty by the second RegisterRef
        /// argument. The ItemCode, ItemName and other Item* view properties near the end of the
        /// class register paths through this Item.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }
        /// <summary>
        /// Extension property value and its display name are two independent strings. The class
        /// itself applies no rule between them and the IsIgnoreItemExtProp flag below.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<BatchAddSoDetailViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { SetProperty(ItemExtPropProperty, value); } }
        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<BatchAddSoDetailViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { SetProperty(ItemExtPropNameProperty, value); } }
        /// <summary>
        /// Plain bool with no nullable state, so it reads as either set or not set.
        /// </summary>
        [Label("忽略物料扩展属性")]
        public static readonly Property<bool> IsIgnoreItemExtPropProperty = P<BatchAddSoDetailViewModel>.Register(e => e.IsIgnoreItemExtProp);
        public bool IsIgnoreItemExtProp { get { return GetProperty(IsIgnoreItemExtPropProperty); } set { SetProperty(IsIgnoreItemExtPropProperty, value); } }
        /// <summary>
        /// Turnover rule reference follows the same id and entity pairing as the item. Its id is a
        /// non-nullable double.
        /// </summary>
        [Label("周转规则")]
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.TurnOverRuleId, ReferenceType.Normal);
        public double TurnOverRuleId { get { return (double)GetRefId(TurnOverRuleIdProperty); } set { SetRefId(TurnOverRuleIdProperty, value); } }
        /// <summary>
        /// Entity side of the turnover rule, bound to TurnOverRuleIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Strategy.TurnOverRule> TurnOverRuleProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
        public CYVIVO.Inventory.Strategy.TurnOverRule TurnOverRule { get { return GetRefEntity(TurnOverRuleProperty); } set { SetRefEntity(TurnOverRuleProperty, value); } }
        /// <summary>
        /// Assignment rule reference, also a non-nullable double id with a paired entity property.
        /// </summary>
        [Label("分配规则")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.AssignRuleId, ReferenceType.Normal);
        public double AssignRuleId { get { return (double)GetRefId(AssignRuleIdProperty); } set { SetRefId(AssignRuleIdProperty, value); } }
        /// <summary>
        /// Entity side of the assignment rule, bound to AssignRuleIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Strategy.AssignRule> AssignRuleProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        public CYVIVO.Inventory.Strategy.AssignRule AssignRule { get { return GetRefEntity(AssignRuleProperty); } set { SetRefEntity(AssignRuleProperty, value); } }
        /// <summary>
        /// The related order number and line number are stored as free strings, not as references,
        /// so nothing here links them to an entity.
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<BatchAddSoDetailViewModel>.Register(e => e.OrderNo);
        public string OrderNo { get { return GetProperty(OrderNoProperty); } set { SetProperty(OrderNoProperty, value); } }
        [Label("相关订单行号")]
        public static readonly Property<string> OrderLineNoProperty = P<BatchAddSoDetailViewModel>.Register(e => e.OrderLineNo);
        public string OrderLineNo { get { return GetProperty(OrderLineNoProperty); } set { SetProperty(OrderLineNoProperty, value); } }
        /// <summary>
        /// Registered with RegisterRefId&lt;double&gt; like the required references, but the
        /// wrapper reads and writes through GetRefNullableId/SetRefNullableId as double?. That lets
        /// the appointed storage area stay empty, meaning none is appointed.
        /// </summary>
        [Label("指定库区")]
        public static readonly IRefIdProperty AppointStorageAreaIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.AppointStorageAreaId, ReferenceType.Normal);
        public double? AppointStorageAreaId { get { return (double?)GetRefNullableId(AppointStorageAreaIdProperty); } set { SetRefNullableId(AppointStorageAreaIdProperty, value); } }
        /// <summary>
        /// Entity side of the appointed storage area, bound to AppointStorageAreaIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageArea> AppointStorageAreaProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.AppointStorageArea, AppointStorageAreaIdProperty);
        public CYVIVO.Warehouses.StorageArea AppointStorageArea { get { return GetRefEntity(AppointStorageAreaProperty); } set { SetRefEntity(AppointStorageAreaProperty, value); } }
        /// <summary>
        /// Appointed storage location uses the same nullable id pattern as the appointed area.
        /// </summary>
        [Label("指定库位")]
        public static readonly IRefIdProperty AppointStorageLocationIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.AppointStorageLocationId, ReferenceType.Normal);
        public double? AppointStorageLocationId { get { return (double?)GetRefNullableId(AppointStorageLocationIdProperty); } set { SetRefNullableId(AppointStorageLocationIdProperty, value); } }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> AppointStorageLocationProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.AppointStorageLocation, AppointStorageLocationIdProperty);
        public CYVIVO.Warehouses.StorageLocation AppointStorageLocation { get { return GetRefEntity(AppointStorageLocationProperty); } set { SetRefEntity(AppointStorageLocationProperty, value); } }
        /// <summary>
        /// MaxLength(80) caps the appointed LPN text. The same cap is placed on AppointProject,
        /// AppointTaskNo, LotAtt04 and LotAtt07 to LotAtt10.
        /// </summary>
        [Label("指定LPN")]
        [MaxLength(80)]
        public static readonly Property<string> AppointLpnProperty = P<BatchAddSoDetailViewModel>.Register(e => e.AppointLpn);
        public string AppointLpn { get { return GetProperty(AppointLpnProperty); } set { SetProperty(AppointLpnProperty, value); } }
        /// <summary>
        /// Appointed lot is an optional reference using the same nullable id accessors. Its entity
        /// type lives in the CYVIVO.Inventory.Commom namespace.
        /// </summary>
        [Label("指定批次")]
        public static readonly IRefIdProperty AppointLotIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.AppointLotId, ReferenceType.Normal);
        public double? AppointLotId { get { return (double?)GetRefNullableId(AppointLotIdProperty); } set { SetRefNullableId(AppointLotIdProperty, value); } }
        public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> AppointLotProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.AppointLot, AppointLotIdProperty);
        public CYVIVO.Inventory.Commom.Lot AppointLot { get { return GetRefEntity(AppointLotProperty); } set { SetRefEntity(AppointLotProperty, value); } }
        /// <summary>
        /// Appointed project and task number are plain strings with the 80-character MaxLength, not
        /// references.
        /// </summary>
        [Label("指定项目号")]
        [MaxLength(80)]
        public static readonly Property<string> AppointProjectProperty = P<BatchAddSoDetailViewModel>.Register(e => e.AppointProject);
        public string AppointProject { get { return GetProperty(AppointProjectProperty); } set { SetProperty(AppointProjectProperty, value); } }
        [Label("指定任务号")]
        [MaxLength(80)]
        public static readonly Property<string> AppointTaskNoProperty = P<BatchAddSoDetailViewModel>.Register(e => e.AppointTaskNo);
        public string AppointTaskNo { get { return GetProperty(AppointTaskNoProperty); } set { SetProperty(AppointTaskNoProperty, value); } }
        /// <summary>
        /// LotAtt01 to LotAtt03 are nullable DateTime values, so each lot date can be left unset
        /// independently of the others.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt01);
        public DateTime? LotAtt01 { get { return GetProperty(LotAtt01Property); } set { SetProperty(LotAtt01Property, value); } }
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02 { get { return GetProperty(LotAtt02Property); } set { SetProperty(LotAtt02Property, value); } }
        [Label("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt03);
        public DateTime? LotAtt03 { get { return GetProperty(LotAtt03Property); } set { SetProperty(LotAtt03Property, value); } }
        /// <summary>
        /// LotAtt04 is the only string among the first six lot attributes that carries
        /// MaxLength(80).
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt04);
        public string LotAtt04 { get { return GetProperty(LotAtt04Property); } set { SetProperty(LotAtt04Property, value); } }
        /// <summary>
        /// LotAtt05 is a nullable decimal and LotAtt06 a string without a length cap. The attribute
        /// types differ one by one, so a change to any of them must follow its own declared type.
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt05);
        public decimal? LotAtt05 { get { return GetProperty(LotAtt05Property); } set { SetProperty(LotAtt05Property, value); } }
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt06);
        public string LotAtt06 { get { return GetProperty(LotAtt06Property); } set { SetProperty(LotAtt06Property, value); } }
        /// <summary>
        /// LotAtt07 to LotAtt10 share one shape: a string capped at 80 characters by MaxLength.
        /// </summary>
        [Label("指定批次属性07")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt07);
        public string LotAtt07 { get { return GetProperty(LotAtt07Property); } set { SetProperty(LotAtt07Property, value); } }
        [Label("指定批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt08);
        public string LotAtt08 { get { return GetProperty(LotAtt08Property); } set { SetProperty(LotAtt08Property, value); } }
        [Label("指定批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt09);
        public string LotAtt09 { get { return GetProperty(LotAtt09Property); } set { SetProperty(LotAtt09Property, value); } }
        [Label("指定批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt10);
        public string LotAtt10 { get { return GetProperty(LotAtt10Property); } set { SetProperty(LotAtt10Property, value); } }
        /// <summary>
        /// LotAtt11 is a string with no MaxLength, and LotAtt12 below returns to a nullable
        /// DateTime.
        /// </summary>
        [Label("指定批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt11);
        public string LotAtt11 { get { return GetProperty(LotAtt11Property); } set { SetProperty(LotAtt11Property, value); } }
        [Label("指定批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<BatchAddSoDetailViewModel>.Register(e => e.LotAtt12);
        public DateTime? LotAtt12 { get { return GetProperty(LotAtt12Property); } set { SetProperty(LotAtt12Property, value); } }
        /// <summary>
        /// Non-nullable decimal, unlike ExpectQty, so this quantity has no distinct empty state.
        /// </summary>
        [Label("未建单可退货数")]
        public static readonly Property<decimal> UnCreateReturnQtyProperty = P<BatchAddSoDetailViewModel>.Register(e => e.UnCreateReturnQty);
        public decimal UnCreateReturnQty { get { return GetProperty(UnCreateReturnQtyProperty); } set { SetProperty(UnCreateReturnQtyProperty, value); } }
        /// <summary>
        /// The ASN number and receipt detail line number are plain strings with no reference
        /// pairing.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<BatchAddSoDetailViewModel>.Register(e => e.AsnNo);
        public string AsnNo { get { return GetProperty(AsnNoProperty); } set { SetProperty(AsnNoProperty, value); } }
        [Label("收货明细行号")]
        public static readonly Property<string> AsnDtlLineNoProperty = P<BatchAddSoDetailViewModel>.Register(e => e.AsnDtlLineNo);
        public string AsnDtlLineNo { get { return GetProperty(AsnDtlLineNoProperty); } set { SetProperty(AsnDtlLineNoProperty, value); } }
        /// <summary>
        /// Supplier return reason is an optional reference: a nullable id registered with
        /// RegisterRefId&lt;double&gt;, plus an entity property of type Reason.
        /// </summary>
        [Label("退货原因")]
        public static readonly IRefIdProperty SupplierReturnReasonIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.SupplierReturnReasonId, ReferenceType.Normal);
        public double? SupplierReturnReasonId { get { return (double?)GetRefNullableId(SupplierReturnReasonIdProperty); } set { SetRefNullableId(SupplierReturnReasonIdProperty, value); } }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Reason> SupplierReturnReasonProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.SupplierReturnReason, SupplierReturnReasonIdProperty);
        public CYVIVO.Warehouses.Reason SupplierReturnReason { get { return GetRefEntity(SupplierReturnReasonProperty); } set { SetRefEntity(SupplierReturnReasonProperty, value); } }
        /// <summary>
        /// Purchase order is an optional reference in the same nullable id style.
        /// </summary>
        [Label("采购订单")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.PurchaseOrderId, ReferenceType.Normal);
        public double? PurchaseOrderId { get { return (double?)GetRefNullableId(PurchaseOrderIdProperty); } set { SetRefNullableId(PurchaseOrderIdProperty, value); } }
        public static readonly RefEntityProperty<CYVIVO.PO.PurchaseOrders.PurchaseOrder> PurchaseOrderProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);
        public CYVIVO.PO.PurchaseOrders.PurchaseOrder PurchaseOrder { get { return GetRefEntity(PurchaseOrderProperty); } set { SetRefEntity(PurchaseOrderProperty, value); } }
        /// <summary>
        /// Purchase order detail is a separate optional reference. The class does not require it to
        /// belong to the order held in PurchaseOrderId.
        /// </summary>
        [Label("采购明细行号")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<BatchAddSoDetailViewModel>.RegisterRefId<double>(e => e.PurchaseOrderDetailId, ReferenceType.Normal);
        public double? PurchaseOrderDetailId { get { return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty); } set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); } }
        public static readonly RefEntityProperty<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail> PurchaseOrderDetailProperty = P<BatchAddSoDetailViewModel>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        public CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail PurchaseOrderDetail { get { return GetRefEntity(PurchaseOrderDetailProperty); } set { SetRefEntity(PurchaseOrderDetailProperty, value); } }
        /// <summary>
        /// Registered with RegisterView and the path p.PurchaseOrder.No, so this value is declared
        /// as following the purchase order reference. Because PurchaseOrderId is nullable, that
        /// path can have no order to follow. A setter is still exposed through SetProperty.
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.PurchaseOrderNo, p => p.PurchaseOrder.No);
        public string PurchaseOrderNo { get { return GetProperty(PurchaseOrderNoProperty); } set { SetProperty(PurchaseOrderNoProperty, value); } }
        /// <summary>
        /// View property whose path goes through the PurchaseOrderDetail reference to its LineNo.
        /// </summary>
        [Label("采购订单明细行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.PurchaseOrderDetailLineNo, p => p.PurchaseOrderDetail.LineNo);
        public string PurchaseOrderDetailLineNo { get { return GetProperty(PurchaseOrderDetailLineNoProperty); } set { SetProperty(PurchaseOrderDetailLineNoProperty, value); } }
        /// <summary>
        /// CreateBy, CreateDate, UpdateBy and UpdateDate are plain registered properties. The dates
        /// are non-nullable DateTime, unlike the nullable lot dates.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByProperty = P<BatchAddSoDetailViewModel>.Register(e => e.CreateBy);
        public string CreateBy { get { return GetProperty(CreateByProperty); } set { SetProperty(CreateByProperty, value); } }
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<BatchAddSoDetailViewModel>.Register(e => e.CreateDate);
        public DateTime CreateDate { get { return GetProperty(CreateDateProperty); } set { SetProperty(CreateDateProperty, value); } }
        [Label("修改人")]
        public static readonly Property<string> UpdateByProperty = P<BatchAddSoDetailViewModel>.Register(e => e.UpdateBy);
        public string UpdateBy { get { return GetProperty(UpdateByProperty); } set { SetProperty(UpdateByProperty, value); } }
        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<BatchAddSoDetailViewModel>.Register(e => e.UpdateDate);
        public DateTime UpdateDate { get { return GetProperty(UpdateDateProperty); } set { SetProperty(UpdateDateProperty, value); } }
        /// <summary>
        /// The Item* view properties from here to the end each register a path that starts at the
        /// Item reference. This one goes through Item to its Code.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }
        /// <summary>
        /// Path p.Item.Name through the same item reference.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }
        /// <summary>
        /// Path p.Item.SpecificationModel.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } set { SetProperty(ItemSpecificationModelProperty, value); } }
        /// <summary>
        /// This path makes two hops, from Item to its Unit and then to the unit Name, so it depends
        /// on both references along the way.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName { get { return GetProperty(ItemUnitNameProperty); } set { SetProperty(ItemUnitNameProperty, value); } }
        /// <summary>
        /// The value type is the item's own ItemType, taken through the path p.Item.Type.
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<CYVIVO.Items.ItemType> ItemTypeProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemType, p => p.Item.Type);
        public CYVIVO.Items.ItemType ItemType { get { return GetProperty(ItemTypeProperty); } set { SetProperty(ItemTypeProperty, value); } }
        /// <summary>
        /// Mirrors Item.EnableExtendProperty through a view path, separate from the row-level
        /// ItemExtProp and IsIgnoreItemExtProp fields above.
        /// </summary>
        [Label("是否启用物料扩展属性")]
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        public bool ItemEnableExtendProperty { get { return GetProperty(ItemEnableExtendPropertyProperty); } set { SetProperty(ItemEnableExtendPropertyProperty, value); } }
        /// <summary>
        /// Nullable ItemSourceType taken from Item.ItemSourceType, so the view keeps whatever
        /// nullable value the item exposes.
        /// </summary>
        [Label("物料来源类型")]
        public static readonly Property<CYVIVO.Items.ItemSourceType?> ItemSourceTypeProperty = P<BatchAddSoDetailViewModel>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        public CYVIVO.Items.ItemSourceType? ItemSourceType { get { return GetProperty(ItemSourceTypeProperty); } set { SetProperty(ItemSourceTypeProperty, value); } }
    }
}
