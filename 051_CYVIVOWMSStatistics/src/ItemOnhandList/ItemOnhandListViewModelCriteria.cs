/*
 * Holds the search conditions for the item on-hand summary report and fetches its result.
 * Warehouse, storage area, storage location and item are each kept as a nullable reference id
 * registered with ReferenceType.None, with a paired entity property registered against that id
 * property. Lot, storer code, LPN, project number and task number are free-text filters. IsZero is
 * a flag and State is an optional on-hand state. Fetch hands the whole object to
 * StatisticsController, which is resolved from the application's service container, so the
 * applying of these filters takes place there.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Statistics.ItemOnhandList
{
    /// <summary>
    /// 物料库存汇总表查询筛选条件
    /// </summary>
    [Serializable]
    [Label("物料库存汇总表查询")]
    [QueryEntityAttribute]
    public class ItemOnhandListViewModelCriteria : Criteria
    {
        /// <summary>
        /// Gets or sets 仓库的Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ItemOnhandListViewModelCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.None);
        /// <summary>
        /// Nullable, so null stands for no warehouse chosen; the getter casts the stored id to
        /// double?.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Gets or sets 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ItemOnhandListViewModelCriteria>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Registered against WarehouseIdProperty, so this entity and WarehouseId describe the same
        /// reference.
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity<Warehouse>(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// Gets or sets 库区的Id
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<ItemOnhandListViewModelCriteria>.RegisterRefId<double>(e => e.StorageAreaId, ReferenceType.None);
        /// <summary>
        /// Nullable id of the storage area; null when none is chosen.
        /// </summary>
        public double? StorageAreaId
        {
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        /// <summary>
        /// Gets or sets 库区
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<ItemOnhandListViewModelCriteria>.RegisterRef<StorageArea>(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// Paired with StorageAreaIdProperty in the same way as Warehouse is paired with its id.
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity<StorageArea>(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }
        /// <summary>
        /// Gets or sets 库位的Id
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ItemOnhandListViewModelCriteria>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.None);
        /// <summary>
        /// Nullable id of the storage location; null when none is chosen.
        /// </summary>
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Gets or sets 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ItemOnhandListViewModelCriteria>.RegisterRef<StorageLocation>(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// Entity side of the StorageLocationIdProperty reference.
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity<StorageLocation>(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        /// <summary>
        /// Gets or sets 物料的Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemOnhandListViewModelCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.None);
        /// <summary>
        /// Nullable id of the item; null when none is chosen.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Gets or sets 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemOnhandListViewModelCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Entity side of the ItemIdProperty reference.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 批次代码
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// Lot code filter, unlike the four above kept as plain text and not as a reference.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// Gets or sets 货主的编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.StorerCode);
        /// <summary>
        /// Storer code filter, kept as text and not as a reference id.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }
        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.Lpn);
        /// <summary>
        /// LPN filter text.
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.ProjectNo);
        /// <summary>
        /// Project number filter text.
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.TaskNo);
        /// <summary>
        /// Task number filter text.
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// 零库存
        /// </summary>
        [Label("零库存")]
        public static readonly Property<bool> IsZeroProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.IsZero);

        /// <summary>
        /// Plain bool, so it always has a value and starts as false.
        /// </summary>
        public bool IsZero
        {
            get { return GetProperty(IsZeroProperty); }
            set { SetProperty(IsZeroProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState?> StateProperty = P<ItemOnhandListViewModelCriteria>.Register(e => e.State);

        /// <summary>
        /// Nullable OnhandState, so the criteria can leave the state unset.
        /// </summary>
        public OnhandState? State
        {
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }


        /// <summary>
        /// Passes this criteria object to StatisticsController.GetItemOnhandListViewModels and
        /// returns that list as the query result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StatisticsController>().GetItemOnhandListViewModels(this);
        }
    }
}
