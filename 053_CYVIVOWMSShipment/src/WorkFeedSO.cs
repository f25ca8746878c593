/*
 * Defines the work-order material issue document: the header entity, its assignment entity and the
 * table mappings for both. The header exposes two lists obtained through GetLazyList, the detail
 * lines and the assignment records. Each WorkFeedSOAssign points back to its header through a
 * master reference and to one detail line through a plain reference. The assignment's view
 * properties supply the header number and state, the detail line number, and the line's appointed
 * area, location and lot. A production batch attribute comes from the assignment's lot. Header and
 * assignment map onto the SHIPPING_ORDER and SHIPPING_ORDER_ASSIGN tables.
 */
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Root entity; condition queries use WorkFeedSOCriteria and WorkFeedSOBtPrintConfig is
    /// attached as its config.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(Shipment.WorkFeedSOCriteria))]
    [EntityWithConfig(typeof(Shipment.Configs.WorkFeedSOBtPrintConfig))]
    [DisplayMember("No")]
    [Label("工单发料")]
    /// <summary>
    /// 工单发料实体
    /// </summary>
    public class WorkFeedSO : ShippingOrderBase
    {
        /// <summary>
        /// Compile-time constant, so code that references it embeds the value when built.
        /// </summary>
        public const string FEED_REASON = "PROD_BLYY";//工单发料原因编码
        [Label("明细")]
        public static readonly ListProperty<EntityList<WorkFeedSODetail>> ShippingOrderDetailListProperty = P<WorkFeedSO>.RegisterList(e => e.ShippingOrderDetailList);
        /// <summary>
        /// Getter only; the detail list is obtained through GetLazyList and cannot be replaced by
        /// assignment, and the assignment list below works the same way.
        /// </summary>
        public EntityList<WorkFeedSODetail> ShippingOrderDetailList { get { return GetLazyList(ShippingOrderDetailListProperty); } }

        [Label("订单分配")]
        public static readonly ListProperty<EntityList<WorkFeedSOAssign>> ShippingOrderAssignListProperty = P<WorkFeedSO>.RegisterList(e => e.ShippingOrderAssignList);
        public EntityList<WorkFeedSOAssign> ShippingOrderAssignList { get { return GetLazyList(ShippingOrderAssignListProperty); } }
    }

    /// <summary>
    /// 工单发料选项配置
    /// </summary>
    internal class WorkFeedSOConfig : EntityConfig<WorkFeedSO>
    {
        /// <summary>
        /// Maps all properties to SHIPPING_ORDER and widens the address, cancel reason, transport
        /// company and remark text columns.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(ShippingOrderBase.RemarkProperty).ColumnMeta.HasLength(4000);

            // HasDetail and TransactionName are excluded so this mapping does not persist them as
            // columns.
            Meta.Property(ShippingOrderBase.HasDetailProperty).DontMapColumn();
            Meta.Property(ShippingOrderBase.TransactionNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 发运单分配信息（工单发料）实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("AssignerId")]
    [Label("发运单分配信息（工单发料）")]
    public class WorkFeedSOAssign : ShippingOrderAssignBase
    {
        /// <summary>
        /// Master reference to the header, which is how each assignment belongs to one WorkFeedSO.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<WorkFeedSOAssign>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Master);
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkFeedSO> ShippingOrderProperty = P<WorkFeedSOAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public WorkFeedSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// Plain reference, with no ReferenceType given, to the detail line this assignment serves,
        /// unlike the master reference above.
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<WorkFeedSOAssign>.RegisterRefId(e => e.ShippingOrderDetailId);
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkFeedSODetail> ShippingOrderDetailProperty = P<WorkFeedSOAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public WorkFeedSODetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<WorkFeedSOAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo { get { return GetProperty(ShippingOrderNoProperty); } }

        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<WorkFeedSOAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        public ShippingOrderState State { get { return GetProperty(StateProperty); } }

        /// <summary>
        /// Reads through ShippingOrderDetail, so it follows the referenced line; the area, location
        /// and lot ids below likewise come from that line's appointed values and are null where the
        /// line sets none.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<WorkFeedSOAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        public string ShippingOrderDetailLineNo { get { return GetProperty(ShippingOrderDetailLineNoProperty); } }

        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<WorkFeedSOAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);
        public double? AppointStorageAreaId { get { return GetProperty(AppointStorageAreaIdProperty); } }

        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<WorkFeedSOAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);
        public double? AppointStorageLocationId { get { return GetProperty(AppointStorageLocationIdProperty); } }

        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<WorkFeedSOAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
        public double? AppointLotId { get { return GetProperty(AppointLotIdProperty); } }

        /// <summary>
        /// Read through the assignment's own Lot reference, not through the detail line.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<WorkFeedSOAssign>.RegisterView(e => e.LotAtt04, p => p.Lot.LotAtt04);
        public string LotAtt04 { get { return GetProperty(LotAtt04Property); } }
    }

    /// <summary>
    /// 发运单分配信息（工单发料）选项配置
    /// </summary>
    internal class WorkFeedSOAssignConfig : EntityConfig<WorkFeedSOAssign>
    {
        /// <summary>
        /// Maps to SHIPPING_ORDER_ASSIGN with a 4000-length remark column; AssignQtyExt and
        /// HandleQty are kept out of the column mapping.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();
            Meta.Property(ShippingOrderAssignBase.RemarkProperty).ColumnMeta.HasLength(4000);

            Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
