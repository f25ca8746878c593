/*
 * Defines one detail row of a demand assignment program. Each row holds four texts for filtering
 * and sorting demand and supply orders, two range texts, and six child lists of filter conditions,
 * sort keys, warehouses and workshops. Each row points back to its program through a numeric id
 * registered as a Strong reference. Its properties map to the APS_DEMAND_ASSIGN_DTL table with
 * phantom extension properties enabled. A controller also builds id-to-name lookups for warehouses
 * and for workshop-type enterprises, keeping the first name when an id repeats.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using CYVIVO.MetaModel;
using CYVIVO.Localization;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using System.Linq.Expressions;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 需求分配明细
	/// </summary>
	[Serializable]
    [ChildEntity]
    [Label("需求分配明细")]
	public class DemandAssignDetail : DataEntity
	{
		#region 属性

        /// <summary>
		/// 属性静态数据
		/// </summary>
        [Label("需求订单筛选")]
		public static readonly Property<string> DemandWhereProperty =P<DemandAssignDetail>.Register(e => e.DemandWhere);

        /// <summary>
		/// 属性静态数据
		/// </summary>
        [Label("需求订单排序")]
		public static readonly Property<string> DemandSortProperty =P<DemandAssignDetail>.Register(e => e.DemandSort);

        /// <summary>
		/// 属性静态数据
		/// </summary>
        [Label("供给订单筛选")]
		public static readonly Property<string> SupplyWhereProperty =P<DemandAssignDetail>.Register(e => e.SupplyWhere);

        /// <summary>
		/// 属性静态数据
		/// </summary>
        [Label("供给订单排序")]
		public static readonly Property<string> SupplySortProperty =P<DemandAssignDetail>.Register(e => e.SupplySort);

        /// <summary>
		/// 属性静态数据
		/// </summary>
        [Label("仓库范围")]
		public static readonly Property<string> WareHouseRangeProperty =P<DemandAssignDetail>.Register(e => e.WareHouseRange);

        /// <summary>
		/// 属性静态数据
		/// </summary>
        [Label("车间范围")]
		public static readonly Property<string> WorkShopRangeProperty =P<DemandAssignDetail>.Register(e => e.WorkShopRange);

		/// <summary>
		/// 需求分配排序列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<DemandAssignSort>> DemandAssignSortListProperty =
		P<DemandAssignDetail>.RegisterList(e => e.DemandAssignSortList);

		/// <summary>
		/// 供应需求条件列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<SupplyAssignWhere>> SupplyAssignWhereListProperty =
		P<DemandAssignDetail>.RegisterList(e => e.SupplyAssignWhereList);

		/// <summary>
		/// 供应需求排序列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<SupplyAssignSort>> SupplyAssignSortListProperty =
		P<DemandAssignDetail>.RegisterList(e => e.SupplyAssignSortList);

		/// <summary>
		/// 供应仓库列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<SupplyWareHouse>> SupplyWareHouseListProperty =
		P<DemandAssignDetail>.RegisterList(e => e.SupplyWareHouseList);

		/// <summary>
		/// 需求分配条件列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<DemandAssignWhere>> DemandAssignWhereListProperty =
		P<DemandAssignDetail>.RegisterList(e => e.DemandAssignWhereList);

		/// <summary>
		/// 供应车间列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<SupplyWorkShop>> SupplyWorkShopListProperty =
		P<DemandAssignDetail>.RegisterList(e => e.SupplyWorkShopList);

		/// <summary>
		/// 需求分配方案编号 属性静态数据
		/// </summary>
		public static readonly IRefIdProperty DemandAssignProgramIdProperty =P<DemandAssignDetail>.RegisterRefId<double>(e => e.DemandAssignProgramId, ReferenceType.Strong);

		/// <summary>
		/// 需求分配方案 引用属性静态数据
		/// </summary>
		public static readonly RefEntityProperty<DemandAssignProgram> DemandAssignProgramProperty =P<DemandAssignDetail>.RegisterRef(e => e.DemandAssignProgram, DemandAssignProgramIdProperty);

 /// <summary>
      /// 需求订单筛选
      /// </summary>
		public string DemandWhere
		{
			// DemandWhere, DemandSort, SupplyWhere and SupplySort are each checked by
			// DemandAssignProgramRule. A null or empty value in any of them marks the owning
			// program's rule as broken.
			get { return GetProperty(DemandWhereProperty); }
			set { SetProperty(DemandWhereProperty, value); }
		}

 /// <summary>
      /// 需求订单排序
      /// </summary>
		public string DemandSort
		{
			get { return GetProperty(DemandSortProperty); }
			set { SetProperty(DemandSortProperty, value); }
		}

 /// <summary>
      /// 供给订单筛选
      /// </summary>
		public string SupplyWhere
		{
			get { return GetProperty(SupplyWhereProperty); }
			set { SetProperty(SupplyWhereProperty, value); }
		}

 /// <summary>
      /// 供给订单排序
      /// </summary>
		public string SupplySort
		{
			get { return GetProperty(SupplySortProperty); }
			set { SetProperty(SupplySortProperty, value); }
		}

 /// <summary>
      /// 仓库范围
      /// </summary>
		public string WareHouseRange
		{
			// Unlike the four filter and sort texts, the two range texts are not checked by
			// DemandAssignProgramRule, so a null or empty value passes validation.
			get { return GetProperty(WareHouseRangeProperty); }
			set { SetProperty(WareHouseRangeProperty, value); }
		}

 /// <summary>
      /// 车间范围
      /// </summary>
		public string WorkShopRange
		{
			get { return GetProperty(WorkShopRangeProperty); }
			set { SetProperty(WorkShopRangeProperty, value); }
		}

		/// <summary>
		/// 需求分配排序列表 集合属性
		/// </summary>
		public EntityList<DemandAssignSort> DemandAssignSortList
		{
			// GetLazyList loads the list on first access unless the query that fetched this row
			// eager-loaded it. Both DemandAssignProgramController queries eager-load all six child
			// lists.
			get { return GetLazyList(DemandAssignSortListProperty); }
		}

		/// <summary>
		/// 供应需求条件列表 集合属性
		/// </summary>
		public EntityList<SupplyAssignWhere> SupplyAssignWhereList
		{
			get { return GetLazyList(SupplyAssignWhereListProperty); }
		}

		/// <summary>
		/// 供应需求排序列表 集合属性
		/// </summary>
		public EntityList<SupplyAssignSort> SupplyAssignSortList
		{
			get { return GetLazyList(SupplyAssignSortListProperty); }
		}

		/// <summary>
		/// 供应仓库列表 集合属性
		/// </summary>
		public EntityList<SupplyWareHouse> SupplyWareHouseList
		{
			get { return GetLazyList(SupplyWareHouseListProperty); }
		}

		/// <summary>
		/// 需求分配条件列表 集合属性
		/// </summary>
		public EntityList<DemandAssignWhere> DemandAssignWhereList
		{
			get { return GetLazyList(DemandAssignWhereListProperty); }
		}

		/// <summary>
		/// 供应车间列表 集合属性
		/// </summary>
		public EntityList<SupplyWorkShop> SupplyWorkShopList
		{
			get { return GetLazyList(SupplyWorkShopListProperty); }
		}

		/// <summary>
		/// 需求分配方案编号
		/// </summary>
		public double DemandAssignProgramId
		{
			// The reference id is read through GetRefId and cast to double, the type the id was
			// registered with in RegisterRefId<double>.
			get { return (double)GetRefId(DemandAssignProgramIdProperty); }
			set { SetRefId(DemandAssignProgramIdProperty, value); }
		}

		/// <summary>
		/// 需求分配方案
		/// </summary>
		public DemandAssignProgram DemandAssignProgram
		{
			// This entity and DemandAssignProgramId both go through the reference registered with
			// DemandAssignProgramIdProperty.
			get { return GetRefEntity(DemandAssignProgramProperty); }
			set { SetRefEntity(DemandAssignProgramProperty, value); }
		}
		#endregion
	}

	internal class DemandAssignDetailConfig : EntityConfig<DemandAssignDetail>
	{
		protected override void ConfigMeta()
		{
			// Maps every registered property to APS_DEMAND_ASSIGN_DTL. Unlike the child-list
			// tables, this table has no sort field enabled.
			Meta.
			MapTable("APS_DEMAND_ASSIGN_DTL").
			MapAllProperties();

			//扩展：开启扩展属性支持
			Meta.EnablePhantoms();
		}
    }

    /// <summary>
    /// Builds lookups from numeric id to display name for warehouses and workshops. Both methods
    /// are virtual and can be overridden to change where the names come from.
    /// </summary>
    public class DemandAssignDetailController : DomainController
    {
        protected virtual Dictionary<double, string> GetWarehouseDic()
        {
            // WarehouseController is resolved and queried on each call, so the result is not
            // cached between calls.
            EntityList<Warehouse> warehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouse();
            // Grouping by Id before ToDictionary stops a repeated id from throwing a duplicate-key
            // error, and the first warehouse's name wins. For example, ids 1, 1, 2 give two
            // entries, and id 1 takes the first match's name. An empty list gives an empty
            // dictionary.
            return warehouses.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First().Name);
        }

        protected virtual Dictionary<double, string> GetEnterpriseShopDic()
        {
            // Only enterprises of type WorkShop are fetched, so other enterprise kinds never
            // appear as keys.
            EntityList<Enterprise> shops = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(EnterpriseType.WorkShop);
            // Duplicate ids are handled as in the warehouse lookup: there is one entry per id,
            // named after the first match.
            return shops.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First().Name);
        }
    }
}
