/*
 * Maps a report entity onto a database view that joins each serial number to its packing label, to
 * that label's top-level package, and to the package's assignment record. Each row carries one
 * serial's item, warehouse, location, LPN, owner, project, task and onhand state. It also carries
 * the lot and quantity taken from the label, and the order number and package states taken from
 * the assignment. The managed properties pair with the view's column aliases, so MapAllProperties
 * can bind them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 装箱在库报表：在库/分配的序列按顶层包装号连包装分配表（单据号、包装状态）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("装箱在库报表")]
    public class PackingOnhandRpt : DataEntity
    {
        /// <summary>
        /// Taken from the top-level package (h.No) found through the label's RootId, not from the
        /// label the serial is directly on.
        /// </summary>
        [Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<PackingOnhandRpt>.Register(e => e.PackageNo);
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// Reference id to Item. The getter casts to double, and ItemProperty below loads the Item
        /// entity through this id.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingOnhandRpt>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingOnhandRpt>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// A plain nullable value, not a reference id like StorageLocationId, so there is no
        /// Warehouse navigation property.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<PackingOnhandRpt>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Nullable reference id; StorageLocationProperty below loads the location entity through
        /// it.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<PackingOnhandRpt>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<PackingOnhandRpt>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Filled from the label (p.Lot), whereas Lpn comes from the serial record itself.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<PackingOnhandRpt>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<PackingOnhandRpt>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<PackingOnhandRpt>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<PackingOnhandRpt>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<PackingOnhandRpt>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// The serial's own onhand state from PackingLabelSn, independent of the assignment's
        /// PackageState.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<PackingOnhandRpt>.Register(e => e.OnhandState);
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// Filled from the label's Qty, so every serial row on the same label repeats that label's
        /// quantity.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PackingOnhandRpt>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Comes from the assignment joined on package number. If one package has two assignment
        /// rows, each of its serials appears twice, once per assignment.
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> OrderNoProperty = P<PackingOnhandRpt>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<PackageState> PackageStateProperty = P<PackingOnhandRpt>.Register(e => e.PackageState);
        public PackageState PackageState
        {
            get { return GetProperty(PackageStateProperty); }
            set { SetProperty(PackageStateProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row whose assignment has no previous state shows null here.
        /// </summary>
        [Label("上一次状态")]
        public static readonly Property<PackageState?> LastStateProperty = P<PackingOnhandRpt>.Register(e => e.LastState);
        public PackageState? LastState
        {
            get { return GetProperty(LastStateProperty); }
            set { SetProperty(LastStateProperty, value); }
        }
    }

    /// <summary>
    /// The anonymous type's names, such as Package_No for PackageNo and Storage_Location_Id for
    /// StorageLocationId, are the column names the properties bind to, so renaming either side
    /// breaks the mapping.
    /// </summary>
    internal class PackingOnhandRptConfig : EntityConfig<PackingOnhandRpt>
    {
        /// <summary>
        /// Every join is an inner join. A serial whose label has no root package, or whose root
        /// package has no assignment row, does not appear, and s.Id becomes the report row's Id.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 序列(s) → 标签(p) → 顶层包装(h) → 包装分配(a)；作废标签不计
            Meta.MapView(() => DB.Query<PackingLabelSn>()
                .Join<PackingLabelEx>((s, p) => s.PackingLabelId == p.Id && !p.IsScrapped)
                .Join<PackingLabelEx, PackingLabel>((p, h) => h.Id == p.RootId)
                .Join<PackingLabel, PackingLabelAssign>((h, a) => a.PackageNo == h.No)
                .Select((s, p, h, a) => new
                {
                    s.Id,
                    Package_No = h.No,
                    Item_Id = s.ItemId,
                    Warehouse_Id = s.WarehouseId,
                    Storage_Location_Id = s.StorageLocationId,
                    p.Lot,
                    s.Lpn,
                    Storer_Code = s.StorerCode,
                    Project_No = s.ProjectNo,
                    Task_No = s.TaskNo,
                    Onhand_State = s.OnhandState,
                    p.Qty,
                    Order_No = a.OrderNo,
                    Package_State = a.PackageState,
                    Last_State = a.LastState,
                }).ToQuery()).MapAllProperties();
        }
    }
}
