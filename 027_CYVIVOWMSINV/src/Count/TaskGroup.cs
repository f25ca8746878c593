/*
 * Defines the count task group entity and its table mapping. Plain properties hold the group
 * number, the owning count bill's id and number, the release time, the count dimension and the
 * order type. Warehouse, storage area and storage location are each stored as an id with a
 * matching reference property. Each of the three also has a read-only code column resolved through
 * that reference. TaskGroupConfig maps the entity to its table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点任务组：盘点单下达时按盘点细度（仓库、库区、库位）把明细分组，每组生成一批盘点任务，
    /// 任务通过 TaskGroupId 指向它。
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [Label("盘点任务组")]
    public partial class TaskGroup : DataEntity
    {
        /// <summary>
        /// Group numbers come from TaskGroupController.GetTaskGroupNos, which draws them from the
        /// configured number rule.
        /// </summary>
        [Label("任务组号")]
        public static readonly Property<string> NoProperty = P<TaskGroup>.Register(e => e.No);
        /// <summary>
        /// 任务组号
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Bill id and bill number are separate stored columns, and nothing in this class keeps
        /// them in step, so code that sets one must set the other.
        /// </summary>
        [Label("盘点单Id")]
        public static readonly Property<double> BillIdProperty = P<TaskGroup>.Register(e => e.BillId);
        /// <summary>
        /// 盘点单Id
        /// </summary>
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        [Label("盘点单号")]
        public static readonly Property<string> BillNoProperty = P<TaskGroup>.Register(e => e.BillNo);
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so a group with no release time holds null.
        /// </summary>
        [Label("下达时间")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<TaskGroup>.Register(e => e.ReleaseDate);
        /// <summary>
        /// 下达时间
        /// </summary>
        public DateTime? ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }

        /// <summary>
        /// The warehouse id is a non-nullable double, so every group names one warehouse.
        /// TaskGroupController filters groups by this id.
        /// </summary>
        [Label("仓库Id")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<TaskGroup>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId
        {
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Bound to WarehouseIdProperty, so the entity it returns is the one the stored id points
        /// to.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<TaskGroup>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Read-only view column that follows Warehouse.Code. It has no setter, and the controllers
        /// fill it by loading with LoadWithViewProperty.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<TaskGroup>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// Unlike the warehouse id, the area id is nullable, so a group can have no storage area.
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<TaskGroup>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// 库区Id
        /// </summary>
        public double? StorageAreaId
        {
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<TaskGroup>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// 库区
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// Uses the same read-only pattern as WarehouseCode, taking the code through the
        /// StorageArea reference.
        /// </summary>
        [Label("库区编码")]
        public static readonly Property<string> StorageAreaCodeProperty = P<TaskGroup>.RegisterView(e => e.StorageAreaCode, p => p.StorageArea.Code);
        /// <summary>
        /// 库区编码
        /// </summary>
        public string StorageAreaCode
        {
            get { return GetProperty(StorageAreaCodeProperty); }
        }

        /// <summary>
        /// The location id is nullable too, so a group can name a warehouse and area without a
        /// location.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<TaskGroup>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<TaskGroup>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Read-only code through StorageLocation. TaskGroup.Reel registers LocationCode on the
        /// same path.
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<TaskGroup>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        [Label("盘点细度")]
        public static readonly Property<CountDimension> CountDimensionProperty = P<TaskGroup>.Register(e => e.CountDimension);
        /// <summary>
        /// 盘点细度
        /// </summary>
        public CountDimension CountDimension
        {
            get { return GetProperty(CountDimensionProperty); }
            set { SetProperty(CountDimensionProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<TaskGroup>.Register(e => e.OrderType);
        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
    }

    /// <summary>
    /// Entity configuration for the framework. MapTable with MapAllProperties maps TaskGroup to a
    /// table and its registered properties to columns by the framework's defaults.
    /// </summary>
    internal class TaskGroupConfig : EntityConfig<TaskGroup>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
