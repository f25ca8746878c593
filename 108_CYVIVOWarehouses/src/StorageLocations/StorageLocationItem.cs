/*
 * Links a storage location to an item it is dedicated to store. Each row pairs one
 * StorageLocationId reference with one ItemId, and StorageLocationItemConfig maps it to table
 * WH_LOCATION_ITEM.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 专储物料库位：库位允许存放的物料
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位专储物料")]
    public class StorageLocationItem : DataEntity
    {
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StorageLocationItem>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// The ref id is cast to double, matching the other location records.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StorageLocationItem>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// ItemId is a plain registered double, not a ref id. There is therefore no navigation
        /// property to the item and no view of its code, unlike the location side.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<StorageLocationItem>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
    }

    internal class StorageLocationItemConfig : EntityConfig<StorageLocationItem>
    {
        protected override void ConfigMeta()
        {
            // Unlike the other storage location configs here, phantoms are not enabled for this
            // table.
            Meta.MapTable("WH_LOCATION_ITEM").MapAllProperties();
        }
    }
}
