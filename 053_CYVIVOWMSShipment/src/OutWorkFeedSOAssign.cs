using System;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单分配信息（外协工单发料）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(AssignerId))]
    [Label("发运单分配信息（外协工单发料）")]
    public class OutWorkFeedSOAssign : ShippingOrderAssignBase
    {
        /// <summary>
        /// 发运单ID
        /// </summary>
        public double ShippingOrderId
        {
            // The id is registered as a Parent reference, so each allocation belongs to one
            // outbound order; the cast assumes the id is always set, which a parent link needs.
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// 发运单
        /// </summary>
        public OutWorkFeedSO ShippingOrder
        {
            // Returns the parent OutWorkFeedSO entity held under the same reference as
            // ShippingOrderId, so setting either one changes the other.
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        
        /// <summary>
        /// 发运单明细ID
        /// </summary>
        public double ShippingOrderDetailId
        {
            // A Normal (non-parent) reference to the order line; its value is not checked against
            // ShippingOrderId, so the two can name lines of different orders.
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// 发运单明细
        /// </summary>
		public OutWorkFeedSODetail ShippingOrderDetail
        {
            // Returns the line entity linked through ShippingOrderDetailId.
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            // Read-only view of the parent order's No; no setter because the value comes from the
            // order, not from this row.
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public ShippingOrderState State
        {
            // Order state seen through the parent order, so it changes whenever that order's
            // OrderState changes.
            get { return GetProperty(StateProperty); }
        }
        
        /// <summary>
        /// 行号
        /// </summary>
        public string ShippingOrderDetailLineNo
        {
            // View of the line's LineNo; it goes through ShippingOrderDetail, so it depends on
            // that reference being set.
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        /// <summary>
        /// 指定库区
        /// </summary>
        public double? AppointStorageAreaId
        {
            // Specified area, location and lot come from the line, not the allocation; an
            // allocation cannot override them here, and null means none was specified on the line.
            get { return GetProperty(AppointStorageAreaIdProperty); }
        }

        /// <summary>
        /// 指定库位
        /// </summary>
        public double? AppointStorageLocationId
        {
            get { return GetProperty(AppointStorageLocationIdProperty); }
        }

        /// <summary>
        /// 指定批次
        /// </summary>
        public double? AppointLotId
        {
            get { return GetProperty(AppointLotIdProperty); }
        }
        
        /// <summary>
        /// 默认构造方法
        /// </summary>
        public OutWorkFeedSOAssign()
        {
        }

        /// <summary>
        /// 属性定义 - 发运单ID | 使用 RegisterRefId() 构造属性
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<OutWorkFeedSOAssign>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);

        /// <summary>
        /// 属性定义 - 发运单 | 使用 RegisterRef() 构造属性
        /// </summary>
        public static readonly RefEntityProperty<OutWorkFeedSO> ShippingOrderProperty = P<OutWorkFeedSOAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

        /// <summary>
        /// 属性定义 - 发运单明细ID | 使用 RegisterRefId() 构造属性
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<OutWorkFeedSOAssign>.RegisterRefId(e => e.ShippingOrderDetailId, ReferenceType.Normal);

        /// <summary>
        /// 属性定义 - 发运单明细 | 使用 RegisterRef() 构造属性 
        /// </summary>
		public static readonly RefEntityProperty<OutWorkFeedSODetail> ShippingOrderDetailProperty = P<OutWorkFeedSOAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
		
		/// <summary>
        /// 属性定义 - 发运单号 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.NoProperty"/>
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<OutWorkFeedSOAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);

        /// <summary>
        /// 属性定义 - 状态 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.OrderStateProperty"/>
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<OutWorkFeedSOAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        
        /// <summary>
        /// 属性定义 - 行号 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单明细.<see cref="OutWorkFeedSODetail.LineNoProperty"/>
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<OutWorkFeedSOAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);

        /// <summary>
        /// 属性定义 - 指定库区 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单明细.<see cref="OutWorkFeedSODetail.AppointStorageAreaIdProperty"/>
        /// </summary>
        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<OutWorkFeedSOAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);

        /// <summary>
        /// 属性定义 - 指定库位 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单明细.<see cref="OutWorkFeedSODetail.AppointStorageLocationIdProperty"/>
        /// </summary>
        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<OutWorkFeedSOAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);

        /// <summary>
        /// 属性定义 - 指定批次 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单明细.<see cref="OutWorkFeedSODetail.AppointLotIdProperty"/>
        /// </summary>
        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<OutWorkFeedSOAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
    }

    /// <summary>
    /// Maps allocations of this order type to the shared allocation table.
    /// </summary>
    internal class OutWorkFeedSOAssignConfig : EntityConfig<OutWorkFeedSOAssign>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();
            // Remark column widened to 4000 characters.
            Meta.Property(OutWorkFeedSOAssign.RemarkProperty).ColumnMeta.HasLength(4000);
            /* 虚拟字段，不映射 */
            Meta.Property(OutWorkFeedSOAssign.AssignQtyExtProperty).DontMapColumn();
            // AssignQtyExt and HandleQty are computed at run time; DontMapColumn keeps them out of
            // inserts and selects, so they must be filled in code each time.
            Meta.Property(OutWorkFeedSOAssign.HandleQtyProperty).DontMapColumn();
            // Phantoms enabled, as on the detail and sales order entities, so they all share the
            // same handling of such rows.
            Meta.EnablePhantoms();
        }
    }

}
