/*
 * Runs after a SaleOutSODetail is saved. An insert or update of a detail on a Return order with a
 * positive PurchaseOrderDetailId calls UpdatePoDetailReturnQty. A delete calls
 * DeleteDetailDeleteAssign with the detail's id.
 */
using System;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 发运明细(销售出库)保存后事件
	/// </summary>
	[System.ComponentModel.DisplayName("发运明细(销售出库)保存后事件")]
	[System.ComponentModel.Description("发运明细(销售出库)保存后回写采购订单明细行数量")]
	public class SaleOutSODetailSubmitted : CYVIVO.Domain.OnSubmitted<SaleOutSODetail>
	{
		protected override void Invoke(SaleOutSODetail entity, CYVIVO.Domain.EntitySubmittedEventArgs e)
		{
            if (e != null && entity != null)
            {
                if (e.Action == Domain.SubmitAction.Insert || e.Action == Domain.SubmitAction.Update)
                {
                    // entity.ShippingOrder must be reachable for this check. Any other order type,
                    // or a purchase-order detail id that is null or not above zero, skips the
                    // update.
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
