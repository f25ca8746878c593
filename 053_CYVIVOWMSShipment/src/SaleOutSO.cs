/*
 * Defines the sales outbound order as a root entity built on ShippingOrderBase, adding lazily
 * loaded lists of its detail lines and assignment records plus a packing state. The config class
 * maps it onto the SHIPPING_ORDER table, sets lengths for long text columns and keeps computed
 * fields out of the table.
 */
using System;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.Shipment.Configs;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 销售出库
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SaleOutSOCriteria))]
    [EntityWithConfig(typeof(SaleOutSoSnDeliveryConfig))]
    [EntityWithConfig(typeof(SaleOutSoPrintConfig))]
    [DisplayMember(nameof(No))]
    [Label("销售出库")]
    public class SaleOutSO : ShippingOrderBase
    {
        /// <summary>
        /// 发运单明细
        /// </summary>
        public EntityList<SaleOutSODetail> ShippingOrderDetailList
        {
            // There is no setter, so callers change the contents of this list rather than
            // replacing it.
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }

        /// <summary>
        /// 订单分配
        /// </summary>
        public EntityList<SaleOutSOAssign> ShippingOrderAssignList
        {
            get { return GetLazyList(ShippingOrderAssignListProperty); }
        }

        /// <summary>
        /// 装箱状态
        /// </summary>
        public RePackingState RePackingState
        {
            // RePackingState is a plain registered property that the config does not exclude, so
            // MapAllProperties gives it a column.
            get { return GetProperty(RePackingStateProperty); }
            set { SetProperty(RePackingStateProperty, value); }
        }

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public SaleOutSO()
        {
        }

        /// <summary>
        /// 属性定义 - 明细 | 使用 RegisterList() 构造属性 | 子实体列表属性 | 懒加载
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<SaleOutSODetail>> ShippingOrderDetailListProperty = P<SaleOutSO>.RegisterList(e => e.ShippingOrderDetailList);

        /// <summary>
        /// 属性定义 - 订单分配 | 使用 RegisterList() 构造属性 | 子实体列表属性 | 懒加载
        /// </summary>
        [Label("订单分配")]
        public static readonly ListProperty<EntityList<SaleOutSOAssign>> ShippingOrderAssignListProperty = P<SaleOutSO>.RegisterList(e => e.ShippingOrderAssignList);

        /// <summary>
        /// 属性定义 - 装箱状态 | 使用 Register() 构造属性 | 普通属性
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<RePackingState> RePackingStateProperty = P<SaleOutSO>.Register(e => e.RePackingState);
    }

    /// <summary>
    /// Holds the persistence mapping for SaleOutSO: it maps the table first and then adjusts
    /// individual columns.
    /// </summary>
    internal class SaleOutSOConfig : EntityConfig<SaleOutSO>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so the lines below only change
            // lengths or remove columns from that full mapping.
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();
            Meta.Property(SaleOutSO.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(SaleOutSO.AddressProperty).ColumnMeta.HasLength(4000);
            // Free-text columns get explicit lengths: 4000 for reason and remark text, 480 for the
            // transport company.
            Meta.Property(SaleOutSO.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(SaleOutSO.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(SaleOutSO.RemarkProperty).ColumnMeta.HasLength(4000);
            /* 虚拟字段，不映射 */
            Meta.Property(SaleOutSO.HasDetailProperty).DontMapColumn();
            // TransactionName is a computed value, so it is removed here after MapAllProperties
            // added it.
            Meta.Property(SaleOutSO.TransactionNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
