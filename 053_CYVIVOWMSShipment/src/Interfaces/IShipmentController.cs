/*
 * Flags the shipping orders behind the given requisition numbers as cancel-requested and saves
 * them inside an autonomous WMS transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Shipment.Interfaces
{
	public class IShipmentController : DomainController, IRequireCancelEvent
	{
		public void UpdateSoRequireCancelInfos(List<string> reqNos)
		{
			var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderByRequireNos(reqNos);
			using (var auto = DbAccesserFactory.AutonomousTransactionScope("WMS"))
			{
				// If any order has already been delivered, no order is flagged, and the message
				// lists the distinct source numbers found in reqNos.
				if (shippingOrders.Any(p => p.OrderState == ShippingOrderState.Delivery))
					throw new ValidationException("备料单号:[{0}]对应的发运单已发货,不能进行取消".L10nFormat(
						string.Join(",", shippingOrders.Where(p => reqNos.Contains(p.SourceNo)).Select(p => p.SourceNo).Distinct().ToList())));
				shippingOrders.ForEach(p =>
				{
					p.IsReqCancel = true;
				});
				RepositoryFactory.Save(shippingOrders);
				// Complete is reached only after the save succeeds.
				auto.Complete();
			}
		}
	}
}
