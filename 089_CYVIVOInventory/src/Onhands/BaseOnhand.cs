/*
 * Abstract base for onhand entities, recording where stock is, which item it is and how much of it
 * there is. Warehouse, storage area, storage location and item each come as a pair. One member is
 * a reference id property that stores the key, and the other is a reference entity property
 * resolved through that id. Qty is a decimal stored on the row.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存基类：仓库、库区、库位、物料与数量
    /// </summary>
    [Serializable]
    public abstract class BaseOnhand : DataEntity
    {
        #region Property

        /// <summary>
        /// The id is declared as a double, and the getter casts the stored reference id to double;
        /// the other three ids follow the same pattern.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<BaseOnhand>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Resolved through WarehouseIdProperty, so the id is the stored key and this property
        /// gives access to the Warehouse entity.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<BaseOnhand>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Registered with ReferenceType.Normal, like the other three references in this class.
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<BaseOnhand>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        public double StorageAreaId
        {
            get { return (double)GetRefId(StorageAreaIdProperty); }
            set { SetRefId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<BaseOnhand>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// Nothing in this class checks that the warehouse, area and location ids belong together.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<BaseOnhand>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<BaseOnhand>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BaseOnhand>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// The Item is loaded through ItemIdProperty, in the same way as the other references.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BaseOnhand>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// A decimal, so fractional quantities are held exactly. No sign or range check is made
        /// here.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<BaseOnhand>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        #endregion
    }
}
