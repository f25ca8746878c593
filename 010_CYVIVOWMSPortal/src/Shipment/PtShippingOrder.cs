/*
 * Portal shipping-order root entity built on the shared ShippingOrder. It is queried through
 * PtShippingOrderCriteria, shown by its No, and adds a portal detail list registered as a managed
 * list property.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Portal.Shipment
{
    /// <summary>
    /// 发运单实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PtShippingOrderCriteria))]
    [DisplayMember("No")]
    [Label("发运单")]
    public class PtShippingOrder : ShippingOrder
    {
        /// <summary>
        /// 明细属性
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<PtShippingOrderDetail>> ShippingOrderDetailListProperty = P<PtShippingOrder>.RegisterList(e => e.ShippingOrderDetailList);

        /// <summary>
        /// 明细
        /// </summary>

        public EntityList<PtShippingOrderDetail> ShippingOrderDetailList
        {
            // The list is not held in a field; it is loaded lazily through the registered list
            // property on first access.
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }
    }
}
