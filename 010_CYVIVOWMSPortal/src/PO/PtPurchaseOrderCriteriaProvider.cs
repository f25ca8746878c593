/*
 * Serves advanced criteria queries for PtPurchaseOrder. It resolves the controller on each call
 * and returns GetPurchaseOrderAdvanced's supplier-restricted result as an untyped entity list.
 */
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Users;
using CYVIVO.CSM.Suppliers;


namespace CYVIVO.WMS.Portal.PO
{
	public class PtPurchaseOrderCriteriaProvider : ICriteriaQueryProvider
	{
		public CYVIVO.Domain.EntityList GetList(CriteriaQuery query)
		{
			return AppRuntime.Service.Resolve<PtPurchaseOrderController>().GetPurchaseOrderAdvanced(query);
		}
	}
}
