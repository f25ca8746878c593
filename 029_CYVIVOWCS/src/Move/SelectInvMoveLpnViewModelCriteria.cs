/*
 * Describes the query conditions for picking LPN inventory to move in the automated warehouse. It
 * is a serializable QueryEntity whose values are managed properties, registered and accessed the
 * same way as on the view model. Fetch hands the whole criteria object to
 * InventoryMoveAutoController.GetInvMoveLotLpnOnhand and returns its EntityList unchanged, so any
 * property set here is visible to that query. Item and storage location are registered references,
 * each an id paired with an entity. The remaining filters are plain values: the position numbers
 * are nullable, while warehouse and bill ids are not.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using CYVIVO.Items;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 立库移动库存LPN查询实体
    /// </summary>
    [Serializable]
    [Label("立库移动选择LPN查询实体")]
    [QueryEntity]
    public class SelectInvMoveLpnViewModelCriteria : Criteria
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<SelectInvMoveLpnViewModelCriteria>.RegisterRefId(e => e.ItemId, Domain.ReferenceType.Default);
        /// <summary>
        /// This is nullable, so the item condition can be left empty. The Item entity is registered
        /// against this id property.
        /// </summary>
        public double? ItemId { get { return  GetRefNullableId(ItemIdProperty); } set { SetRefNullableId(ItemIdProperty, value); } }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SelectInvMoveLpnViewModelCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Setting the Item entity or ItemId goes through the same reference, registered with
        /// ItemIdProperty.
        /// </summary>
        public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.LotCode);
        public string LotCode { get { return GetProperty(LotCodeProperty); } set { SetProperty(LotCodeProperty, value); } }
        /// <summary>
        /// 库位Id
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<SelectInvMoveLpnViewModelCriteria>.RegisterRefId(e => e.StorageLocationId, Domain.ReferenceType.Default);
        /// <summary>
        /// The storage location filter is a nullable reference id, paired with the StorageLocation
        /// entity.
        /// </summary>
        public double? StorageLocationId { get { return  GetRefNullableId(StorageLocationIdProperty); } set { SetRefNullableId(StorageLocationIdProperty, value); } }
        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<SelectInvMoveLpnViewModelCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation { get { return GetRefEntity(StorageLocationProperty); } set { SetRefEntity(StorageLocationProperty, value); } }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.Lpn);
        public string Lpn { get { return GetProperty(LpnProperty); } set { SetProperty(LpnProperty, value); } }
        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.StorerCode);
        public string StorerCode { get { return GetProperty(StorerCodeProperty); } set { SetProperty(StorerCodeProperty, value); } }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.ProjectNo);
        public string ProjectNo { get { return GetProperty(ProjectNoProperty); } set { SetProperty(ProjectNoProperty, value); } }
        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.TaskNo);
        public string TaskNo { get { return GetProperty(TaskNoProperty); } set { SetProperty(TaskNoProperty, value); } }

        /// <summary>
        /// 排
        /// </summary>
        [Label("排")]
        public static readonly Property<int?> RowNoProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.RowNo);
        /// <summary>
        /// These are declared in the order row, layer, column, which differs from the view model's
        /// row, column, layer. Match them by name, not by position.
        /// </summary>
        public int? RowNo { get { return GetProperty(RowNoProperty); } set { SetProperty(RowNoProperty, value); } }

        /// <summary>
        /// 层
        /// </summary>
        [Label("层")]
        public static readonly Property<int?> LayerNoProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.LayerNo);
        public int? LayerNo { get { return GetProperty(LayerNoProperty); } set { SetProperty(LayerNoProperty, value); } }
        /// <summary>
        /// 列
        /// </summary>
        [Label("列")]
        public static readonly Property<int?> ColumnNoProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.ColumnNo);
        public int? ColumnNo { get { return GetProperty(ColumnNoProperty); } set { SetProperty(ColumnNoProperty, value); } }
        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double> WarehouseIdProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.WarehouseId);
        /// <summary>
        /// WarehouseId and BillId are non-nullable doubles, so unlike the other filters they always
        /// carry a value when the query runs.
        /// </summary>
        public double WarehouseId { get { return GetProperty(WarehouseIdProperty); } set { SetProperty(WarehouseIdProperty, value); } }
        /// <summary>
        /// 单据Id
        /// </summary>
        [Label("单据Id")]
        public static readonly Property<double> BillIdProperty = P<SelectInvMoveLpnViewModelCriteria>.Register(e => e.BillId);
        public double BillId { get { return GetProperty(BillIdProperty); } set { SetProperty(BillIdProperty, value); } }
        /// <summary>
        /// This overrides the base Criteria.Fetch to supply the query results for this criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call and receives this
            // whole criteria object. The EntityList it returns is passed straight back, with no
            // filtering or mapping here.
            return AppRuntime.Service.Resolve<InventoryMoveAutoController>().GetInvMoveLotLpnOnhand(this);
        } 
    }
}
