/*
 * Defines the child lines of a stock count plan, one per item. Each line records a stock count
 * number and count date, a first stock count number and first count date, and a count batch
 * number. A line points to its plan through a parent reference and to its item through a normal
 * reference. Item code, name, specification and unit name are read-only view properties taken
 * through the item reference. The config class maps the entity and all its properties to its table
 * and turns on phantom support.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

using CYVIVO.ObjectModel;
using System;

using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Count
{
    [Serializable]
    [ChildEntity]
    [Label("盘点计划单明细")]
    public class StockCountPlanDetail : DataEntity
    {
        /// <summary>
        /// 盘点单
        /// </summary>
        [Label("盘点单")]
        public static readonly Property<string> StockCountNoProperty = P<StockCountPlanDetail>.Register(e => e.StockCountNo);
        public string StockCountNo
        {
            get { return GetProperty(StockCountNoProperty); }
            set { SetProperty(StockCountNoProperty, value); }
        }
        /// <summary>
        /// 盘点日期
        /// </summary>
        [Label("盘点日期")]
        public static readonly Property<DateTime?> CountDateProperty = P<StockCountPlanDetail>.Register(e => e.CountDate);
        public DateTime? CountDate
        {
            get { return GetProperty(CountDateProperty); }
            set { SetProperty(CountDateProperty, value); }
        }
        /// <summary>
        /// 首次盘点单
        /// </summary>
        [Label("首次盘点单")]
        public static readonly Property<string> FirstStockCountNoProperty = P<StockCountPlanDetail>.Register(e => e.FirstStockCountNo);
        public string FirstStockCountNo
        {
            get { return GetProperty(FirstStockCountNoProperty); }
            set { SetProperty(FirstStockCountNoProperty, value); }
        }
        /// <summary>
        /// 首次盘点日期
        /// </summary>
        [Label("首次盘点日期")]
        public static readonly Property<DateTime?> FirstCountDateProperty = P<StockCountPlanDetail>.Register(e => e.FirstCountDate);
        public DateTime? FirstCountDate
        {
            get { return GetProperty(FirstCountDateProperty); }
            set { SetProperty(FirstCountDateProperty, value); }
        }

        /// <summary>
        /// 盘点批次
        /// </summary>
        [Label("盘点批次")]
        public static readonly Property<int> CountNumProperty = P<StockCountPlanDetail>.Register(e => e.CountNum);
        public int CountNum
        {
            get { return GetProperty(CountNumProperty); }
            set { SetProperty(CountNumProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<StockCountPlanDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// The item id is non-nullable, and the getter casts the stored reference id to double. The
        /// plan controller fills it with each distinct item id found in the count details.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockCountPlanDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 盘点计划单
        /// </summary>
        public static readonly IRefIdProperty StockCountPlanIdProperty = P<StockCountPlanDetail>.RegisterRefId(e => e.StockCountPlanId, ReferenceType.Parent);
        /// <summary>
        /// The parent reference ties the line to its plan's detail list. The controller sets it to
        /// the new plan's generated id when it builds the lines.
        /// </summary>
        public double StockCountPlanId
        {
            get { return (double)GetRefId(StockCountPlanIdProperty); }
            set { SetRefId(StockCountPlanIdProperty, value); }
        }
        public static readonly RefEntityProperty<StockCountPlan> StockCountPlanProperty = P<StockCountPlanDetail>.RegisterRef(e => e.StockCountPlan, StockCountPlanIdProperty);
        public StockCountPlan StockCountPlan
        {
            get { return GetRefEntity(StockCountPlanProperty); }
            set { SetRefEntity(StockCountPlanProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<StockCountPlanDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View properties have only getters, and their values come through the item reference. The
        /// plan controller's queries request view properties through their eager-load options.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StockCountPlanDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<StockCountPlanDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// The unit name goes two references deep, first through the item and then through its
        /// unit.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<StockCountPlanDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
    }

    internal class StockCountPlanDetailConfig : EntityConfig<StockCountPlanDetail>
    {
        protected override void ConfigMeta()
        {
            #region 表属性映射

            // Every registered property is mapped to a column of this table, so any property added
            // to the entity is mapped as well.
            Meta.MapTable("INV_STOCK_COUNT_PLAN_DTL").MapAllProperties();

            #endregion 表属性映射

            // Phantom support is enabled for these lines, the same as for the parent plan.
            Meta.EnablePhantoms();
              
        }
    }
}
