/*
 * Query criteria for allocation shipping orders: the constructor presets date-only ranges of type
 * Last for release and delivery dates, and fetching hands the criteria to the shipping order
 * service.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment
{
	[Serializable, QueryEntity]
	[Label("调拨出库查询实体")]
	public class AllocateSOCriteria : ShippingOrderCriteria
	{
		public AllocateSOCriteria()
		{
			this.ReleaseDate = new DateRange()
			{
				DateTimePart = DateTimePart.Date,
				DateRangeType = DateRangeType.Last
			};
			this.DeliveryDate = new DateRange()
			{
				DateTimePart = DateTimePart.Date,
				DateRangeType = DateRangeType.Last
			};
			this.IsRecBillReturn = null;
		}

		protected override Domain.EntityList Fetch()
		{
			// The cast throws if AppRuntime.Service is not an IServiceResolver.
			return ((Services.IServiceResolver)AppRuntime.Service).Resolve<ShippingOrderService>().GetShippingOrderForCriter(this);
		}
	}
}
