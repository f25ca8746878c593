/*
 * Holds the operation settings for one area, stored in WH_AREA_OPERATION. They are the storage
 * location used as the put-away transit location, the location used as the pick-down transit
 * location, and a manual put-away switch. The area link is required (a non-nullable id), while
 * both transit links are optional (nullable ids). Each id is paired with an entity property
 * registered on it. StorageAreaCode is a read-only view through the area and serves as the display
 * member.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库区作业设置：自动化库区的上架、下架过渡库位与是否允许手工上架
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库区作业设置")]
    [DisplayMember(nameof(StorageAreaCode))]
    public class StorageAreaOperation : DataEntity
    {
        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<StorageAreaOperation>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// The non-nullable cast means every row is expected to name an area. Nothing in this class
        /// stops two rows from naming the same area.
        /// </summary>
        public double StorageAreaId
        {
            get { return (double)GetRefId(StorageAreaIdProperty); }
            set { SetRefId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<StorageAreaOperation>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// 库区编码
        /// </summary>
        [Label("库区编码")]
        public static readonly Property<string> StorageAreaCodeProperty = P<StorageAreaOperation>.RegisterView(e => e.StorageAreaCode, p => p.StorageArea.Code);
        /// <summary>
        /// Read from StorageArea.Code through the reference. Because this is the display member, an
        /// operation row shows as its area's code.
        /// </summary>
        public string StorageAreaCode
        {
            get { return GetProperty(StorageAreaCodeProperty); }
        }

        /// <summary>
        /// 上架过渡库位
        /// </summary>
        [Label("上架过渡库位")]
        public static readonly IRefIdProperty UpTransitLocationIdProperty = P<StorageAreaOperation>.RegisterRefId(e => e.UpTransitLocationId, ReferenceType.Normal);
        /// <summary>
        /// Null means no up transit location is set. UpTransitLocation below resolves the id to a
        /// StorageLocation entity.
        /// </summary>
        public double? UpTransitLocationId
        {
            get { return (double?)GetRefNullableId(UpTransitLocationIdProperty); }
            set { SetRefNullableId(UpTransitLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> UpTransitLocationProperty = P<StorageAreaOperation>.RegisterRef(e => e.UpTransitLocation, UpTransitLocationIdProperty);
        public StorageLocation UpTransitLocation
        {
            get { return GetRefEntity(UpTransitLocationProperty); }
            set { SetRefEntity(UpTransitLocationProperty, value); }
        }

        /// <summary>
        /// 下架过渡库位
        /// </summary>
        [Label("下架过渡库位")]
        public static readonly IRefIdProperty DownTransitLocationIdProperty = P<StorageAreaOperation>.RegisterRefId(e => e.DownTransitLocationId, ReferenceType.Normal);
        /// <summary>
        /// Same shape as the up transit pair. Both ids may point to the same location, because
        /// nothing here compares them.
        /// </summary>
        public double? DownTransitLocationId
        {
            get { return (double?)GetRefNullableId(DownTransitLocationIdProperty); }
            set { SetRefNullableId(DownTransitLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> DownTransitLocationProperty = P<StorageAreaOperation>.RegisterRef(e => e.DownTransitLocation, DownTransitLocationIdProperty);
        public StorageLocation DownTransitLocation
        {
            get { return GetRefEntity(DownTransitLocationProperty); }
            set { SetRefEntity(DownTransitLocationProperty, value); }
        }

        /// <summary>
        /// 允许手工上架
        /// </summary>
        [Label("允许手工上架")]
        public static readonly Property<bool> IsAllowManualGroundingProperty = P<StorageAreaOperation>.Register(e => e.IsAllowManualGrounding);
        /// <summary>
        /// This flag is independent of StorageArea.IsAllowManualGrounding.
        /// StorageLocation.IsAllowManualGrounding reads the StorageArea flag, not this one, so
        /// changing this value alone does not change what locations report.
        /// </summary>
        public bool IsAllowManualGrounding
        {
            get { return GetProperty(IsAllowManualGroundingProperty); }
            set { SetProperty(IsAllowManualGroundingProperty, value); }
        }

    }

    /// <summary>
    /// 库区作业设置映射到表 WH_AREA_OPERATION
    /// </summary>
    internal class StorageAreaOperationConfig : EntityConfig<StorageAreaOperation>
    {
        protected override void ConfigMeta()
        {
            // Maps to WH_AREA_OPERATION with the same three-step setup as the other entity configs
            // here.
            Meta.MapTable("WH_AREA_OPERATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
