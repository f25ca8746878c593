/*
 * Registers a handler that runs on purchase order lines after they are submitted; its body does
 * nothing.
 */
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.PO.PurchaseOrders
{
	[DisplayName("订单明细保存物料扩展属性")]
	[Description("订单明细保存物料扩展属性")]
	public class PurchaseOrderDetailSubmitted : OnSubmitted<PurchaseOrderDetail>
	{
		protected override void Invoke(PurchaseOrderDetail entity, EntitySubmittedEventArgs e)
		{
		}
	}
}
