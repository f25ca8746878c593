/*
 * Builds a report row that totals on-hand stock for each warehouse and item and pairs it with that
 * pair's safety stock. The entity is mapped onto a database view rather than a table. The view
 * query in the nested config supplies Id, WarehouseId, ItemId, Qty and SafetyStockQty. The code,
 * name, type, specification and unit values are read through the Warehouse and Item references.
 * The attributes link it to WarningOnhandListCriteria for filtering and to
 * WarningOnhandListPrintable for printing.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using System;
using System.Linq.Expressions;


namespace CYVIVO.WMS.Statistics.Warning
{
    /// <summary>    
    /// 预警库存查询（报表查询）
    /// </summary>
    [RootEntity]
    [Label("预警库存汇总清单")]
    [BillPrintable(typeof(WarningOnhandListPrintable))]
    [DisplayMember(nameof(Id))]
    [ConditionQueryType(typeof(WarningOnhandListCriteria))]
    [Serializable]
    public class WarningOnhandList : Entity<double>
    {
        #region class
        /// <summary>
        /// Maps the entity onto a query instead of a physical table, so every stored property value
        /// comes from the grouped result below.
        /// </summary>
        internal class WarningOnhandListConfig : EntityConfig<WarningOnhandList>
        {
            protected override void ConfigMeta()
            {
                // MapView is handed a factory delegate rather than a built query; nothing in this
                // method runs the query itself.
                Func<CYVIVO.Domain.Query.IQuery> de = delegate
                {
                    // Left-joins each location on-hand row to the limit row for the same warehouse
                    // and item, so pairs with no limit row still appear with a null safety stock,
                    // which is why SafetyStockQty is nullable. Grouping by warehouse and item
                    // collapses all locations into one row; for example, locations holding 5 and 3
                    // of an item in one warehouse give Qty 8. MAX(Id) gives each group one key,
                    // and MAX picks a single safety stock if several limit rows match. The Qty > 0
                    // condition keeps non-positive quantities out.
                    var onhandQuery = DB.Query<LocationOnhand>()
                   .LeftJoin<ItemIOLimit>((p, m) => p.WarehouseId == m.WarehouseId && p.ItemId == m.ItemId)
                   .Select<ItemIOLimit>((p, m) => new
                   {
                       id = FunctionExtension.MAX(p.Id),
                       Warehouse_Id = p.WarehouseId,
                       Item_Id = p.ItemId,
                       Qty = FunctionExtension.SUM(p.Qty),
                       Safety_Stock_Qty = FunctionExtension.MAX(m.SafetyStockQty)
                   }).Where(e => e.Qty > 0).GroupBy(e => new { e.WarehouseId, e.ItemId }).ToQuery();
                    return onhandQuery;
                };
                // MapAllProperties binds the registered properties to the view's columns, so the
                // select aliases need to stay in step with the property names when either changes.
                this.Meta.MapView(de).MapAllProperties();
            }
        }
        #endregion
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<WarningOnhandList>.RegisterRefId<Double>(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WarningOnhandList>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Code and name are view properties read through the Warehouse reference; they have only
        /// getters and follow WarehouseId.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<String> WarehouseCodeProperty = P<WarningOnhandList>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        [Label("仓库名称")]
        public static readonly Property<String> WarehouseNameProperty = P<WarningOnhandList>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        /// <summary>
        /// 仓库ID
        /// </summary>
        public Double WarehouseId
        {
            // GetRefId returns the id boxed, and this cast unboxes it to a non-nullable Double, so
            // the row must carry a warehouse id.
            get { return (Double)GetRefId(WarehouseIdProperty); }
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
        /// 仓库编码
        /// </summary>
        /// 
        public String WarehouseCode => GetProperty(WarehouseCodeProperty);
        /// <summary>
        /// 仓库名称
        /// </summary>
        /// 
        public String WarehouseName => GetProperty(WarehouseNameProperty);

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WarningOnhandList>.RegisterRefId<Double>(e => e.ItemId);
        public static readonly RefEntityProperty<Item> ItemProperty = P<WarningOnhandList>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Type, code, name, specification and unit are all read through the Item reference; the
        /// unit name goes one step further, through the item's Unit.
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> ItemTypeProperty = P<WarningOnhandList>.RegisterView(e => e.ItemType, p => p.Item.Type);

        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<WarningOnhandList>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<WarningOnhandList>.RegisterView(e => e.ItemName, p => p.Item.Name);
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<WarningOnhandList>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        [Label("单位")]
        public static readonly Property<String> ItemUnitNameProperty = P<WarningOnhandList>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Null means no limit row was joined for this warehouse and item; MinValue(0) marks
        /// negative values as invalid.
        /// </summary>
        [Label("安全库存数")]
        [MinValue(0)]
        public static readonly Property<Decimal?> SafetyStockQtyProperty = P<WarningOnhandList>.Register(e => e.SafetyStockQty);
        /// <summary>
        /// Holds the sum of all location quantities for the warehouse and item, as produced by the
        /// view query.
        /// </summary>
        [Label("实际库存数")]
        public static readonly Property<Decimal> QtyProperty = P<WarningOnhandList>.Register(e => e.Qty);

        /// <summary>
        /// 基本分类
        /// </summary>
        /// 
        public ItemType ItemType => GetProperty(ItemTypeProperty);
        /// <summary>
        /// 物料ID
        /// </summary>
        public Double ItemId
        {
            get { return (Double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        /// 
        public String ItemCode => GetProperty(ItemCodeProperty);
        /// <summary>
        /// 物料名称
        /// </summary>
        /// 
        public String ItemName => GetProperty(ItemNameProperty);
        /// <summary>
        /// 物料规格型号
        /// </summary>
        /// 
        public String ItemSpecificationModel => GetProperty(ItemSpecificationModelProperty);
        /// <summary>
        /// 物料基本单位
        /// </summary>
        /// 
        public String ItemUnitName => GetProperty(ItemUnitNameProperty);
        /// <summary>
        ///  安全库存数量
        /// </summary>
        public Decimal? SafetyStockQty
        {
            get { return GetProperty(SafetyStockQtyProperty); }
            set { this.SetProperty(SafetyStockQtyProperty, value); }
        }
        /// <summary>
        /// 实物数量
        /// </summary>
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
    }
}
