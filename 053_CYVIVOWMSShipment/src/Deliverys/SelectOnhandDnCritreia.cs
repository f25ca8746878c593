/*
 * Carries the stock-search filters used when choosing on-hand stock for a delivery note, such as
 * warehouse, item, location, LPN, lot, stock state and project fields. The class holds no query
 * logic of its own. Fetch hands the whole criteria object to
 * DeliveryNoteController.GetSelectOnhandDnViewModels, which builds the resulting list. Adding a
 * filter field here therefore has no effect until that controller method reads it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    ///<summary>
    /// 交货单选择库存查询视图
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("交货单选择库存查询视图")]
    public class SelectOnhandDnCritreia : Criteria
    {
        #region 构造查询条件
        /// <summary>
        /// The warehouse link is registered without a reference type, and its id getter casts to
        /// double?, so an unset warehouse can read as null. The delivery-note entities, by
        /// contrast, use a non-nullable double.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<SelectOnhandDnCritreia>.RegisterRefId(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SelectOnhandDnCritreia>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.ShipperCode);
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.ItemCode);
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectOnhandDnCritreia>.Register(e => e.ItemName);
        [Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.LocCode);
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<SelectOnhandDnCritreia>.Register(e => e.Lpn);
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.LotCode);
        /// <summary>
        /// OnhandState is nullable, so null is a separate value from every enum member.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<SelectOnhandDnCritreia>.Register(e => e.OnhandState);
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SelectOnhandDnCritreia>.Register(e => e.ProjectNo);
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<SelectOnhandDnCritreia>.Register(e => e.TaskNo);
        /// <summary>
        /// This nullable bool can hold true, false or null, while IsPick below is a plain bool that
        /// holds only true or false.
        /// </summary>
        [Label("忽略物料扩展属性")]
        public static readonly Property<bool?> IsIgnoreItemExtPropProperty = P<SelectOnhandDnCritreia>.Register(e => e.IsIgnoreItemExtProp);
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<SelectOnhandDnCritreia>.Register(e => e.ItemExtProp);
        [Label("是否拣货库位")]
        public static readonly Property<bool> IsPickProperty = P<SelectOnhandDnCritreia>.Register(e => e.IsPick);
        /// <summary>
        /// This is the ordered quantity from the delivery-note line. Because it is a nullable
        /// decimal, an unset value and a zero quantity reach the controller as different values.
        /// </summary>
        [Label("明细行订货数")]
        public static readonly Property<decimal?> ExpectQtyProperty = P<SelectOnhandDnCritreia>.Register(e => e.ExpectQty);

        public double? WarehouseId
        {
            get { return (double?)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
            set { SetProperty(LocCodeProperty, value); }
        }
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        public bool? IsIgnoreItemExtProp
        {
            get { return GetProperty(IsIgnoreItemExtPropProperty); }
            set { SetProperty(IsIgnoreItemExtPropProperty, value); }
        }
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// IsPick is non-nullable, so the criteria always passes a concrete true or false for this
        /// filter.
        /// </summary>
        public bool IsPick
        {
            get { return GetProperty(IsPickProperty); }
            set { SetProperty(IsPickProperty, value); }
        }
        public decimal? ExpectQty
        {
            get { return GetProperty(ExpectQtyProperty); }
            set { SetProperty(ExpectQtyProperty, value); }
        }
        #endregion


        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns>实体集合</returns>
        protected override EntityList Fetch()
        {
            // Resolves the controller from AppRuntime.Service on each call and passes this object
            // itself, so every property set above is available to the query. The returned
            // EntityList is exactly what the controller builds.
            return AppRuntime.Service.Resolve<DeliveryNoteController>().GetSelectOnhandDnViewModels(this);
        }
    }
}
