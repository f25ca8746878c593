/*
 * Holds the filter values for a query on finished-product inspection bills: bill and
 * inspection-request numbers; references to a work order, workshop, production line, item,
 * process, station and inspector; a status, a result and a creation-date range; and item-name and
 * model text. Each value is kept in a registered managed property rather than a field, and is read
 * and written through GetProperty and SetProperty or the reference helpers. Each reference is a
 * pair: a nullable Double id property, and an entity property registered against that id property.
 * When the query runs, Fetch hands this whole object and the current PagingInfo to
 * FinInspBillController.GetFinInspBills, which returns the result list.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
using CYVIVO.Common;
using CYVIVO.QMS.WorkOrders;

namespace CYVIVO.PQC.FinInspBills
{
	/// <summary>
	/// 成品检验查询实体
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("成品检验查询实体")]
	[DisplayMember("No")]
	public class FinInspBillCriteria : Criteria
	{
		#region 构造函数
		/// <summary>
		/// Every new criteria object starts with a creation-date filter already set, so a fresh
		/// query carries a date range unless the caller replaces or changes CreateDate.
		/// </summary>
		public FinInspBillCriteria()
			: base()
		{
			// The defaults are DateTimePart.DateTime and DateRangeType.LastWeek. A new DateRange
			// is built in each constructor call, so two criteria objects never share one range
			// object.
			CreateDate = new DateRange() { DateTimePart = ObjectModel.DateTimePart.DateTime, DateRangeType = ObjectModel.DateRangeType.LastWeek };
		}
		#endregion

		#region 属性
		/// <summary>
		/// 检验单号
		/// </summary>
		[Label("检验单号")]
		public static readonly Property<string> NoProperty = P<FinInspBillCriteria>.Register(e => e.No);
		public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}
		/// <summary>
		/// 报检单号
		/// </summary>
		[Label("报检单号")]
		public static readonly Property<string> ReceiveRecordNoProperty = P<FinInspBillCriteria>.Register(e => e.ReceiveRecordNo);
		public string ReceiveRecordNo
		{
			get { return GetProperty(ReceiveRecordNoProperty); }
			set { SetProperty(ReceiveRecordNoProperty, value); }
		}
		/// <summary>
		/// 工单
		/// </summary>
		[Label("工单")]
		public static readonly IRefIdProperty WordOrderIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.WorkOrderId);
		/// <summary>
		/// The id is registered with RegisterRefId&lt;double&gt; and exposed as Double?, so the
		/// filter can be left with no work order. Its registered field is named
		/// WordOrderIdProperty, and WorkOrderProperty below is registered against that same field,
		/// so the two must stay paired.
		/// </summary>
		public Double? WorkOrderId
		{
			get { return GetRefNullableId(WordOrderIdProperty); }
			set { SetRefNullableId(WordOrderIdProperty, value); }
		}
		/// <summary>
		/// RegisterRef takes the id property as its second argument, which binds WorkOrder and
		/// WorkOrderId into one reference. Each of the other references below repeats this
		/// id-then-entity pattern.
		/// </summary>
		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<FinInspBillCriteria>.RegisterRef<WorkOrder>(e => e.WorkOrder, WordOrderIdProperty);
		public WorkOrder WorkOrder
		{
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}
		/// <summary>
		/// 车间
		/// </summary>
		[Label("车间")]
		public static readonly IRefIdProperty EmployeeResourceIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.EmployeeResourceId);
		public Double? EmployeeResourceId
		{
			get { return GetRefNullableId(EmployeeResourceIdProperty); }
			set { SetRefNullableId(EmployeeResourceIdProperty, value); }
		}
		public static readonly RefEntityProperty<EmployeeResource> EmployeeResourceProperty = P<FinInspBillCriteria>.RegisterRef<EmployeeResource>(e => e.EmployeeResource, EmployeeResourceIdProperty);
		public EmployeeResource EmployeeResource
		{
			get { return GetRefEntity(EmployeeResourceProperty); }
			set { SetRefEntity(EmployeeResourceProperty, value); }
		}
		/// <summary>
		/// 产线
		/// </summary>
		[Label("产线")]
		public static readonly IRefIdProperty ResourceIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.ResourceId);
		public Double? ResourceId
		{
			get { return GetRefNullableId(ResourceIdProperty); }
			set { SetRefNullableId(ResourceIdProperty, value); }
		}
		public static readonly RefEntityProperty<WipResource> ResourceProperty = P<FinInspBillCriteria>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);
		public WipResource Resource
		{
			get { return GetRefEntity(ResourceProperty); }
			set { SetRefEntity(ResourceProperty, value); }
		}
		/// <summary>
		/// 产品编码
		/// </summary>
		[Label("产品编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.ItemId);
		public Double? ItemId
		{
			get { return GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<FinInspBillCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
		/// <summary>
		/// 工序
		/// </summary>
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.ProcessId);
		public Double? ProcessId
		{
			get { return GetRefNullableId(ProcessIdProperty); }
			set { SetRefNullableId(ProcessIdProperty, value); }
		}
		public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<FinInspBillCriteria>.RegisterRef<CYVIVO.Tech.Processs.Process>(e => e.Process, ProcessIdProperty);
		public CYVIVO.Tech.Processs.Process Process
		{
			get { return GetRefEntity(ProcessProperty); }
			set { SetRefEntity(ProcessProperty, value); }
		}
		/// <summary>
		/// 工位
		/// </summary>
		[Label("工位")]
		public static readonly IRefIdProperty StationIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.StationId);
		public Double? StationId
		{
			get { return GetRefNullableId(StationIdProperty); }
			set { SetRefNullableId(StationIdProperty, value); }
		}
		public static readonly RefEntityProperty<CYVIVO.Tech.Stations.Station> StationProperty = P<FinInspBillCriteria>.RegisterRef<CYVIVO.Tech.Stations.Station>(e => e.Station, StationIdProperty);
		public CYVIVO.Tech.Stations.Station Station
		{
			get { return GetRefEntity(StationProperty); }
			set { SetRefEntity(StationProperty, value); }
		}
		/// <summary>
		/// 检验状态
		/// </summary>
		[Label("检验状态")]
		public static readonly Property<CYVIVO.QMS.Common.InspectionStatus?> InspectionStatusProperty = P<FinInspBillCriteria>.Register(e => e.InspectionStatus);
		/// <summary>
		/// A nullable enum, so the filter can be left without a status. InspectionResult below is
		/// handled the same way.
		/// </summary>
		public CYVIVO.QMS.Common.InspectionStatus? InspectionStatus
		{
			get { return GetProperty(InspectionStatusProperty); }
			set { SetProperty(InspectionStatusProperty, value); }
		}
		/// <summary>
		/// 检验结果
		/// </summary>
		[Label("检验结果")]
		public static readonly Property<InspectionResult?> InspectionResultProperty = P<FinInspBillCriteria>.Register(e => e.InspectionResult);
		public InspectionResult? InspectionResult
		{
			get { return GetProperty(InspectionResultProperty); }
			set { SetProperty(InspectionResultProperty, value); }
		}
		/// <summary>
		/// 检验员
		/// </summary>
		[Label("检验员")]
		public static readonly IRefIdProperty InspectorIdProperty = P<FinInspBillCriteria>.RegisterRefId<double>(e => e.InspectorId);
		public Double? InspectorId
		{
			get { return GetRefNullableId(InspectorIdProperty); }
			set { SetRefNullableId(InspectorIdProperty, value); }
		}
		public static readonly RefEntityProperty<Employee> InspectorProperty = P<FinInspBillCriteria>.RegisterRef<Employee>(e => e.Inspector, InspectorIdProperty);
		public Employee Inspector
		{
			get { return GetRefEntity(InspectorProperty); }
			set { SetRefEntity(InspectorProperty, value); }
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty = P<FinInspBillCriteria>.Register(e => e.CreateDate);
		/// <summary>
		/// Holds the range set in the constructor until it is replaced. Assigning a new value
		/// through this setter discards the last-week default.
		/// </summary>
		public DateRange CreateDate
		{
			get { return GetProperty(CreateDateProperty); }
			set { SetProperty(CreateDateProperty, value); }
		}

		/// <summary>
		/// ItemName and ProductModelName are plain text filters, separate from the ItemId
		/// reference. Their registration ties them to no entity.
		/// </summary>
		[Label("产品名称")]
		public static readonly Property<string> ItemNameProperty = P<FinInspBillCriteria>.Register(e => e.ItemName);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}

		[Label("机型")]
		public static readonly Property<string> ProductModelNameProperty = P<FinInspBillCriteria>.Register(e => e.ProductModelName);
		public string ProductModelName
		{
			get { return GetProperty(ProductModelNameProperty); }
			set { SetProperty(ProductModelNameProperty, value); }
		}
		#endregion

		#region 方法
		/// <summary>
		/// Runs the query. It resolves FinInspBillController from AppRuntime.Service on each call
		/// and passes this object with PagingInfo, so every filter property above, plus paging,
		/// reaches GetFinInspBills. The EntityList it gets back is returned directly.
		/// </summary>
		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<FinInspBillController>().GetFinInspBills(this, PagingInfo);
		}
		#endregion
	}
}
