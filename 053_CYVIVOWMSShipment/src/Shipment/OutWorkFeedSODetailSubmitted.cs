/*
 * Runs after an OutWorkFeedSODetail is saved and hands the work to ShippingOrderService. When the
 * detail's order is a Return and PurchaseOrderDetailId is above zero, an insert or update calls
 * UpdatePoDetailReturnQty. A delete calls DeleteDetailDeleteAssign with the detail id.
 */
using System;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 发运明细(外协工单发料)保存后事件
    /// </summary>
    [System.ComponentModel.DisplayName("发运明细(外协工单发料)保存后事件")]
    [System.ComponentModel.Description("发运明细(外协工单发料)保存后回写采购订单明细行数量")]
    public class OutWorkFeedSODetailSubmitted : CYVIVO.Domain.OnSubmitted<OutWorkFeedSODetail>
    {
        protected override void Invoke(OutWorkFeedSODetail entity, CYVIVO.Domain.EntitySubmittedEventArgs e)
		{
            if (e != null && entity != null)
            {
                if (e.Action == Domain.SubmitAction.Insert || e.Action == Domain.SubmitAction.Update)
                {
                    // The order is read through entity.ShippingOrder, so it must be reachable.
                    // Non-Return orders, and a null or zero purchase-order detail id, leave the
                    // purchase order untouched.
                    if (entity.ShippingOrder.OrderType == CYVIVO.Core.Enums.OrderType.Return && entity.PurchaseOrderDetailId.HasValue && entity.PurchaseOrderDetailId > 0)
                    {
                        AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.ShippingOrderService>().UpdatePoDetailReturnQty(entity);
                    }
                }
                else if (e.Action == Domain.SubmitAction.Delete)
                {
                    CYVIVO.WMS.Shipment.ShippingOrderService shippingOrderService = AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.ShippingOrderService>();
                    shippingOrderService.DeleteDetailDeleteAssign(entity.Id);
                }
            }
		}
	}
}
