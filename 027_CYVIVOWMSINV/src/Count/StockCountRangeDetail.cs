/*
 * Child row naming one item inside a stock count range. It holds a normal reference to an Item, a
 * parent reference to its StockCountRange, and a read-only view of the item's code.
 * StockCountRange.RangeDetails is the list these rows belong to.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点范围明细
    /// </summary>
    [Serializable]
    [Label("盘点范围明细")]
    [ChildEntity]
    public class StockCountRangeDetail : DataEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockCountRangeDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Normal reference to the Item, read as a non-nullable double through a cast of GetRefId.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockCountRangeDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 盘点范围
        /// </summary>
        [Label("盘点范围")]
        public static readonly IRefIdProperty StockCountRangeIdProperty = P<StockCountRangeDetail>.RegisterRefId(e => e.StockCountRangeId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference that ties the row to the StockCountRange whose RangeDetails list holds
        /// it. The id is non-nullable.
        /// </summary>
        public double StockCountRangeId
        {
            get { return (double)GetRefId(StockCountRangeIdProperty); }
            set { SetRefId(StockCountRangeIdProperty, value); }
        }
        /// <summary>
        /// Resolves the parent StockCountRange entity through StockCountRangeIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<StockCountRange> StockCountRangeProperty = P<StockCountRangeDetail>.RegisterRef(e => e.StockCountRange, StockCountRangeIdProperty);
        public StockCountRange StockCountRange
        {
            get { return GetRefEntity(StockCountRangeProperty); }
            set { SetRefEntity(StockCountRangeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<StockCountRangeDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View of Item.Code through the Item reference, with no setter. To change the code, assign
        /// a different item.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty<string>(ItemCodeProperty); }
        }
    }
}
