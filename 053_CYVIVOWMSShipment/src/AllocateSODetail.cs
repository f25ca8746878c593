/*
 * Child line of an allocation shipping order that links to its parent AllocateSO through a strong
 * reference id and exposes parent fields as read-only view properties. Each view property is
 * registered with a path that starts at ShippingOrder, so its value comes from the parent, or from
 * deeper links such as Transaction and ShippingWareHouse, rather than from the line itself. The
 * shared detail fields come from ShippingOrderDetailBase. This class only adds the parent link and
 * these derived values, and none of the derived values has a setter.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [ChildEntity]
    [DisplayMember("LineNo")]
    [Label("发运单明细（调拨出库）")]
    public class AllocateSODetail : ShippingOrderDetailBase
    {
        /// <summary>
        /// Registered as a strong reference id of type double. ShippingOrderProperty below is built
        /// on this same property, so the id and the loaded entity are two views of one link.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<AllocateSODetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Strong);
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// Bound to ShippingOrderIdProperty, so the entity reference and the id name the same
        /// parent. Every view path below starts from this reference.
        /// </summary>
        public static readonly RefEntityProperty<AllocateSO> ShippingOrderProperty = P<AllocateSODetail>.RegisterRef<AllocateSO>(e => e.ShippingOrder, ShippingOrderIdProperty);
        public AllocateSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// View properties have only getters. The value follows the parent's IsPartShipping through
        /// the registered path, so changing it means changing the parent.
        /// </summary>
        public static readonly Property<bool> IsPartShippingProperty = P<AllocateSODetail>.RegisterView<bool>(e => e.IsPartShipping,p=>p.ShippingOrder.IsPartShipping);
        public bool IsPartShipping
        {
            get { return this.GetProperty(IsPartShippingProperty); }
        }

        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<AllocateSODetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
        }

        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<AllocateSODetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);
        public string TransactionName
        {
            get { return this.GetProperty(TransactionNameProperty); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty = P<AllocateSODetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        public string ShippingWareHouseCode
        {
            get { return this.GetProperty(ShippingWareHouseCodeProperty); }
        }

        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<AllocateSODetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);
        public ShippingOrderState ShippingOrderState
        {
            get { return this.GetProperty(ShippingOrderStateProperty); }
        }

        [Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty = P<AllocateSODetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);
        public string RequireNo
        {
            get { return this.GetProperty(RequireNoProperty); }
        }

        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<AllocateSODetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
        public double ShippingWarehouseId
        {
            get { return this.GetProperty(ShippingWarehouseIdProperty); }
        }

        [Label("订单类型")]
        public static readonly Property<Core.Enums.OrderType> OrderTypeProperty = P<AllocateSODetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public Core.Enums.OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
        }

        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<AllocateSODetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
        public string ShipperCode
        {
            get { return this.GetProperty(ShipperCodeProperty); }
        }

        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<AllocateSODetail>.RegisterView(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);
        public string TransactionCode
        {
            get { return this.GetProperty(TransactionCodeProperty); }
        }

        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty = P<AllocateSODetail>.RegisterView(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);
        public bool IsPickByPackage
        {
            get { return this.GetProperty(IsPickByPackageProperty); }
        }

        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<AllocateSODetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);
        public double? SupplierId
        {
            get { return this.GetProperty(SupplierIdProperty); }
        }

        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty = P<AllocateSODetail>.RegisterView(e => e.IsWo, p => p.ShippingOrder.IsWo);
        public bool IsWo
        {
            get { return this.GetProperty(IsWoProperty); }
        }

        [Label("是否允许超发")]
        public static readonly Property<bool> IsWoShipProperty = P<AllocateSODetail>.RegisterView(e => e.IsWoShip, p=>p.ShippingOrder.IsWoShip);
        public bool IsWoShip
        {
            get { return this.GetProperty(IsWoShipProperty); }
        }
    }
}
