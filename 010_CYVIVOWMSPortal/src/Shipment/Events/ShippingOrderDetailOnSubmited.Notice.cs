/*
 * Part of the shipping order detail submit handler; the method finds the notice detail, updates
 * and saves it, then recomputes and saves its notice.
 */
using CYVIVO.Domain;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.WMS.Shipment;
using System.Linq;

namespace CYVIVO.WMS.Portal.Shipment.Events
{
    public partial class ShippingOrderDetailOnSubmited
    {
        /// <summary>
        /// 回写发货通知：发运单明细关联的通知明细记下发运/取消数量与行状态，再重算通知的发货状态；
        /// 发运单明细删除时解除关联并回到待发货
        /// </summary>
        private void RefenceShippingNotice(ShippingOrderDetail entity, SubmitAction action)
        {
            var planId = entity.ShippingNoticePlanId.Value;
            // Prefers the notice detail already linked to this order detail, and falls back to the
            // first detail of the same notice plan when none is linked yet.
            var detail = DB.Query<ShippingNoticeDetail>().Where(t => t.ShippingOrderDetailId == entity.Id).FirstOrDefault()
                ?? DB.Query<ShippingNoticeDetail>().Where(t => t.NoticePlanId == planId).FirstOrDefault();
            // With no matching detail, nothing is saved and the notice state is not recalculated.
            if (detail == null) return;

            if (action == SubmitAction.Delete)
            {
                detail.ShippingOrderDetailId = null;
                detail.ShippingQty = 0;
                detail.LineState = LineState.Shipping;
            }
            else
            {
                detail.ShippingOrderDetailId = entity.Id;
                detail.ShippingQty = entity.ShippingQty;
                // Example: ShippingQty 6, CancelQty 4 and SaleOutQty 10 give 10 ≥ 10, so Shipped;
                // with CancelQty 3 the sum is 9, so PartialShipped.
                detail.CancelQty = entity.CancelQty;
                // Order states not covered by either branch change only the link and quantities,
                // and LineState stays as it was.
                if (entity.OrderState == ShippingOrderState.Closed || entity.OrderState == ShippingOrderState.Cancel)
                {
                    detail.LineState = LineState.Cancel;
                }
                else if (entity.OrderState == ShippingOrderState.PartialShipped || entity.OrderState == ShippingOrderState.Shipped)
                {
                    // 发运数 + 取消数达到销售数量为发货完成，否则部分发货
                    detail.LineState = detail.ShippingQty + detail.CancelQty >= detail.SaleOutQty ? LineState.Shipped : LineState.PartialShipped;
                }
            }
            RepositoryFactory.Save(detail);

            var notice = RF.GetById<ShippingNotice>(detail.ShippingNoticeId);
            // A missing notice ends the call after the detail has already been saved.
            if (notice == null) return;
            SetState(notice);
            RepositoryFactory.Save(notice);
        }
    }
}
