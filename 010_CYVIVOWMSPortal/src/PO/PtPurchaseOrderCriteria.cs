/*
 * Query object for the portal purchase order list. Each filter is a registered property, and Fetch
 * passes the whole object to PtPurchaseOrderController.GetPurchaseOrderExts, which reads the
 * fields and builds the query. Empty strings, a null State and false flags add no condition there.
 * An untouched criteria is therefore narrowed only by whatever its preset date ranges yield and by
 * the current user's suppliers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using State = CYVIVO.PO.PurchaseOrders.State;

namespace CYVIVO.WMS.Portal.PO
{
	/// <model>
	///   <entity name="PtPurchaseOrderCriteria" baseType="Criteria" label="采购订单查询" queryEntity="true" displayMember="No">
	///     <property name="No" label="采购订单号" type="string" />
	///     <property name="ItemCode" label="物料编码" type="string" />
	///     <property name="ItemName" label="物料名称" type="string" />
	///     <property name="SupplierCode" label="供应商编码" type="string" />
	///     <property name="SupplierName" label="供应商名称" type="string" />
	///     <property name="State" label="订单状态" />
	///     <property name="BillDate" label="制单日期" type="DateRange" />
	///     <property name="DeliveryDate" label="最早交货日期" type="DateRange">
	///       <propertyMetadata dateTimePart="Date" />
	///     </property>
	///     <property name="CreateDate" type="DateRange" label="创建时间" />
	///     <property name="NoClose" label="ERP订单未关闭" type="bool" />
	///     <property name="HasUnDelivered" label="未建单数>0" type="bool" />
	///   </entity>
	/// </model>
	[Serializable]
	[QueryEntity]
	[Label("采购订单查询")]
	[DisplayMember("No")]
	public class PtPurchaseOrderCriteria : CYVIVO.Domain.Criteria
	{
		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public PtPurchaseOrderCriteria()
			: base()
		{
			// Both preset ranges compare on the date part only and start with the Today range
			// type. CreateDate is not assigned here, and the controller checks it for null before
			// use.
			this.BillDate = new DateRange();
			this.BillDate.DateTimePart = CYVIVO.ObjectModel.DateTimePart.Date;
			this.BillDate.DateRangeType = CYVIVO.ObjectModel.DateRangeType.Today;//初始化为当天

			// DeliveryDate is compared with detail delivery dates, so a bound here sends the
			// controller through the detail-id lookup.
			this.DeliveryDate = new DateRange();
			this.DeliveryDate.DateTimePart = DateTimePart.Date;
			this.DeliveryDate.DateRangeType = DateRangeType.Today; //初始化为当天
		}
		#endregion

		#region 属性定义
		/// <summary>
		/// No属性定义
		/// </summary> 
		[Label("采购订单号")]
		public static readonly Property<String> NoProperty = P<PtPurchaseOrderCriteria>.Register(e => e.No);

		/// <summary>
		/// Matched as a substring of the order number, so a partial number finds every order that
		/// contains it.
		/// </summary>
		public String No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}
		/// <summary>
		/// ItemCode属性定义
		/// </summary> 
		[Label("物料编码")]
		public static readonly Property<String> ItemCodeProperty = P<PtPurchaseOrderCriteria>.Register(e => e.ItemCode);

		/// <summary>
		/// ItemCode and ItemName filter through order details, so setting either one triggers the
		/// controller's detail lookup.
		/// </summary>
		public String ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}
		/// <summary>
		/// ItemName属性定义
		/// </summary> 
		[Label("物料名称")]
		public static readonly Property<String> ItemNameProperty = P<PtPurchaseOrderCriteria>.Register(e => e.ItemName);

		public String ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}
		/// <summary>
		/// SupplierCode属性定义
		/// </summary> 
		[Label("供应商编码")]
		public static readonly Property<String> SupplierCodeProperty = P<PtPurchaseOrderCriteria>.Register(e => e.SupplierCode);

		/// <summary>
		/// Supplier code and name are matched as substrings against the order's supplier.
		/// </summary>
		public String SupplierCode
		{
			get { return GetProperty(SupplierCodeProperty); }
			set { SetProperty(SupplierCodeProperty, value); }
		}
		/// <summary>
		/// SupplierName属性定义
		/// </summary> 
		[Label("供应商名称")]
		public static readonly Property<String> SupplierNameProperty = P<PtPurchaseOrderCriteria>.Register(e => e.SupplierName);

		public String SupplierName
		{
			get { return GetProperty(SupplierNameProperty); }
			set { SetProperty(SupplierNameProperty, value); }
		}
		/// <summary>
		/// State属性定义
		/// </summary> 
		[Label("订单状态")]
		public static readonly Property<State?> StateProperty = P<PtPurchaseOrderCriteria>.Register(e => e.State);

		/// <summary>
		/// Nullable, so that no selection means any state; the controller adds the equality filter
		/// only when a value is present.
		/// </summary>
		public State? State
		{
			get { return GetProperty(StateProperty); }
			set { SetProperty(StateProperty, value); }
		}
		/// <summary>
		/// BillDate属性定义
		/// </summary> 
		[Label("制单日期")]
		public static readonly Property<DateRange> BillDateProperty = P<PtPurchaseOrderCriteria>.Register(e => e.BillDate);

		/// <summary>
		/// The controller compares both bounds of this range with the order's CreateDate, the same
		/// column the CreateDate range filters.
		/// </summary>
		public DateRange BillDate
		{
			get { return GetProperty(BillDateProperty); }
			set { SetProperty(BillDateProperty, value); }
		}
		/// <summary>
		/// DeliveryDate属性定义
		/// </summary> 
		[Label("最早交货日期")]
		public static readonly Property<DateRange> DeliveryDateProperty = P<PtPurchaseOrderCriteria>.Register(e => e.DeliveryDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });

		/// <summary>
		/// The registration also carries date-only metadata, which matches the DateTimePart set on
		/// the instance in the constructor.
		/// </summary>
		public DateRange DeliveryDate
		{
			get { return GetProperty(DeliveryDateProperty); }
			set { SetProperty(DeliveryDateProperty, value); }
		}
		/// <summary>
		/// CreateDate属性定义
		/// </summary> 
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty = P<PtPurchaseOrderCriteria>.Register(e => e.CreateDate);

		public DateRange CreateDate
		{
			get { return GetProperty(CreateDateProperty); }
			set { SetProperty(CreateDateProperty, value); }
		}
		/// <summary>
		/// NoClose属性定义
		/// </summary> 
		[Label("ERP订单未关闭")]
		public static readonly Property<bool> NoCloseProperty = P<PtPurchaseOrderCriteria>.Register(e => e.NoClose);

		/// <summary>
		/// When true, orders whose FMRPCloseStatus is NonByeClose are excluded. False adds no
		/// condition; it does not select closed orders.
		/// </summary>
		public bool NoClose
		{
			get { return GetProperty(NoCloseProperty); }
			set { SetProperty(NoCloseProperty, value); }
		}
		/// <summary>
		/// HasUnDelivered属性定义
		/// </summary> 
		[Label("未建单数>0")]
		public static readonly Property<bool> HasUnDeliveredProperty = P<PtPurchaseOrderCriteria>.Register(e => e.HasUnDelivered);

		/// <summary>
		/// When true, only orders with at least one detail whose UnDeliveredQty is above zero are
		/// kept. False leaves all orders in.
		/// </summary>
		public bool HasUnDelivered
		{
			get { return GetProperty(HasUnDeliveredProperty); }
			set { SetProperty(HasUnDeliveredProperty, value); }
		}
		#endregion

		/// <summary>
		/// Resolves the controller from the service container on each fetch and passes this object
		/// itself, so the paging and ordering set on the criteria travel with it.
		/// </summary>
		protected override Domain.EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<PtPurchaseOrderController>().GetPurchaseOrderExts(this);
		}
	}
}
