/*
 * Defines one assignment row of a virtual-warehouse shipping order. It stores a Parent reference
 * to a VirtualWhOutSo and a Normal reference to one of that order's VirtualWhOutSoDetail lines.
 * Its read-only view properties fetch their values through those two references, with order-level
 * facts taken from the order and line-level facts taken from the detail. None of the view
 * properties has a setter, so changing what they show means changing the order or the detail line.
 * The config maps the row to SHIPPING_ORDER_ASSIGN, sizes Remark at 4000 and keeps AssignQtyExt
 * and HandleQty out of the table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 订单分配单
    /// </summary>	
    [RootEntity]
    [DisplayMember(nameof(AssignerId))]
    [Label("订单分配")]
    [Serializable]
    public class VirtualWhOutSoAssign : ShippingOrderAssignBase
    {

        // 发运单
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<VirtualWhOutSoAssign>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent); public static readonly RefEntityProperty<VirtualWhOutSo> ShippingOrderProperty = P<VirtualWhOutSoAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// Id of the owning order. It is non-nullable and cast from GetRefId to double, so an
        /// assignment is expected to always carry an order, unlike the nullable ids in the criteria
        /// class, which use GetRefNullableId.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the same reference; it is tied to the id through ShippingOrderIdProperty,
        /// so the id and the entity describe one link.
        /// </summary>
        public VirtualWhOutSo ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        // 行号
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<VirtualWhOutSoAssign>.RegisterRefId(e => e.ShippingOrderDetailId, ReferenceType.Normal); public static readonly RefEntityProperty<VirtualWhOutSoDetail> ShippingOrderDetailProperty = P<VirtualWhOutSoAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        /// <summary>
        /// Detail line this row assigns against. It is a Normal reference, so only the order, not
        /// the line, is the row's parent.
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the detail-line reference, paired with ShippingOrderDetailIdProperty.
        /// </summary>
        public VirtualWhOutSoDetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }
        // 发运单号
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        /// <summary>
        /// View property: RegisterView reads it from ShippingOrder.No, so its value depends on the
        /// order reference and it cannot be set on the row.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty<string>(ShippingOrderNoProperty); }
        }
        // 订单类型
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty<OrderType>(OrderTypeProperty); }
        }
        // 发运仓
        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
        /// <summary>
        /// Read from the order's ShippingWareHouseId (capital H on the order side). It is a plain
        /// double, not a reference, so no Warehouse entity is exposed here.
        /// </summary>
        public double ShippingWarehouseId
        {
            get { return GetProperty<double>(ShippingWarehouseIdProperty); }
        }
        // 仓库编码
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.WarehouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        /// <summary>
        /// Two-step path: from the order to its ShippingWareHouse, then that warehouse's Code.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty<string>(WarehouseCodeProperty); }
        }
        // 状态
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        /// <summary>
        /// This is the order's OrderState, shown on every assignment row of that order, not a state
        /// kept per row.
        /// </summary>
        public ShippingOrderState State
        {
            get { return GetProperty<ShippingOrderState>(StateProperty); }
        }
        // 行号
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        /// <summary>
        /// The line number comes from the referenced detail line, not from the order.
        /// </summary>
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty<string>(ShippingOrderDetailLineNoProperty); }
        }
        // 明细订货数
        [Label("明细订货数")]
        public static readonly Property<decimal> SoDtlExpectQtyProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.SoDtlExpectQty, p => p.ShippingOrderDetail.ExpectQty);
        /// <summary>
        /// Ordered quantity of the whole detail line, not of this row; several rows pointing at one
        /// line all show the same value.
        /// </summary>
        public decimal SoDtlExpectQty
        {
            get { return GetProperty<decimal>(SoDtlExpectQtyProperty); }
        }
        // 明细分配数
        [Label("明细分配数")]
        public static readonly Property<decimal> SoDtlAssignQtyProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.SoDtlAssignQty, p => p.ShippingOrderDetail.AssignQty);
        /// <summary>
        /// Assigned total of the referenced detail line, as held on the line; like SoDtlExpectQty
        /// it is a line-level figure repeated on each row.
        /// </summary>
        public decimal SoDtlAssignQty
        {
            get { return GetProperty<decimal>(SoDtlAssignQtyProperty); }
        }
        // 指定库区
        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);
        /// <summary>
        /// Nullable because the detail line may have no appointed storage area; the value then
        /// reads as null.
        /// </summary>
        public double? AppointStorageAreaId
        {
            get { return GetProperty<double?>(AppointStorageAreaIdProperty); }
        }
        // 指定库位
        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);
        /// <summary>
        /// Appointed location from the detail line; null when the line names none.
        /// </summary>
        public double? AppointStorageLocationId
        {
            get { return GetProperty<double?>(AppointStorageLocationIdProperty); }
        }
        // 指定批次
        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
        /// <summary>
        /// Appointed lot id from the detail line; null when the line names none.
        /// </summary>
        public double? AppointLotId
        {
            get { return GetProperty<double?>(AppointLotIdProperty); }
        }
        // 指定LPN
        [Label("指定LPN")]
        public static readonly Property<string> AppointLpnProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.AppointLpn, p => p.ShippingOrderDetail.AppointLpn);
        /// <summary>
        /// Appointed LPN from the detail line, kept as a string rather than an id.
        /// </summary>
        public string AppointLpn
        {
            get { return GetProperty<string>(AppointLpnProperty); }
        }
        // 货主
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
        /// <summary>
        /// Shipper code is taken from the order, unlike the appointment fields around it, which
        /// come from the detail line.
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty<string>(ShipperCodeProperty); }
        }
        // 项目号
        [Label("项目号")]
        public static readonly Property<string> AppointProjectProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.AppointProject, p => p.ShippingOrderDetail.AppointProject);
        /// <summary>
        /// Project number appointed on the detail line.
        /// </summary>
        public string AppointProject
        {
            get { return GetProperty<string>(AppointProjectProperty); }
        }
        // 任务号
        [Label("任务号")]
        public static readonly Property<string> AppointTaskNoProperty = P<VirtualWhOutSoAssign>.RegisterView(e => e.AppointTaskNo, p => p.ShippingOrderDetail.AppointTaskNo);
        /// <summary>
        /// Task number appointed on the detail line.
        /// </summary>
        public string AppointTaskNo
        {
            get { return GetProperty<string>(AppointTaskNoProperty); }
        }

    }
    #region Config 类
    internal class VirtualWhOutSoAssignConfig : EntityConfig<VirtualWhOutSoAssign>
    {
        protected override void ConfigMeta()
        {

            Meta.MapTable("SHIPPING_ORDER_ASSIGN")
                .MapAllProperties();
            Meta.Property(ShippingOrderAssignBase.RemarkProperty).ColumnMeta.HasLength(4000);
            // AssignQtyExt and HandleQty are base-class properties with no column in
            // SHIPPING_ORDER_ASSIGN, so they are dropped from the mapping after MapAllProperties.
            Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
    #endregion Config 类


}
