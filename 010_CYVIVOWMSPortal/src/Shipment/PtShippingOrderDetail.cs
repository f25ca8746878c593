/*
 * Portal-side child entity of PtShippingOrder that extends ShippingOrderDetail. It registers its
 * own parent id and reference properties so each detail is bound to the portal shipping order that
 * owns it.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.Common;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Portal.Shipment
{
    [Serializable]
    [DisplayMember("LineNo")]
    [LabelAttribute("发运单明细")]
    [ChildEntity]
    public class PtShippingOrderDetail : ShippingOrderDetail
    {
        /// <summary>
        /// ReferenceType.Parent marks the referenced order as the owning parent of this detail.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<PtShippingOrderDetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);
        /// <summary>
        /// Ties the entity reference to the id property above, so both describe the same parent.
        /// </summary>
        public static readonly RefEntityProperty<PtShippingOrder> ShippingOrderProperty = P<PtShippingOrderDetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

        public double ShippingOrderId
        {
            // The stored reference id is cast to double, the id type used here.
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        public PtShippingOrder ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
    }
}
