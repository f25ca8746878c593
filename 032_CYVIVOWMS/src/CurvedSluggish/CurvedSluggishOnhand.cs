/*
 * Describes a queryable list of lot-level on-hand stock rather than stored records. The nested
 * config maps the entity onto a query over LotOnhand joined with Item, CurvedPlacementDate rules
 * and PackingLabelEx. Warehouse, item and lot ids come from the stock row. Display values such as
 * codes, names, unit and the lot's LotAtt03 are read-only view properties read through those
 * references. Season, placement days and relax days come from the matching rule, and the color
 * master batch comes from the packing label. The attributes link the entity to
 * CurvedSluggishOnhandCriteria for searching and to CurvedSluggishOnhandWechatConfig for alert
 * settings.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Commom;
using Lot = CYVIVO.Inventory.Commom.Lot;
using System.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.QyWechat;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;

namespace CYVIVO.WMS.CurvedSluggish
{
    /// <summary>
    /// 曲丝呆滞库存清单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CurvedSluggishOnhandCriteria))]
    [EntityWithConfig(typeof(CurvedSluggishOnhandWechatConfig))]
    [Label("曲丝呆滞库存清单")]
    [DisplayMember("Id")]
    public class CurvedSluggishOnhand : Entity<double>
    {
        /// <summary>
        /// Warehouse of the stock row, filled from the view's Warehouse_Id column. The id is
        /// nullable, and the Warehouse property below resolves it to the entity that the code and
        /// name view properties read through.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<CurvedSluggishOnhand>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return (double?)this.GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<CurvedSluggishOnhand>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// View property with no setter: its value comes from Warehouse.Code in the mapped query,
        /// so it changes only when WarehouseId points to another warehouse.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return this.GetProperty(WarehouseCodeProperty); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return this.GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// Item of the stock row. The type, code, name, specification and unit view properties
        /// below are all read through this reference.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CurvedSluggishOnhand>.RegisterRefId(e => e.ItemId);
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<CurvedSluggishOnhand>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("基本分类")]
        public static readonly Property<ItemType> ItemTypeProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.ItemType, p => p.Item.Type);
        public ItemType ItemType
        {
            get { return this.GetProperty(ItemTypeProperty); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// Reaches two references deep, through Item to its Unit, to get the unit name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<CurvedSluggishOnhand>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return this.GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// Quantity on hand of this lot in this warehouse. The view only yields rows where it is
        /// above zero.
        /// </summary>
        [Label("库存数量")]
        public static readonly Property<decimal> QtyProperty = P<CurvedSluggishOnhand>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Unlike the warehouse and item ids, the lot id is non-nullable and is read with GetRefId,
        /// so a row is expected to carry a lot.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<CurvedSluggishOnhand>.RegisterRefId(e => e.LotId);
        public double LotId
        {
            get { return (double)this.GetRefId(LotIdProperty); }
            set { this.SetRefId(LotIdProperty, value); }
        }
        public static readonly RefEntityProperty<Lot> LotProperty = P<CurvedSluggishOnhand>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return this.GetRefEntity(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// Read through the Lot reference from its LotAtt03 attribute, so it reflects the lot
        /// record, not this row.
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime> LotLotAtt03Property = P<CurvedSluggishOnhand>.RegisterView(e => e.LotLotAtt03, p => p.Lot.LotAtt03);
        public DateTime LotLotAtt03
        {
            get { return this.GetProperty(LotLotAtt03Property); }
        }

        /// <summary>
        /// Season, MaxPlacementDate and RelaxDay come from the CurvedPlacementDate rule joined to
        /// the item. When no rule matches, the left join leaves them without a value.
        /// </summary>
        [Label("季节")]
        public static readonly Property<SeasonEnum> SeasonProperty = P<CurvedSluggishOnhand>.Register(e => e.Season);
        public SeasonEnum Season
        {
            get { return this.GetProperty(SeasonProperty); }
            set { this.SetProperty(SeasonProperty, value); }
        }

        /// <summary>
        /// Taken from the packing label with the same item and lot code. Stock without such a label
        /// has no color master batch.
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<CurvedSluggishOnhand>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return this.GetProperty(ColorMasterBatchProperty); }
            set { this.SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// Maximum placement days from the rule. The alert message groups warning rows by this
        /// value and counts each group.
        /// </summary>
        [Label("最大摆放天数")]
        public static readonly Property<int> MaxPlacementDateProperty = P<CurvedSluggishOnhand>.Register(e => e.MaxPlacementDate);
        public int MaxPlacementDate
        {
            get { return this.GetProperty(MaxPlacementDateProperty); }
            set { this.SetProperty(MaxPlacementDateProperty, value); }
        }

        [Label("放宽天数")]
        public static readonly Property<int> RelaxDayProperty = P<CurvedSluggishOnhand>.Register(e => e.RelaxDay);
        public int RelaxDay
        {
            get { return this.GetProperty(RelaxDayProperty); }
            set { this.SetProperty(RelaxDayProperty, value); }
        }

        /// <summary>
        /// In the view this column takes the item's CreateDate.
        /// </summary>
        [Label("提前预警日期")]
        public static readonly Property<DateTime> EarlyWarningDateProperty = P<CurvedSluggishOnhand>.Register(e => e.EarlyWarningDate);
        public DateTime EarlyWarningDate
        {
            get { return this.GetProperty(EarlyWarningDateProperty); }
            set { this.SetProperty(EarlyWarningDateProperty, value); }
        }

        /// <summary>
        /// In the view this column takes the rule's MaxPlacementDate, the same source as
        /// MaxPlacementDate.
        /// </summary>
        [Label("提前预警天数")]
        public static readonly Property<int> EarlyWarningDayProperty = P<CurvedSluggishOnhand>.Register(e => e.EarlyWarningDay);
        public int EarlyWarningDay
        {
            get { return this.GetProperty(EarlyWarningDayProperty); }
            set { this.SetProperty(EarlyWarningDayProperty, value); }
        }

        /// <summary>
        /// Metadata configuration that makes the entity a view: no table is mapped, and rows come
        /// from the query built below.
        /// </summary>
        internal class CurvedSluggishOnhandConfig : CYVIVO.MetaModel.EntityConfig<CurvedSluggishOnhand>
        {
            protected override void ConfigMeta()
            {
                // The query is supplied as a Func, so it is built when the framework asks for it
                // rather than once at configuration time.
                Func<IQuery> query = () =>
                {
                    // Only stock with a positive quantity is listed. The item join keeps only
                    // items with MRP person "B01", so stock of other items is not listed.
                    // The rule join matches by substring on code and specification
                    // plus equal gram weight, so one item can match several rules and give several
                    // rows. Distinct only removes rows that are identical in every column.
                    return DB.Query<CYVIVO.Inventory.Onhands.LotOnhand>("p")
                     .Where(p => p.Qty > 0M)
                     .Join<Item>((p, i) => p.ItemId == i.Id && i.MrpPerson == "B01")
                     .LeftJoin<Item, CurvedPlacementDate>((i, c) => i.Code.Contains(c.ItemCode) && i.SpecificationModel.Contains(c.SpecificationModel) && i.GramWeight == c.GramWeight)
                     .LeftJoin<PackingLabelEx>((p, l) => p.ItemId == l.ItemId && p.LotCode == l.Lot)
                     .Select<Item, CurvedPlacementDate, PackingLabelEx>((p, i, c, l) => new
                     {
                         id = p.Id,
                         Warehouse_Id = p.WarehouseId,
                         Item_Id = p.ItemId,
                         Qty = p.Qty,
                         Lot_Id = p.LotId,
                         Season = c.Season,
                         Max_Placement_Date = c.MaxPlacementDate,
                         Relax_Day = c.RelaxDay,
                         Color_Master_Batch = l.ColorMasterBatch,
                         Early_Warning_Date = i.CreateDate,
                         Early_Warning_Day = c.MaxPlacementDate
                     }).Distinct().ToQuery();
                };

                // Binds the entity to the query and maps every registered property to a column of
                // the select. The select's member names follow the property names in underscore
                // form (id, Warehouse_Id, Max_Placement_Date), so the two must be kept in step.
                this.Meta.MapView(query).MapAllProperties();
            }
        }
    }
}
