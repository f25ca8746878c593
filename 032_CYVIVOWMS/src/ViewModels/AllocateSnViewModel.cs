/*
 * Holds the inputs of a view model labelled for correcting serial number status: an optional
 * storage location, an optional warehouse and a flag labelled original location. Both references
 * pair a registered id property with an entity property registered against that id. Their id
 * getters turn a missing id into 0, so through StorageLocationId or WarehouseId an unset reference
 * cannot be told apart from id 0. Every value is read and written through the base class's
 * registered property helpers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.SpareParts;
using CYVIVO.Core;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.ViewModels
{
    [Serializable]
    [Label("修正序列号状态")]
    [RootEntity]
    public class AllocateSnViewModel : ViewModel
    {
        public AllocateSnViewModel() { }

        /// <summary>
        /// 库位ID
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<AllocateSnViewModel>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);

        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<AllocateSnViewModel>.RegisterRef<StorageLocation>(e => e.StorageLocation, StorageLocationIdProperty);

        /// <summary>
        /// The setter takes a double, which converts to a non-null double?, so assigning through
        /// this property never hands null to SetRefNullableId.
        /// </summary>
        public double StorageLocationId
        {
            // Reads the nullable id or its default, so a row with no location reads as 0.
            get { return GetRefNullableId<double>(StorageLocationIdProperty).GetValueOrDefault(); }
            set { SetRefNullableId<double>(StorageLocationIdProperty, value); }
        }

        public StorageLocation StorageLocation
        {
            get { return GetRefEntity<StorageLocation>(StorageLocationProperty); }
            set { this.SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<AllocateSnViewModel>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<AllocateSnViewModel>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Uses the same nullable pattern as StorageLocationId, including a setter that always
        /// passes a non-null id.
        /// </summary>
        public double WarehouseId
        {
            // Same as StorageLocationId: a row with no warehouse reads as 0.
            get { return GetRefNullableId<double>(WarehouseIdProperty).GetValueOrDefault(); }
            set { SetRefNullableId<double>(WarehouseIdProperty, value); }
        }

        public Warehouse Warehouse
        {
            get { return GetRefEntity<Warehouse>(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 原库位
        /// </summary>
        [Label("原库位")]
        public static readonly Property<bool> IsOriginalLocProperty = P<AllocateSnViewModel>.Register(e => e.IsOriginalLoc);
        /// <summary>
        /// A plain registered bool with no reference behind it. This class does not check it
        /// against the location or warehouse values.
        /// </summary>
        public bool IsOriginalLoc
        {
            get
            {
                return GetProperty<bool>(IsOriginalLocProperty);
            }
            set
            {
                SetProperty(IsOriginalLocProperty, value);
            }
        }

    }
}
