/*
 * Defines a detail line of a supplier-return shipping order as a child entity built on
 * ShippingOrderDetailBase. It links to its parent through a double ShippingOrderId and a reference
 * property registered on that id. Every other property is a read-only view whose path starts at
 * ShippingOrder, carrying header fields such as number, state, warehouse, shipper, supplier and
 * several order-level flags onto each line so they are available when querying lines.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单详情（供应商退货）
	/// </summary>
	[Serializable]
	[ChildEntity]
	[DisplayMember("LineNo")]
	[Label("发运单明细（供应商退货）")]
	public partial class SupplierReturnSODetail : ShippingOrderDetailBase
	{
		/// <summary>
		/// 发运单ID
		/// </summary>
		public static readonly IRefIdProperty ShippingOrderIdProperty = P<SupplierReturnSODetail>.RegisterRefId<double>(e => e.ShippingOrderId, ReferenceType.Logic);
        /// <summary>
        /// 发运单ID
        /// </summary>
        public double ShippingOrderId
		{
			// Unboxing cast: the value behind ShippingOrderIdProperty must be a boxed double. The
			// id is registered with ReferenceType.Logic.
			get { return (double) GetRefId(ShippingOrderIdProperty); }
			set { SetRefId(ShippingOrderIdProperty, value); }
		}

		/// <summary>
		/// 发运单
		/// </summary>
		public static readonly RefEntityProperty<SupplierReturnSO> ShippingOrderProperty = P<SupplierReturnSODetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

		/// <summary>
		/// 发运单 引用属性
		/// </summary>		
		public SupplierReturnSO ShippingOrder
		{
			// The type argument is inferred from ShippingOrderProperty; every view below goes
			// through this reference.
			get { return GetRefEntity(ShippingOrderProperty); }
			set { SetRefEntity(ShippingOrderProperty, value); }
		}
		#region 查询时需要的属性
		/// <summary>
		/// 发运单是否允许部分提货
        /// </summary>
		public static readonly Property<bool> IsPartShippingProperty = P<SupplierReturnSODetail>.RegisterView<bool>(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
		/// <summary>
		/// 发运单是否允许部分提货
		/// </summary>
		public bool IsPartShipping
		{
			// Views have only getters; the value comes from the parent's IsPartShipping, so it
			// changes on the order, not the line.
			get { return GetProperty(IsPartShippingProperty); }
		}

		/// <summary>
		/// 单号
		/// </summary>
		[Label("单号")]
		public static readonly Property<string> ShippingOrderNoProperty = P<SupplierReturnSODetail>.RegisterView<string>(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
		/// <summary>
		/// 单号
		/// </summary>
		public string ShippingOrderNo
		{
			get { return GetProperty(ShippingOrderNoProperty); }
		}
		/// <summary>
		/// 单据小类
		/// </summary>
		[Label("单据小类")]
		public static readonly Property<string> TransactionNameProperty = P<SupplierReturnSODetail>.RegisterView<string>(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);
		/// <summary>
		/// 单据小类
		/// </summary>
		public string TransactionName
		{
			// The path runs through two references, from the order to its Transaction and then to
			// Name; TransactionCode below uses the same path for Code.
			get { return GetProperty(TransactionNameProperty); }
		}
		/// <summary>
		/// 仓库编码
		/// </summary>
		[Label("仓库编码")]
		public static readonly Property<string> ShippingWareHouseCodeProperty = P<SupplierReturnSODetail>.RegisterView<string>(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
		/// <summary>
		/// 仓库编码
		/// </summary>
		public string ShippingWareHouseCode
		{
			// Also two hops: the order's ShippingWareHouse reference, then its Code, while
			// ShippingWarehouseId below reads the order's id field directly.
			get { return GetProperty(ShippingWareHouseCodeProperty); }
		}
		/// <summary>
		/// 发运单状态
		/// </summary>
		[Label("发运单状态")]
		public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<SupplierReturnSODetail>.RegisterView<ShippingOrderState>(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);
		/// <summary>
		/// 发运单状态
		/// </summary>
		public ShippingOrderState ShippingOrderState
		{
			// Same source as the assignment entity's State view: the order's OrderState.
			get { return GetProperty(ShippingOrderStateProperty); }
		}
		/// <summary>
		/// 工单备料单号
		/// </summary>
		[Label("工单备料单号")]
		public static readonly Property<string> RequireNoProperty = P<SupplierReturnSODetail>.RegisterView<string>(e => e.RequireNo, p => p.ShippingOrder.RequireNo);
		/// <summary>
		/// 工单备料单号
		/// </summary>
		public string RequireNo
		{
			get { return GetProperty(RequireNoProperty); }
		}
		/// <summary>
		/// 发运仓
		/// </summary>
		[Label("发运仓")]
		public static readonly Property<double> ShippingWarehouseIdProperty = P<SupplierReturnSODetail>.RegisterView<double>(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
		/// <summary>
		/// 发运仓
		/// </summary>
		public double ShippingWarehouseId
		{
			// Non-nullable double, matching the order's ShippingWareHouseId, unlike SupplierId,
			// which stays double?.
			get { return GetProperty(ShippingWarehouseIdProperty); }
		}
		/// <summary>
		/// 订单类型
		/// </summary>
		[Label("订单类型")]
		public static readonly Property<OrderType> OrderTypeProperty = P<SupplierReturnSODetail>.RegisterView<OrderType>(e => e.OrderType, p => p.ShippingOrder.OrderType);
		/// <summary>
		/// 订单类型
		/// </summary>
		public OrderType OrderType
		{
			// OrderType comes from the order header, so all lines of one order report the same
			// value.
			get { return GetProperty(OrderTypeProperty); }
		}
		/// <summary>
		/// 货主
		/// </summary>
		[Label("货主")]
		public static readonly Property<string> ShipperCodeProperty = P<SupplierReturnSODetail>.RegisterView<string>(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
		/// <summary>
		/// 货主
		/// </summary>
		public string ShipperCode
		{
			// ShipperCode is taken from the order as a code string, not an id.
			get { return GetProperty(ShipperCodeProperty); }
		}

		/// <summary>
		/// 单据小类编码
		/// </summary>
		[Label("单据小类编码")]
		public static readonly Property<string> TransactionCodeProperty = P<SupplierReturnSODetail>.RegisterView<string>(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);
		/// <summary>
		/// 单据小类编码
		/// </summary>
		public string TransactionCode
		{
			get { return GetProperty(TransactionCodeProperty); }
		}
		/// <summary>
		/// 按包装分配
		/// </summary>
		[Label("按包装分配")]
		public static readonly Property<bool> IsPickByPackageProperty = P<SupplierReturnSODetail>.RegisterView<bool>(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);
		/// <summary>
		/// 按包装分配
		/// </summary>
		public bool IsPickByPackage
		{
			// Exposes on each line whether its order is set to assign by package, as the label
			// states.
			get { return GetProperty(IsPickByPackageProperty); }
		}

		/// <summary>
		/// 供应商ID
		/// </summary>
		[Label("供应商ID")]
		public static readonly Property<double?> SupplierIdProperty = P<SupplierReturnSODetail>.RegisterView<double?>(e => e.SupplierId, p => p.ShippingOrder.SupplierId);
		/// <summary>
		/// 供应商ID
		/// </summary>
		public double? SupplierId
		{
			// Nullable because the order's SupplierId is double?; null means the order holds no
			// value for it.
			get { return GetProperty(SupplierIdProperty); }
		}
		/// <summary>
		/// 是否引用工单
		/// </summary>
		[Label("是否引用工单")]
		public static readonly Property<bool> IsWoProperty = P<SupplierReturnSODetail>.RegisterView<bool>(e => e.IsWo, p => p.ShippingOrder.IsWo);
		/// <summary>
		/// 是否引用工单
		/// </summary>
		public bool IsWo
		{
			// IsWo and IsWoShip are separate order flags, each read independently from the header.
			get { return GetProperty(IsWoProperty); }
		}
		/// <summary>
		/// 是否允许超发
		/// </summary>
		[Label("是否允许超发")]
		public static readonly Property<bool> IsWoShipProperty = P<SupplierReturnSODetail>.RegisterView<bool>(e => e.IsWoShip, p => p.ShippingOrder.IsWoShip);
		/// <summary>
		/// 是否允许超发
		/// </summary>
		public bool IsWoShip
		{
			get { return GetProperty(IsWoShipProperty); }
		}
		/// <summary>
		/// 是否原单退
		/// </summary>
		[Label("是否原单退")]
		public static readonly Property<bool> IsRecBillReturnProperty = P<SupplierReturnSODetail>.RegisterView<bool>(e => e.IsRecBillReturn, p => p.ShippingOrder.IsRecBillReturn);
		/// <summary>
		/// 是否原单退
		/// </summary>
		public bool IsRecBillReturn
		{
			// Read from the order's IsRecBillReturn as a plain bool, while
			// SupplierReturnSOCriteria starts its own IsRecBillReturn at null.
			get { return GetProperty(IsRecBillReturnProperty); }
		}
		#endregion
	}
}
