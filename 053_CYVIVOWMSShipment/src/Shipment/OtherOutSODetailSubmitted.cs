/*
 * Runs after an OtherOutSODetail is saved. For a detail of a Return order that has a positive
 * purchase-order detail id, an insert or update calls UpdatePoDetailReturnQty. A delete instead
 * passes the detail id to DeleteDetailDeleteAssign.
 */
using System;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 发运明细(其他出库)保存后事件
	/// </summary>
	[System.ComponentModel.DisplayName("发运明细(其他出库)保存后事件")]
	[System.ComponentModel.Description("发运明细(其他出库)保存后回写采购订单明细行数量")]
	public class OtherOutSODetailSubmitted : CYVIVO.Domain.OnSubmitted<OtherOutSODetail>
	{
		protected override void Invoke(OtherOutSODetail entity, CYVIVO.Domain.EntitySubmittedEventArgs e)
		{
            if (e != null && entity != null)
            {
                if (e.Action == Domain.SubmitAction.Insert || e.Action == Domain.SubmitAction.Update)
                {
                    // entity.ShippingOrder is dereferenced, so the order must be reachable. A
                    // missing or zero PurchaseOrderDetailId, or any non-Return order type, means
                    // nothing is written back.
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
