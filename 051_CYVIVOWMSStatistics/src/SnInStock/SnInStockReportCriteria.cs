/*
 * Defines the query criteria for the serial-number (SN) stock detail report. Each filter value is
 * a managed property registered through P<SnInStockReportCriteria>: mostly strings, plus an
 * item-group reference held as both an id and an entity, and a nullable inventory-organization
 * enum. Callers set whichever filters they need before the criteria is fetched. Fetch hands the
 * whole object to StatisticsController.GetSnInStockReport, which produces the result list, so the
 * filters only take effect through the way that method reads them.
 */
using CYVIVO.Domain;
using CYVIVO.Items.ItemGroups;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Statistics.SnInStock
{
	/// <summary>
	/// SN库存明细报表查询实体
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("标签库存明细报表查询实体")]
	public class SnInStockReportCriteria: Criteria
	{

		/// <summary>
		/// 上级条码
		/// </summary>
		[Label("上级条码")]
		public static readonly Property<string> PackageNoProperty = P<SnInStockReportCriteria>.Register(e => e.PackageNo);
		/// <summary>
		/// The value is stored under the static PackageNoProperty registration rather than in a
		/// backing field. The accessor and its registration must stay paired, and every property
		/// below follows the same pattern.
		/// </summary>
		public string PackageNo
		{
			get { return GetProperty(PackageNoProperty); }
			set { SetProperty(PackageNoProperty, value); }
		}


		/// <summary>
		/// 条码
		/// </summary>
		[Label("条码")]
		public static readonly Property<string> SNProperty = P<SnInStockReportCriteria>.Register(e => e.SN);
		public string SN
		{
			get { return GetProperty(SNProperty); }
			set { SetProperty(SNProperty, value); }
		}


		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<SnInStockReportCriteria>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<SnInStockReportCriteria>.Register(e => e.ItemName);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}

		/// <summary>
		/// 物料组外键
		/// </summary>
		[Label("物料组")]
		public static readonly IRefIdProperty ItemGroupIdProperty = P<SnInStockReportCriteria>.RegisterRefId(e => e.ItemGroupId, ReferenceType.Association);
		/// <summary>
		/// Holds only the reference id of the item group. It is registered as an Association
		/// reference, so the criteria points at an existing ItemGroup rather than owning one.
		/// </summary>
		public string ItemGroupId
		{
			get { return GetRefId(ItemGroupIdProperty); }
			set { SetRefId(ItemGroupIdProperty, value); }
		}

		/// <summary>
		/// 物料组信息
		/// </summary>
		public static readonly RefEntityProperty<ItemGroup> ItemGroupProperty = P<SnInStockReportCriteria>.RegisterRef(e => e.ItemGroup, ItemGroupIdProperty);
		/// <summary>
		/// This is the entity side of the same reference. Because it is registered with
		/// ItemGroupIdProperty as its key, it reads and writes through the id above. It carries no
		/// Label, unlike ItemGroupId.
		/// </summary>
		public ItemGroup ItemGroup
		{
			get { return GetRefEntity<ItemGroup>(ItemGroupProperty); }
			set { SetRefEntity(ItemGroupProperty, value); }
		}
		
		/// <summary>
		/// 仓库
		/// </summary>
		[Label("仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<SnInStockReportCriteria>.Register(e => e.WarehouseCode);
		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
			set { SetProperty(WarehouseCodeProperty, value); }
		}
		/// <summary>
		/// 库位
		/// </summary>
		[Label("库位编码")]
		public static readonly Property<string> StorageLocationCodeProperty = P<SnInStockReportCriteria>.Register(e => e.StorageLocationCode);
		public string StorageLocationCode
		{
			get { return GetProperty(StorageLocationCodeProperty); }
			set { SetProperty(StorageLocationCodeProperty, value); }
		}
		/// <summary>
		/// WMS批次
		/// </summary>
		[Label("WMS批次")]
		public static readonly Property<string> LotProperty = P<SnInStockReportCriteria>.Register(e => e.Lot);
		public string Lot
		{
			get { return GetProperty(LotProperty); }
			set { SetProperty(LotProperty, value); }
		}
		/// <summary>
		/// 卷号
		/// </summary>
		[Label("卷号")]
		public static readonly Property<string> VolumeNoSortieProperty = P<SnInStockReportCriteria>.Register(e => e.VolumeNoSortie);
		/// <summary>
		/// The property name VolumeNoSortie has no counterpart in its label. Renaming it would
		/// change the registered property that the report query reads.
		/// </summary>
		public string VolumeNoSortie
		{
			get { return GetProperty(VolumeNoSortieProperty); }
			set { SetProperty(VolumeNoSortieProperty, value); }
		}		

		/// <summary>
		/// 销售订单
		/// </summary>
		[Label("销售订单号")]
		public static readonly Property<string> SaleOrderNoProperty = P<SnInStockReportCriteria>.Register(e => e.SaleOrderNo);
		public string SaleOrderNo
		{
			get { return GetProperty(SaleOrderNoProperty); }
			set { SetProperty(SaleOrderNoProperty, value); }
		}
		 		
		/// <summary>
		/// 通知单
		/// </summary>
		[Label("通知单号")]
		public static readonly Property<string> TaskNoProperty = P<SnInStockReportCriteria>.Register(e => e.TaskNo);
		public string TaskNo
		{
			get { return GetProperty(TaskNoProperty); }
			set { SetProperty(TaskNoProperty, value); }
		}
		/// <summary>
		/// 销售办事处
		/// </summary>
		[Label("销售办事处描述")]
		public static readonly Property<string> BranchDescProperty = P<SnInStockReportCriteria>.Register(e => e.BranchDesc);
		public string BranchDesc
		{
			get { return GetProperty(BranchDescProperty); }
			set { SetProperty(BranchDescProperty, value); }
		}

		/// <summary>
		/// 客户
		/// </summary>
		[Label("客户名称")]
		public static readonly Property<string> DeliveryPartyDescProperty = P<SnInStockReportCriteria>.Register(e => e.DeliveryPartyDesc);
		/// <summary>
		/// Despite its name, this property is labelled as the customer name. CustomerName below is
		/// labelled as the final customer name, so the two filter on different customers.
		/// </summary>
		public string DeliveryPartyDesc
		{
			get { return GetProperty(DeliveryPartyDescProperty); }
			set { SetProperty(DeliveryPartyDescProperty, value); }
		}
		/// <summary>
		/// 生产方案
		/// </summary>
		[Label("生产方案编码")]
		public static readonly Property<string> ProductionSchemeCodeProperty = P<SnInStockReportCriteria>.Register(e => e.ProductionSchemeCode);
		public string ProductionSchemeCode
		{
			get { return GetProperty(ProductionSchemeCodeProperty); }
			set { SetProperty(ProductionSchemeCodeProperty, value); }
		}	
	
		/// <summary>
		/// 色母
		/// </summary>
		[Label("色母号")]
		public static readonly Property<string> ColorMasterBatchProperty = P<SnInStockReportCriteria>.Register(e => e.ColorMasterBatch);
		public string ColorMasterBatch
		{
			get { return GetProperty(ColorMasterBatchProperty); }
			set { SetProperty(ColorMasterBatchProperty, value); }
		}	
		
		/// <summary>
		/// 物料描述
		/// </summary>
		[Label("物料描述")]
		public static readonly Property<string> ItemDescriptionProperty = P<SnInStockReportCriteria>.Register(e => e.ItemDescription);
		public string ItemDescription
		{
			get { return GetProperty(ItemDescriptionProperty); }
			set { SetProperty(ItemDescriptionProperty, value); }
		}

		/// <summary>
		/// 最终客户名称
		/// </summary>
		[Label("最终客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<SnInStockReportCriteria>.Register(e => e.CustomerName);
		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
			set { SetProperty(CustomerNameProperty, value); }
		}

		/// <summary>
		/// 库存组织
		/// </summary>
		[Label("库存组织")]
		public static readonly Property<SnInStockEnum?> InvOrgFProperty = P<SnInStockReportCriteria>.Register(e => e.InvOrgF);
		/// <summary>
		/// The type is nullable, so the filter can be left unset. When it is set, it holds an
		/// SnInStockEnum member, whose underlying numbers are 1610 or 1010.
		/// </summary>
		public SnInStockEnum? InvOrgF
		{
			get { return GetProperty(InvOrgFProperty); }
			set { SetProperty(InvOrgFProperty, value); }
		}

		/// <summary>
		/// The controller is resolved from the runtime service container on every fetch, and this
		/// whole criteria object is passed in. A property added here changes nothing until
		/// GetSnInStockReport reads it.
		/// </summary>
		protected override EntityList Fetch()
		{
			var controller = AppRuntime.Service.Resolve<StatisticsController>();
			return controller.GetSnInStockReport(this);
		}
	}

	/// <summary>
	/// The members have explicit underlying values: GYY = 1610 and SH = 1010. Reordering the
	/// members leaves those values unchanged, but editing the numbers changes what an InvOrgF
	/// filter carries.
	/// </summary>
	public enum SnInStockEnum
	{
		[Label("工业园")]
		GYY = 1610,
		[Label("施河")]
		SH = 1010
	}
}
