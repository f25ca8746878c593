/*
 * Holds one assignment record of a supplier-return shipping order, tied both to the order and to
 * one of its detail lines. Each link is a pair: a double id property and a reference property
 * registered against that id, so setting either side goes through the same id descriptor. The
 * remaining properties are read-only views that reach through those references to show the order's
 * number and state and the line's number and appointed area, location and lot.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单分配信息（供应商退货）
	/// </summary>
	[Serializable]
	[RootEntity]
	[DisplayMember("AssignerId")]
	[Label("发运单分配信息（供应商退货）")]
	public partial class SupplierReturnSOAssign : ShippingOrderAssignBase
	{
		/// <summary>
		/// 发运单ID
		/// </summary>
		public static readonly IRefIdProperty ShippingOrderIdProperty = P<SupplierReturnSOAssign>.RegisterRefId<double>(e => e.ShippingOrderId, ReferenceType.Logic);
		/// <summary>
		/// 发运单ID
		/// </summary>
		public double ShippingOrderId
		{
			// The cast unboxes the stored id, so the value kept under this descriptor must be a
			// boxed double; the order id is registered with ReferenceType.Logic while the
			// detail-line id uses the default.
			get { return (double)GetRefId(ShippingOrderIdProperty); }
			set { SetRefId(ShippingOrderIdProperty, value); }
		}
		/// <summary>
		/// 发运单
		/// </summary>
		public static readonly RefEntityProperty<SupplierReturnSO> ShippingOrderProperty = P<SupplierReturnSOAssign>.RegisterRef<SupplierReturnSO>(e => e.ShippingOrder, ShippingOrderIdProperty);
		/// <summary>
		/// 发运单 引用属性
		/// </summary>		
		public SupplierReturnSO ShippingOrder
		{
			// ShippingOrderProperty was registered on ShippingOrderIdProperty, so this entity and
			// ShippingOrderId read and write the same link.
			get { return GetRefEntity<SupplierReturnSO>(ShippingOrderProperty); }
			set { SetRefEntity(ShippingOrderProperty, value); }
		}
		/// <summary>
		/// 订单行
		/// </summary>
		[Label("行号")]
		public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<SupplierReturnSOAssign>.RegisterRefId<double>(e => e.ShippingOrderDetailId);
		/// <summary>
		/// 订单行
		/// </summary>
		public double ShippingOrderDetailId
		{
			get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
			set { SetRefId(ShippingOrderDetailIdProperty, value); }
		}
		/// <summary>
		/// 订单行
		/// </summary>
		public static readonly RefEntityProperty<SupplierReturnSODetail> ShippingOrderDetailProperty = P<SupplierReturnSOAssign>.RegisterRef<SupplierReturnSODetail>(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
		/// <summary>
		/// 订单行 引用属性
		/// </summary>		
		public SupplierReturnSODetail ShippingOrderDetail
		{
			// Resolved through ShippingOrderDetailIdProperty; every view below whose path starts
			// at ShippingOrderDetail depends on this link.
			get { return GetRefEntity<SupplierReturnSODetail>(ShippingOrderDetailProperty); }
			set { SetRefEntity(ShippingOrderDetailProperty, value); }
		}
		/// <summary>
		/// 发运单号
		/// </summary>
		[Label("发运单号")]
		public static readonly Property<string> ShippingOrderNoProperty = P<SupplierReturnSOAssign>.RegisterView<string>(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
		/// <summary>
		/// 发运单号
		/// </summary>
		public string ShippingOrderNo
		{
			// Registered as a view over ShippingOrder.No, so there is no setter and the value
			// follows the referenced order.
			get { return GetProperty(ShippingOrderNoProperty); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<ShippingOrderState> StateProperty = P<SupplierReturnSOAssign>.RegisterView<ShippingOrderState>(e => e.State, p => p.ShippingOrder.OrderState);
		/// <summary>
		/// 状态
		/// </summary>
		public ShippingOrderState State
		{
			get { return GetProperty(StateProperty); }
		}
		/// <summary>
		/// 行号
		/// </summary>
		[Label("行号")]
		public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<SupplierReturnSOAssign>.RegisterView<string>(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
		/// <summary>
		/// 行号
		/// </summary>
		public string ShippingOrderDetailLineNo
		{
			// Carries the same 行号 label as ShippingOrderDetailIdProperty, though this one returns
			// the line's LineNo string rather than an id.
			get { return GetProperty(ShippingOrderDetailLineNoProperty); }
		}
		/// <summary>
		/// 指定库区
		/// </summary>
		[Label("指定库区")]
		public static readonly Property<double?> AppointStorageAreaIdProperty = P<SupplierReturnSOAssign>.RegisterView<double?>(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);
		/// <summary>
		/// 指定库区
		/// </summary>
		public double? AppointStorageAreaId
		{
			// Stays nullable because the source field on the detail line is a double?; null means
			// the line holds no value for it.
			get { return GetProperty(AppointStorageAreaIdProperty); }
		}
		/// <summary>
		/// 指定库位
		/// </summary>
		[Label("指定库位")]
		public static readonly Property<double?> AppointStorageLocationIdProperty = P<SupplierReturnSOAssign>.RegisterView<double?>(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);
		/// <summary>
		/// 指定库位
		/// </summary>
		public double? AppointStorageLocationId
		{
			get { return GetProperty(AppointStorageLocationIdProperty); }
		}
		/// <summary>
		/// 指定批次
		/// </summary>
		[Label("指定批次")]
		public static readonly Property<double?> AppointLotIdProperty = P<SupplierReturnSOAssign>.RegisterView<double?>(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
		/// <summary>
		/// 指定批次
		/// </summary>
		public double? AppointLotId
		{
			get { return GetProperty(AppointLotIdProperty); }
		}

    }

}
