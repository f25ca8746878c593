/*
 * Describes one row of an on-hand stock summary that is mapped onto a grouped query. The nested
 * config builds that query from LotOnhand rows, left-joined to Lot by lot id and to ItemStockData
 * by item id. It groups the rows by warehouse, item and lot, sums the quantities and takes the
 * largest value of each age threshold. Reference id properties carry the three grouping keys, and
 * view properties read codes, names and dates through those references. The criteria and printable
 * types named in the class attributes supply the query filters and the printing.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Prints;

//排除下面类型的编译警告

#pragma warning disable CS0649
#pragma warning disable CS0169
#pragma warning disable CS1591

namespace CYVIVO.WMS.Statistics.Sluggish
{
    using System;
    using CYVIVO.Services;
	using CYVIVO.Common.Properties;
	using CYVIVO.ObjectModel;
	using CYVIVO.Domain;
	using CYVIVO.MetaModel;
	using CYVIVO.Domain.Query;
    using System.Linq;

    /// <summary>
    /// The attributes link this entity to SluggishOnhandListCriteria as its query type and to
    /// SluggishOnhandListPrintable for printing. The key type is double, the same type as the
    /// warehouse, item and lot ids it is grouped from.
    /// </summary>
    [CYVIVO.ObjectModel.Label("呆滞库存汇总清单")]
    [System.SerializableAttribute()]
    [CYVIVO.ObjectModel.DisplayMember("Id")]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(SluggishOnhandListCriteria))]
    [CYVIVO.Common.Prints.BillPrintable(typeof(SluggishOnhandListPrintable))]
    [RootEntity()]
    public class SluggishOnhandList : CYVIVO.Domain.Entity<System.Double>
    {
        
        /// <summary>
        /// Static fields initialize in textual order, so each id property must stay above the
        /// reference property that is registered with it. If WarehouseIdProperty were moved below
        /// WarehouseProperty, RegisterRef would receive a null field.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<SluggishOnhandList>.RegisterRefId<System.Double>(e => e.WarehouseId, Domain.ReferenceType.Master);

        public System.Nullable<System.Double> WarehouseId
        {
            get { return (System.Nullable<System.Double>)this.GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// The Warehouse entity is bound to WarehouseIdProperty, so the reference and the nullable
        /// id above describe the same link.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<SluggishOnhandList>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);

        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return this.GetRefEntity<CYVIVO.Warehouses.Warehouse>(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }
        
        /// <summary>
        /// View properties have only a getter. The value is read through the Warehouse reference
        /// (p.Warehouse.Code), so it follows whichever warehouse WarehouseId points at.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<string> WarehouseCodeProperty = P<SluggishOnhandList>.RegisterView<string>(e => e.WarehouseCode, p => p.Warehouse.Code);

        public string WarehouseCode
        {
            get { return this.GetProperty<string>(WarehouseCodeProperty); }
        }
        
        [global::CYVIVO.ObjectModel.Label("仓库名称")]
        public static readonly CYVIVO.Domain.Property<string> WarehouseNameProperty = P<SluggishOnhandList>.RegisterView<string>(e => e.WarehouseName, p => p.Warehouse.Name);

        public string WarehouseName
        {
            get { return this.GetProperty<string>(WarehouseNameProperty); }
        }
        
        [global::CYVIVO.ObjectModel.Label("物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<SluggishOnhandList>.RegisterRefId<System.Double>(e => e.ItemId, Domain.ReferenceType.Master);

        public System.Nullable<System.Double> ItemId
        {
            get { return (System.Nullable<System.Double>)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<SluggishOnhandList>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        
        /// <summary>
        /// The type comes from Item.Type and is not nullable here, unlike the nullable ItemType
        /// filter on the criteria.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("基本分类")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Items.ItemType> ItemTypeProperty = P<SluggishOnhandList>.RegisterView<CYVIVO.Items.ItemType>(e => e.ItemType, p => p.Item.Type);

        public CYVIVO.Items.ItemType ItemType
        {
            get { return this.GetProperty<CYVIVO.Items.ItemType>(ItemTypeProperty); }
        }
        
        [global::CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<SluggishOnhandList>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);

        public string ItemCode
        {
            get { return this.GetProperty<string>(ItemCodeProperty); }
        }
        
        [global::CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<SluggishOnhandList>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);

        public string ItemName
        {
            get { return this.GetProperty<string>(ItemNameProperty); }
        }
        
        [global::CYVIVO.ObjectModel.Label("规格型号")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty = P<SluggishOnhandList>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        public string ItemSpecificationModel
        {
            get { return this.GetProperty<string>(ItemSpecificationModelProperty); }
        }
        
        /// <summary>
        /// This view goes two references deep, from Item to its Unit, and then reads the unit's
        /// name.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("单位")]
        public static readonly CYVIVO.Domain.Property<string> ItemUnitNameProperty = P<SluggishOnhandList>.RegisterView<string>(e => e.ItemUnitName, p => p.Item.Unit.Name);

        public string ItemUnitName
        {
            get { return this.GetProperty<string>(ItemUnitNameProperty); }
        }
        
        /// <summary>
        /// This column is filled by the SUM in the grouped query, so it is the total on-hand
        /// quantity for one warehouse, item and lot.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("库存数量")]
        public static readonly CYVIVO.Domain.Property<System.Decimal> QtyProperty = P<SluggishOnhandList>.Register<System.Decimal>(e => e.Qty);

        public System.Decimal Qty
        {
            get { return this.GetProperty<System.Decimal>(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        
        [global::CYVIVO.ObjectModel.Label("批次")]
        public static readonly CYVIVO.Domain.IRefIdProperty LotIdProperty = P<SluggishOnhandList>.RegisterRefId<System.Double>(e => e.LotId, Domain.ReferenceType.Master);

        /// <summary>
        /// Unlike WarehouseId and ItemId, LotId is a plain double. It is read with GetRefId and
        /// cast directly instead of going through GetRefNullableId.
        /// </summary>
        public System.Double LotId
        {
            get { return (System.Double)this.GetRefId(LotIdProperty); }
            set { this.SetRefId(LotIdProperty, value); }
        }

        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<SluggishOnhandList>.RegisterRef<CYVIVO.Inventory.Commom.Lot>(e => e.Lot, LotIdProperty);

        public CYVIVO.Inventory.Commom.Lot Lot
        {
            get { return this.GetRefEntity<CYVIVO.Inventory.Commom.Lot>(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }
        
        /// <summary>
        /// The value is read through the Lot reference. It has the same label as the Date range on
        /// the criteria.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("收货日期")]
        public static readonly CYVIVO.Domain.Property<System.DateTime> LotLotAtt03Property = P<SluggishOnhandList>.RegisterView<System.DateTime>(e => e.LotLotAtt03, p => p.Lot.LotAtt03);

        public System.DateTime LotLotAtt03
        {
            get { return this.GetProperty<System.DateTime>(LotLotAtt03Property); }
        }
        
        /// <summary>
        /// MinValue(0) sets a floor of zero on this threshold and the two graded ones below. All
        /// three are nullable decimals because they come from the left-joined ItemStockData.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("最大库龄(天)")]
        [CYVIVO.Domain.MinValue(0)]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.Decimal>> MaxStockAgeProperty = P<SluggishOnhandList>.Register<System.Nullable<System.Decimal>>(e => e.MaxStockAge);

        public System.Nullable<System.Decimal> MaxStockAge
        {
            get { return this.GetProperty<System.Nullable<System.Decimal>>(MaxStockAgeProperty); }
            set { this.SetProperty(MaxStockAgeProperty, value); }
        }
        
        [global::CYVIVO.ObjectModel.Label("呆滞分级库龄1")]
        [CYVIVO.Domain.MinValue(0)]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.Decimal>> SluggishStockAge1Property = P<SluggishOnhandList>.Register<System.Nullable<System.Decimal>>(e => e.SluggishStockAge1);

        public System.Nullable<System.Decimal> SluggishStockAge1
        {
            get { return this.GetProperty<System.Nullable<System.Decimal>>(SluggishStockAge1Property); }
            set { this.SetProperty(SluggishStockAge1Property, value); }
        }
        
        [global::CYVIVO.ObjectModel.Label("呆滞分级库龄2")]
        [CYVIVO.Domain.MinValue(0)]
        public static readonly CYVIVO.Domain.Property<System.Nullable<System.Decimal>> SluggishStockAge2Property = P<SluggishOnhandList>.Register<System.Nullable
        <System.Decimal>>(e => e.SluggishStockAge2);

        public System.Nullable<System.Decimal> SluggishStockAge2
        {
            get { return this.GetProperty<System.Nullable<System.Decimal>>(SluggishStockAge2Property); }
            set { this.SetProperty(SluggishStockAge2Property, value); }
        }

        /// <summary>
        /// This nested config describes where the entity's rows come from. It is not used to
        /// construct instances.
        /// </summary>
        internal class SluggishOnhandListConfig : CYVIVO.MetaModel.EntityConfig<SluggishOnhandList>
        {
            protected override void ConfigMeta()
            {
                // Each group is one warehouse, item and lot. Its id is the largest LotOnhand id in
                // the group and Qty is the sum of the quantities. For example, onhand rows with
                // ids 10 and 14 and quantities 5 and 3 give id 14 and Qty 8, so the row id changes
                // if onhand row 14 is removed. ItemStockData is joined on item id only, and MAX
                // picks one value for each threshold when several rows match. When no row matches,
                // the left join leaves these columns empty.
                Func<IQuery> query = () => DB.Query<CYVIVO.Inventory.Onhands.LotOnhand>("p")
                        
                     .LeftJoin<CYVIVO.Inventory.Commom.Lot>((p, l) => p.LotId == l.Id)
					 .LeftJoin<CYVIVO.WMS.Common.ItemStockData>((p, m) => p.ItemId == m.ItemId)	
                    .Select<CYVIVO.Inventory.Commom.Lot, CYVIVO.WMS.Common.ItemStockData>((p, l, m) => new
                     {
                        id = FunctionExtension.MAX(p.Id),
                        Warehouse_Id = p.WarehouseId,
                        Item_Id = p.ItemId,
                        Qty = FunctionExtension.SUM(p.Qty),
                        Lot_Id = p.LotId,
                        Max_Stock_Age=FunctionExtension.MAX(m.MaxStockAge),
                        Sluggish_Stock_Age1=FunctionExtension.MAX(m.SluggishStockAge1),
                        Sluggish_Stock_Age2=FunctionExtension.MAX(m.SluggishStockAge2)
                     })
                     .GroupBy(p => new
                     {
                         WarehouseId = p.WarehouseId,
                         ItemId = p.ItemId,
                         LotId = p.LotId
                     }).ToQuery();

                // MapAllProperties pairs the select aliases with the registered properties. The
                // aliases are the property names split by underscores, such as Max_Stock_Age for
                // MaxStockAge and Lot_Id for LotId, so rename both sides together.
                this.Meta.MapView(query).MapAllProperties();
            }
        }
    }
}
#pragma warning restore CS0169
#pragma warning restore CS0649
#pragma warning restore CS1591
