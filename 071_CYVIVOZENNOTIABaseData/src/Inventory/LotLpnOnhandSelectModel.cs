/*
 * Declares a view model for picking an on-hand inventory lot, with one row per lot and location.
 * Each value is a managed property: a static descriptor is registered once, and the instance
 * property reads and writes through GetProperty and SetProperty with that descriptor, so the class
 * has no backing fields. Unlike the DataEntity types beside it, it derives from ViewModel. A row
 * combines lot identity (LotCode, ColorMasterBatch, ProductBatch, LotAtt09), item, owner, project
 * and task codes, the warehouse and location ids and the available quantity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Inventory
{
    /// <summary>
    /// 库存批次选择实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存批次选择实体")]
    public class LotLpnOnhandSelectModel : ViewModel
    {
        /// <summary>
        /// Empty public constructor; all state lives in the managed properties, so nothing is set
        /// up here.
        /// </summary>
        public LotLpnOnhandSelectModel()
        {
        }

        /// <summary>
        /// WMS批次号
        /// </summary>
        [Label("WMS批次号")]
        public static readonly Property<string> LotCodeProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.LotCode);

        /// <summary>
        /// Each property pairs with the static descriptor declared just above it. The getter and
        /// setter must pass that same descriptor, or the value would land in another property's
        /// slot.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.ColorMasterBatch);

        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.ProductBatch);

        /// <summary>
        /// ProductBatch and ColorMasterBatch sit beside LotCode, so one selection row carries both
        /// the WMS lot number and the production-side batch values.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 可用量
        /// </summary>
        [Label("可用量")]
        public static readonly Property<decimal> AvailableQtyProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.AvailableQty);

        /// <summary>
        /// Available quantity is the only numeric amount in the model. It is a decimal, so
        /// fractional quantities are held without binary floating-point rounding.
        /// </summary>
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.ProjectNo);

        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.TaskNo);

        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<int> OnhandStateProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.OnhandState);

        /// <summary>
        /// Stock state is held as a plain int rather than an enum type, so any integer is accepted.
        /// </summary>
        public int OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary> 
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.StorerCode);

        /// <summary>
        /// Owner code is a free string with no Required attribute, so it may be left null.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary> 
        [Label("LPN")]
        public static readonly Property<string> LpnProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.Lpn);

        /// <summary>
        /// Lpn is kept under that name, as a string like the other codes.
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary> 
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.WarehouseId);

        /// <summary>
        /// Warehouse id is a nullable double, so null is a permitted value here. This differs from
        /// the non-nullable double parent id on ComfirmVolumeNoDetail.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary> 
        [Label("库位")]
        public static readonly Property<double?> StorageLocationIdProperty = 
            P<LotLpnOnhandSelectModel>.Register(e => e.StorageLocationId);

        /// <summary>
        /// Storage location id is a nullable double like WarehouseId. The two are set
        /// independently, so a row may carry a location without a warehouse.
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetProperty(StorageLocationIdProperty); }
            set { SetProperty(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 混批流水号
        /// </summary>             
        [Label("混批流水号")]
        public static readonly Property<string> LotAtt09Property = 
            P<LotLpnOnhandSelectModel>.Register(e => e.LotAtt09);

        /// <summary>
        /// LotAtt09 keeps its own name; its label marks it as the mixed-batch serial number.
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary> 
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.ItemCode);

        /// <summary>
        /// ItemCode and ItemName describe the material. Neither has a validation attribute, unlike
        /// the Required fields on SmartLight.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary> 
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<LotLpnOnhandSelectModel>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
    }

}
