/*
 * Defines a sales-outbound shipping allocation record and maps it onto the SHIPPING_ORDER_ASSIGN
 * table. The record sits under a sales shipping order and points at one of that order's detail
 * lines. Each link is stored as a numeric id and resolved into an entity through a paired
 * reference property. Read-only view properties bring in the order number and state from the
 * order, and the line number and appointed storage area, location and lot from the detail line.
 * Callers can therefore read these values without loading either entity themselves.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>  
    /// 发运单分配（销售出库）
    /// 销售产品出库中，物料要到指定的客户
    /// 标准化工作的内容包括：发货数量核对、发货要求和发货操作。     
    /// </summary>
    [Serializable, RootEntity]
    [Label("发运单分配信息（销售出库）")]
    [DisplayMember(nameof(AssignerId))]
    public class SaleOutSOAssign : ShippingOrderAssignBase
    {
        /********** 引用 发运单 开始 **********/
        
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<SaleOutSOAssign>.RegisterRefId<double>(e => e.ShippingOrderId, ReferenceType.Parent);
        /// <summary>
        /// 发运单标识
        /// </summary>
        public double ShippingOrderId
        {
            // The stored id comes back as an object and is cast to double, which matches the
            // RegisterRefId<double> registration above; changing the id type means changing both
            // places.
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// Binds the SaleOutSO entity reference to ShippingOrderIdProperty as its key, so the
        /// entity is resolved from the stored parent id.
        /// </summary>
        public static readonly RefEntityProperty<SaleOutSO> ShippingOrderProperty = P<SaleOutSOAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// 发运销售单
        /// </summary>
        public SaleOutSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        
        /********** 引用 发运单明细 开始 **********/
        
        /// <summary>
        /// 发运单明细
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<SaleOutSOAssign>.RegisterRefId<double>(e => e.ShippingOrderDetailId);
        /// <summary>
        /// 发运单明细标识
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<SaleOutSODetail> ShippingOrderDetailProperty = P<SaleOutSOAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        /// <summary>
        /// 发运销售单明细
        /// </summary>
        public SaleOutSODetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }
        
        /********** 非数据库字段 开始 **********/
        #region Views
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<SaleOutSOAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// State is the parent order's OrderState, not a state kept on the allocation itself, and
        /// it is read through ShippingOrder, so it depends on ShippingOrderId being set.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<SaleOutSOAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        public ShippingOrderState State
        {
            get { return GetProperty(StateProperty); }
        }

        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<SaleOutSOAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        /// <summary>
        /// The three appointed values below are nullable ids read through ShippingOrderDetail, so
        /// they depend on ShippingOrderDetailId and can come through as null instead of zero.
        /// </summary>
        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<SaleOutSOAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);
        public double? AppointStorageAreaId
        {
            get { return GetProperty(AppointStorageAreaIdProperty); }
        }

        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<SaleOutSOAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);
        public double? AppointStorageLocationId
        {
            get { return GetProperty(AppointStorageLocationIdProperty); }
        }

        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<SaleOutSOAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
        public double? AppointLotId
        {
            get { return GetProperty(AppointLotIdProperty); }
        }
        #endregion Views
    }
    
    #region SaleOutSOAssignConfig
    
    internal class SaleOutSOAssignConfig : EntityConfig<SaleOutSOAssign>
    {
        protected override void ConfigMeta()
        {
            var tb = Meta.MapTable("SHIPPING_ORDER_ASSIGN");
            MetaExtension.MapAllProperties(tb);
            Meta.Property(p => p.Remark).ColumnMeta.HasLength(4000);
            // AssignQtyExt and HandleQty are inherited from ShippingOrderAssignBase but are
            // excluded from the column mapping done by MapAllProperties above, so their values are
            // not stored in SHIPPING_ORDER_ASSIGN.
            Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
