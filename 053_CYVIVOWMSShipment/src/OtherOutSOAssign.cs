/*
 * Models one assignment record of an other-outbound order, stored in SHIPPING_ORDER_ASSIGN. It
 * holds two reference ids: a strong one to the OtherOutSO header and an implicit one to an
 * OtherOutSODetail line. Each id is paired with a RegisterRef property that resolves the entity
 * from that id. The other members are read-only view properties whose values are read along those
 * two references. Order number and state come from the header; line number and the appointed area,
 * location and lot come from the detail line. The config maps all properties and excludes two
 * quantity properties from columns.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// OtherOutSOAssign
    /// 发运单分配信息（其他出库）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("AssignerId")]
    [Label("发运单分配信息（其他出库）")]

    public partial class OtherOutSOAssign : ShippingOrderAssignBase
    {        
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<OtherOutSOAssign>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Strong);
        /// <summary>
        /// The getter casts the result of GetRefId to double. That cast throws if the boxed value
        /// is null or of another numeric type.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// ShippingOrder
        /// </summary>
        public static readonly RefEntityProperty<OtherOutSO> ShippingOrderProperty = P<OtherOutSOAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// ShippingOrderProperty was registered against ShippingOrderIdProperty, so reading or
        /// setting this entity works on the same link as the id above.
        /// </summary>
        public OtherOutSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        /// <summary>
        /// 发运单明细ID
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<OtherOutSOAssign>.RegisterRefId(e => e.ShippingOrderDetailId, ReferenceType.Implicit);
        /// <summary>
        /// This reference is registered as ReferenceType.Implicit, unlike the Strong link to the
        /// header.
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }
        /// <summary>
        /// ShippingOrderDetail
        /// </summary>
        public static readonly RefEntityProperty<OtherOutSODetail> ShippingOrderDetailProperty = P<OtherOutSOAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public OtherOutSODetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }
        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<OtherOutSOAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        /// <summary>
        /// The value comes from the path ShippingOrder.No given to RegisterView. There is no
        /// setter, so it changes only when the header's number changes.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<OtherOutSOAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        /// <summary>
        /// Follows the same pattern and reads OrderState from the referenced header.
        /// </summary>
        public ShippingOrderState State
        {
            get { return GetProperty(StateProperty); }
        }
        /// <summary>
        /// 发运单明细行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<OtherOutSOAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        /// <summary>
        /// Reads LineNo through the detail reference rather than the header.
        /// </summary>
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        /// <summary>
        /// 指定库区
        /// </summary>
        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<OtherOutSOAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);

        /// <summary>
        /// Typed double? to match ShippingOrderDetail.AppointStorageAreaId, so a null on the detail
        /// line comes through unchanged.
        /// </summary>
        public double? AppointStorageAreaId
        {
            get { return GetProperty(AppointStorageAreaIdProperty); }
        }
        /// <summary>
        /// 指定库位
        /// </summary>
        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<OtherOutSOAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);

        /// <summary>
        /// Read from the detail line's AppointStorageLocationId, typed double? like its source.
        /// </summary>
        public double? AppointStorageLocationId
        {
            get { return GetProperty(AppointStorageLocationIdProperty); }
        }
        /// <summary>
        /// 指定批次
        /// </summary>
        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<OtherOutSOAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);

        /// <summary>
        /// Read from the detail line's AppointLotId, typed double? like its source.
        /// </summary>
        public double? AppointLotId
        {
            get { return GetProperty(AppointLotIdProperty); }
        }
    }
    
    /// <summary>
    /// OtherOutSOAssignConfig
    /// </summary>
    internal class OtherOutSOAssignConfig : EntityConfig<OtherOutSOAssign>
    {
        protected override void ConfigMeta()
        {
            // Every property is mapped first. The calls after it set Remark to 4000 characters and
            // keep AssignQtyExt and HandleQty out of the table.
            Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();

            Meta.Property(OtherOutSOAssign.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OtherOutSOAssign.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(OtherOutSOAssign.HandleQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
