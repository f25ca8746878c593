/*
 * Defines a read-only statistics row for stock held per warehouse, item and lot, and the criteria
 * object used to request a list of these rows. The entity reads its data from a view query built
 * in its config class. That query joins lot on-hand records with item stock settings and with
 * their lot, keeps only lots that have a LotAtt02 value, and sums the records per group. Most
 * item, warehouse and lot fields are view properties read through the references, so they have
 * getters only. A criteria instance, filled in by the caller, fetches its list by passing itself
 * to StatisticsController.
 */
using CYVIVO.ObjectModel;
namespace CYVIVO.WMS.Statistics.TimoutOnhand {
    using System;
    using CYVIVO.Domain;
    using System.Linq.Expressions;
    using CYVIVO.Domain.Query;
    using CYVIVO.WMS.Common;

	#region Entity
	/// <summary>
	/// Keyed by double ids, like its references; ConditionQueryType ties it to
	/// TimoutOnhandListCriteria below, which supplies the filter fields.
	/// </summary>
	[Serializable]
	[ConditionQueryType(typeof(TimoutOnhandListCriteria))]
	[RootEntity]
	[Label("超期库存汇总清单")]
	[DisplayMember("Id")]
	public class TimoutOnhandList : Entity<double>
	{
		[Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<TimoutOnhandList>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
		public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<TimoutOnhandList>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
		[Label("仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<TimoutOnhandList>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<TimoutOnhandList>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<TimoutOnhandList>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
		[Label("基本分类")]
		public static readonly Property<CYVIVO.Items.ItemType> ItemTypeProperty = P<TimoutOnhandList>.RegisterView(e => e.ItemType, p => p.Item.Type);
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<TimoutOnhandList>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<TimoutOnhandList>.RegisterView(e => e.ItemName, p => p.Item.Name);
		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<TimoutOnhandList>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		/// <summary>
		/// Goes two references deep, through Item and then its Unit.
		/// </summary>
		[Label("单位")]
		public static readonly Property<string> ItemUnitNameProperty = P<TimoutOnhandList>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);


		/// <summary>
		/// Filled from the SUM of on-hand quantities in the view, so one row covers every LotOnhand
		/// record sharing warehouse, item, lot, lot code and shelf life unit.
		/// </summary>
		[Label("库存数量")]
		public static readonly Property<decimal> QtyProperty = P<TimoutOnhandList>.Register(e => e.Qty);
	
		[Label("批次")]
		public static readonly IRefIdProperty LotIdProperty = P<TimoutOnhandList>.RegisterRefId(e => e.LotId, ReferenceType.Normal);
		public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<TimoutOnhandList>.RegisterRef<CYVIVO.Inventory.Commom.Lot>(e => e.Lot, LotIdProperty);
		/// <summary>
		/// LotAtt01 and LotAtt02 are labelled production date and expiry date; the view keeps only
		/// lots whose LotAtt02 is not null.
		/// </summary>
		[Label("生产日期")]
		public static readonly Property<DateTime> LotLotAtt01Property = P<TimoutOnhandList>.RegisterView(e => e.LotLotAtt01, p => p.Lot.LotAtt01);
		[Label("失效日期")]
		public static readonly Property<DateTime> LotLotAtt02Property = P<TimoutOnhandList>.RegisterView(e => e.LotLotAtt02, p => p.Lot.LotAtt02);
        /// <summary>
        /// ShelfLife and EarlyWarnPeriod come from ItemStockData as the MAX within each group;
        /// MinValue(0) rejects negative values.
        /// </summary>
        [Label("保质期")]
        [MinValue(0)]
        public static readonly Property<decimal?> ShelfLifeProperty = P<TimoutOnhandList>.Register(e => e.ShelfLife);
        [Label("保质期单位")]
        public static readonly Property<WMS.Enums.ShelfLifeUnitEnum> ShelfLifeUnitProperty = P<TimoutOnhandList>.Register(e => e.ShelfLifeUnit);
        [Label("失效预警提前期(天)")]
        [MinValue(0)]
        public static readonly Property<decimal?> EarlyWarnPeriodProperty = P<TimoutOnhandList>.Register(e => e.EarlyWarnPeriod);
		[Label("批次号")]
		public static readonly Property<string> LotCodeProperty = P<TimoutOnhandList>.RegisterView(e => e.LotCode, p => p.Lot.Code);

		public double? WarehouseId
		{
			get { return (double?)GetRefNullableId(WarehouseIdProperty); }
			set { SetRefNullableId(WarehouseIdProperty, value); }
		}

		public CYVIVO.Warehouses.Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}

		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
		}

		public double? ItemId
		{
			get { return (double?)GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}

		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		public CYVIVO.Items.ItemType ItemType
		{
			get { return GetProperty(ItemTypeProperty); }
		}

		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}

		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		public string ItemSpecificationModel
		{
			get { return GetProperty(ItemSpecificationModelProperty); }
		}

		public string ItemUnitName
		{
			get { return GetProperty(ItemUnitNameProperty); }
		}

		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		/// <summary>
		/// Unlike WarehouseId and ItemId, the lot reference is read as a non-nullable id; the
		/// view's LotAtt02 filter drops rows with no matching lot.
		/// </summary>
		public double LotId
		{
			get { return (double)GetRefId(LotIdProperty); }
			set { SetRefId(LotIdProperty, value); }
		}

		public CYVIVO.Inventory.Commom.Lot Lot
		{
			get { return GetRefEntity(LotProperty); }
			set { SetRefEntity(LotProperty, value); }
		}

