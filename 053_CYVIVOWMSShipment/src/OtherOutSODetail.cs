/*
 * Models a detail line of an other-outbound order as a child entity stored in SHIPPING_ORDER_DTL.
 * Its own link is a strong reference id to the OtherOutSO header, paired with a property that
 * resolves the header entity. Every other member declared here is a read-only view whose path
 * starts at ShippingOrder. This lets a line expose header facts without copying them, such as
 * number, state, warehouse, owner, supplier and several flags. Three views go one step further,
 * through the header's Transaction or ShippingWareHouse. The config maps all properties, limits
 * OrderNo, and excludes a series of quantity, date, batch and on-hand properties from columns.
 */
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// OtherOutSODetail
    /// 发运单明细（其他出库）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("发运单明细（其他出库）")]
    [DisplayMember("LineNo")]
    public partial class OtherOutSODetail : ShippingOrderDetailBase
    {
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<OtherOutSODetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Strong);
        /// <summary>
        /// Ties the line to its header. The getter casts the result of GetRefId to double, so the
        /// stored id must be a boxed double when read.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// ShippingOrder
        /// </summary>
        public static readonly RefEntityProperty<OtherOutSO> ShippingOrderProperty = P<OtherOutSODetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// Resolves the header from ShippingOrderIdProperty. Every view property below starts its
        /// path at this reference.
        /// </summary>
        public OtherOutSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// 允许部分出库
        /// </summary>
        public static readonly Property<bool> IsPartShippingProperty = P<OtherOutSODetail>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
        /// <summary>
        /// Mirrors the header's IsPartShipping. Unlike the other views here, it carries no Label
        /// attribute.
        /// </summary>
        public bool IsPartShipping
        {
            get { return GetProperty(IsPartShippingProperty); }
        }

        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<OtherOutSODetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);    
        /// <summary>
        /// Reads the header's No. It is read-only, so change it on the header.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<OtherOutSODetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);
        /// <summary>
        /// The path has two steps, ShippingOrder.Transaction.Name, so it depends on both the header
        /// and the header's Transaction reference.
        /// </summary>
        public string TransactionName
        {
            get { return GetProperty(TransactionNameProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty = P<OtherOutSODetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        /// <summary>
        /// Also a two-step path, through the header's ShippingWareHouse to its Code.
        /// ShippingWarehouseId below instead reads the id stored on the header.
        /// </summary>
        public string ShippingWareHouseCode
        {
            get { return GetProperty(ShippingWareHouseCodeProperty); }
        }

        /// <summary>
        /// 发运单状态
        /// </summary>
        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<OtherOutSODetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);
        /// <summary>
        /// Reads the header's OrderState, the same source as the State view on OtherOutSOAssign.
        /// </summary>
        public ShippingOrderState ShippingOrderState
        {
            get { return GetProperty(ShippingOrderStateProperty); }
        }

        /// <summary>
        /// 工单备料单号
        /// </summary>
        [Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty = P<OtherOutSODetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);
        /// <summary>
        /// Read from the header's RequireNo.
        /// </summary>
        public string RequireNo
        {
            get { return GetProperty(RequireNoProperty); }
        }

        /// <summary>
        /// 发运仓
        /// </summary>
        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<OtherOutSODetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
        /// <summary>
        /// Typed as non-nullable double, matching ShippingWareHouseId on the header.
        /// </summary>
        public double ShippingWarehouseId
        {
            get { return GetProperty(ShippingWarehouseIdProperty); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<OtherOutSODetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        /// <summary>
        /// Reads the header's OrderType.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<OtherOutSODetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
        /// <summary>
        /// Reads the header's ShipperCode as a string.
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
        }

        /// <summary>
        /// 单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<OtherOutSODetail>.RegisterView(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);
        /// <summary>
        /// Pairs with TransactionName and uses the same two-step path, but ends at Code.
        /// </summary>
        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
        }

        /// <summary>
        /// 按包装分配
        /// </summary>
        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty = P <OtherOutSODetail>.RegisterView(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);
        /// <summary>
        /// Reads the header's IsPickByPackage flag.
        /// </summary>
        public bool IsPickByPackage
        {
            get { return GetProperty(IsPickByPackageProperty); }
        }
		
        /// <summary>
        /// 供应商ID
        /// </summary>
        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<OtherOutSODetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);
        /// <summary>
        /// Typed double? so that a null SupplierId on the header carries through.
        /// </summary>
        public double? SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
        }

        /// <summary>
        /// 是否引用工单
        /// </summary>
        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty = P<OtherOutSODetail>.RegisterView(e => e.IsWo, p => p.ShippingOrder.IsWo);
        /// <summary>
        /// Reads the header's IsWo flag.
        /// </summary>
        public bool IsWo
        {
            get { return GetProperty(IsWoProperty); }
        }

        /// <summary>
        /// 是否允许超发
        /// </summary>
        [Label("是否允许超发")]
        public static readonly Property<bool> IsWoShipProperty = P<OtherOutSODetail>.RegisterView(e => e.IsWoShip, p => p.ShippingOrder.IsWoShip);
        /// <summary>
        /// 是否允许超发
        /// </summary>
        public bool IsWoShip
        {
            // Reads the header's IsWoShip flag through the registered view.
            get { return GetProperty(IsWoShipProperty); }
        }
    }

    
    /// <summary>
    /// OtherOutSODetailConfig
    /// </summary>
    internal class OtherOutSODetailConfig : EntityConfig<OtherOutSODetail>
    {
        protected override void ConfigMeta()
        {
            {
                // Every property is mapped onto SHIPPING_ORDER_DTL first, and the calls below
                // adjust or exclude single properties.
                Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();

                // Limits the OrderNo column to 160 characters.
                Meta.Property(OtherOutSODetail.OrderNoProperty).ColumnMeta.HasLength(160);

                // The four Ext quantity properties get no column in SHIPPING_ORDER_DTL.
                Meta.Property(OtherOutSODetail.ExpectQtyExtProperty).DontMapColumn();
                Meta.Property(OtherOutSODetail.AssignQtyExtProperty).DontMapColumn();
                Meta.Property(OtherOutSODetail.PickingQtyExtProperty).DontMapColumn();
                Meta.Property(OtherOutSODetail.ShippingQtyExtProperty).DontMapColumn();

                // The product-date, invalid-date and collect-date flags are also kept out of the
                // table.
                Meta.Property(OtherOutSODetail.IsProductDateProperty).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsInvalidDateProperty).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsCollectDateProperty).DontMapColumn();

                // IsProductBatch and IsBatchArr05 through IsBatchArr12 are unmapped, so none of
                // these flags is stored.
                Meta.Property(OtherOutSODetail.IsProductBatchProperty).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr05Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr06Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr07Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr08Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr09Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr10Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr11Property).DontMapColumn();
                Meta.Property(OtherOutSODetail.IsBatchArr12Property).DontMapColumn();

                // OnhandQty gets no column either. EnablePhantoms is called last, after every
                // property adjustment.
                Meta.Property(OtherOutSODetail.OnhandQtyProperty).DontMapColumn();
                Meta.EnablePhantoms();
            }
        }

    }
}
