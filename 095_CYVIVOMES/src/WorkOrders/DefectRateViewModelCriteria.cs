/*
 * Holds the filter values for a defect-rate query (an item reference, a lot string and a zero-rate
 * flag) and hands the whole object to DefeatRateController.GetDefectRateViewModel when the
 * framework calls Fetch. The Item entity reference is registered on top of ItemIdProperty, so the
 * item and its id describe one link rather than two separate values.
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
	[QueryEntity]
	[Serializable]
	[Label("生产不良率查询实体")]
	public class DefectRateViewModelCriteria: Criteria
	{
		/// <summary>
		/// 获取或设置 物料
		/// </summary>
		public double? ItemId
		{
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<DefectRateViewModelCriteria>.RegisterRefId<double>(e => e.ItemId);
		/// <summary>
		/// 获取或设置 
		/// </summary>
		public CYVIVO.Items.Item Item
		{
			// Resolves the Item entity through ItemProperty, which is keyed by ItemIdProperty.
			get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
		/// <summary>
		/// 物料 关系属性
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<DefectRateViewModelCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 获取或设置 批次
		/// </summary>
		public string Lot
		{
			get { return GetProperty<string>(LotProperty); }
			set { SetProperty(LotProperty, value); }
		}
		[Label("批次")]
		public static readonly Property<string> LotProperty = P<DefectRateViewModelCriteria>.Register<string>(e => e.Lot);
		/// <summary>
		/// 获取或设置 不良率为0
		/// </summary>
		public bool RateEqual0
		{
			// Lot and RateEqual0 are plain values stored with GetProperty/SetProperty, not
			// references like ItemId.
			get { return GetProperty(RateEqual0Property); }
			set { SetProperty(RateEqual0Property, value); }
		}
		/// <summary>
		/// 不良率为0 
		/// </summary>
		[Label("不良率为0")]
		public static readonly Property<bool> RateEqual0Property = P<DefectRateViewModelCriteria>.Register<bool>(e => e.RateEqual0);

		/// <summary>
		/// [自动(FetchData)]数据提取
		/// </summary>
		protected override  EntityList Fetch()
		{
			// Resolves the controller from AppRuntime.Service on each fetch and passes this
			// criteria object itself, so the controller reads the current ItemId, Lot and
			// RateEqual0 from it; the returned EntityList is the query result.
			return AppRuntime.Service.Resolve<CYVIVO.MES.WorkOrders.DefeatRateController>().GetDefectRateViewModel(this);
		}
	}
}
