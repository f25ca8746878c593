using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common.Users;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Portal.PO
{
	/// <summary>
	/// Serves purchase-order queries for the supplier portal.
	/// </summary>
	public class PtPurchaseOrderController : DomainController
	{

		/// <summary>
		/// Applies the criteria, then joins through SupplierUser to User, so only orders of
		/// suppliers linked to the current employee are returned.
		/// </summary>
		public virtual EntityList<PtPurchaseOrder> GetPurchaseOrderAdvanced(ObjectModel.CriteriaQuery criteriaQuery)
		{
			var q = this.Query<PtPurchaseOrder>().Where(criteriaQuery.Criteria);
			// The second join requires z.EmployeeId to equal AppRuntime.IdentityId. Without both
			// joins, a supplier user would see every supplier's orders.
			q.Join<CYVIVO.CSM.Suppliers.SupplierUser>((x, y) => x.SupplierId == y.SupplierId)
			 .Join<CYVIVO.CSM.Suppliers.SupplierUser,CYVIVO.Common.Users.User>((y, z) => y.UserId == z.Id && z.EmployeeId ==  AppRuntime.IdentityId);
			// Sorting is applied after filtering and before paging, so the pages follow the
			// requested order.
			q.OrderBy(criteriaQuery.OrderInfoList);

			// LoadWithViewProperty eager-loads the view properties, so list columns do not trigger
			// a separate load for each row.
			return q.ToList(criteriaQuery.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
	}
}
