/*
 * Holds the query conditions for choosing on-hand inventory to add against a work order:
 * warehouse, shipper, item, location, LPN, lot, state, project, task, extension properties and
 * work-order options. Each value lives in the entity's property store. A static registered
 * property pairs with a CLR wrapper that calls GetProperty/SetProperty, and the label attribute
 * sits on the static field. Fetch passes the whole criteria object to
 * ShippingOrderController.GetSelectOnhandWoViewModels, which returns the result list. The class
 * itself applies no filtering.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Inventory.Onhands;
using System;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// Marked serializable and as a query entity, so the criteria object is handled as a whole by
    /// the framework.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("选择工单库存添加查询视图")]
    public class SelectOnhandWoCritreia : Criteria
    {
        #region 基本属性及扩展属性

        /// <summary>
        /// Registration binds the static field to the WarehouseId wrapper through the lambda.
        /// Renaming the property without updating the lambda would break the pairing.
        /// </summary>
        [CYVIVO.ObjectModel.Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<SelectOnhandWoCritreia>.Register(e => e.WarehouseId);
        /// <summary>
        /// 仓库ID。
        /// </summary>
        /// <returns></returns>
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<SelectOnhandWoCritreia>.Register(e => e.ShipperCode);
        /// <summary>
        /// 货主。
        /// </summary>
        /// <returns></returns>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectOnhandWoCritreia>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码。
        /// </summary>
        /// <returns></returns>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectOnhandWoCritreia>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称。
        /// </summary>
        /// <returns></returns>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<SelectOnhandWoCritreia>.Register(e => e.LocCode);
        /// <summary>
        /// 库位编码。
        /// </summary>
        /// <returns></returns>
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
            set { SetProperty(LocCodeProperty, value); }
        }

        [ObjectModel.Label("LPN")]
        public static readonly Property<string> LpnProperty = P<SelectOnhandWoCritreia>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        /// <returns></returns>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<SelectOnhandWoCritreia>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号。
        /// </summary>
        /// <returns></returns>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Nullable, so "no state chosen" stays distinct from every OnhandState value.
        /// </summary>
        [ObjectModel.Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<SelectOnhandWoCritreia>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态。
        /// </summary>
        /// <returns></returns>
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        [ObjectModel.Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SelectOnhandWoCritreia>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目号。
        /// </summary>
        /// <returns></returns>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [ObjectModel.Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<SelectOnhandWoCritreia>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号。
        /// </summary>
        /// <returns></returns>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// Nullable bool, so the check has three values: unset, true and false.
        /// </summary>
        [ObjectModel.Label("忽略物料扩展属性")]
        public static readonly Property<bool?> IsIgnoreItemExtPropProperty = P<SelectOnhandWoCritreia>.Register(e => e.IsIgnoreItemExtProp);
        /// <summary>
        /// 忽略物料扩展属性。
        /// </summary>
        /// <returns></returns>
        public bool? IsIgnoreItemExtProp
        {
            get { return GetProperty(IsIgnoreItemExtPropProperty); }
            set { SetProperty(IsIgnoreItemExtPropProperty, value); }
        }

        [ObjectModel.Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<SelectOnhandWoCritreia>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性。
        /// </summary>
        /// <returns></returns>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Plain bool, so an unset value reads as false.
        /// </summary>
        [ObjectModel.Label("是否拣货库位")]
        public static readonly Property<bool> IsPickProperty = P<SelectOnhandWoCritreia>.Register(e => e.IsPick);
        /// <summary>
        /// 是否拣货库位。
        /// </summary>
        public bool IsPick { get { return GetProperty(IsPickProperty); } set { SetProperty(IsPickProperty, value); } }

        [ObjectModel.Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<SelectOnhandWoCritreia>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// 工单Id。
        /// </summary>
        public double? WorkOrderId
        {
            // Reads the nullable reference id from the store and converts it to double?.
            get { return GetRefNullableId(WorkOrderIdProperty).ToDoubleNullable(); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单对应对象。
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<SelectOnhandWoCritreia>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单对象。
        /// </summary>
        public WorkOrder WorkOrder
        {
            // WorkOrderProperty is registered against WorkOrderIdProperty. The entity and the id
            // therefore describe the same reference, and the entity is read and set through that
            // pairing.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Plain bool, so it is false unless a caller sets it.
        /// </summary>
        [ObjectModel.Label("仅显示工单可用库存")]
        public static readonly Property<bool> OnlyWorkProperty = P<SelectOnhandWoCritreia>.Register(e => e.OnlyWork);
        /// <summary>
        /// 是否工单库存。
        /// </summary>
        public bool OnlyWork { get { return GetProperty(OnlyWorkProperty); } set { SetProperty(OnlyWorkProperty, value); } }

        [ObjectModel.Label("可用项目号")]
        public static readonly Property<string> OnlyProjectNoProperty = P<SelectOnhandWoCritreia>.Register(e => e.OnlyProjectNo);
        /// <summary>
        /// 只可用库存项目号。
        /// </summary>
        /// <returns></returns>
        public string OnlyProjectNo
        {
            get { return GetProperty(OnlyProjectNoProperty); }
            set { SetProperty(OnlyProjectNoProperty, value); }
        }

        [ObjectModel.Label("是否BOMShow")]
        public static readonly Property<bool> IsBOMShowProperty = P<SelectOnhandWoCritreia>.Register(e => e.IsBOMShow);
        /// <summary>
        /// 是否BOMShow。
        /// </summary>
        public bool IsBOMShow { get { return GetProperty(IsBOMShowProperty); } set { SetProperty(IsBOMShowProperty, value); } }

        /// <summary>
        /// Nullable, so an empty quantity stays distinct from zero.
        /// </summary>
        [ObjectModel.Label("报工数量")]
        public static readonly Property<decimal?> ReportQtyProperty = P<SelectOnhandWoCritreia>.Register(e => e.ReportQty);
        /// <summary>
        /// 报工数量。
        /// </summary>
        public decimal? ReportQty
        {
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        /// <summary>
        /// Nullable, so no date chosen is kept distinct from any real date.
        /// </summary>
        [ObjectModel.Label("SAP交易日期")]
        public static readonly Property<DateTime?> TransDateProperty = P<SelectOnhandWoCritreia>.Register(e => e.TransDate);
        /// <summary>
        /// SAP交易日期。
        /// </summary>
        public DateTime? TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }
        #endregion
        /// <summary>
        /// Filtering, joining and paging are all left to the controller, which receives this object
        /// with every condition set above.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShippingOrderController>().GetSelectOnhandWoViewModels(this);
        }
    }
}
