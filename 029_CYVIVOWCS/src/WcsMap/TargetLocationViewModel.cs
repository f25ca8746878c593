/*
 * Serializable root view model that carries one move request from the storage location map. It
 * holds the source warehouse, area, location and pallet code, the grid coordinates and aisle code,
 * and either a target storage location or an outbound station group. Each value lives in a
 * registered managed property, and the CLR properties only forward to GetProperty and SetProperty.
 * WcsMapController.SubmmitMoveData reads the model: it validates the source location, then
 * resolves the target from StorageLocationId or, failing that, from StaionGroupId.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WCS.WcsItems;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using System;

namespace CYVIVO.WCS.WcsMap
{
    [Serializable]
    [CompiledPropertyDeclarer]
    [RootEntity]
    [Label("立库仓位图")]
    public class TargetLocationViewModel:ViewModel
    {
        /// <summary>
        /// Copied into SubmitLpnMoveData.WarehouseId when a move is submitted.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double> WarehouseIdProperty = P<TargetLocationViewModel>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// On the station group path, the area's operation detail is looked up by this id to find
        /// its down-transit location.
        /// </summary>
        [Label("库区")]
        public static readonly Property<double> AreaIdProperty = P<TargetLocationViewModel>.Register(e => e.AreaId);
        public double AreaId
        {
            get { return GetProperty(AreaIdProperty); }
            set { SetProperty(AreaIdProperty, value); }
        }

        /// <summary>
        /// Loaded by id on submit; a missing, locked or frozen location is rejected.
        /// </summary>
        [Label("来源库位")]
        public static readonly Property<double> FromLocationIdProperty = P<TargetLocationViewModel>.Register(e => e.FromLocationId);
        public double FromLocationId
        {
            get { return GetProperty(FromLocationIdProperty); }
            set { SetProperty(FromLocationIdProperty, value); }
        }

        /// <summary>
        /// Nullable with a minimum of 0, so null means no row is given and negative rows fail
        /// validation.
        /// </summary>
        [Label("排编号")]
        [MinValue(0)]
        public static readonly Property<int?> RowNoProperty = P<TargetLocationViewModel>.Register(e => e.RowNo);
        public int? RowNo
        {
            get { return GetProperty(RowNoProperty); }
            set { SetProperty(RowNoProperty, value); }
        }

        /// <summary>
        /// Same rule as RowNo: optional and never below 0.
        /// </summary>
        [Label("层编号")]
        [MinValue(0)]
        public static readonly Property<int?> LayerNoProperty = P<TargetLocationViewModel>.Register(e => e.LayerNo);
        public int? LayerNo
        {
            get { return GetProperty(LayerNoProperty); }
            set { SetProperty(LayerNoProperty, value); }
        }

        /// <summary>
        /// Same rule as RowNo: optional and never below 0.
        /// </summary>
        [Label("列编号")]
        [MinValue(0)]
        public static readonly Property<int?> ColumnNoProperty = P<TargetLocationViewModel>.Register(e => e.ColumnNo);
        public int? ColumnNo
        {
            get { return GetProperty(ColumnNoProperty); }
            set { SetProperty(ColumnNoProperty, value); }
        }

        /// <summary>
        /// The backing field is named DeepProperty while the CLR property is Depth; it is optional
        /// and at least 0.
        /// </summary>
        [Label("深度")]
        [MinValue(0)]
        public static readonly Property<int?> DeepProperty = P<TargetLocationViewModel>.Register(e => e.Depth);
        public int? Depth
        {
            get { return GetProperty(DeepProperty); }
            set { SetProperty(DeepProperty, value); }
        }


        /// <summary>
        /// Checked first on submit: any value above 0 selects a target location, and the station
        /// group is then ignored.
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<TargetLocationViewModel>.RegisterRefId(e => e.StorageLocationId, ReferenceType.SetNullOnForeignEntityDelete);
        public double? StorageLocationId { get => GetRefNullableId<double>(StorageLocationIdProperty); set => SetRefNullableId(StorageLocationIdProperty, value); }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<TargetLocationViewModel>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity<StorageLocation>(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Used only when StorageLocationId is null or not positive, because a null nullable
        /// compared with 0 is false.
        /// </summary>
        [Label("出库站台组")]
        public static readonly IRefIdProperty StaionGroupIdProperty = P<TargetLocationViewModel>.RegisterRefId(e => e.StaionGroupId, ReferenceType.SetNullOnForeignEntityDelete);
        public double? StaionGroupId { get => GetRefNullableId<double>(StaionGroupIdProperty); set => SetRefNullableId(StaionGroupIdProperty, value); }
        public static readonly RefEntityProperty<StationGroup> StaionGroupProperty = P<TargetLocationViewModel>.RegisterRef(e => e.StaionGroup, StaionGroupIdProperty);
        public StationGroup StaionGroup
        {
            get { return GetRefEntity<StationGroup>(StaionGroupProperty); }
            set { SetRefEntity(StaionGroupProperty, value); }
        }

        /// <summary>
        /// 来源库位巷道编号
        /// </summary>
        [Label("来源库位巷道号")]
        public static readonly Property<string> RouteNoProperty = P<TargetLocationViewModel>.Register(e => e.RouteCode);
        /// <summary>
        /// Stored in the field registered as RouteNoProperty, although the CLR name is RouteCode.
        /// </summary>
        public string RouteCode
        {
            get { return GetProperty(RouteNoProperty); }
            set { SetProperty(RouteNoProperty, value); }
        }

        /// <summary>
        /// Used as both the source and the target LPN, so the pallet keeps its code through the
        /// move.
        /// </summary>
        [Label("码盘")]
        public static readonly Property<string> LpnProperty = P<TargetLocationViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }
    }
}
