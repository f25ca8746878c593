/*
 * Holds two view-side types for packing inventory. PackingOnhandRptCriteria gathers the filter
 * fields of a packing-onhand report. Its Fetch resolves PackingOnhandRptController from the
 * application's service container and hands itself over, so the controller alone decides how each
 * field narrows the result. Item, item group, warehouse and storage location are id-plus-entity
 * reference pairs. Lot, LPN, storer, project, task, order number and item name are free-text
 * strings, and the state filters are nullable enums. StorageLocationViewModel is a flat holder for
 * warehouse, area and location ids and names with inbound and onhand states, and has no references
 * or loading logic of its own.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// Query entity for the packing-onhand report. An instance is both the filter form and the
    /// object whose Fetch produces the report rows.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("包装库存报表")]
    public class PackingOnhandRptCriteria : Criteria
    {
        [Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<PackingOnhandRptCriteria>.Register(e => e.PackageNo);
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// Each RegisterRefId/RegisterRef pair shares one id property, so setting ItemId or Item
        /// affects the same stored reference. The getter casts the untyped id to double.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingOnhandRptCriteria>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PackingOnhandRptCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Unlike the other references in this class, the item-group key is a string, so its getter
        /// casts the reference id to string instead of double.
        /// </summary>
        [Label("物料组")]
        public static readonly IRefIdProperty ItemGroupIdProperty = P<PackingOnhandRptCriteria>.RegisterRefId(e => e.ItemGroupId);
        public string ItemGroupId
        {
            get { return (string)GetRefId(ItemGroupIdProperty); }
            set { SetRefId(ItemGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.ItemGroups.ItemGroup> ItemGroupProperty = P<PackingOnhandRptCriteria>.RegisterRef(e => e.ItemGroup, ItemGroupIdProperty);
        public CYVIVO.Items.ItemGroups.ItemGroup ItemGroup
        {
            get { return GetRefEntity(ItemGroupProperty); }
            set { SetRefEntity(ItemGroupProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<PackingOnhandRptCriteria>.RegisterRefId(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<PackingOnhandRptCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<PackingOnhandRptCriteria>.RegisterRefId(e => e.StorageLocationId);
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> StorageLocationProperty = P<PackingOnhandRptCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public CYVIVO.Warehouses.StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Lot is a plain text field, not a reference, so it holds whatever the user types and the
        /// controller interprets it.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<PackingOnhandRptCriteria>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<PackingOnhandRptCriteria>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<PackingOnhandRptCriteria>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目")]
        public static readonly Property<string> ProjectNoProperty = P<PackingOnhandRptCriteria>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<PackingOnhandRptCriteria>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so the criteria can leave the onhand state unset, as distinct from any single
        /// OnhandState value.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<Inventory.Onhands.OnhandState?> OnhandStateProperty = P<PackingOnhandRptCriteria>.Register(e => e.OnhandState);
        public Inventory.Onhands.OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        [Label("单据号")]
        public static readonly Property<string> OrderNoProperty = P<PackingOnhandRptCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// PackageState and LastState are both nullable PackageState values and can be filled
        /// independently, the second holding the label's previous state.
        /// </summary>
        [Label("状态")]
        public static readonly Property<PackageState?> PackageStateProperty = P<PackingOnhandRptCriteria>.Register(e => e.PackageState);
        public PackageState? PackageState
        {
            get { return GetProperty(PackageStateProperty); }
            set { SetProperty(PackageStateProperty, value); }
        }

        [Label("上一次状态")]
        public static readonly Property<PackageState?> LastStateProperty = P<PackingOnhandRptCriteria>.Register(e => e.LastState);
        public PackageState? LastState
        {
            get { return GetProperty(LastStateProperty); }
            set { SetProperty(LastStateProperty, value); }
        }
        

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingOnhandRptCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }



        /// <summary>
        /// Resolves the controller at call time rather than holding it, then passes this criteria
        /// object whole. The filters applied and the list returned therefore depend on
        /// PackingOnhandRptController.GetPackingOnhandRpt.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<PackingOnhandRptController>();
            return service.GetPackingOnhandRpt(this);
        }
    }

    /// <summary>
    /// Flat view model for a storage location. Warehouse, area and location each appear as a
    /// separate id and name pair, with no reference properties, so names are not looked up from the
    /// ids and must be set together with them.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("存储位置")]
    public class StorageLocationViewModel : ViewModel
    {
        [Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<StorageLocationViewModel>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return this.GetProperty(WarehouseIdProperty); }
            set { this.SetProperty(WarehouseIdProperty, value); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<StorageLocationViewModel>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get { return this.GetProperty(WarehouseNameProperty); }
            set { this.SetProperty(WarehouseNameProperty, value); }
        }


        [Label("库区ID")]
        public static readonly Property<double> StorageAreaIdProperty = P<StorageLocationViewModel>.Register(e => e.StorageAreaId);
        public double StorageAreaId
        {
            get { return this.GetProperty(StorageAreaIdProperty); }
            set { this.SetProperty(StorageAreaIdProperty, value); }
        }

        [Label("库区")]
        public static readonly Property<string> StorageAreaNameProperty = P<StorageLocationViewModel>.Register(e => e.StorageAreaName);
        public string StorageAreaName
        {
            get { return this.GetProperty(StorageAreaNameProperty); }
            set { this.SetProperty(StorageAreaNameProperty, value); }
        }

        [Label("库位ID")]
        public static readonly Property<double> StorageLocationIdProperty = P<StorageLocationViewModel>.Register(e => e.StorageLocationId);
        public double StorageLocationId
        {
            get { return this.GetProperty(StorageLocationIdProperty); }
            set { this.SetProperty(StorageLocationIdProperty, value); }
        }

        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty = P<StorageLocationViewModel>.Register(e => e.StorageLocationName);
        public string StorageLocationName
        {
            get { return this.GetProperty(StorageLocationNameProperty); }
            set { this.SetProperty(StorageLocationNameProperty, value); }
        }

        /// <summary>
        /// Inbound status uses the local Enums.InboundStatus type, which is separate from the
        /// onhand State below.
        /// </summary>
        [Label("入库状态")]
        public static readonly Property<Enums.InboundStatus> InboundStatusProperty = P<StorageLocationViewModel>.Register(e => e.InboundStatus);
        public Enums.InboundStatus InboundStatus
        {
            get { return this.GetProperty(InboundStatusProperty); }
            set { this.SetProperty(InboundStatusProperty, value); }
        }

        /// <summary>
        /// Not nullable, unlike OnhandState on the criteria, so an instance always carries some
        /// OnhandState value.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<Inventory.Onhands.OnhandState> StateProperty = P<StorageLocationViewModel>.Register(e => e.State);
        public Inventory.Onhands.OnhandState State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        
    }
}
