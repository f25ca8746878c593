/*
 * Carries filter values for a pull-item-return query (an optional item reference and an optional
 * work order id) and passes itself to WorkOrderController.GetPullItemReturnViewModels when the
 * framework fetches data.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Commom.Entities;
using CYVIVO.Domain;
using CYVIVO.Equipments;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Warehouses;


using System;
using CYVIVO.ManagedProperty;

using CYVIVO.ObjectModel;


using System.Linq.Expressions;


namespace CYVIVO.MES.WorkOrders
{
	[RootEntity]
	[Serializable]
	public class PullItemReturnCriteria: Criteria
	{
		/// <summary>
		/// 获取或设置 物料
		/// </summary>
		public double? ItemId
		{
			// ItemId uses the nullable-id API, so it can be left null when no item is chosen.
			get { return (double?)GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<PullItemReturnCriteria>.RegisterRefId<double>(e => e.ItemId);
		/// <summary>
		/// 获取或设置 
		/// </summary>
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
		/// <summary>
		/// 物料 关系属性
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PullItemReturnCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 获取或设置 工单Id
		/// </summary>
		public double? WorkOrderId
		{
			// WorkOrderId is a plain double? value, not a reference property, so no WorkOrder
			// entity is registered alongside it.
			get { return GetProperty(WorkOrderIdProperty); }
			set { SetProperty(WorkOrderIdProperty, value); }
		}
		[Label("工单Id")]
		public static readonly Property<double?> WorkOrderIdProperty = P<PullItemReturnCriteria>.Register<double?>(e => e.WorkOrderId);

		/// <summary>
		/// [自动(FetchData)]数据提取
		/// </summary>
		protected override  EntityList Fetch()
		{
			// The controller is resolved from AppRuntime.Service on every fetch and reads ItemId
			// and WorkOrderId from this object.
			return AppRuntime.Service.Resolve<CYVIVO.MES.WorkOrders.WorkOrderController>().GetPullItemReturnViewModels(this);
		}
	}
}
