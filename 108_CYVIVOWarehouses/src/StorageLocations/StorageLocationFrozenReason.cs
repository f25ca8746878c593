/*
 * Records why a storage location is frozen: each root entity row links to one StorageLocation by
 * id and stores a FrozenReason value plus a free-text description. The location code is not stored
 * here but exposed as a read-only view property computed through the StorageLocation reference.
 * DisplayMember makes that code the entity's display text. StorageLocationFrozenReasonConfig maps
 * every registered property to table WH_LOC_FROZEN_REASON.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位冻结记录：库位因何被冻结
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位冻结记录")]
    [DisplayMember(nameof(StorageLocationCode))]
    public class StorageLocationFrozenReason : DataEntity
    {
        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StorageLocationFrozenReason>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Stored foreign key; the framework's ref id is cast to double, the id type used by all
        /// the storage location classes here.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Navigation property registered against StorageLocationIdProperty, so the referenced
        /// entity is the one that id points to.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StorageLocationFrozenReason>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<StorageLocationFrozenReason>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// Getter only: the value comes from the view path StorageLocation.Code, so it cannot be
        /// set directly and changes only by pointing StorageLocationId at another location.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// 冻结原因
        /// </summary>
        [Label("冻结原因")]
        public static readonly Property<FrozenReason> FrozenReasonProperty = P<StorageLocationFrozenReason>.Register(e => e.FrozenReason);
        /// <summary>
        /// Non-nullable enum, so every record holds exactly one FrozenReason value.
        /// </summary>
        public FrozenReason FrozenReason
        {
            get { return GetProperty(FrozenReasonProperty); }
            set { SetProperty(FrozenReasonProperty, value); }
        }

        /// <summary>
        /// 说明
        /// </summary>
        [Label("说明")]
        public static readonly Property<string> DescriptionProperty = P<StorageLocationFrozenReason>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

    }

    /// <summary>
    /// 库位冻结记录映射到表 WH_LOC_FROZEN_REASON
    /// </summary>
    internal class StorageLocationFrozenReasonConfig : EntityConfig<StorageLocationFrozenReason>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_LOC_FROZEN_REASON").MapAllProperties();
            // Phantoms are enabled here, as for StorageLocationInfo and StorageLocationLayinInfo,
            // but not for StorageLocationItem.
            Meta.EnablePhantoms();
        }
    }
}
