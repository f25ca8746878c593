/*
 * Defines one detail line of a sales-outbound shipping order and maps it onto the
 * SHIPPING_ORDER_DTL table. Each line stores the id of its owning SaleOutSO as a parent reference.
 * A long run of read-only view properties follows that reference to expose header data on the
 * line, including order number, state, type, warehouse, shipper, supplier, customer short name,
 * transaction name and code, and several header flags. RePackingQty is the only settable extra
 * property. The config keeps it out of the table mapping, along with a set of inherited quantity,
 * date and batch-attribute properties.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单明细（销售出库）
    /// </summary>
    [Serializable, ChildEntity]
    [DisplayMember(nameof(LineNo))]
    [Label("发运单明细（销售出库）")]
    public class SaleOutSODetail : ShippingOrderDetailBase
    {
        /********** 引用 销售发运单 开始 **********/
        
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<SaleOutSODetail>.RegisterRefId<double>(e => e.ShippingOrderId, ReferenceType.Parent);
        /// <summary>
        /// 发运单标识
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// Every view property below reads through this ShippingOrder reference, so all of them
        /// depend on ShippingOrderId being set.
        /// </summary>
        public static readonly RefEntityProperty<SaleOutSO> ShippingOrderProperty = P<SaleOutSODetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// 发运单
        /// </summary>
        public SaleOutSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        
        /********** 非数据库字段 开始 **********/
        #region Views
        public static readonly Property<bool> IsPartShippingProperty = P<SaleOutSODetail>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
        /// <summary>
        /// The value is taken from the header, so every line of the same order reports the same
        /// IsPartShipping value.
        /// </summary>
        public bool IsPartShipping
        {
            get { return GetProperty(IsPartShippingProperty); }
        }

        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<SaleOutSODetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// This view takes two hops, from the order to its Transaction and then to Name, so it also
        /// needs the order's transaction reference; TransactionCode further down follows the same
        /// path.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<SaleOutSODetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);
        public string TransactionName
        {
            get { return GetProperty(TransactionNameProperty); }
        }

        /// <summary>
        /// The code is read from the order's ShippingWareHouse entity, while ShippingWarehouseId
        /// below is the order's own stored id, so the two views take different paths to the same
        /// warehouse.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty = P<SaleOutSODetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        public string ShippingWareHouseCode
        {
            get { return GetProperty(ShippingWareHouseCodeProperty); }
        }

        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<SaleOutSODetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);
        public ShippingOrderState ShippingOrderState
        {
            get { return GetProperty(ShippingOrderStateProperty); }
        }

        [Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty = P<SaleOutSODetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);
        public string RequireNo
        {
            get { return GetProperty(RequireNoProperty); }
        }

        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<SaleOutSODetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
        public double ShippingWarehouseId
        {
            get { return GetProperty(ShippingWarehouseIdProperty); }
        }

        [Label("订单类型")]
        public static readonly Property<CYVIVO.Core.Enums.OrderType> OrderTypeProperty = P<SaleOutSODetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public CYVIVO.Core.Enums.OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<SaleOutSODetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
        }

        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<SaleOutSODetail>.RegisterView(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);
        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
        }

        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty = P<SaleOutSODetail>.RegisterView(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);
        public bool IsPickByPackage
        {
            get { return GetProperty(IsPickByPackageProperty); }
        }

        /// <summary>
        /// Declared as double?, so a supplier id that is absent on the header can come through as
        /// null instead of zero.
        /// </summary>
        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<SaleOutSODetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);
        public double? SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
        }

        /// <summary>
        /// IsWo and IsWoShip only mirror two separate header flags; nothing in this class checks or
        /// combines them.
        /// </summary>
        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty = P<SaleOutSODetail>.RegisterView(e => e.IsWo, p => p.ShippingOrder.IsWo);
        public bool IsWo
        {
            get { return GetProperty(IsWoProperty); }
        }

        [Label("是否允许超发")]
        public static readonly Property<bool> IsWoShipProperty = P<SaleOutSODetail>.RegisterView(e => e.IsWoShip, p => p.ShippingOrder.IsWoShip);
        public bool IsWoShip
        {
            get { return GetProperty(IsWoShipProperty); }
        }

        /// <summary>
        /// This is a two-step path through the order's Customer reference to its ShortName, like
        /// the transaction and warehouse views.
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustomerShortNameProperty = P<SaleOutSODetail>.RegisterView(e => e.CustomerShortName, p => p.ShippingOrder.Customer.ShortName);
        public string CustomerShortName
        {
            get { return GetProperty(CustomerShortNameProperty); }
        }

        /// <summary>
        /// Registered with Register and not RegisterView, so this is an ordinary settable value and
        /// is not derived from the header, even though it sits in the Views region. The config
        /// excludes it from the table, so it exists only on the in-memory entity.
        /// </summary>
        [Label("装箱数量")]
        public static readonly Property<Decimal> RePackingQtyProperty = P<SaleOutSODetail>.Register(e => e.RePackingQty);
        public Decimal RePackingQty
        {
            get { return GetProperty(RePackingQtyProperty); }
            set
            {
                SetProperty(RePackingQtyProperty, value);
            }
        }
        #endregion Views
    }
    
    #region SaleOutSODetailConfig
    
    internal class SaleOutSODetailConfig : EntityConfig<SaleOutSODetail>
    {
        protected override void ConfigMeta()
        {
            var tb = Meta.MapTable("SHIPPING_ORDER_DTL");
            MetaExtension.MapAllProperties(tb);
            // After MapAllProperties has mapped every property, OrderNo's column length is
            // overridden to 160.
            Meta.Property(SaleOutSODetail.OrderNoProperty).ColumnMeta
                 .HasLength(160);
            // The Ext quantities, the date and batch-attribute flags from IsProductDate through
            // IsBatchArr12, and OnhandQty are inherited from ShippingOrderDetailBase but given no
            // column. They are neither read from nor written to SHIPPING_ORDER_DTL.
            Meta.Property(ShippingOrderDetailBase.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.ShippingQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsProductDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsCollectDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsProductBatchProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr05Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr06Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr07Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr08Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr09Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr10Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr11Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr12Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.OnhandQtyProperty).DontMapColumn();
            Meta.Property(SaleOutSODetail.RePackingQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
