/*
 * Query object for supplier-return orders: the constructor sets starting filter values and Fetch
 * hands the whole criteria object to ShippingOrderService.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 供应商退货查询实体
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("供应商退货查询实体")]
	public partial class SupplierReturnSOCriteria : ShippingOrderCriteria
	{
        public SupplierReturnSOCriteria()
        {
            this.ReleaseDate = new DateRange
            {
                DateTimePart = DateTimePart.None,
                DateRangeType = DateRangeType.Literal
            };
            this.DeliveryDate = new DateRange
            {
                DateTimePart = DateTimePart.None,
                DateRangeType = DateRangeType.Literal
            };
            // Set to null rather than false so the criterion starts with neither value chosen.
            this.IsRecBillReturn= null;


        }
		protected override EntityList Fetch()
		{
			// The service is resolved anew on each fetch.
			return AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderForCriter(this);
		}
	}
}
