/*
 * Models one line of a purchase order as a framework-managed entity: each field is a static
 * descriptor registered through P<PurchaseOrderDetail>, and the instance property beside it reads
 * and writes through that descriptor instead of a backing field. Stored fields (Register) hold
 * quantities in two units, marked (主) and (采) in their labels, plus ERP source keys and status
 * flags; reference pairs (RegisterRefId with RegisterRef) tie the line to its Item and to its
 * parent PurchaseOrder. View fields (RegisterView) have only getters and take their values from
 * those references along the registered path. LineNoReadOnly is derived from LineNo, and the
 * outsourcing detail list is loaded lazily by querying on this line's Id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Common;

namespace CYVIVO.PO.PurchaseOrders {
	/// <summary>
	/// 采购订单明细
	/// </summary>
	[Serializable]
	[RootEntity]
	[DisplayMember(nameof(LineNo))]
	[Label("采购订单明细")]
	public partial class PurchaseOrderDetail : DataEntity {

		/// <summary>
		/// 行号
		/// </summary>
		[Required, Label("行号"), MaxLength(80)]
		public static readonly Property<string> LineNoProperty = P<PurchaseOrderDetail>.Register(e => e.LineNo);
		/// <summary>
		/// 行号
		/// </summary>
		public string LineNo {
			// LineNo and PurchaseUnit are the only fields here marked Required; LineNo is stored
			// as a string, but LineNoReadOnly below parses it as an int, so a value such as "10"
			// works there while "10A" would not.
			get { return GetProperty(LineNoProperty); }
			set { SetProperty(LineNoProperty, value); }
		}

		/// <summary>
		/// 采购数量(主)
		/// </summary>
		[Label("采购数量(主)")]
		public static readonly Property<decimal> QuantityProperty = P<PurchaseOrderDetail>.Register(e => e.Quantity);
		/// <summary>
		/// 采购数量(主)
		/// </summary>
		public decimal Quantity {
			// Quantity is in the main unit (主); PurchaseQty holds the purchase-unit (采) figure
			// separately, and nothing in this class converts one into the other.
			get { return GetProperty(QuantityProperty); }
			set { SetProperty(QuantityProperty, value); }
		}

		/// <summary>
		/// 采购单价(CNY)
		/// </summary>
		[Label("采购单价(CNY)")]
		public static readonly Property<decimal> UnitPriceProperty = P<PurchaseOrderDetail>.Register(e => e.UnitPrice);
		/// <summary>
		/// 采购单价(CNY)
		/// </summary>
		public decimal UnitPrice {
			// UnitPrice is a plain decimal with no bounds set here; only its label names the
			// currency as CNY.
			get { return GetProperty(UnitPriceProperty); }
			set { SetProperty(UnitPriceProperty, value); }
		}

		/// <summary>
		/// 交货日期
		/// </summary>
		[Label("交货日期")]
		public static readonly Property<DateTime> DeliveryDateProperty = P<PurchaseOrderDetail>.Register(e => e.DeliveryDate);
		/// <summary>
		/// 交货日期
		/// </summary>
		public DateTime DeliveryDate {
			// DeliveryDate is a non-nullable DateTime, so "no date" cannot be expressed as null
			// here, unlike the nullable fields further down.
			get { return GetProperty(DeliveryDateProperty); }
			set { SetProperty(DeliveryDateProperty, value); }
		}

		/// <summary>
		/// 已收数量(主)
		/// </summary>
		[Label("已收数量(主)")]
		public static readonly Property<decimal> ReceiveQtyProperty = P<PurchaseOrderDetail>.Register(e => e.ReceiveQty);
		/// <summary>
		/// 已收数量(主)
		/// </summary>
		public decimal ReceiveQty {
			// ReceiveQty, NotReceiveQty and RejectedQty are each stored on their own; this class
			// never computes one from another or from Quantity, so code that records a receipt has
			// to set each one it affects.
			get { return GetProperty(ReceiveQtyProperty); }
			set { SetProperty(ReceiveQtyProperty, value); }
		}

		/// <summary>
		/// 上线前已收数(主)
		/// </summary>
		[Label("上线前已收数(主)")]
		public static readonly Property<decimal> FirstReceiveQtyProperty = P<PurchaseOrderDetail>.Register(e => e.FirstReceiveQty);
		/// <summary>
		/// 上线前已收数(主)
		/// </summary>
		public decimal FirstReceiveQty {
			// FirstReceiveQty is a separate stored count; no code here adds it into ReceiveQty or
			// subtracts it from NotReceiveQty.
			get { return GetProperty(FirstReceiveQtyProperty); }
			set { SetProperty(FirstReceiveQtyProperty, value); }
		}

		/// <summary>
		/// 未收数量(主)
		/// </summary>
		[Label("未收数量(主)")]
		public static readonly Property<decimal> NotReceiveQtyProperty = P<PurchaseOrderDetail>.Register(e => e.NotReceiveQty);
		/// <summary>
		/// 未收数量(主)
		/// </summary>
		public decimal NotReceiveQty {
			get { return GetProperty(NotReceiveQtyProperty); }
			set { SetProperty(NotReceiveQtyProperty, value); }
		}

		/// <summary>
		/// 退货数量(主)
		/// </summary>
		[Label("退货数量(主)")]
		public static readonly Property<decimal> RejectedQtyProperty = P<PurchaseOrderDetail>.Register(e => e.RejectedQty);
		/// <summary>
		/// 退货数量(主)
		/// </summary>
		public decimal RejectedQty {
			// RejectedQty is in the main unit; PurchaseRejectedQty holds the same kind of count in
			// the purchase unit, stored separately.
			get { return GetProperty(RejectedQtyProperty); }
			set { SetProperty(RejectedQtyProperty, value); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<PurchaseOrderDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		/// <summary>
		/// 物料编码
		/// </summary>
		public double ItemId {
			// ItemId and Item share one key: ItemProperty is registered against ItemIdProperty, so
			// setting the id and setting the Item entity both go through that same registration.
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}
		/// <summary>
		/// 物料编码
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<PurchaseOrderDetail>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 物料编码
		/// </summary>
		public Item Item {
			// Item is resolved from ItemIdProperty via GetRefEntity; every Item-based view
			// property below reads through this reference.
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// 采购订单
		/// </summary>
		[Label("采购订单")]
		public static readonly IRefIdProperty PurchaseOrderIdProperty = P<PurchaseOrderDetail>.RegisterRefId(e => e.PurchaseOrderId, ReferenceType.Parent);
		/// <summary>
		/// 采购订单
		/// </summary>
		public double PurchaseOrderId {
			// PurchaseOrderId is registered with ReferenceType.Parent, unlike ItemId's
			// ReferenceType.Normal, marking the order as this line's parent rather than a plain
			// lookup.
			get { return (double)GetRefId(PurchaseOrderIdProperty); }
			set { SetRefId(PurchaseOrderIdProperty, value); }
		}
		/// <summary>
		/// 采购订单
		/// </summary>
		public static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<PurchaseOrderDetail>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);
		/// <summary>
		/// 采购订单
		/// </summary>
		public PurchaseOrder PurchaseOrder {
			// PurchaseOrderNo and PurchaseOrderState below read through this reference.
			get { return GetRefEntity(PurchaseOrderProperty); }
			set { SetRefEntity(PurchaseOrderProperty, value); }
		}

		/// <summary>
		/// 已建单未收数(主)
		/// </summary>
		[Label("已建单未收数(主)")]
		public static readonly Property<decimal> DeliveredQtyProperty = P<PurchaseOrderDetail>.Register(e => e.DeliveredQty);
		/// <summary>
		/// 已建单未收数(主)
		/// </summary>
		public decimal DeliveredQty {
			// DeliveredQty and UnDeliveredQty split the not-yet-received amount by whether a
			// document has been created for it (已建单 versus 未建单); both are plain stored decimals
			// updated by callers.
			get { return GetProperty(DeliveredQtyProperty); }
			set { SetProperty(DeliveredQtyProperty, value); }
		}

		/// <summary>
		/// 未建单未收数(主)
		/// </summary>
		[Label("未建单未收数(主)")]
		public static readonly Property<decimal> UnDeliveredQtyProperty = P<PurchaseOrderDetail>.Register(e => e.UnDeliveredQty);
		/// <summary>
		/// 未建单未收数(主)
		/// </summary>
		public decimal UnDeliveredQty {
			get { return GetProperty(UnDeliveredQtyProperty); }
			set { SetProperty(UnDeliveredQtyProperty, value); }
		}

		/// <summary>
		/// 已建单待退货数(主)
		/// </summary>
		[Label("已建单待退货数(主)")]
		public static readonly Property<decimal> CreateReturnQtyProperty = P<PurchaseOrderDetail>.Register(e => e.CreateReturnQty);
		/// <summary>
		/// 已建单待退货数(主)
		/// </summary>
		public decimal CreateReturnQty {
			// CreateReturnQty and UnCreateReturnQty mirror that split for returns: quantity
			// already on a return document versus quantity still returnable without one.
			get { return GetProperty(CreateReturnQtyProperty); }
			set { SetProperty(CreateReturnQtyProperty, value); }
		}

		/// <summary>
		/// 未建单可退货数(主)
		/// </summary>
		[Label("未建单可退货数(主)")]
		public static readonly Property<decimal> UnCreateReturnQtyProperty = P<PurchaseOrderDetail>.Register(e => e.UnCreateReturnQty);
		/// <summary>
		/// 未建单可退货数(主)
		/// </summary>
		public decimal UnCreateReturnQty {
			get { return GetProperty(UnCreateReturnQtyProperty); }
			set { SetProperty(UnCreateReturnQtyProperty, value); }
		}

		/// <summary>
		/// 物料扩展属性
		/// </summary>
		[Label("物料扩展属性"), MaxLength(120)]
		public static readonly Property<string> ItemExtPropProperty = P<PurchaseOrderDetail>.Register(e => e.ItemExtProp);
		/// <summary>
		/// 物料扩展属性
		/// </summary>
		public string ItemExtProp {
			// ItemExtProp (up to 120 characters) and ItemExtPropName (up to 500) share the same
			// label text; only their property names and MaxLength limits tell them apart.
			get { return GetProperty(ItemExtPropProperty); }
			set { SetProperty(ItemExtPropProperty, value); }
		}

		/// <summary>
		/// 物料扩展属性
		/// </summary>
		[Label("物料扩展属性"), MaxLength(500)]
		public static readonly Property<string> ItemExtPropNameProperty = P<PurchaseOrderDetail>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// 物料扩展属性
		/// </summary>
		public string ItemExtPropName {
			get { return GetProperty(ItemExtPropNameProperty); }
			set { SetProperty(ItemExtPropNameProperty, value); }
		}

		/// <summary>
		/// 来源主键
		/// </summary>
		[Label("来源主键")]
		public static readonly Property<string> SourceKeyProperty = P<PurchaseOrderDetail>.Register(e => e.SourceKey);
		/// <summary>
		/// 来源主键
		/// </summary>
		public string SourceKey {
			// SourceKey and PortalSourceKey carry no MaxLength attribute, unlike the line number
			// and unit fields.
			get { return GetProperty(SourceKeyProperty); }
			set { SetProperty(SourceKeyProperty, value); }
		}

		/// <summary>
		/// 门户来源Id
		/// </summary>
		[Label("门户来源Id")]
		public static readonly Property<string> PortalSourceKeyProperty = P<PurchaseOrderDetail>.Register(e => e.PortalSourceKey);
		/// <summary>
		/// 门户来源Id
		/// </summary>
		public string PortalSourceKey {
			get { return GetProperty(PortalSourceKeyProperty); }
			set { SetProperty(PortalSourceKeyProperty, value); }
		}

		/// <summary>
		/// 采购数量(采)
		/// </summary>
		[Label("采购数量(采)")]
		public static readonly Property<decimal> PurchaseQtyProperty = P<PurchaseOrderDetail>.Register(e => e.PurchaseQty);
		/// <summary>
		/// 采购数量(采)
		/// </summary>
		public decimal PurchaseQty {
			// PurchaseQty is the quantity expressed in the unit named by PurchaseUnit.
			get { return GetProperty(PurchaseQtyProperty); }
			set { SetProperty(PurchaseQtyProperty, value); }
		}

		/// <summary>
		/// 单位(采)
		/// </summary>
		[Label("单位(采)"), Required, MaxLength(80)]
		public static readonly Property<string> PurchaseUnitProperty = P<PurchaseOrderDetail>.Register(e => e.PurchaseUnit);
		/// <summary>
		/// 单位(采)
		/// </summary>
		public string PurchaseUnit {
			// PurchaseUnit is stored as text up to 80 characters, not as a reference to a unit
			// entity, unlike the main unit, which is read through Item.Unit.
			get { return GetProperty(PurchaseUnitProperty); }
			set { SetProperty(PurchaseUnitProperty, value); }
		}

		/// <summary>
		/// 分子
		/// </summary>
		[Label("分子")]
		public static readonly Property<decimal> NumeratorProperty = P<PurchaseOrderDetail>.Register(e => e.Numerator);
		/// <summary>
		/// 分子
		/// </summary>
		public decimal Numerator {
			// Numerator, Denominator and ConvertFigre are three independent stored decimals; this
			// class neither computes ConvertFigre from the other two nor divides by Denominator.
			get { return GetProperty(NumeratorProperty); }
			set { SetProperty(NumeratorProperty, value); }
		}

		/// <summary>
		/// 分母
		/// </summary>
		[Label("分母")]
		public static readonly Property<decimal> DenominatorProperty = P<PurchaseOrderDetail>.Register(e => e.Denominator);
		/// <summary>
		/// 分母
		/// </summary>
		public decimal Denominator {
			get { return GetProperty(DenominatorProperty); }
			set { SetProperty(DenominatorProperty, value); }
		}

		/// <summary>
		/// 采购转主转换率
		/// </summary>
		[Label("采购转主转换率")]
		public static readonly Property<decimal> ConvertFigreProperty = P<PurchaseOrderDetail>.Register(e => e.ConvertFigre);
		/// <summary>
		/// 采购转主转换率
		/// </summary>
		public decimal ConvertFigre {
			get { return GetProperty(ConvertFigreProperty); }
			set { SetProperty(ConvertFigreProperty, value); }
		}

		/// <summary>
		/// 已收数量(采)
		/// </summary>
		[Label("已收数量(采)")]
		public static readonly Property<decimal> PurchaseReceiveQtyProperty = P<PurchaseOrderDetail>.Register(e => e.PurchaseReceiveQty);
		/// <summary>
		/// 已收数量(采)
		/// </summary>
		public decimal PurchaseReceiveQty {
			// PurchaseReceiveQty, PurchaseNotReceiveQty and PurchaseRejectedQty are the
			// purchase-unit counterparts of ReceiveQty, NotReceiveQty and RejectedQty, kept as
			// separate stored values.
			get { return GetProperty(PurchaseReceiveQtyProperty); }
			set { SetProperty(PurchaseReceiveQtyProperty, value); }
		}

		/// <summary>
		/// 未收数量(采)
		/// </summary>
		[Label("未收数量(采)")]
		public static readonly Property<decimal> PurchaseNotReceiveQtyProperty = P<PurchaseOrderDetail>.Register(e => e.PurchaseNotReceiveQty);
		/// <summary>
		/// 未收数量(采)
		/// </summary>
		public decimal PurchaseNotReceiveQty {
			get { return GetProperty(PurchaseNotReceiveQtyProperty); }
			set { SetProperty(PurchaseNotReceiveQtyProperty, value); }
		}

		/// <summary>
		/// 退货数量(采)
		/// </summary>
		[Label("退货数量(采)")]
		public static readonly Property<decimal> PurchaseRejectedQtyProperty = P<PurchaseOrderDetail>.Register(e => e.PurchaseRejectedQty);
		/// <summary>
		/// 退货数量(采)
		/// </summary>
		public decimal PurchaseRejectedQty {
			get { return GetProperty(PurchaseRejectedQtyProperty); }
			set { SetProperty(PurchaseRejectedQtyProperty, value); }
		}

		/// <summary>
		/// 项目类别
		/// </summary>
		[Label("项目类别")]
		public static readonly Property<PsType> PsTypeProperty = P<PurchaseOrderDetail>.Register(e => e.PsType);
		/// <summary>
		/// 项目类别
		/// </summary>
		public PsType PsType {
			// PsType is stored directly as its enum type; unlike ItemSourceType and ClassifySign
			// it is not nullable.
			get { return GetProperty(PsTypeProperty); }
			set { SetProperty(PsTypeProperty, value); }
		}

		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称"), MaxLength(80)]
		public static readonly Property<string> ItemNameProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName {
			// ItemName has no setter because it is a view registered with RegisterView; its value
			// comes from Item.Name through the registration path, so changing the name means
			// changing the Item.
			get { return GetProperty(ItemNameProperty); }
		}

		/// <summary>
		/// 物料简称
		/// </summary>
		[Label("物料简称")]
		public static readonly Property<string> ItemShortDescriptionProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemShortDescription, p => p.Item.ShortDescription);
		/// <summary>
		/// 物料简称
		/// </summary>
		public string ItemShortDescription {
			// ItemShortDescription has a Label but no MaxLength, unlike ItemName and
			// ItemSpecificationModel.
			get { return GetProperty(ItemShortDescriptionProperty); }
		}

		/// <summary>
		/// 规格型号
		/// </summary>
		[Label("规格型号"), MaxLength(80)]
		public static readonly Property<string> ItemSpecificationModelProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		/// <summary>
		/// 规格型号
		/// </summary>
		public string ItemSpecificationModel {
			get { return GetProperty(ItemSpecificationModelProperty); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码"), MaxLength(80)]
		public static readonly Property<string> ItemCodeProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode {
			get { return GetProperty(ItemCodeProperty); }
		}

		/// <summary>
		/// 主单位(主)
		/// </summary>
		[Label("主单位(主)"), MaxLength(80)]
		public static readonly Property<string> ItemUnitNameProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
		/// <summary>
		/// 主单位(主)
		/// </summary>
		public string ItemUnitName {
			// ItemUnitName goes two references deep, Item then Unit, to read the main-unit name.
			get { return GetProperty(ItemUnitNameProperty); }
		}

		/// <summary>
		/// 物料启用扩展属性
		/// </summary>
		[Label("物料启用扩展属性")]
		public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
		/// <summary>
		/// 物料启用扩展属性
		/// </summary>
		public bool ItemEnableExtendProperty {
			// ItemEnableExtendProperty and EnableExtPro further down are registered with the same
			// path, p.Item.EnableExtendProperty, so both report the same source value.
			get { return GetProperty(ItemEnableExtendPropertyProperty); }
		}

		/// <summary>
		/// 状态
		/// </summary>
		public static readonly Property<State> PurchaseOrderStateProperty = P<PurchaseOrderDetail>.RegisterView(e => e.PurchaseOrderState, p => p.PurchaseOrder.State);
		/// <summary>
		/// 状态
		/// </summary>
		public State PurchaseOrderState {
			// PurchaseOrderState is drawn from the parent order's State; unlike the other view
			// properties it has no Label attribute.
			get { return GetProperty(PurchaseOrderStateProperty); }
		}

		/// <summary>
		/// 物料类型
		/// </summary>
		[Label("物料类型")]
		public static readonly Property<ItemType> ItemTypeProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemType, p => p.Item.Type);
		/// <summary>
		/// 物料类型
		/// </summary>
		public ItemType ItemType {
			get { return GetProperty(ItemTypeProperty); }
		}

		/// <summary>
		/// 启用物料扩展属性
		/// </summary>
		[Label("启用物料扩展属性")]
		public static readonly Property<bool> EnableExtProProperty = P<PurchaseOrderDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
		/// <summary>
		/// 启用物料扩展属性
		/// </summary>
		public bool EnableExtPro {
			get { return GetProperty(EnableExtProProperty); }
		}

		/// <summary>
		/// 采购订单号
		/// </summary>
		[Label("采购订单号")]
		public static readonly Property<string> PurchaseOrderNoProperty = P<PurchaseOrderDetail>.RegisterView(e => e.PurchaseOrderNo, e => e.PurchaseOrder.No);
		/// <summary>
		/// 采购订单号
		/// </summary>
		public string PurchaseOrderNo {
			// PurchaseOrderNo reads No from the parent order through PurchaseOrderProperty.
			get { return GetProperty(PurchaseOrderNoProperty); }
		}

		/// <summary>
		/// 物料来源类型
		/// </summary>
		[Label("物料来源类型")]
		public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
		/// <summary>
		/// 物料来源类型
		/// </summary>
		public ItemSourceType? ItemSourceType {
			// ItemSourceType and ClassifySign are nullable views, so they can report null when the
			// Item carries no value.
			get { return GetProperty(ItemSourceTypeProperty); }
		}

		/// <summary>
		/// Erp子库
		/// </summary>
		[Label("Erp子库"), MaxLength(80)]
		public static readonly Property<string> ErpWarehouseCodeProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ErpWarehouseCode, p => p.Item.ItemErpWarehouse.Code);
		/// <summary>
		/// Erp子库
		/// </summary>
		public string ErpWarehouseCode {
			// ErpWarehouseCode follows Item, then ItemErpWarehouse, then Code.
			get { return GetProperty(ErpWarehouseCodeProperty); }
		}

		/// <summary>
		/// 物料负责人
		/// </summary>
		[Label("物料负责人")]
		public static readonly Property<string> ItemManagerNameProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
		/// <summary>
		/// 物料负责人
		/// </summary>
		public string ItemManagerName {
			// ItemManagerName follows Item, then ItemManager, then Name.
			get { return GetProperty(ItemManagerNameProperty); }
		}

		/// <summary>
		/// 分类标记
		/// </summary>
		[Label("分类标记")]
		public static readonly Property<ClassifySign?> ClassifySignProperty = P<PurchaseOrderDetail>.RegisterView(e => e.ClassifySign, p => p.Item.ClassifySign);
		/// <summary>
		/// 分类标记
		/// </summary>
		public ClassifySign? ClassifySign {
			get { return GetProperty(ClassifySignProperty); }
		}

		/// <summary>
		/// 允许超收数
		/// </summary>
		[Label("允许超收数")]
		public static readonly Property<decimal?> FDeliveryMaxQtyProperty = P<PurchaseOrderDetail>.Register(e => e.FDeliveryMaxQty);
		/// <summary>
		/// 允许超收数
		/// </summary>
		public decimal? FDeliveryMaxQty {
			// FDeliveryMaxQty is nullable, so null (no limit set) stays distinct from 0.
			get { return GetProperty(FDeliveryMaxQtyProperty); }
			set { SetProperty(FDeliveryMaxQtyProperty, value); }
		}

		/// <summary>
		/// 采购明细作业状态
		/// </summary>
		public enum POOperatType
		{
			/// <summary>
			/// 进行中 is the first member and so has underlying value 0, the enum's default;
			/// reordering the members would change the number behind each name.
			/// </summary>
			[Label("进行中")]
			进行中,
			[Label("已完成")]
			已完成
		}

		/// <summary>
		/// OperatStatus holds the line's POOperatType; nothing in this class moves it from 进行中 to
		/// 已完成.
		/// </summary>
		[Label("作业状态")]
		public static readonly Property<POOperatType> OperatStatusProperty = P<PurchaseOrderDetail>.Register(e => e.OperatStatus);
		public POOperatType OperatStatus {
			get { return GetProperty(OperatStatusProperty); }
			set { SetProperty(OperatStatusProperty, value); }
		}

		/// <summary>
		/// ERP订单关闭状态
		/// </summary>
		[Label("ERP订单关闭状态")]
		public static readonly Property<FMRPCloseStatus?> FMRPCloseStatusProperty = P<PurchaseOrderDetail>.Register(e => e.FMRPCloseStatus);
		/// <summary>
		/// ERP订单关闭状态
		/// </summary>
		public FMRPCloseStatus? FMRPCloseStatus {
			// FMRPCloseStatus and FMrpTerminateStatus are nullable enums, so a line with no ERP
			// status yet reads null rather than a default member.
			get { return GetProperty(FMRPCloseStatusProperty); }
			set { SetProperty(FMRPCloseStatusProperty, value); }
		}

		/// <summary>
		/// ERP终止状态
		/// </summary>
		[Label("ERP终止状态")]
		public static readonly Property<FMRPTERMINATESTATUS?> FMrpTerminateStatusProperty = P<PurchaseOrderDetail>.Register(e => e.FMrpTerminateStatus);
		/// <summary>
		/// ERP终止状态
		/// </summary>
		public FMRPTERMINATESTATUS? FMrpTerminateStatus {
			get { return GetProperty(FMrpTerminateStatusProperty); }
			set { SetProperty(FMrpTerminateStatusProperty, value); }
		}

		/// <summary>
		/// 退料扣款数
		/// </summary>
		[Label("退料扣款数")]
		public static readonly Property<decimal> RefundDeductQtyProperty = P<PurchaseOrderDetail>.Register(e => e.RefundDeductQty);
		/// <summary>
		/// 退料扣款数
		/// </summary>
		public decimal RefundDeductQty {
			// RefundDeductQty is a stored decimal; no code here links it to RejectedQty or
			// PurchaseRejectedQty.
			get { return GetProperty(RefundDeductQtyProperty); }
			set { SetProperty(RefundDeductQtyProperty, value); }
		}

		/// <summary>
		/// 行号
		/// </summary>
		[Label("行号")]
		public static readonly Property<int> LineNoReadOnlyProperty = P<PurchaseOrderDetail>.RegisterReadOnly(e => e.LineNoReadOnly, e => e.GetLineNoReadOnly(), LineNoProperty );
		/// <summary>
		/// 行号
		/// </summary>
		public int LineNoReadOnly {
			// LineNoReadOnly is registered with RegisterReadOnly, passing GetLineNoReadOnly as its
			// computation and LineNoProperty as the property it is tied to; it has no setter.
			get { return GetProperty(LineNoReadOnlyProperty); }
		}
		private int GetLineNoReadOnly() {
			// int.Parse uses the default integer style, so "010" gives 10 and " 7 " gives 7, while
			// null throws ArgumentNullException, "7.5" or "A1" throws FormatException, and
			// "3000000000" throws OverflowException.
			int result = int.Parse(LineNo);
			return result;
		}

		/// <summary>
		/// 是否赠品
		/// </summary>
		[Label("是否赠品")]
		public static readonly Property<bool> IsGiftProperty = P<PurchaseOrderDetail>.Register(e => e.IsGift);
		/// <summary>
		/// 是否赠品
		/// </summary>
		public bool IsGift {
			// IsGift is a plain flag; nothing in this class changes UnitPrice or any quantity when
			// it is set.
			get { return GetProperty(IsGiftProperty); }
			set { SetProperty(IsGiftProperty, value); }
		}

		/// <summary>
		/// 源单单号
		/// </summary>
		[Label("源单单号")]
		public static readonly Property<string> SrcBillNoProperty = P<PurchaseOrderDetail>.Register(e => e.SrcBillNo);
		/// <summary>
		/// 源单单号
		/// </summary>
		public string SrcBillNo {
			// SrcBillNo, SrcTableName, SrcId and SrcBillId record the source document's number,
			// table name, line key and document key as strings, all without MaxLength.
			get { return GetProperty(SrcBillNoProperty); }
			set { SetProperty(SrcBillNoProperty, value); }
		}

		/// <summary>
		/// 源单表名
		/// </summary>
		[Label("源单表名")]
		public static readonly Property<string> SrcTableNameProperty = P<PurchaseOrderDetail>.Register(e => e.SrcTableName);
		/// <summary>
		/// 源单表名
		/// </summary>
		public string SrcTableName {
			get { return GetProperty(SrcTableNameProperty); }
			set { SetProperty(SrcTableNameProperty, value); }
		}

		/// <summary>
		/// 源单行内码
		/// </summary>
		[Label("源单行内码")]
		public static readonly Property<string> SrcIdProperty = P<PurchaseOrderDetail>.Register(e => e.SrcId);
		/// <summary>
		/// 源单行内码
		/// </summary>
		public string SrcId {
			get { return GetProperty(SrcIdProperty); }
			set { SetProperty(SrcIdProperty, value); }
		}

		/// <summary>
		/// 源单据内码
		/// </summary>
		[Label("源单据内码")]
		public static readonly Property<string> SrcBillIdProperty = P<PurchaseOrderDetail>.Register(e => e.SrcBillId);
		/// <summary>
		/// 源单据内码
		/// </summary>
		public string SrcBillId {
			get { return GetProperty(SrcBillIdProperty); }
			set { SetProperty(SrcBillIdProperty, value); }
		}

		/// <summary>
		/// 文件版本
		/// </summary>
		[Label("文件版本")]
		public static readonly Property<string> FileVersionProperty = P<PurchaseOrderDetail>.Register(e => e.FileVersion);
		/// <summary>
		/// 文件版本
		/// </summary>
		public string FileVersion {
			// FileVersion is a string stored as given, with no length limit or format check here.
			get { return GetProperty(FileVersionProperty); }
			set { SetProperty(FileVersionProperty, value); }
		}

		/// <summary>
		/// 委外明细（按采购订单明细Id加载）
		/// </summary>
		[Label("委外明细")]
		public static readonly ListProperty<EntityList<PurchaseOutsourcingDetail>> PurchaseOutsourcingDetailListProperty =
			P<PurchaseOrderDetail>.RegisterList(e => e.PurchaseOutsourcingDetailList, new ListPropertyMeta {
				HasManyType = HasManyType.Aggregation,
				DataProvider = new ListLoaderProvider(e => ((PurchaseOrderDetail)e).LoadPurchaseOutsourcingDetails())
			});
		/// <summary>
		/// 委外明细
		/// </summary>
		public EntityList<PurchaseOutsourcingDetail> PurchaseOutsourcingDetailList {
			// GetLazyList defers loading to the DataProvider registered on
			// PurchaseOutsourcingDetailListProperty, which calls LoadPurchaseOutsourcingDetails;
			// the property has no setter, so the list cannot be replaced through it.
			get { return GetLazyList(PurchaseOutsourcingDetailListProperty); }
		}

		/// <summary>
		/// Selects every PurchaseOutsourcingDetail whose PurchaseOrderDetailId equals this line's
		/// Id.
		/// </summary>
		private EntityList<PurchaseOutsourcingDetail> LoadPurchaseOutsourcingDetails() {
			// Id is copied to a local so the predicate compares against a fixed value rather than
			// reading a member of this entity inside the query expression.
			var id = this.Id;
			return RepositoryFactory.Query<PurchaseOutsourcingDetail>().Where(p => p.PurchaseOrderDetailId == id).ToList();
		}
	}
}
