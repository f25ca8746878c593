/*
 * Quantity-and-ratio report row keyed by an item. It adds an item id and the Item entity that id
 * refers to on top of QtyRateReport's Qty and Rate. The IQC and shipping-inspection item reports
 * derive from it and supply the mapping.
 */
using System;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("物料数量比例分析报表")]
    public class ItemQtyRateReport : QtyRateReport
    {
        /// <summary>
        /// Protected, so rows are created through derived report types only.
        /// </summary>
        protected ItemQtyRateReport() { }
        
        #region ItemId
        public static readonly IRefIdProperty ItemIdProperty = P<ItemQtyRateReport>.RegisterRefId<double>(e => e.ItemId);
 
        public double ItemId
        {
            get
            {
                return (double)GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value);
            }
        }
        #endregion
 
        #region Item
        /// <summary>
        /// Registered with ItemIdProperty as its key, which pairs this entity reference with the id
        /// above.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemQtyRateReport>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        
        public Item Item
        {
            get
            {
                return GetRefEntity(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }
        #endregion
    }
}
