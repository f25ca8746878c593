/*
 * Holds the values a user enters when editing a serial number by hand, stored as managed
 * properties on a root view model. The properties cover the serial number and stock states, where
 * the stock lies, which project, task and owner it belongs to, and its LPN, lot and quantity. The
 * location is a reference id paired with a StorageLocation entity, while the warehouse is a bare
 * nullable id with no entity reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.ViewModels
{
    /// <summary>
    /// 序列号手工编辑模型
    /// </summary>
    [Serializable]
    [Label("编辑序列号")]
    [RootEntity]
    public class EditSnViewModel : ViewModel
    {
        /// <summary>
        /// SNState and OnhandState are non-nullable enums written with full namespaces, so an
        /// untouched model holds each enum's default value rather than "no state".
        /// </summary>
        [Label("序列号状态")]
        public static readonly Property<CYVIVO.WMS.Common.SNState> SNStateProperty = P<EditSnViewModel>.Register(e => e.SNState);
        public CYVIVO.WMS.Common.SNState SNState
        {
            get { return GetProperty(SNStateProperty); }
            set { SetProperty(SNStateProperty, value); }
        }

        [Label("库存状态")]
        public static readonly Property<CYVIVO.Inventory.Onhands.OnhandState> OnhandStateProperty = P<EditSnViewModel>.Register(e => e.OnhandState);
        public CYVIVO.Inventory.Onhands.OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// WarehouseId is a plain nullable double, not a reference, so nothing in this model checks
        /// that the chosen location lies in this warehouse.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<EditSnViewModel>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// The nullable id accessors (GetRefNullableId and SetRefNullableId) let the location stay
        /// empty: a null StorageLocationId means no location is chosen.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<EditSnViewModel>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// The entity reference is registered over StorageLocationIdProperty, so StorageLocation
        /// and StorageLocationId describe one link.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<EditSnViewModel>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<EditSnViewModel>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<EditSnViewModel>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<EditSnViewModel>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// Lpn and Lot are free strings rather than references, so this model does not tie them to
        /// stored LPN or lot records.
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<EditSnViewModel>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotProperty = P<EditSnViewModel>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// Qty is a non-nullable decimal that reads 0 until set, and nothing here limits it to
        /// positive or whole values.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<EditSnViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }
}
