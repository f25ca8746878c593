/*
 * Links one detail row of an assignment program to one warehouse in its supply range. The
 * warehouse is a Normal reference by numeric id, while the owning detail is a Strong reference.
 * The warehouse name is a read-only view of the referenced warehouse's Name. Rows map to
 * APS_SUPPLY_WAREHOUSE with phantom properties and a sort field enabled, and they are eager-loaded
 * with their detail by both program controller queries.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.Localization;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 仓库范围
	/// </summary>
	[Serializable]
	[Label("仓库范围")]
	[ChildEntity]
	public class SupplyWareHouse : DataEntity
	{
		#region 属性

        /// <summary>
		/// 仓库编号属性静态数据
		/// </summary>
		public static readonly IRefIdProperty WarehouseIdProperty =P<SupplyWareHouse>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);

		/// <summary>
		/// 仓库 引用属性静态数据
		/// </summary>
		public static readonly RefEntityProperty<Warehouse> WarehouseProperty =P<SupplyWareHouse>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

		/// <summary>
		/// 仓库名称属性静态数据
		/// </summary>
        [Label("仓库名称")]
		public static readonly Property<string> WarehouseNameProperty =P<SupplyWareHouse>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);

		/// <summary>
		/// 需求分配明细编号 属性静态数据
		/// </summary>
		public static readonly IRefIdProperty DemandAssignDetailIdProperty =P<SupplyWareHouse>.RegisterRefId<double>(e => e.DemandAssignDetailId, ReferenceType.Strong);

		/// <summary>
		/// 需求分配明细 引用属性静态数据
		/// </summary>
		public static readonly RefEntityProperty<DemandAssignDetail> DemandAssignDetailProperty =P<SupplyWareHouse>.RegisterRef(e => e.DemandAssignDetail, DemandAssignDetailIdProperty);

		#endregion

		#region 方法

		/// <summary>
		/// 仓库编号
		/// </summary>
		public double WarehouseId
		{
			// Both this id and the Warehouse entity property go through WarehouseIdProperty. The
			// id is read as an object and cast to double.
			get { return (double)GetRefId(WarehouseIdProperty); }
			set { SetRefId(WarehouseIdProperty, value); }
		}

		/// <summary>
		/// 仓库
		/// </summary>
		public Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}

		/// <summary>
		/// 仓库名称
		/// </summary>
		public string WarehouseName
		{
			// This property has no setter: its value comes from Warehouse.Name through the view
			// registration, so WarehouseId must be changed to change it.
			get { return GetProperty(WarehouseNameProperty); }
		}

		/// <summary>
		/// 需求分配明细编号
		/// </summary>
		public double DemandAssignDetailId
		{
			// Points back to the owning DemandAssignDetail. The controller queries reach these
			// rows through the detail's SupplyWareHouseList.
			get { return (double)GetRefId(DemandAssignDetailIdProperty); }
			set { SetRefId(DemandAssignDetailIdProperty, value); }
		}

		/// <summary>
		/// 需求分配明细
		/// </summary>
		public DemandAssignDetail DemandAssignDetail
		{
			get { return GetRefEntity(DemandAssignDetailProperty); }
			set { SetRefEntity(DemandAssignDetailProperty, value); }
		}

		#endregion
	}

	internal class SupplyWareHouseConfig : EntityConfig<SupplyWareHouse>
	{
		protected override void ConfigMeta()
		{
			// Maps every registered property, including the reference ids, to
			// APS_SUPPLY_WAREHOUSE. The enabled sort field keeps an order among the warehouses of
			// one detail.
			Meta.
			MapTable("APS_SUPPLY_WAREHOUSE").
			MapAllProperties();

			//扩展：字段级别源数据
			Meta.EnablePhantoms(); 

			//扩展：开启排序字段
			Meta.EnableSort();
		}
    }
}
