/*
 * After a shipping order detail is submitted, details linked to a notice plan are handed, with the
 * submit action, to RefenceShippingNotice. SetState derives a notice's overall shipping state from
 * its non-cancelled lines.
 */
using CYVIVO.Domain;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.WMS.Shipment;
using System;
using System.ComponentModel;
using System.Linq;


namespace CYVIVO.WMS.Portal.Shipment.Events
{
    [DisplayName("发运单明细提交前事件")]
    [Description("发运单明细提交前事件,影响发货通知数据")]
    public partial class ShippingOrderDetailOnSubmited: OnSubmitted<ShippingOrderDetail>
    {
        protected override void Invoke(ShippingOrderDetail entity, EntitySubmittedEventArgs e)
        {
            var flag = entity.ShippingNoticePlanId.HasValue;
            if (flag)
            {
                RefenceShippingNotice(entity, e.Action);
            }
           
        }

        /// <summary>
        /// Only sets the property on the notice object and saves nothing. If any line is
        /// PartialShipped, or some but not all lines are Shipped, the state is PartialShipment. If
        /// every line is Shipped, including the case of no non-cancelled lines, the state is
        /// FullShipment. Otherwise the state is left unchanged; for example, two Open lines keep it
        /// as it was.
        /// </summary>
        private void SetState(ShippingNotice notice)
        {
            var details = notice.ShippingNoticeDetailList.Where(x => x.LineState != LineState.Cancel);
            if (details.Any(t => t.LineState == LineState.PartialShipped)
                || (details.Any(t => t.LineState == LineState.Shipped) && !details.All(t => t.LineState == LineState.Shipped)))
            {
                notice.ShippingState = ShippingState.PartialShipment;
            }
            else if (details.All(t => t.LineState == LineState.Shipped))
            {
                notice.ShippingState = ShippingState.FullShipment;
            }
        }
    }
}
