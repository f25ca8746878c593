/*
 * Declares the stored and derived fields of one shipping-order line (发运单明细) as managed properties,
 * with no behaviour of its own. Each value lives in a static descriptor registered through
 * P<ShippingOrderDetailBase> and is read and written only through the base class's
 * GetProperty/SetProperty family. References come in pairs: an id descriptor registered with
 * RegisterRefId<double>, then an entity descriptor registered with RegisterRef against that id.
 * Read-only fields registered with RegisterView take their value through a path on a referenced
 * entity: item, purchase-order line, lot, work order, shipper or ERP warehouse. Validation rules
 * such as Required, MinValue and MaxLength are attributes on the descriptors, not on the
 * accessors.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.ShipPlan;
using CYVIVO.Items;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Resources;
using CYVIVO.WMS.Inspections;
using CYVIVO.Inventory.Commom;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.WMS.Shipment
{
  /// <summary>
  /// 发运单明细
  /// </summary>
  [Serializable]
  [DisplayMember(nameof(LineNo))]
  [Label("发运单明细")]
  [RootEntity]
  public class ShippingOrderDetailBase: BaseBillDetail
  {  
  /// <summary>
  /// 订货数
  /// </summary>
  [Label("订货数")][MinValue(0)]
  [Required]
    public static readonly Property<decimal> ExpectQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.ExpectQty);
    /// <summary>
    /// Ordered quantity. The Required and MinValue(0) attributes sit on the static descriptor
    /// above, so validation attaches to the registered property and a negative ordered quantity is
    /// rejected. The accessor itself only forwards to the property store.
    /// </summary>
    public decimal ExpectQty { get { return GetProperty(ExpectQtyProperty); } set { SetProperty(ExpectQtyProperty, value); } }

    /// <summary>
    /// 发货计划
    /// </summary>
    [Label("发货计划")]
    public static readonly IRefIdProperty ShippingNoticePlanIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.ShippingNoticePlanId);
    /// <summary>
    /// The key type is double, fixed by RegisterRefId&lt;double&gt;. The accessor casts the stored
    /// id to double?, so a line with no delivery plan reads back as null rather than failing.
    /// </summary>
    public double? ShippingNoticePlanId { get { return (double?)GetRefId(ShippingNoticePlanIdProperty); } set { SetRefId(ShippingNoticePlanIdProperty, value); } }
    /// <summary>
    /// Binds the delivery-plan entity reference to ShippingNoticePlanIdProperty. Static readonly
    /// fields initialise in textual order, so the id descriptor must stay declared above this line.
    /// If the two were swapped, RegisterRef would receive null instead of the id descriptor. The
    /// same order holds for every id/entity pair in the class.
    /// </summary>
    public  static readonly RefEntityProperty<ShippingNoticePlan> ShippingNoticePlanProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.ShippingNoticePlan,ShippingNoticePlanIdProperty);
    /// <summary>
    /// Goes through the reference descriptor tied to ShippingNoticePlanId. Renaming or retyping one
    /// of the pair means changing the id accessor, the id descriptor and this entity descriptor
    /// together.
    /// </summary>
    public ShippingNoticePlan ShippingNoticePlan { get { return GetRefEntity(ShippingNoticePlanProperty); } set { SetRefEntity(ShippingNoticePlanProperty, value); } }

    /// <summary>
    /// 分配数
    /// </summary>
    [Label("分配数")][MinValue(0)]
    public static readonly Property<decimal> AssignQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.AssignQty);
    /// <summary>
    /// Allocated quantity, bounded below by MinValue(0). It is a plain stored decimal; nothing in
    /// this class relates it to ExpectQty or PickingQty.
    /// </summary>
    public decimal AssignQty { get { return GetProperty(AssignQtyProperty); } set { SetProperty(AssignQtyProperty, value); } }

    /// <summary>
    /// 拣货数
    /// </summary>
    [Label("拣货数")][MinValue(0)]
    public static readonly Property<decimal> PickingQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.PickingQty);
    /// <summary>
    /// Picked quantity. It is stored independently and carries the same MinValue(0) bound as the
    /// allocated and shipped quantities.
    /// </summary>
    public decimal PickingQty { get { return GetProperty(PickingQtyProperty); } set { SetProperty(PickingQtyProperty, value); } }

    /// <summary>
    /// 发货数
    /// </summary>
    [Label("发货数")][MinValue(0)]
    public static readonly Property<decimal> ShippingQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.ShippingQty);
    /// <summary>
    /// Shipped quantity, MinValue(0). Its purchase-unit counterpart is PurchaseShippingQty further
    /// down, and the snapshot LastPoShippingQty is also stored separately.
    /// </summary>
    public decimal ShippingQty { get { return GetProperty(ShippingQtyProperty); } set { SetProperty(ShippingQtyProperty, value); } }

    /// <summary>
    /// 取消数
    /// </summary>
    [Label("取消数")]
    public static readonly Property<decimal> CancelQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.CancelQty);
    /// <summary>
    /// Cancelled quantity. Unlike the ordered, allocated, picked and shipped quantities above, it
    /// has no MinValue attribute, so descriptor validation does not stop it going below zero.
    /// </summary>
    public decimal CancelQty { get { return GetProperty(CancelQtyProperty); } set { SetProperty(CancelQtyProperty, value); } }

    /// <summary>
    /// 指定LPN
    /// </summary>
    [Label("指定LPN")][MaxLength(80)]
    public static readonly Property<string> AppointLpnProperty = P<ShippingOrderDetailBase>.Register(e => e.AppointLpn);
    /// <summary>
    /// Specified LPN for the line, limited to 80 characters by MaxLength on the descriptor.
    /// </summary>
    public string AppointLpn { get { return GetProperty(AppointLpnProperty); } set { SetProperty(AppointLpnProperty, value); } }

    /// <summary>
    /// 相关单号
    /// </summary>
    [Label("相关单号")][MaxLength(80)]
    public static readonly Property<string> OrderNoProperty = P<ShippingOrderDetailBase>.Register(e => e.OrderNo);
    /// <summary>
    /// Related document number, stored as free text of up to 80 characters. There is no reference
    /// descriptor, so no entity can be navigated from it.
    /// </summary>
    public string OrderNo { get { return GetProperty(OrderNoProperty); } set { SetProperty(OrderNoProperty, value); } }

    /// <summary>
    /// 相关订单行号
    /// </summary>
    [Label("相关订单行号")][MaxLength(80)]
    public static readonly Property<string> OrderLineNoProperty = P<ShippingOrderDetailBase>.Register(e => e.OrderLineNo);
    /// <summary>
    /// Related order line number held as a string of at most 80 characters. Comparisons are
    /// textual: "10" sorts before "9", so callers that order lines by this value must parse it
    /// first.
    /// </summary>
    public string OrderLineNo { get { return GetProperty(OrderLineNoProperty); } set { SetProperty(OrderLineNoProperty, value); } }

    /// <summary>
    /// 子工单号
    /// </summary>
    [Label("子工单号")]
    public static readonly Property<string> ChildWoProperty = P<ShippingOrderDetailBase>.Register(e => e.ChildWo);
    /// <summary>
    /// Sub-work-order number as free text. Unlike the other document-number strings, it has no
    /// MaxLength attribute.
    /// </summary>
    public string ChildWo { get { return GetProperty(ChildWoProperty); } set { SetProperty(ChildWoProperty, value); } }

    /// <summary>
    /// 物料编码
    /// </summary>
    [Label("物料编码")]
    public static readonly IRefIdProperty ItemIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.ItemId);
    /// <summary>
    /// Item id registered as a double key. The accessor unboxes to non-nullable double, so the
    /// stored id must be present when read. If GetRefId returns null for an unset line, the cast
    /// throws. Every line is expected to name an item.
    /// </summary>
    public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
    /// <summary>
    /// The item reference is the root of several read-only fields below: code, name, volume,
    /// weight, unit name, specification, source type, extend flag and ERP warehouse name. Each
    /// reads through this reference.
    /// </summary>
    public  static readonly RefEntityProperty<Item> ItemProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.Item,ItemIdProperty);
    /// <summary>
    /// Reads and writes the item entity through ItemProperty, which is bound to ItemIdProperty
    /// above.
    /// </summary>
    public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

    /// <summary>
    /// 指定库位
    /// </summary>
    [Label("指定库位")]
    public static readonly IRefIdProperty AppointStorageLocationIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.AppointStorageLocationId);
    /// <summary>
    /// Optional storage location. This pair uses GetRefNullableId/SetRefNullableId, so null is
    /// stored and returned as "no location specified".
    /// </summary>
    public double? AppointStorageLocationId { get { return (double?)GetRefNullableId(AppointStorageLocationIdProperty); } set { SetRefNullableId(AppointStorageLocationIdProperty, value); } }
    /// <summary>
    /// Entity side of the optional location reference, registered after its id descriptor for the
    /// static-initialisation order reason noted earlier.
    /// </summary>
    public  static readonly RefEntityProperty<StorageLocation> AppointStorageLocationProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.AppointStorageLocation,AppointStorageLocationIdProperty);
    public StorageLocation AppointStorageLocation { get { return GetRefEntity(AppointStorageLocationProperty); } set { SetRefEntity(AppointStorageLocationProperty, value); } }

    /// <summary>
    /// 周转规则
    /// </summary>
    [Label("周转规则")]
    public static readonly IRefIdProperty TurnOverRuleIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.TurnOverRuleId);
    /// <summary>
    /// Turnover rule id. The accessor unboxes to non-nullable double, so reading it requires a
    /// stored rule id.
    /// </summary>
    public double TurnOverRuleId { get { return (double)GetRefId(TurnOverRuleIdProperty); } set { SetRefId(TurnOverRuleIdProperty, value); } }
    /// <summary>
    /// Turnover-rule entity reference, bound to TurnOverRuleIdProperty.
    /// </summary>
    public  static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.TurnOverRule,TurnOverRuleIdProperty);
    public TurnOverRule TurnOverRule { get { return GetRefEntity(TurnOverRuleProperty); } set { SetRefEntity(TurnOverRuleProperty, value); } }

    /// <summary>
    /// 指定批次
    /// </summary>
    [Label("指定批次")]
    public static readonly IRefIdProperty AppointLotIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.AppointLotId);
    /// <summary>
    /// Optional specified lot. The LotCode and AppointProductBatch read-only fields both navigate
    /// through this reference, so they depend on it being set.
    /// </summary>
    public double? AppointLotId { get { return (double?)GetRefNullableId(AppointLotIdProperty); } set { SetRefNullableId(AppointLotIdProperty, value); } }
    /// <summary>
    /// Lot entity reference. Code and LotAtt04 are read from it further down.
    /// </summary>
    public  static readonly RefEntityProperty<Lot> AppointLotProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.AppointLot,AppointLotIdProperty);
    public Lot AppointLot { get { return GetRefEntity(AppointLotProperty); } set { SetRefEntity(AppointLotProperty, value); } }

    /// <summary>
    /// 分配规则
    /// </summary>
    [Label("分配规则")]
    public static readonly IRefIdProperty AssignRuleIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.AssignRuleId);
    /// <summary>
    /// Allocation rule id. Like ItemId and TurnOverRuleId, it unboxes to non-nullable double and so
    /// expects a value whenever it is read.
    /// </summary>
    public double AssignRuleId { get { return (double)GetRefId(AssignRuleIdProperty); } set { SetRefId(AssignRuleIdProperty, value); } }
    public  static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.AssignRule,AssignRuleIdProperty);
    public AssignRule AssignRule { get { return GetRefEntity(AssignRuleProperty); } set { SetRefEntity(AssignRuleProperty, value); } }

    /// <summary>
    /// 行状态
    /// </summary>
    [Label("行状态")]
    public static readonly Property<ShippingOrderState> OrderStateProperty = P<ShippingOrderDetailBase>.Register(e => e.OrderState);
    /// <summary>
    /// Per-line state of type ShippingOrderState. Each detail carries its own state value, stored
    /// like any other property.
    /// </summary>
    public ShippingOrderState OrderState { get { return GetProperty(OrderStateProperty); } set { SetProperty(OrderStateProperty, value); } }

    /// <summary>
    /// 指定库区
    /// </summary>
    [Label("指定库区")]
    public static readonly IRefIdProperty AppointStorageAreaIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.AppointStorageAreaId);
    /// <summary>
    /// Optional specified storage area, using the nullable id accessors so that null means no area
    /// is fixed.
    /// </summary>
    public double? AppointStorageAreaId { get { return (double?)GetRefNullableId(AppointStorageAreaIdProperty); } set { SetRefNullableId(AppointStorageAreaIdProperty, value); } }
    public  static readonly RefEntityProperty<StorageArea> AppointStorageAreaProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.AppointStorageArea,AppointStorageAreaIdProperty);
    public StorageArea AppointStorageArea { get { return GetRefEntity(AppointStorageAreaProperty); } set { SetRefEntity(AppointStorageAreaProperty, value); } }

    /// <summary>
    /// 发货时间
    /// </summary>
    [Label("发货时间")]
    public static readonly Property<DateTime?> ShippingDateProperty = P<ShippingOrderDetailBase>.Register(e => e.ShippingDate);
    /// <summary>
    /// Ship time. It is nullable, so an unshipped line can hold null instead of a default date.
    /// </summary>
    public DateTime? ShippingDate { get { return GetProperty(ShippingDateProperty); } set { SetProperty(ShippingDateProperty, value); } }

    /// <summary>
    /// 发货人
    /// </summary>
    [Label("发货人")]
    public static readonly IRefIdProperty ShipperIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.ShipperId);
    /// <summary>
    /// Shipper employee id, exposed as double?. The ShipperName read-only field below navigates
    /// through the matching entity reference.
    /// </summary>
    public double? ShipperId { get { return (double?)GetRefId(ShipperIdProperty); } set { SetRefId(ShipperIdProperty, value); } }
    /// <summary>
    /// The shipper reference shares the Employee entity type with Inspecter, QuaInspectioner and
    /// CloseBy. Each has its own id descriptor, so the four roles are stored independently.
    /// </summary>
    public  static readonly RefEntityProperty<Employee> ShipperProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.Shipper,ShipperIdProperty);
    public Employee Shipper { get { return GetRefEntity(ShipperProperty); } set { SetRefEntity(ShipperProperty, value); } }

    /// <summary>
    /// 采购订单号
    /// </summary>
    [Label("采购订单号")]
    public static readonly IRefIdProperty PurchaseOrderIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.PurchaseOrderId);
    /// <summary>
    /// Optional purchase-order id. PurchaseOrderNo reads the order number through the reference
    /// registered next.
    /// </summary>
    public double? PurchaseOrderId { get { return (double?)GetRefNullableId(PurchaseOrderIdProperty); } set { SetRefNullableId(PurchaseOrderIdProperty, value); } }
    public  static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.PurchaseOrder,PurchaseOrderIdProperty);
    public PurchaseOrder PurchaseOrder { get { return GetRefEntity(PurchaseOrderProperty); } set { SetRefEntity(PurchaseOrderProperty, value); } }

    /// <summary>
    /// 采购订单行号
    /// </summary>
    [Label("采购订单行号")]
    public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.PurchaseOrderDetailId);
    /// <summary>
    /// Optional purchase-order line id. UnitPrice, ConvertFigre and PurchaseOrderDetailLineNo all
    /// read through its entity reference. PurchaseOrderId and this id are set separately, and
    /// nothing here keeps them consistent with each other.
    /// </summary>
    public double? PurchaseOrderDetailId { get { return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty); } set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); } }
    public  static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.PurchaseOrderDetail,PurchaseOrderDetailIdProperty);
    public PurchaseOrderDetail PurchaseOrderDetail { get { return GetRefEntity(PurchaseOrderDetailProperty); } set { SetRefEntity(PurchaseOrderDetailProperty, value); } }

    /// <summary>
    /// 订货数(采)
    /// </summary>
    [Label("订货数(采)")][MinValue(0)]
    public static readonly Property<decimal?> PurchaseExpectQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.PurchaseExpectQty);
    /// <summary>
    /// Ordered quantity in purchase units. Unlike ExpectQty it is nullable, so "not given" (null)
    /// is distinct from zero. MinValue(0) still applies to any value that is present.
    /// </summary>
    public decimal? PurchaseExpectQty { get { return GetProperty(PurchaseExpectQtyProperty); } set { SetProperty(PurchaseExpectQtyProperty, value); } }

    /// <summary>
    /// 分配数(采)
    /// </summary>
    [Label("分配数(采)")][MinValue(0)]
    public static readonly Property<decimal> PurchaseAssignQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.PurchaseAssignQty);
    /// <summary>
    /// Allocated quantity in purchase units, non-nullable with MinValue(0). It is stored alongside
    /// AssignQty, not derived from it.
    /// </summary>
    public decimal PurchaseAssignQty { get { return GetProperty(PurchaseAssignQtyProperty); } set { SetProperty(PurchaseAssignQtyProperty, value); } }

    /// <summary>
    /// 拣货数(采)
    /// </summary>
    [Label("拣货数(采)")][MinValue(0)]
    public static readonly Property<decimal> PurchasePickingQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.PurchasePickingQty);
    /// <summary>
    /// Picked quantity in purchase units, stored independently of PickingQty.
    /// </summary>
    public decimal PurchasePickingQty { get { return GetProperty(PurchasePickingQtyProperty); } set { SetProperty(PurchasePickingQtyProperty, value); } }

    /// <summary>
    /// 发货数(采)
    /// </summary>
    [Label("发货数(采)")][MinValue(0)]
    public static readonly Property<decimal> PurchaseShippingQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.PurchaseShippingQty);
    /// <summary>
    /// Shipped quantity in purchase units. It is kept as a separate stored value beside ShippingQty
    /// and LastPoShippingQty.
    /// </summary>
    public decimal PurchaseShippingQty { get { return GetProperty(PurchaseShippingQtyProperty); } set { SetProperty(PurchaseShippingQtyProperty, value); } }

    /// <summary>
    /// 单位(采)
    /// </summary>
    [Label("单位(采)")][MaxLength(80)]
    public static readonly Property<string> PurchaseUnitProperty = P<ShippingOrderDetailBase>.Register(e => e.PurchaseUnit);
    /// <summary>
    /// Purchase unit as text of up to 80 characters. It is not a reference, so no unit entity is
    /// reachable from it.
    /// </summary>
    public string PurchaseUnit { get { return GetProperty(PurchaseUnitProperty); } set { SetProperty(PurchaseUnitProperty, value); } }

    /// <summary>
    /// 上次采购订单更新订货数
    /// </summary>
    [Label("上次采购订单更新订货数")]
    public static readonly Property<decimal> LastPoExpectQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.LastPoExpectQty);
    /// <summary>
    /// Ordered quantity recorded at the last purchase-order update (上次采购订单更新订货数). It is a stored
    /// snapshot with no MinValue bound.
    /// </summary>
    public decimal LastPoExpectQty { get { return GetProperty(LastPoExpectQtyProperty); } set { SetProperty(LastPoExpectQtyProperty, value); } }

    /// <summary>
    /// 上次采购订单更新发货数
    /// </summary>
    [Label("上次采购订单更新发货数")]
    public static readonly Property<decimal> LastPoShippingQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.LastPoShippingQty);
    /// <summary>
    /// Shipped quantity recorded at the last purchase-order update. It is stored, not computed from
    /// ShippingQty.
    /// </summary>
    public decimal LastPoShippingQty { get { return GetProperty(LastPoShippingQtyProperty); } set { SetProperty(LastPoShippingQtyProperty, value); } }

    /// <summary>
    /// 物料扩展属性
    /// </summary>
    [MaxLength(120)]
    public static readonly Property<string> ItemExtPropProperty = P<ShippingOrderDetailBase>.Register(e => e.ItemExtProp);
    /// <summary>
    /// Item extended-property value. It has no Label attribute and a 120-character limit, while
    /// ItemExtPropName below shares the same summary and allows 500 characters.
    /// </summary>
    public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { SetProperty(ItemExtPropProperty, value); } }

    /// <summary>
    /// 物料扩展属性
    /// </summary>
    [Label("物料扩展属性")][MaxLength(500)]
    public static readonly Property<string> ItemExtPropNameProperty = P<ShippingOrderDetailBase>.Register(e => e.ItemExtPropName);
    /// <summary>
    /// Display form of the item extended properties, up to 500 characters.
    /// </summary>
    public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { SetProperty(ItemExtPropNameProperty, value); } }

    /// <summary>
    /// 报检人
    /// </summary>
    [Label("报检人")]
    public static readonly IRefIdProperty InspecterIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.InspecterId);
    /// <summary>
    /// Employee who submitted the line for inspection (报检人). This is a separate reference from
    /// QuaInspectioner, the employee who performed the inspection.
    /// </summary>
    public double? InspecterId { get { return (double?)GetRefNullableId(InspecterIdProperty); } set { SetRefNullableId(InspecterIdProperty, value); } }
    public  static readonly RefEntityProperty<Employee> InspecterProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.Inspecter,InspecterIdProperty);
    public Employee Inspecter { get { return GetRefEntity(InspecterProperty); } set { SetRefEntity(InspecterProperty, value); } }

    /// <summary>
    /// 报检时间
    /// </summary>
    [Label("报检时间")]
    public static readonly Property<DateTime?> InspectDateTimeProperty = P<ShippingOrderDetailBase>.Register(e => e.InspectDateTime);
    /// <summary>
    /// Time of the inspection request. It pairs with InspecterId but is stored separately, so
    /// either can be set without the other.
    /// </summary>
    public DateTime? InspectDateTime { get { return GetProperty(InspectDateTimeProperty); } set { SetProperty(InspectDateTimeProperty, value); } }

    /// <summary>
    /// 报检状态
    /// </summary>
    [Label("报检状态")]
    public static readonly Property<QuaInspectionState?> QuaInspectionStateProperty = P<ShippingOrderDetailBase>.Register(e => e.QuaInspectionState);
    /// <summary>
    /// Inspection-request state. Being nullable, null means no state recorded, which is distinct
    /// from every enum member.
    /// </summary>
    public QuaInspectionState? QuaInspectionState { get { return GetProperty(QuaInspectionStateProperty); } set { SetProperty(QuaInspectionStateProperty, value); } }

    /// <summary>
    /// 检验结果
    /// </summary>
    [Label("检验结果")]
    public static readonly Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = P<ShippingOrderDetailBase>.Register(e => e.InspectionResult);
    /// <summary>
    /// The type is written with its full namespace so that it resolves to
    /// CYVIVO.Common.InspectionResult, whatever the other imported namespaces and the property of
    /// the same name contain. Null means no result yet.
    /// </summary>
    public CYVIVO.Common.InspectionResult? InspectionResult { get { return GetProperty(InspectionResultProperty); } set { SetProperty(InspectionResultProperty, value); } }

    /// <summary>
    /// 检验人
    /// </summary>
    [Label("检验人")]
    public static readonly IRefIdProperty QuaInspectionerIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.QuaInspectionerId);
    /// <summary>
    /// Inspector employee id (检验人), stored with the nullable accessors.
    /// </summary>
    public double? QuaInspectionerId { get { return (double?)GetRefNullableId(QuaInspectionerIdProperty); } set { SetRefNullableId(QuaInspectionerIdProperty, value); } }
    public  static readonly RefEntityProperty<Employee> QuaInspectionerProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.QuaInspectioner,QuaInspectionerIdProperty);
    public Employee QuaInspectioner { get { return GetRefEntity(QuaInspectionerProperty); } set { SetRefEntity(QuaInspectionerProperty, value); } }

    /// <summary>
    /// 检验时间
    /// </summary>
    [Label("检验时间")]
    public static readonly Property<DateTime?> QuaInspectDateTimeProperty = P<ShippingOrderDetailBase>.Register(e => e.QuaInspectDateTime);
    /// <summary>
    /// Inspection time. It is independent of InspectDateTime, which records the time of the
    /// request.
    /// </summary>
    public DateTime? QuaInspectDateTime { get { return GetProperty(QuaInspectDateTimeProperty); } set { SetProperty(QuaInspectDateTimeProperty, value); } }

    /// <summary>
    /// 退货原因
    /// </summary>
    [Label("退货原因")]
    public static readonly IRefIdProperty SupplierReturnReasonIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.SupplierReturnReasonId);
    /// <summary>
    /// Optional return reason, a reference to a Reason entity.
    /// </summary>
    public double? SupplierReturnReasonId { get { return (double?)GetRefNullableId(SupplierReturnReasonIdProperty); } set { SetRefNullableId(SupplierReturnReasonIdProperty, value); } }
    public  static readonly RefEntityProperty<Reason> SupplierReturnReasonProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.SupplierReturnReason,SupplierReturnReasonIdProperty);
    public Reason SupplierReturnReason { get { return GetRefEntity(SupplierReturnReasonProperty); } set { SetRefEntity(SupplierReturnReasonProperty, value); } }

    /// <summary>
    /// 指定项目号
    /// </summary>
    [Label("指定项目号")][MaxLength(80)]
    public static readonly Property<string> AppointProjectProperty = P<ShippingOrderDetailBase>.Register(e => e.AppointProject);
    /// <summary>
    /// Specified project number, free text of up to 80 characters.
    /// </summary>
    public string AppointProject { get { return GetProperty(AppointProjectProperty); } set { SetProperty(AppointProjectProperty, value); } }

    /// <summary>
    /// 指定任务号
    /// </summary>
    [Label("指定任务号")][MaxLength(80)]
    public static readonly Property<string> AppointTaskNoProperty = P<ShippingOrderDetailBase>.Register(e => e.AppointTaskNo);
    /// <summary>
    /// Specified task number, free text of up to 80 characters.
    /// </summary>
    public string AppointTaskNo { get { return GetProperty(AppointTaskNoProperty); } set { SetProperty(AppointTaskNoProperty, value); } }

    /// <summary>
    /// 生产日期
    /// </summary>
    [Label("生产日期")]
    public static readonly Property<DateTime?> LotAtt01Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt01);
    /// <summary>
    /// Production date (生产日期). The numbered LotAtt fields use generic names, so the labels are the
    /// only guide to their meaning.
    /// </summary>
    public DateTime? LotAtt01 { get { return GetProperty(LotAtt01Property); } set { SetProperty(LotAtt01Property, value); } }

    /// <summary>
    /// 失效日期
    /// </summary>
    [Label("失效日期")]
    public static readonly Property<DateTime?> LotAtt02Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt02);
    /// <summary>
    /// Expiry date (失效日期), nullable.
    /// </summary>
    public DateTime? LotAtt02 { get { return GetProperty(LotAtt02Property); } set { SetProperty(LotAtt02Property, value); } }

    /// <summary>
    /// 收货日期
    /// </summary>
    [Label("收货日期")]
    public static readonly Property<DateTime?> LotAtt03Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt03);
    /// <summary>
    /// Receipt date (收货日期), nullable.
    /// </summary>
    public DateTime? LotAtt03 { get { return GetProperty(LotAtt03Property); } set { SetProperty(LotAtt03Property, value); } }

    /// <summary>
    /// 生产批次
    /// </summary>
    [Label("生产批次")][MaxLength(80)]
    public static readonly Property<string> LotAtt04Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt04);
    /// <summary>
    /// Production batch (生产批次), up to 80 characters. AppointProductBatch further down reads the
    /// same attribute from the specified lot instead of from this line.
    /// </summary>
    public string LotAtt04 { get { return GetProperty(LotAtt04Property); } set { SetProperty(LotAtt04Property, value); } }

    /// <summary>
    /// 批次属性05
    /// </summary>
    [Label("批次属性05")]
    public static readonly Property<decimal?> LotAtt05Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt05);
    /// <summary>
    /// Lot attribute 05. It is the only numbered lot attribute stored as a nullable decimal.
    /// </summary>
    public decimal? LotAtt05 { get { return GetProperty(LotAtt05Property); } set { SetProperty(LotAtt05Property, value); } }

    /// <summary>
    /// 批次属性06
    /// </summary>
    [Label("批次属性06")]
    public static readonly Property<string> LotAtt06Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt06);
    /// <summary>
    /// Lot attribute 06, free text with no length limit.
    /// </summary>
    public string LotAtt06 { get { return GetProperty(LotAtt06Property); } set { SetProperty(LotAtt06Property, value); } }

    /// <summary>
    /// 指定批次属性07
    /// </summary>
    [Label("指定批次属性07")][MaxLength(80)]
    public static readonly Property<string> LotAtt07Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt07);
    /// <summary>
    /// Specified lot attribute 07, limited to 80 characters like 08 to 10.
    /// </summary>
    public string LotAtt07 { get { return GetProperty(LotAtt07Property); } set { SetProperty(LotAtt07Property, value); } }

    /// <summary>
    /// 指定批次属性08
    /// </summary>
    [Label("指定批次属性08")][MaxLength(80)]
    public static readonly Property<string> LotAtt08Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt08);
    /// <summary>
    /// Specified lot attribute 08, up to 80 characters.
    /// </summary>
    public string LotAtt08 { get { return GetProperty(LotAtt08Property); } set { SetProperty(LotAtt08Property, value); } }

    /// <summary>
    /// 指定批次属性09
    /// </summary>
    [Label("指定批次属性09")][MaxLength(80)]
    public static readonly Property<string> LotAtt09Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt09);
    /// <summary>
    /// Specified lot attribute 09, up to 80 characters.
    /// </summary>
    public string LotAtt09 { get { return GetProperty(LotAtt09Property); } set { SetProperty(LotAtt09Property, value); } }

    /// <summary>
    /// 指定批次属性10
    /// </summary>
    [Label("指定批次属性10")][MaxLength(80)]
    public static readonly Property<string> LotAtt10Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt10);
    /// <summary>
    /// Specified lot attribute 10, up to 80 characters.
    /// </summary>
    public string LotAtt10 { get { return GetProperty(LotAtt10Property); } set { SetProperty(LotAtt10Property, value); } }

    /// <summary>
    /// 指定批次属性11
    /// </summary>
    [Label("指定批次属性11")]
    public static readonly Property<string> LotAtt11Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt11);
    /// <summary>
    /// Specified lot attribute 11. Unlike 07 to 10, it has no MaxLength attribute.
    /// </summary>
    public string LotAtt11 { get { return GetProperty(LotAtt11Property); } set { SetProperty(LotAtt11Property, value); } }

    /// <summary>
    /// 指定批次属性12
    /// </summary>
    [Label("指定批次属性12")]
    public static readonly Property<DateTime?> LotAtt12Property = P<ShippingOrderDetailBase>.Register(e => e.LotAtt12);
    /// <summary>
    /// Specified lot attribute 12, a nullable date.
    /// </summary>
    public DateTime? LotAtt12 { get { return GetProperty(LotAtt12Property); } set { SetProperty(LotAtt12Property, value); } }

    /// <summary>
    /// 送货明细ID
    /// </summary>
    [Label("送货明细ID")]
    public static readonly Property<double?> AsnDeliveryDetailIdProperty = P<ShippingOrderDetailBase>.Register(e => e.AsnDeliveryDetailId);
    /// <summary>
    /// Delivery detail id stored as a plain double? property, not a reference. No entity can be
    /// navigated from it, and RegisterRef validation does not apply.
    /// </summary>
    public double? AsnDeliveryDetailId { get { return GetProperty(AsnDeliveryDetailIdProperty); } set { SetProperty(AsnDeliveryDetailIdProperty, value); } }

    /// <summary>
    /// ASN单号
    /// </summary>
    [Label("ASN单号")]
    public static readonly Property<string> AsnNoProperty = P<ShippingOrderDetailBase>.Register(e => e.AsnNo);
    /// <summary>
    /// ASN number as free text.
    /// </summary>
    public string AsnNo { get { return GetProperty(AsnNoProperty); } set { SetProperty(AsnNoProperty, value); } }

    /// <summary>
    /// 收货明细行号
    /// </summary>
    [Label("收货明细行号")]
    public static readonly Property<string> AsnDtlLineNoProperty = P<ShippingOrderDetailBase>.Register(e => e.AsnDtlLineNo);
    /// <summary>
    /// Receipt line number as a string. It compares textually, like OrderLineNo.
    /// </summary>
    public string AsnDtlLineNo { get { return GetProperty(AsnDtlLineNoProperty); } set { SetProperty(AsnDtlLineNoProperty, value); } }

    /// <summary>
    /// 关闭人
    /// </summary>
    [Label("关闭人")]
    public static readonly IRefIdProperty CloseByIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.CloseById);
    /// <summary>
    /// Employee who closed the line, stored through the nullable id accessors.
    /// </summary>
    public double? CloseById { get { return (double?)GetRefNullableId(CloseByIdProperty); } set { SetRefNullableId(CloseByIdProperty, value); } }
    public  static readonly RefEntityProperty<Employee> CloseByProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.CloseBy,CloseByIdProperty);
    public Employee CloseBy { get { return GetRefEntity(CloseByProperty); } set { SetRefEntity(CloseByProperty, value); } }

    /// <summary>
    /// 关闭时间
    /// </summary>
    [Label("关闭时间")]
    public static readonly Property<DateTime?> CloseDateProperty = P<ShippingOrderDetailBase>.Register(e => e.CloseDate);
    /// <summary>
    /// Close time. It is stored independently of CloseById.
    /// </summary>
    public DateTime? CloseDate { get { return GetProperty(CloseDateProperty); } set { SetProperty(CloseDateProperty, value); } }

    /// <summary>
    /// 忽略物料扩展属性
    /// </summary>
    [Label("忽略物料扩展属性")]
    public static readonly Property<bool> IsIgnoreItemExtPropProperty = P<ShippingOrderDetailBase>.Register(e => e.IsIgnoreItemExtProp);
    /// <summary>
    /// When true, the line is flagged to ignore item extended properties. The class only stores the
    /// flag; nothing here acts on it.
    /// </summary>
    public bool IsIgnoreItemExtProp { get { return GetProperty(IsIgnoreItemExtPropProperty); } set { SetProperty(IsIgnoreItemExtPropProperty, value); } }

    /// <summary>
    /// 是否需求取消
    /// </summary>
    [Label("是否需求取消")]
    public static readonly Property<bool> IsReqCancelProperty = P<ShippingOrderDetailBase>.Register(e => e.IsReqCancel);
    /// <summary>
    /// Demand-cancellation flag (是否需求取消). It is a non-nullable bool, so an unset value reads as
    /// false.
    /// </summary>
    public bool IsReqCancel { get { return GetProperty(IsReqCancelProperty); } set { SetProperty(IsReqCancelProperty, value); } }

    /// <summary>
    /// 工单
    /// </summary>
    [Label("工单")]
    public static readonly IRefIdProperty WoIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.WoId);
    /// <summary>
    /// Optional work order. WoProductCode, WoProductName and PlanQty all navigate through its
    /// entity reference.
    /// </summary>
    public double? WoId { get { return (double?)GetRefNullableId(WoIdProperty); } set { SetRefNullableId(WoIdProperty, value); } }
    public  static readonly RefEntityProperty<WorkOrder> WoProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.Wo,WoIdProperty);
    public WorkOrder Wo { get { return GetRefEntity(WoProperty); } set { SetRefEntity(WoProperty, value); } }

    /// <summary>
    /// 已接收
    /// </summary>
    [Label("已接收")]
    public static readonly Property<bool> IsReciveProperty = P<ShippingOrderDetailBase>.Register(e => e.IsRecive);
    /// <summary>
    /// Received flag (已接收). The property name is spelled IsRecive and must be used as written.
    /// </summary>
    public bool IsRecive { get { return GetProperty(IsReciveProperty); } set { SetProperty(IsReciveProperty, value); } }

    /// <summary>
    /// 禁止取消发货
    /// </summary>
    [Label("禁止取消发货")]
    public static readonly Property<bool> DontCancelProperty = P<ShippingOrderDetailBase>.Register(e => e.DontCancel);
    /// <summary>
    /// Flag forbidding shipment cancellation for this line. It is only stored here.
    /// </summary>
    public bool DontCancel { get { return GetProperty(DontCancelProperty); } set { SetProperty(DontCancelProperty, value); } }

    /// <summary>
    /// 调出ERP子库
    /// </summary>
    [Label("调出ERP子库")]
    public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.SourceErpWarehouseId);
    /// <summary>
    /// Source ERP sub-warehouse for a transfer (调出ERP子库). It and ToErpWarehouseId both point at
    /// ErpWarehouse but through separate descriptors, so each keeps its own id.
    /// </summary>
    public double? SourceErpWarehouseId { get { return (double?)GetRefNullableId(SourceErpWarehouseIdProperty); } set { SetRefNullableId(SourceErpWarehouseIdProperty, value); } }
    public  static readonly RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.SourceErpWarehouse,SourceErpWarehouseIdProperty);
    public ErpWarehouse SourceErpWarehouse { get { return GetRefEntity(SourceErpWarehouseProperty); } set { SetRefEntity(SourceErpWarehouseProperty, value); } }

    /// <summary>
    /// 调入ERP子库
    /// </summary>
    [Label("调入ERP子库")]
    public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<ShippingOrderDetailBase>.RegisterRefId<double>(e => e.ToErpWarehouseId);
    /// <summary>
    /// Destination ERP sub-warehouse (调入ERP子库). ToErpWhName below reads its name.
    /// </summary>
    public double? ToErpWarehouseId { get { return (double?)GetRefNullableId(ToErpWarehouseIdProperty); } set { SetRefNullableId(ToErpWarehouseIdProperty, value); } }
    public  static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<ShippingOrderDetailBase>.RegisterRef(e=>e.ToErpWarehouse,ToErpWarehouseIdProperty);
    public ErpWarehouse ToErpWarehouse { get { return GetRefEntity(ToErpWarehouseProperty); } set { SetRefEntity(ToErpWarehouseProperty, value); } }

    /// <summary>
    /// 补料原因
    /// </summary>
    [Label("补料原因")]
    public static readonly Property<string> AddItemResonProperty = P<ShippingOrderDetailBase>.Register(e => e.AddItemReson);
    /// <summary>
    /// Reason for supplementary material, as free text. The name is spelled AddItemReson and must
    /// be used as written.
    /// </summary>
    public string AddItemReson { get { return GetProperty(AddItemResonProperty); } set { SetProperty(AddItemResonProperty, value); } }

    /// <summary>
    /// 销售单位
    /// </summary>
    [Label("销售单位")]
    public static readonly Property<string> SaleUnitCodeProperty = P<ShippingOrderDetailBase>.Register(e => e.SaleUnitCode);
    /// <summary>
    /// Sales unit code as text.
    /// </summary>
    public string SaleUnitCode { get { return GetProperty(SaleUnitCodeProperty); } set { SetProperty(SaleUnitCodeProperty, value); } }

    /// <summary>
    /// 销售数量
    /// </summary>
    [Label("销售数量")]
    public static readonly Property<string> SaleQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.SaleQty);
    /// <summary>
    /// Sales quantity stored as a string, unlike the decimal quantities. Any arithmetic on it needs
    /// parsing by the caller.
    /// </summary>
    public string SaleQty { get { return GetProperty(SaleQtyProperty); } set { SetProperty(SaleQtyProperty, value); } }

    /// <summary>
    /// 备注
    /// </summary>
    [Label("备注")]
    public static readonly Property<string> RemarkProperty = P<ShippingOrderDetailBase>.Register(e => e.Remark);
    /// <summary>
    /// Line-level remark.
    /// </summary>
    public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }

    /// <summary>
    /// 主表备注
    /// </summary>
    [Label("主表备注")]
    public static readonly Property<string> ParentRemarkProperty = P<ShippingOrderDetailBase>.Register(e => e.ParentRemark);
    /// <summary>
    /// Remark copied from the header (主表备注) and held on the line itself.
    /// </summary>
    public string ParentRemark { get { return GetProperty(ParentRemarkProperty); } set { SetProperty(ParentRemarkProperty, value); } }

    /// <summary>
    /// 网商名称
    /// </summary>
    [Label("网商名称")]
    public static readonly Property<string> ETailerNameProperty = P<ShippingOrderDetailBase>.Register(e => e.ETailerName);
    /// <summary>
    /// E-commerce seller name (网商名称).
    /// </summary>
    public string ETailerName { get { return GetProperty(ETailerNameProperty); } set { SetProperty(ETailerNameProperty, value); } }

    /// <summary>
    /// 网商ID
    /// </summary>
    [Label("网商ID")]
    public static readonly Property<string> ETailerIdProperty = P<ShippingOrderDetailBase>.Register(e => e.ETailerId);
    /// <summary>
    /// E-commerce seller id, stored as a string rather than a numeric key.
    /// </summary>
    public string ETailerId { get { return GetProperty(ETailerIdProperty); } set { SetProperty(ETailerIdProperty, value); } }

    /// <summary>
    /// 网商收货地址
    /// </summary>
    [Label("网商收货地址")]
    public static readonly Property<string> ETailerAddressProperty = P<ShippingOrderDetailBase>.Register(e => e.ETailerAddress);
    /// <summary>
    /// E-commerce delivery address, free text with no length limit.
    /// </summary>
    public string ETailerAddress { get { return GetProperty(ETailerAddressProperty); } set { SetProperty(ETailerAddressProperty, value); } }

    /// <summary>
    /// 收货人姓名
    /// </summary>
    [Label("收货人姓名")]
    public static readonly Property<string> ConsigneeNameProperty = P<ShippingOrderDetailBase>.Register(e => e.ConsigneeName);
    /// <summary>
    /// Consignee name, free text.
    /// </summary>
    public string ConsigneeName { get { return GetProperty(ConsigneeNameProperty); } set { SetProperty(ConsigneeNameProperty, value); } }

    /// <summary>
    /// 联系电话
    /// </summary>
    [Label("联系电话")]
    public static readonly Property<string> PhoneProperty = P<ShippingOrderDetailBase>.Register(e => e.Phone);
    /// <summary>
    /// Contact phone, stored as a string so that leading zeros and separators are kept.
    /// </summary>
    public string Phone { get { return GetProperty(PhoneProperty); } set { SetProperty(PhoneProperty, value); } }

    /// <summary>
    /// 样本破坏数
    /// </summary>
    [Label("样本破坏数")]
    public static readonly Property<decimal?> SampleDestructQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.SampleDestructQty);
    /// <summary>
    /// Destructive-sample quantity, nullable. It is separate from the non-nullable DestroyQty
    /// below.
    /// </summary>
    public decimal? SampleDestructQty { get { return GetProperty(SampleDestructQtyProperty); } set { SetProperty(SampleDestructQtyProperty, value); } }

    /// <summary>
    /// 来源ASN明细Id
    /// </summary>
    [Label("来源ASN明细Id")]
    public static readonly Property<double?> AsnDetailIdProperty = P<ShippingOrderDetailBase>.Register(e => e.AsnDetailId);
    /// <summary>
    /// Source ASN line id as a plain double? with no reference. It is distinct from
    /// AsnDeliveryDetailId above.
    /// </summary>
    public double? AsnDetailId { get { return GetProperty(AsnDetailIdProperty); } set { SetProperty(AsnDetailIdProperty, value); } }

    /// <summary>
    /// 破坏数
    /// </summary>
    [Label("破坏数")]
    public static readonly Property<decimal> DestroyQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.DestroyQty);
    /// <summary>
    /// Destroyed quantity. It is non-nullable, so an unset value reads as zero, and it has no
    /// MinValue bound.
    /// </summary>
    public decimal DestroyQty { get { return GetProperty(DestroyQtyProperty); } set { SetProperty(DestroyQtyProperty, value); } }

    /// <summary>
    /// 不需更新采购订单
    /// </summary>
    [Label("不需更新采购订单")]
    public static readonly Property<bool> DontUpdatePoProperty = P<ShippingOrderDetailBase>.Register(e => e.DontUpdatePo);
    /// <summary>
    /// When true, the line is marked as not needing purchase-order updates.
    /// </summary>
    public bool DontUpdatePo { get { return GetProperty(DontUpdatePoProperty); } set { SetProperty(DontUpdatePoProperty, value); } }

    /// <summary>
    /// 物料负责人
    /// </summary>
    [Label("物料负责人")]
    public static readonly Property<string> ItemManagerNameProperty = P<ShippingOrderDetailBase>.Register(e => e.ItemManagerName);
    /// <summary>
    /// Item manager name stored as text, not as an employee reference.
    /// </summary>
    public string ItemManagerName { get { return GetProperty(ItemManagerNameProperty); } set { SetProperty(ItemManagerNameProperty, value); } }

    /// <summary>
    /// 产品类型
    /// </summary>
    [Label("产品类型")]
    public static readonly Property<ProductType?> ProductTypeProperty = P<ShippingOrderDetailBase>.Register(e => e.ProductType);
    /// <summary>
    /// Product type. It is nullable, so null means not classified.
    /// </summary>
    public ProductType? ProductType { get { return GetProperty(ProductTypeProperty); } set { SetProperty(ProductTypeProperty, value); } }

    /// <summary>
    /// 是否赠品
    /// </summary>
    [Label("是否赠品")]
    public static readonly Property<bool?> IsGiftProperty = P<ShippingOrderDetailBase>.Register(e => e.IsGift);
    /// <summary>
    /// Gift flag as bool?, with three states: true, false or not set.
    /// </summary>
    public bool? IsGift { get { return GetProperty(IsGiftProperty); } set { SetProperty(IsGiftProperty, value); } }

    /// <summary>
    /// 行标识
    /// </summary>
    [Label("行标识")]
    public static readonly Property<string> FRowIdProperty = P<ShippingOrderDetailBase>.Register(e => e.FRowId);
    /// <summary>
    /// Row identifier string (行标识). Together with FParentRowId it can express parent/child rows,
    /// but nothing in this class checks that a parent exists.
    /// </summary>
    public string FRowId { get { return GetProperty(FRowIdProperty); } set { SetProperty(FRowIdProperty, value); } }

    /// <summary>
    /// 父行标识
    /// </summary>
    [Label("父行标识")]
    public static readonly Property<string> FParentRowIdProperty = P<ShippingOrderDetailBase>.Register(e => e.FParentRowId);
    /// <summary>
    /// Parent row identifier string.
    /// </summary>
    public string FParentRowId { get { return GetProperty(FParentRowIdProperty); } set { SetProperty(FParentRowIdProperty, value); } }

    /// <summary>
    /// 销售订单号
    /// </summary>
    [Label("销售订单号")][MaxLength(2000)]
    public static readonly Property<string> SaleOrderNoProperty = P<ShippingOrderDetailBase>.Register(e => e.SaleOrderNo);
    /// <summary>
    /// Sales order number, allowed up to 2000 characters, far more than the 80 used for the other
    /// document numbers.
    /// </summary>
    public string SaleOrderNo { get { return GetProperty(SaleOrderNoProperty); } set { SetProperty(SaleOrderNoProperty, value); } }

    /// <summary>
    /// BOM版本ID
    /// </summary>
    [Label("BOM版本ID")]
    public static readonly Property<string> FBomIdProperty = P<ShippingOrderDetailBase>.Register(e => e.FBomId);
    /// <summary>
    /// BOM version id stored as a string.
    /// </summary>
    public string FBomId { get { return GetProperty(FBomIdProperty); } set { SetProperty(FBomIdProperty, value); } }

    /// <summary>
    /// 订单类型
    /// </summary>
    [Label("订单类型")]
    public static readonly Property<DeliveryType?> DeliveryTypeProperty = P<ShippingOrderDetailBase>.Register(e => e.DeliveryType);
    /// <summary>
    /// Order type, nullable DeliveryType.
    /// </summary>
    public DeliveryType? DeliveryType { get { return GetProperty(DeliveryTypeProperty); } set { SetProperty(DeliveryTypeProperty, value); } }

    /// <summary>
    /// 销售订单明细内码
    /// </summary>
    [Label("销售订单明细内码")]
    public static readonly Property<string> FSaleOrderEntryldProperty = P<ShippingOrderDetailBase>.Register(e => e.FSaleOrderEntryld);
    /// <summary>
    /// Sales order line internal code (销售订单明细内码). The property name ends in "ld" and must be used
    /// exactly as written.
    /// </summary>
    public string FSaleOrderEntryld { get { return GetProperty(FSaleOrderEntryldProperty); } set { SetProperty(FSaleOrderEntryldProperty, value); } }

    /// <summary>
    /// 是否启用序列号校验
    /// </summary>
    [Label("是否启用序列号校验")]
    public static readonly Property<bool?> IsCheckSnProperty = P<ShippingOrderDetailBase>.Register(e => e.IsCheckSn);
    /// <summary>
    /// Serial-number check switch, nullable, so null is distinct from an explicit false.
    /// </summary>
    public bool? IsCheckSn { get { return GetProperty(IsCheckSnProperty); } set { SetProperty(IsCheckSnProperty, value); } }

    /// <summary>
    /// 是否推送ERP业务终止
    /// </summary>
    [Label("是否推送ERP业务终止")]
    public static readonly Property<bool> IsTerminationProperty = P<ShippingOrderDetailBase>.Register(e => e.IsTermination);
    /// <summary>
    /// Flag for pushing a business termination to the ERP, non-nullable.
    /// </summary>
    public bool IsTermination { get { return GetProperty(IsTerminationProperty); } set { SetProperty(IsTerminationProperty, value); } }

    /// <summary>
    /// Read-only field with no label, taken from the item's EnableExtendProperty through the Item
    /// reference.
    /// </summary>
    public  static readonly Property<bool> ItemEnableExtendPropertyProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemEnableExtendProperty,p=>p.Item.EnableExtendProperty);
    /// <summary>
    /// Getter only: read-only fields registered with RegisterView expose no setter, so the value
    /// can be changed only through the item.
    /// </summary>
    public bool ItemEnableExtendProperty { get { return GetProperty(ItemEnableExtendPropertyProperty); } }

    /// <summary>
    /// 物料编码
    /// </summary>
    [Label("物料编码")]
    public  static readonly Property<string> ItemCodeProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemCode,p=>p.Item.Code);
    /// <summary>
    /// Read-only item code. It changes only when the Item reference or the item itself changes.
    /// </summary>
    public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

    /// <summary>
    /// 物料名称
    /// </summary>
    [Label("物料名称")]
    public  static readonly Property<string> ItemNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemName,p=>p.Item.Name);
    /// <summary>
    /// Item name, read through the Item reference.
    /// </summary>
    public string ItemName { get { return GetProperty(ItemNameProperty); } }

    /// <summary>
    /// 物料体积
    /// </summary>
    [Label("物料体积")]
    public  static readonly Property<decimal?> ItemVolumeProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemVolume,p=>p.Item.Volume);
    /// <summary>
    /// Item volume, nullable, read from the item. It is not stored on the line.
    /// </summary>
    public decimal? ItemVolume { get { return GetProperty(ItemVolumeProperty); } }

    /// <summary>
    /// 物料净重
    /// </summary>
    [Label("物料净重")]
    public  static readonly Property<decimal?> ItemWeightProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemWeight,p=>p.Item.Weight);
    /// <summary>
    /// Item net weight from the item. The line's own Weight further down is a separate stored
    /// value.
    /// </summary>
    public decimal? ItemWeight { get { return GetProperty(ItemWeightProperty); } }

    /// <summary>
    /// 主单位
    /// </summary>
    [Label("主单位")]
    public  static readonly Property<string> ItemUnitNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemUnitName,p=>p.Item.Unit.Name);
    /// <summary>
    /// Primary unit name. This path takes two hops, Item then Unit, so it depends on both
    /// references.
    /// </summary>
    public string ItemUnitName { get { return GetProperty(ItemUnitNameProperty); } }

    /// <summary>
    /// 规格型号
    /// </summary>
    [Label("规格型号")]
    public  static readonly Property<string> ItemSpecificationModelProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemSpecificationModel,p=>p.Item.SpecificationModel);
    /// <summary>
    /// Specification and model text, read through Item.
    /// </summary>
    public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } }

    /// <summary>
    /// 发货人
    /// </summary>
    [Label("发货人")]
    public  static readonly Property<string> ShipperNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ShipperName,p=>p.Shipper.Name);
    /// <summary>
    /// Shipper name, read through the Shipper employee reference.
    /// </summary>
    public string ShipperName { get { return GetProperty(ShipperNameProperty); } }

    /// <summary>
    /// 单价
    /// </summary>
    [Label("单价")]
    public  static readonly Property<decimal> UnitPriceProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.UnitPrice,p=>p.PurchaseOrderDetail.UnitPrice);
    /// <summary>
    /// Unit price read from the referenced purchase-order line. It is typed as non-nullable
    /// decimal, although PurchaseOrderDetailId is optional.
    /// </summary>
    public decimal UnitPrice { get { return GetProperty(UnitPriceProperty); } }

    /// <summary>
    /// 采购转主转换率
    /// </summary>
    [Label("采购转主转换率")]
    public  static readonly Property<decimal> ConvertFigreProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ConvertFigre,p=>p.PurchaseOrderDetail.ConvertFigre);
    /// <summary>
    /// Purchase-to-primary conversion rate (采购转主转换率), read from the purchase-order line. Nothing in
    /// this class applies it to the purchase quantities.
    /// </summary>
    public decimal ConvertFigre { get { return GetProperty(ConvertFigreProperty); } }

    /// <summary>
    /// 指定批次号
    /// </summary>
    [Label("指定批次号")]
    public  static readonly Property<string> LotCodeProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.LotCode,p=>p.AppointLot.Code);
    /// <summary>
    /// Lot code of the specified lot, read through AppointLot.
    /// </summary>
    public string LotCode { get { return GetProperty(LotCodeProperty); } }

    /// <summary>
    /// 采购订单号
    /// </summary>
    [Label("采购订单号")]
    public  static readonly Property<string> PurchaseOrderNoProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.PurchaseOrderNo,p=>p.PurchaseOrder.No);
    /// <summary>
    /// Purchase order number, read through the PurchaseOrder reference. This is independent of the
    /// purchase-order line's own parent.
    /// </summary>
    public string PurchaseOrderNo { get { return GetProperty(PurchaseOrderNoProperty); } }

    /// <summary>
    /// 采购订单明细行号
    /// </summary>
    [Label("采购订单明细行号")]
    public  static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.PurchaseOrderDetailLineNo,p=>p.PurchaseOrderDetail.LineNo);
    /// <summary>
    /// Purchase-order line number, read through PurchaseOrderDetail.
    /// </summary>
    public string PurchaseOrderDetailLineNo { get { return GetProperty(PurchaseOrderDetailLineNoProperty); } }

    /// <summary>
    /// 产品编码
    /// </summary>
    [Label("产品编码")]
    public  static readonly Property<string> WoProductCodeProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.WoProductCode,p=>p.Wo.Product.Code);
    /// <summary>
    /// Product code of the work order's product. The path takes two hops, Wo then Product.
    /// </summary>
    public string WoProductCode { get { return GetProperty(WoProductCodeProperty); } }

    /// <summary>
    /// 产品名称
    /// </summary>
    [Label("产品名称")]
    public  static readonly Property<string> WoProductNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.WoProductName,p=>p.Wo.Product.Name);
    /// <summary>
    /// Product name, read through Wo then Product.
    /// </summary>
    public string WoProductName { get { return GetProperty(WoProductNameProperty); } }

    /// <summary>
    /// 计划数量
    /// </summary>
    [Label("计划数量")]
    public  static readonly Property<decimal> PlanQtyProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.PlanQty,p=>p.Wo.PlanQty);
    /// <summary>
    /// Planned quantity of the referenced work order, as a non-nullable decimal.
    /// </summary>
    public decimal PlanQty { get { return GetProperty(PlanQtyProperty); } }

    /// <summary>
    /// 生产批次
    /// </summary>
    [Label("生产批次")]
    public  static readonly Property<string> AppointProductBatchProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.AppointProductBatch,p=>p.AppointLot.LotAtt04);
    /// <summary>
    /// Production batch of the specified lot, read from AppointLot.LotAtt04. It shares its label
    /// with the line's own stored LotAtt04, but the two values are independent.
    /// </summary>
    public string AppointProductBatch { get { return GetProperty(AppointProductBatchProperty); } }

    /// <summary>
    /// 来源类型
    /// </summary>
    [Label("来源类型")]
    public  static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ItemSourceType,p=>p.Item.ItemSourceType);
    /// <summary>
    /// Item source type, read through the item.
    /// </summary>
    public ItemSourceType? ItemSourceType { get { return GetProperty(ItemSourceTypeProperty); } }

    /// <summary>
    /// 调出ERP子库名称
    /// </summary>
    [Label("调出ERP子库名称")]
    public  static readonly Property<string> SourceErpWhNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.SourceErpWhName,p=>p.SourceErpWarehouse.Name);
    /// <summary>
    /// Name of the source ERP sub-warehouse, read through SourceErpWarehouse.
    /// </summary>
    public string SourceErpWhName { get { return GetProperty(SourceErpWhNameProperty); } }

    /// <summary>
    /// 调入ERP子库名称
    /// </summary>
    [Label("调入ERP子库名称")]
    public  static readonly Property<string> ToErpWhNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ToErpWhName,p=>p.ToErpWarehouse.Name);
    /// <summary>
    /// Name of the destination ERP sub-warehouse, read through ToErpWarehouse.
    /// </summary>
    public string ToErpWhName { get { return GetProperty(ToErpWhNameProperty); } }

    /// <summary>
    /// 重量
    /// </summary>
    [Label("重量")]
    public static readonly Property<decimal?> WeightProperty = P<ShippingOrderDetailBase>.Register(e => e.Weight);
    /// <summary>
    /// Stored line weight. It is settable, unlike the read-only ItemWeight.
    /// </summary>
    public decimal? Weight { get { return GetProperty(WeightProperty); } set { SetProperty(WeightProperty, value); } }

    /// <summary>
    /// ERP子库
    /// </summary>
    [Label("ERP子库")]
    public  static readonly Property<string> ErpWarehouseNameProperty = P<ShippingOrderDetailBase>.RegisterView(e=>e.ErpWarehouseName,p=>p.Item.ItemErpWarehouse.Name);
    /// <summary>
    /// ERP sub-warehouse name taken from the item's own ItemErpWarehouse. It is not the source or
    /// destination warehouse of this line.
    /// </summary>
    public string ErpWarehouseName { get { return GetProperty(ErpWarehouseNameProperty); } }

    /// <summary>
    /// 是否新增
    /// </summary>
    [Label("是否新增")]
    public static readonly Property<bool?> IsNewDetailProperty = P<ShippingOrderDetailBase>.Register(e => e.IsNewDetail);
    /// <summary>
    /// Newly-added flag, nullable, so null is distinct from false.
    /// </summary>
    public bool? IsNewDetail { get { return GetProperty(IsNewDetailProperty); } set { SetProperty(IsNewDetailProperty, value); } }

    /// <summary>
    /// Unlabelled companion to ExpectQty. It is the only one of the four Ext fields stored as a
    /// decimal; the other three are strings.
    /// </summary>
    public  static readonly Property<decimal> ExpectQtyExtProperty = P<ShippingOrderDetailBase>.Register(e => e.ExpectQtyExt);
    public decimal ExpectQtyExt { get { return GetProperty(ExpectQtyExtProperty); } set { SetProperty(ExpectQtyExtProperty, value); } }

    /// <summary>
    /// Unlabelled string companion to AssignQty.
    /// </summary>
    public  static readonly Property<string> AssignQtyExtProperty = P<ShippingOrderDetailBase>.Register(e => e.AssignQtyExt);
    public string AssignQtyExt { get { return GetProperty(AssignQtyExtProperty); } set { SetProperty(AssignQtyExtProperty, value); } }

    /// <summary>
    /// Unlabelled string companion to PickingQty.
    /// </summary>
    public  static readonly Property<string> PickingQtyExtProperty = P<ShippingOrderDetailBase>.Register(e => e.PickingQtyExt);
    public string PickingQtyExt { get { return GetProperty(PickingQtyExtProperty); } set { SetProperty(PickingQtyExtProperty, value); } }

    /// <summary>
    /// Unlabelled string companion to ShippingQty.
    /// </summary>
    public  static readonly Property<string> ShippingQtyExtProperty = P<ShippingOrderDetailBase>.Register(e => e.ShippingQtyExt);
    public string ShippingQtyExt { get { return GetProperty(ShippingQtyExtProperty); } set { SetProperty(ShippingQtyExtProperty, value); } }

    /// <summary>
    /// Nullable InputType with no label. Nothing in this class reads it or the other InputType
    /// fields below.
    /// </summary>
    public  static readonly Property<InputType?> IsProductDateProperty = P<ShippingOrderDetailBase>.Register(e => e.IsProductDate);
    public InputType? IsProductDate { get { return GetProperty(IsProductDateProperty); } set { SetProperty(IsProductDateProperty, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field.
    /// </summary>
    public  static readonly Property<InputType?> IsInvalidDateProperty = P<ShippingOrderDetailBase>.Register(e => e.IsInvalidDate);
    public InputType? IsInvalidDate { get { return GetProperty(IsInvalidDateProperty); } set { SetProperty(IsInvalidDateProperty, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field.
    /// </summary>
    public  static readonly Property<InputType?> IsCollectDateProperty = P<ShippingOrderDetailBase>.Register(e => e.IsCollectDate);
    public InputType? IsCollectDate { get { return GetProperty(IsCollectDateProperty); } set { SetProperty(IsCollectDateProperty, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field.
    /// </summary>
    public  static readonly Property<InputType?> IsProductBatchProperty = P<ShippingOrderDetailBase>.Register(e => e.IsProductBatch);
    public InputType? IsProductBatch { get { return GetProperty(IsProductBatchProperty); } set { SetProperty(IsProductBatchProperty, value); } }

    /// <summary>
    /// Nullable InputType. The numeric suffix in IsBatchArr05 to IsBatchArr12 matches LotAtt05 to
    /// LotAtt12 by name only; no code here links them.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr05Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr05);
    public InputType? IsBatchArr05 { get { return GetProperty(IsBatchArr05Property); } set { SetProperty(IsBatchArr05Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 06.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr06Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr06);
    public InputType? IsBatchArr06 { get { return GetProperty(IsBatchArr06Property); } set { SetProperty(IsBatchArr06Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 07.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr07Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr07);
    public InputType? IsBatchArr07 { get { return GetProperty(IsBatchArr07Property); } set { SetProperty(IsBatchArr07Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 08.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr08Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr08);
    public InputType? IsBatchArr08 { get { return GetProperty(IsBatchArr08Property); } set { SetProperty(IsBatchArr08Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 09.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr09Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr09);
    public InputType? IsBatchArr09 { get { return GetProperty(IsBatchArr09Property); } set { SetProperty(IsBatchArr09Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 10.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr10Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr10);
    public InputType? IsBatchArr10 { get { return GetProperty(IsBatchArr10Property); } set { SetProperty(IsBatchArr10Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 11.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr11Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr11);
    public InputType? IsBatchArr11 { get { return GetProperty(IsBatchArr11Property); } set { SetProperty(IsBatchArr11Property, value); } }

    /// <summary>
    /// Unlabelled nullable InputType field, suffix 12.
    /// </summary>
    public  static readonly Property<InputType?> IsBatchArr12Property = P<ShippingOrderDetailBase>.Register(e => e.IsBatchArr12);
    public InputType? IsBatchArr12 { get { return GetProperty(IsBatchArr12Property); } set { SetProperty(IsBatchArr12Property, value); } }

    /// <summary>
    /// 库存可用数
    /// </summary>
    [Label("库存可用数")]
    public static readonly Property<decimal> OnhandQtyProperty = P<ShippingOrderDetailBase>.Register(e => e.OnhandQty);
    /// <summary>
    /// Available stock quantity, stored on the line rather than computed here. It holds whatever
    /// value was last assigned.
    /// </summary>
    public decimal OnhandQty { get { return GetProperty(OnhandQtyProperty); } set { SetProperty(OnhandQtyProperty, value); } }

    /// <summary>
    /// OA发货报备
    /// </summary>
    [Label("OA发货报备")]
    public static readonly Property<OaShipmentControl?> OaShipmentControlProperty = P<ShippingOrderDetailBase>.Register(e => e.OaShipmentControl);
    /// <summary>
    /// OA shipment filing setting (OA发货报备), nullable, so null means no setting recorded.
    /// </summary>
    public OaShipmentControl? OaShipmentControl { get { return GetProperty(OaShipmentControlProperty); } set { SetProperty(OaShipmentControlProperty, value); } }

    }
}
