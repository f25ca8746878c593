/*
 * Describes one line of a work-order material-issue shipping order (WorkFeedSO) and maps it to the
 * SHIPPING_ORDER_DTL table. Each line links to its parent order through a parent-type reference
 * id, and the ShippingOrder reference is built on that id. Most of the line's own properties are
 * read-only views that take their values from that parent, such as its number, state, warehouse,
 * transaction type and shipper. Only the reservation number, reservation line number and off-line
 * posting flag are stored on the line itself. WorkFeedSODetailConfig first maps every property to
 * a column and then excludes a set of inherited quantity and batch-flag properties.
 */
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Core.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment {
	/// <summary>
	/// 发运单明细（工单发料）
	/// </summary>
	[Serializable]
	[ChildEntity]
	[DisplayMember("LineNo")]
	[Label("发运单明细（工单发料）")]
	public class WorkFeedSODetail : ShippingOrderDetailBase {
		/// <summary>
		/// 发运单Id
		/// </summary>
		public double ShippingOrderId
		{
			// The raw reference id is cast to double, so the id property takes the id type of the
			// parent order.
			get { return (double)GetRefId(ShippingOrderIdProperty); }
			set { SetRefId(ShippingOrderIdProperty, value); }
		}

		/// <summary>
		/// ReferenceType.Parent registers this id as the link to the owning order, which matches
		/// the ChildEntity attribute on the class.
		/// </summary>
		public static readonly IRefIdProperty ShippingOrderIdProperty = P<WorkFeedSODetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);
		/// <summary>
		/// 订单
		/// </summary>
		public WorkFeedSO ShippingOrder {
			// The parent entity is resolved through ShippingOrderProperty, which is tied to
			// ShippingOrderIdProperty, so reading it depends on the stored parent id.
			get { return GetRefEntity<WorkFeedSO>(ShippingOrderProperty); }
			set { SetRefEntity(ShippingOrderProperty, value); }
		}

		/// <summary>
		/// This initializer reads ShippingOrderIdProperty. It must stay below that field, because
		/// static field initializers run in textual order and the id property would otherwise still
		/// be null when it is passed here.
		/// </summary>
		public static readonly RefEntityProperty<WorkFeedSO> ShippingOrderProperty
			= P<WorkFeedSODetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

		/// <summary>
		/// 部分发运
		/// </summary>
		public bool IsPartShipping
		{
			// This is a view property, so there is no setter. The value is read from the parent
			// order through the path registered below, and this line cannot change it.
			get { return GetProperty( IsPartShippingProperty); }
		}
		/// <summary>
		/// 部分发运属性
		/// </summary>
		public static readonly Property<bool> IsPartShippingProperty = P<WorkFeedSODetail>.RegisterView(e => e.IsPartShipping,
			p => p.ShippingOrder.IsPartShipping);

		/// <summary>
		/// 单号
		/// </summary>
		public string ShippingOrderNo
		{
			get { return GetProperty( ShippingOrderNoProperty); }
		}
		/// <summary>
		/// 单号属性
		/// </summary>
		[Label("单号")]
		public static readonly Property<string> ShippingOrderNoProperty = P<WorkFeedSODetail>.RegisterView(e => e.ShippingOrderNo,
			p => p.ShippingOrder.No);

		/// <summary>
		/// 单据小类
		/// </summary>
		public string TransactionName
		{
			// This value takes two steps, from the line to its order and then to the order's
			// Transaction, and returns that transaction's Name.
			get { return GetProperty( TransactionNameProperty); }
		}
		/// <summary>
		/// 单据小类属性
		/// </summary>
		[Label("单据小类")]
		public static readonly Property<string> TransactionNameProperty = P<WorkFeedSODetail>.RegisterView(e => e.TransactionName,
			p => p.ShippingOrder.Transaction.Name);

		/// <summary>
		/// 仓库编码
		/// </summary>
		public string ShippingWareHouseCode
		{
			// The warehouse code is read through the parent's ShippingWareHouse reference, whereas
			// ShippingWarehouseId below reads the parent's own id field.
			get { return GetProperty( ShippingWareHouseCodeProperty); }
		}
		/// <summary>
		/// 仓库编码属性
		/// </summary>
		[Label("仓库编码")]
		public static readonly Property<string> ShippingWareHouseCodeProperty = P<WorkFeedSODetail>.RegisterView(e => e.ShippingWareHouseCode,
			p => p.ShippingOrder.ShippingWareHouse.Code);

		/// <summary>
		/// 发运单状态
		/// </summary>
		public ShippingOrderState ShippingOrderState
		{
			get { return GetProperty( ShippingOrderStateProperty); }
		}
		/// <summary>
		/// 发运单状态属性
		/// </summary>
		[Label("发运单状态")]
		public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<WorkFeedSODetail>.RegisterView(e => e.ShippingOrderState,
			p => p.ShippingOrder.OrderState);

		/// <summary>
		/// 工单备料单号
		/// </summary>
		public string RequireNo
		{
			get { return GetProperty( RequireNoProperty); }
		}
		/// <summary>
		/// 工单备料单号属性
		/// </summary>
		[Label("工单备料单号")]
		public static readonly Property<string> RequireNoProperty = P<WorkFeedSODetail>.RegisterView(e => e.RequireNo,
			p => p.ShippingOrder.RequireNo);

		/// <summary>
		/// 发运仓ID
		/// </summary>
		public double ShippingWarehouseId
		{
			get { return GetProperty( ShippingWarehouseIdProperty); }
		}
		/// <summary>
		/// 发运仓ID属性
		/// </summary>
		[Label("发运仓")]
		public static readonly Property<double> ShippingWarehouseIdProperty = P<WorkFeedSODetail>.RegisterView(e => e.ShippingWarehouseId,
			p => p.ShippingOrder.ShippingWareHouseId);

		/// <summary>
		/// 订单类型
		/// </summary>
		public OrderType OrderType
		{
			get { return GetProperty( OrderTypeProperty); }
		}
		/// <summary>
		/// 订单类型属性
		/// </summary>
		[Label("订单类型")]
		public static readonly Property<OrderType> OrderTypeProperty = P<WorkFeedSODetail>.RegisterView(e => e.OrderType,
			p => p.ShippingOrder.OrderType);

		/// <summary>
		/// 货主
		/// </summary>
		public string ShipperCode
		{
			get { return GetProperty( ShipperCodeProperty); }
		}
		/// <summary>
		/// 货主属性
		/// </summary>
		[Label("货主")]
		public static readonly Property<string> ShipperCodeProperty = P<WorkFeedSODetail>.RegisterView(e => e.ShipperCode,
			p => p.ShippingOrder.ShipperCode);

		/// <summary>
		/// 单据小类编码
		/// </summary>
		public string TransactionCode
		{
			get { return GetProperty( TransactionCodeProperty); }
		}
		/// <summary>
		/// 单据小类编码属性
		/// </summary>
		[Label("单据小类编码")]
		public static readonly Property<string> TransactionCodeProperty = P<WorkFeedSODetail>.RegisterView(e => e.TransactionCode,
			p => p.ShippingOrder.Transaction.Code);

		/// <summary>
		/// 是否按包装分配
		/// </summary>
		public bool IsPickByPackage
		{
			get { return GetProperty( IsPickByPackageProperty); }
		}
		/// <summary>
		/// 是否按包装分配属性
		/// </summary>
		[Label("按包装分配")]
		public static readonly Property<bool> IsPickByPackageProperty = P<WorkFeedSODetail>.RegisterView(e => e.IsPickByPackage,
			p => p.ShippingOrder.IsPickByPackage);

		/// <summary>
		/// 供应商ID
		/// </summary>
		public double? SupplierId
		{
			// The property is nullable, so an order whose SupplierId is null gives null here
			// instead of a default number.
			get { return GetProperty( SupplierIdProperty); }
		}
		/// <summary>
		/// 供应商ID属性
		/// </summary>
		[Label("供应商ID")]
		public static readonly Property<double?> SupplierIdProperty = P<WorkFeedSODetail>.RegisterView(e => e.SupplierId,
			p => p.ShippingOrder.SupplierId);


		/// <summary>
		/// This mirrors the parent's IsWo flag, labelled as whether the order references a work
		/// order.
		/// </summary>
		public bool IsWo
		{
			get { return GetProperty( IsWoProperty

); }
		}
		/// <summary>
		/// 是否引用工单
		/// </summary>
		[Label("是否引用工单")]
		public static readonly Property<bool> IsWoProperty = P<WorkFeedSODetail>.RegisterView(e => e.IsWo,
			P => P.ShippingOrder.IsWo);


		/// <summary>
		/// This mirrors the parent's IsWoShip flag, labelled as whether over-issue against the work
		/// order is allowed.
		/// </summary>
		public bool IsWoShip
		{
			get { return GetProperty( IsWoShipProperty

); }
		}
		/// <summary>
		/// 是否允许超发工单
		/// </summary>
		[Label("是否允许超发")]
		public static readonly Property<bool> IsWoShipProperty = P<WorkFeedSODetail>.RegisterView(e => e.IsWoShip,
			P => P.ShippingOrder.IsWoShip);

		/// <summary>
		/// 预留单号
		/// </summary>
		[Label("预留单号")]
		public static readonly Property<string> ReservationNoProperty = P<WorkFeedSODetail>.Register(e => e.ReservationNo);
		/// <summary>
		/// ReservationNo is registered with Register rather than RegisterView, so unlike the
		/// parent-derived values above it is stored on the line itself and can be set.
		/// </summary>
		public string ReservationNo
		{
			get { return GetProperty(ReservationNoProperty); }
			set { SetProperty(ReservationNoProperty, value); }
		}

		/// <summary>
		/// 预留行号
		/// </summary>
		[Label("预留行号")]
		public static readonly Property<string> ReservationLineNoProperty = P<WorkFeedSODetail>.Register(e => e.ReservationLineNo);
		/// <summary>
		/// The reservation line number is a string rather than a number, so it is stored and
		/// compared as text.
		/// </summary>
		public string ReservationLineNo
		{
			get { return GetProperty(ReservationLineNoProperty); }
			set { SetProperty(ReservationLineNoProperty, value); }
		}

		/// <summary>
		/// 是否非线上过账
		/// </summary>
		[Label("是否非线上过账")]
		public static readonly Property<bool?> IsUnPostingProperty = P<WorkFeedSODetail>.Register(e => e.IsUnPosting);
		/// <summary>
		/// The flag is nullable, so a line can hold true, false or no value at all.
		/// </summary>
		public bool? IsUnPosting
		{
		    get { return GetProperty(IsUnPostingProperty); }
		    set { SetProperty(IsUnPostingProperty, value); }
		}
	}
	internal class WorkFeedSODetailConfig : EntityConfig<WorkFeedSODetail> {
		protected override void ConfigMeta() {
			// MapAllProperties runs first. The DontMapColumn calls below only take effect as
			// exclusions from that full mapping, so they have to come after it.
			Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();
			// The inherited order number column is given a length of 160 for this table.
			Meta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.HasLength(160);
			// The four extended quantity properties from the base class (expected, assigned,
			// picking and shipping) get no column in SHIPPING_ORDER_DTL.
			Meta.Property(ShippingOrderDetailBase.ExpectQtyExtProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.AssignQtyExtProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.PickingQtyExtProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.ShippingQtyExtProperty).DontMapColumn();
			// The inherited date flags and batch attribute flags (IsProductBatch and IsBatchArr05
			// through IsBatchArr12) are excluded from the table mapping one by one.
			Meta.Property(ShippingOrderDetailBase.IsProductDateProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsInvalidDateProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsCollectDateProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsProductBatchProperty).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr05Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr06Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr07Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr08Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr09Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr10Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr11Property).DontMapColumn();
			Meta.Property(ShippingOrderDetailBase.IsBatchArr12Property).DontMapColumn();
			// The on-hand quantity is excluded from the table as well, so it is not read from or
			// written to SHIPPING_ORDER_DTL for these lines.
			Meta.Property(ShippingOrderDetailBase.OnhandQtyProperty).DontMapColumn();
			Meta.EnablePhantoms();
		}
	}
}
