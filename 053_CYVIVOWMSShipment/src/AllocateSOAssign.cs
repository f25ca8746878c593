/*
 * Describes one assignment row of a transfer-out shipping order. Each row stores two keys: a
 * parent reference to its AllocateSO and a plain reference to one AllocateSODetail. Every other
 * property is a read-only view that reaches through those references. The views show the order
 * number and state, the detail line number, and the storage area, location and lot that the detail
 * appoints. They have no setters and follow whatever the referenced order or detail holds.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan;
using CYVIVO.Rbac;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Shipment
{
    ///<summary>发运单分配信息（调拨出库）</summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(AssignerId))]
    [Label("发运单分配信息（调拨出库）")]
    public class AllocateSOAssign : ShippingOrderAssignBase
    {
        #region Parent Property

        /// <summary>发运单号</summary>
        public static readonly IRefIdProperty  ShippingOrderIdProperty = P<AllocateSOAssign>.RegisterRefId<double>(e => e.ShippingOrderId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes the AllocateSO the owner of this row; ids across these
        /// entities are doubles.
        /// </summary>
        public double ShippingOrderId
        {
            get { return GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>发运单</summary>
        public static readonly RefEntityProperty<AllocateSO> ShippingOrderProperty = P<AllocateSOAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// Backed by ShippingOrderIdProperty, so the entity and the id describe the same order.
        /// </summary>
        public AllocateSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        #endregion

        /// <summary>发运单明细</summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<AllocateSOAssign>.RegisterRefId(e => e.ShippingOrderDetailId);
        /// <summary>
        /// Unlike ShippingOrderId this reference has no Parent type, so the detail is only pointed
        /// at and does not own the row.
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        /// <summary>发运单明细</summary>
        public static readonly RefEntityProperty<AllocateSODetail> ShippingOrderDetailProperty = P<AllocateSOAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public AllocateSODetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        /// <summary>发运单号</summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<AllocateSOAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        /// <summary>
        /// View of ShippingOrder.No with no setter; the value follows the referenced order.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>状态</summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<AllocateSOAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        /// <summary>
        /// Mirrors the parent order's OrderState, so every assignment row of one order reports the
        /// same state.
        /// </summary>
        public ShippingOrderState State
        {
            get { return GetProperty(StateProperty); }
        }

        /// <summary>发运单明细</summary>
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<AllocateSOAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        /// <summary>
        /// Line number taken from the referenced detail rather than from the order.
        /// </summary>
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        /// <summary>指定库区</summary>
        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<AllocateSOAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);
        /// <summary>
        /// Nullable, matching the detail's AppointStorageAreaId, so it is empty when the detail
        /// names no area.
        /// </summary>
        public double? AppointStorageAreaId
        {
            get { return GetProperty(AppointStorageAreaIdProperty); }
        }

        /// <summary>指定库位</summary>
        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<AllocateSOAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);
        /// <summary>
        /// Same pattern as the area view, read from the detail's appointed storage location.
        /// </summary>
        public double? AppointStorageLocationId
        {
            get { return GetProperty(AppointStorageLocationIdProperty); }
        }

        /// <summary>指定批次</summary>
        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<AllocateSOAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
        /// <summary>
        /// Same pattern again, read from the detail's appointed lot.
        /// </summary>
        public double? AppointLotId
        {
            get { return GetProperty(AppointLotIdProperty); }
        }
    }
}
