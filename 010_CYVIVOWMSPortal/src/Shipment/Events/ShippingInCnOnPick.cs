/*
 * When a picking assignment is inserted, adds its picked quantity to the PickQty of the domestic
 * shipping line that belongs to the same shipping order detail. Updates and deletes of assignments
 * are ignored, so edited or removed picks do not change PickQty.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Portal.Shipment.Events
{
    public class ShippingInCnOnPick : OnSubmitted<ShippingOrderAssign>
    {
        protected override void Invoke(ShippingOrderAssign entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert)
            {
                // Only the first matching line is incremented; with no match, the pick is not
                // recorded.
                var shippingInCns = DB.Query<ShippingInCnDetail>()
                    .Where(t => t.ShippingOrderDetailId == entity.ShippingOrderDetailId)
                    .FirstOrDefault();
                if (shippingInCns != null)
                {
                    // Nulls count as zero, so a stored 5 plus a pick of 3 gives 8.
                    shippingInCns.PickQty = shippingInCns.PickQty.GetValueOrDefault() + entity.PickingQty.GetValueOrDefault();
                    RepositoryFactory.Save(shippingInCns);
                }


            }
        }
    }
}
