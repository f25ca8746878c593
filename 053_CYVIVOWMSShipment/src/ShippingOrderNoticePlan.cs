/*
 * Exposes rows of the SHIPPING_ORDER_NOTICE_PLAN database view as a root entity. Each row pairs a
 * shipping order, given by its id and state, with a shipment plan id and two ERP keys. The config
 * class maps every property to a view column, turns on inventory-organization handling and
 * switches phantoms off.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [RootEntity]
    [Label("发运订单发货计划视图")]
    public class ShippingOrderNoticePlan : Entity<double>
    {
        /// <summary>
        /// 发运单Id
        /// </summary>
        [Label("发运单Id")]
        public static readonly Property<double> ShippingOrderIdProperty = P<ShippingOrderNoticePlan>.Register(e => e.ShippingOrderId);
        /// <summary>
        /// ShippingOrderId is a plain number, not a registered reference, so reading it loads no
        /// ShippingOrder entity.
        /// </summary>
        public double ShippingOrderId
        {
            get { return GetProperty(ShippingOrderIdProperty); }
            set { SetProperty(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// 发运单状态
        /// </summary>
        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> OrderStateProperty = P<ShippingOrderNoticePlan>.Register(e => e.OrderState);
        /// <summary>
        /// OrderState carries the order's ShippingOrderState as a column of the view row, next to
        /// the order id.
        /// </summary>
        public ShippingOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 发货计划Id
        /// </summary>
        [Label("发货计划Id")]
        public static readonly Property<double> ShipPlanIdProperty = P<ShippingOrderNoticePlan>.Register(e => e.ShipPlanId);
        public double ShipPlanId
        {
            get { return GetProperty(ShipPlanIdProperty); }
            set { SetProperty(ShipPlanIdProperty, value); }
        }

        /// <summary>
        /// ErpKey and ErpDtlKey carry keys from the ERP side as strings. Nothing in this class
        /// checks or parses them.
        /// </summary>
        [Label("ErpKey")]
        public static readonly Property<string> ErpKeyProperty = P<ShippingOrderNoticePlan>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        [Label("ErpDtlKey")]
        public static readonly Property<string> ErpDtlKeyProperty = P<ShippingOrderNoticePlan>.Register(e => e.ErpDtlKey);
        public string ErpDtlKey
        {
            get { return GetProperty(ErpDtlKeyProperty); }
            set { SetProperty(ErpDtlKeyProperty, value); }
        }
    }
 
    internal class ShippingOrderNoticePlanConfig : EntityConfig<ShippingOrderNoticePlan>
    {
        protected override void ConfigMeta()
        {
            // MapView rather than MapTable: the entity reads from a database view, and
            // MapAllProperties maps each property above to a column of that view.
            Meta.MapView("SHIPPING_ORDER_NOTICE_PLAN").MapAllProperties();
            
            Meta.EnableInvOrg();

            // Phantoms are disabled for this view, whereas both shipping order detail mappings
            // enable them.
            Meta.DisablePhantoms();
        }
    }
}
