/*
 * Holds the search conditions for virtual-warehouse shipping orders and runs that search.
 * VirtualWhOutSo names this type as its condition query type. Fetch resolves
 * ShippingOrderController from AppRuntime.Service and passes the whole criteria object to
 * GetVirtualWhOutSos, which returns the matching list. The constructor presets the shipping-date
 * range to the last month, and the other filters are left at their defaults. Nullable ids and
 * enums let each filter stay unset.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 虚仓出库管理查询实体
	/// </summary>
	[QueryEntity()]
	[Label("虚仓出库管理查询实体")]
	[Serializable]
	public class VirtualWhOutSoCriteria : Criteria
	{
		/// <summary>
		/// Sets DateRangeType.Last with DateTimePart.Month, so a new criteria object starts with a
		/// last-month shipping-date range rather than no range. A caller who wants no date limit
		/// has to replace or clear ShippingDate.
		/// </summary>
		public VirtualWhOutSoCriteria()
		{
			ShippingDate = new DateRange(){
				DateTimePart = DateTimePart.Month, DateRangeType = DateRangeType.Last,
			};
		}

		//单号
		[Label("单号")]
		public static readonly Property<string> NoProperty = P<VirtualWhOutSoCriteria>.Register(e => e.No);
		public string No
		{
			get { return GetProperty(NoProperty); }
			set { this.SetProperty(NoProperty, value); }
		}

		//相关单号
		[Label("相关单号")]
		public static readonly Property<string> OrderNoProperty = P<VirtualWhOutSoCriteria>.Register(e => e.OrderNo);
		/// <summary>
		/// Related order number, a separate filter from No, which holds the shipping order's own
		/// number.
		/// </summary>
		public string OrderNo
		{
			get { return GetProperty(OrderNoProperty); }
			set { this.SetProperty(OrderNoProperty, value); }
		}

		//发货仓库
		[Label("发货仓库")]
		public static readonly IRefIdProperty ShippingWarehouseIdProperty = P<VirtualWhOutSoCriteria>.RegisterRefId(e => e.ShippingWarehouseId, ReferenceType.Normal); public static readonly RefEntityProperty<Warehouse> ShippingWarehouseProperty = P<VirtualWhOutSoCriteria>.RegisterRef(e => e.ShippingWarehouse, ShippingWarehouseIdProperty);
		/// <summary>
		/// Nullable and read with GetRefNullableId, so an unset warehouse filter reads as null
		/// rather than as an id of zero.
		/// </summary>
		public Double? ShippingWarehouseId
		{
			get { return (Double?)GetRefNullableId(ShippingWarehouseIdProperty); }
			set { SetRefNullableId(ShippingWarehouseIdProperty, value); }
		}
		public Warehouse ShippingWarehouse
		{
			get { return GetRefEntity(ShippingWarehouseProperty); }
			set { SetRefEntity(ShippingWarehouseProperty, value); }
		}

		//运单号
		[Label("运单号")]
		public static readonly Property<string> TransportNoProperty = P<VirtualWhOutSoCriteria>.Register(e => e.TransportNo);
		public string TransportNo
		{
			get { return GetProperty(TransportNoProperty); }
			set { this.SetProperty(TransportNoProperty, value); }
		}

		//订单类型
		[Label("订单类型")]
		public static readonly Property<OrderType?> TypeProperty = P<VirtualWhOutSoCriteria>.Register(e => e.Type);
		/// <summary>
		/// Nullable enum, so a null value can stand for any order type; State uses the same pattern
		/// for order states.
		/// </summary>
		public OrderType? Type
		{
			get { return GetProperty(TypeProperty); }
			set { this.SetProperty(TypeProperty, value); }
		}

		//客户
		[Label("客户")]
		public static readonly Property<string> CustomerCodeProperty = P<VirtualWhOutSoCriteria>.Register(e => e.CustomerCode);
		public string CustomerCode
		{
			get { return GetProperty(CustomerCodeProperty); }
			set { this.SetProperty(CustomerCodeProperty, value); }
		}

		//货主
		[Label("货主")]
		public static readonly Property<string> ShipperCodeProperty = P<VirtualWhOutSoCriteria>.Register(e => e.ShipperCode);
		public string ShipperCode
		{
			get { return GetProperty(ShipperCodeProperty); }
			set { this.SetProperty(ShipperCodeProperty, value); }
		}

		//物料编码
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<VirtualWhOutSoCriteria>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}

		//订单状态
		[Label("订单状态")]
		public static readonly Property<ShippingOrderState?> StateProperty = P<VirtualWhOutSoCriteria>.Register(e => e.State);
		public ShippingOrderState? State
		{
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}

		//发货日期
		[Label("发货日期")]
		public static readonly Property<DateRange> ShippingDateProperty = P<VirtualWhOutSoCriteria>.Register(e => e.ShippingDate, new PropertyMetadata<DateRange>(){DateTimePart = DateTimePart.Month});
		/// <summary>
		/// The property metadata also sets DateTimePart.Month, which matches the month part the
		/// constructor puts on the default range.
		/// </summary>
		public DateRange ShippingDate
		{
			get { return GetProperty(ShippingDateProperty); }
			set { this.SetProperty(ShippingDateProperty, value); }
		}

		//创建时间
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty = P<VirtualWhOutSoCriteria>.Register(e => e.CreateDate);
		/// <summary>
		/// Unlike ShippingDate, this range gets no preset value in the constructor.
		/// </summary>
		public DateRange CreateDate
		{
			get { return GetProperty(CreateDateProperty); }
			set { this.SetProperty(CreateDateProperty, value); }
		}

		//创建人
		[Label("创建人")]
		public static readonly IRefIdProperty CreateByIdProperty = P<VirtualWhOutSoCriteria>.RegisterRefId(e => e.CreateById, ReferenceType.Normal); public static readonly RefEntityProperty<Employee> CreateByProperty = P<VirtualWhOutSoCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
		/// <summary>
		/// Id of the creating employee as a nullable reference; null means the filter is not set.
		/// </summary>
		public Double? CreateById
		{
			get { return (Double?)GetRefNullableId(CreateByIdProperty); }
			set { SetRefNullableId(CreateByIdProperty, value); }
		}
		public Employee CreateBy
		{
			get { return GetRefEntity(CreateByProperty); }
			set { SetRefEntity(CreateByProperty, value); }
		}

		/// <summary>
		/// Does no filtering itself: this object goes to the controller as it is, whichever filters
		/// are set or left empty, and the returned EntityList is handed back unchanged.
		/// </summary>
		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<ShippingOrderController>().GetVirtualWhOutSos(this);
		}
	}
}