		public DateTime LotLotAtt01
		{
			get { return GetProperty(LotLotAtt01Property); }
		}

		public DateTime LotLotAtt02
		{
			get { return GetProperty(LotLotAtt02Property); }
		}

		public decimal? ShelfLife
		{
			get { return GetProperty(ShelfLifeProperty); }
			set { SetProperty(ShelfLifeProperty, value); }
		}

		public WMS.Enums.ShelfLifeUnitEnum ShelfLifeUnit
		{
			get { return GetProperty(ShelfLifeUnitProperty); }
			set { SetProperty(ShelfLifeUnitProperty, value); }
		}

		public decimal? EarlyWarnPeriod
		{
			get { return GetProperty(EarlyWarnPeriodProperty); }
			set { SetProperty(EarlyWarnPeriodProperty, value); }
		}

		public string LotCode
		{
			get { return GetProperty(LotCodeProperty); }
		}

		internal class TimoutOnhandListConfig : CYVIVO.MetaModel.EntityConfig<TimoutOnhandList>
		{
			/// <summary>
			/// Grouping keys are warehouse, item, lot, lot code and shelf life unit; every other
			/// selected column is aggregated, id and the shelf-life figures by MAX and quantity by
			/// SUM, as a grouped SQL select requires.
			/// </summary>
			protected override void ConfigMeta()
			{
			    // Wrapped in a Func, so the query is built only when the mapping calls it.
			    // LotOnhand rows join ItemStockData on ItemId and left join Lot on LotId, and the
			    // where clause then discards rows whose lot is missing or has no LotAtt02.
			    // Example: LotOnhand rows with Ids 5 and 9 and Qty 3 and 4 that share warehouse,
			    // item, lot and unit become one row with id 9 and Qty 7.
			    Func<IQuery> query = () => Domain.DB.Query<CYVIVO.Inventory.Onhands.LotOnhand>("p")
			        .Join<ItemStockData>((p, m) => p.ItemId == m.ItemId)
			        .LeftJoin<CYVIVO.Inventory.Commom.Lot>((p, l) => p.LotId == l.Id)
			        .Where<CYVIVO.Inventory.Commom.Lot, ItemStockData>((p, l, m) => l.LotAtt02 != null)
			        .Select<CYVIVO.Inventory.Commom.Lot, ItemStockData>((p, l, m) => new
			        {
			            id = p.Id.MAX(),
			            Warehouse_Id = p.WarehouseId,
			            Item_Id = p.ItemId,
			            Qty = p.Qty.SUM(),
			            Lot_Id = p.LotId,
			            Lot_Code = l.Code,
			            Shelf_Life = m.ShelfLife.MAX(),
			            Shelf_Life_Unit = m.ShelfLifeUnit,
			            Early_Warn_Period = m.EarlyWarnPeriod.MAX()
			        })
			        .GroupBy<CYVIVO.Inventory.Commom.Lot, ItemStockData>((p, l, m) => new
			        {
			            WarehouseId = p.WarehouseId,
                        ItemId = p.ItemId,
                        LotId = p.LotId,
                        Code = l.Code,
                        ShelfLifeUnit = m.ShelfLifeUnit
			        })
			        .ToQuery();
				// MapView binds the entity to this query instead of a table, and MapAllProperties
				// pairs the registered properties with the select aliases, such as Shelf_Life with
				// ShelfLife.
				Meta.MapView(query).MapAllProperties();
			}
		}
	}
	#endregion

	#region Criteria
	/// <summary>
	/// Filter object for the list; TimeoutType and the other fields are only carried here, and
	/// applying them is left to the controller's GetTimoutOnhandList.
	/// </summary>
	[Serializable]
	[Label("超期库存汇总清单")]
	[QueryEntity]
	public class TimoutOnhandListCriteria : CYVIVO.Domain.Criteria
	{
		[Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<TimoutOnhandListCriteria>.RegisterRefId(e => e.WarehouseId);
		public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<TimoutOnhandListCriteria>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        [Label("基本分类")]
        public static readonly Property<CYVIVO.Items.ItemType?> ItemTypeProperty = P<TimoutOnhandListCriteria>.Register(e => e.ItemType);
        [Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<TimoutOnhandListCriteria>.Register(e => e.ItemCode);
		[Label("超期类型")]
		public static readonly Property<TimeoutType?> TimeoutTypeProperty = P<TimoutOnhandListCriteria>.Register(e => e.TimeoutType);
		[Label("批次号")]
		public static readonly Property<string> LotCodeProperty = P<TimoutOnhandListCriteria>.Register(e => e.LotCode);

		public double? WarehouseId
		{
			get { return (double?)GetRefId(WarehouseIdProperty); }
			set { SetRefId(WarehouseIdProperty, value); }
		}

		public CYVIVO.Warehouses.Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}

		public CYVIVO.Items.ItemType? ItemType
		{
			get { return GetProperty(ItemTypeProperty); }
			set { SetProperty(ItemTypeProperty, value); }
		}

		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		public TimeoutType? TimeoutType
		{
			get { return GetProperty(TimeoutTypeProperty); }
			set { SetProperty(TimeoutTypeProperty, value); }
		}

		public string LotCode
		{
			get { return GetProperty(LotCodeProperty); }
			set { SetProperty(LotCodeProperty, value); }
		}

		/// <summary>
		/// Resolves StatisticsController from the application service container on each fetch and
		/// passes this criteria, so the list uses whatever filter values are set at the time of the
		/// call.
		/// </summary>
		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<StatisticsController>().GetTimoutOnhandList(this);
		}
	}
	#endregion
}
