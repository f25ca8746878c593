/*
 * Runs after an AllocateSODetail is saved and passes the change on to ShippingOrderService. On
 * insert or update of a detail whose order is a Return with a positive purchase-order detail id,
 * it calls UpdatePoDetailReturnQty. On delete, it calls DeleteDetailDeleteAssign with the detail's
 * id.
 */
using System;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 发运明细(调拨出库)保存后事件
	/// </summary>
	[System.ComponentModel.DisplayName("发运明细(调拨出库)保存后事件")]
	[System.ComponentModel.Description("发运明细(调拨出库)保存后回写采购订单明细行数量")]
	public class AllocateSODetailSubmitted : CYVIVO.Domain.OnSubmitted<AllocateSODetail>
	{
		protected override void Invoke(AllocateSODetail entity, CYVIVO.Domain.EntitySubmittedEventArgs e)
		{
            if (e != null && entity != null)
            {
                if (e.Action == Domain.SubmitAction.Insert || e.Action == Domain.SubmitAction.Update)
                {
                    // This reads entity.ShippingOrder, so the detail's order must be reachable
                    // here. Other order types, or a null or zero PurchaseOrderDetailId, skip the
                    // write-back.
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
