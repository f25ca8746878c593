/*
 * Answers purchase order searches for the portal. Results are limited to orders whose supplier is
 * linked through SupplierUser to a user whose EmployeeId equals the current identity.
 * GetPurchaseOrderAdvanced applies a generic criteria expression. GetPurchaseOrderExts builds
 * filters one field at a time, and when a detail-level condition is set it first collects matching
 * order ids from the details. Both methods then sort, page and eager-load view properties.
 */
using System;
using System.Linq;
using CYVIVO.PO.PurchaseOrders;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common.Users;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Portal.PO
{
	public class PtPurchaseOrderController : DomainController
	{

		public virtual EntityList<PtPurchaseOrder> GetPurchaseOrderAdvanced(ObjectModel.CriteriaQuery criteriaQuery)
		{
			var q = this.Query<PtPurchaseOrder>().Where(criteriaQuery.Criteria);
			// The two joins act as a visibility filter: they link the order's supplier to
			// SupplierUser, then SupplierUser to User for the current identity only, so orders of
			// unlinked suppliers are not returned.
			q.Join<CYVIVO.CSM.Suppliers.SupplierUser>((x, y) => x.SupplierId == y.SupplierId)
			 .Join<CYVIVO.CSM.Suppliers.SupplierUser,CYVIVO.Common.Users.User>((y, z) => y.UserId == z.Id && z.EmployeeId ==  AppRuntime.IdentityId);
			q.OrderBy(criteriaQuery.OrderInfoList);

			return q.ToList(criteriaQuery.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 按门户查询条件查询当前供应商用户可见的采购订单；物料、交货日期、未建单数按订单明细匹配
		/// </summary>
		public virtual EntityList<PtPurchaseOrder> GetPurchaseOrderExts(PtPurchaseOrderCriteria criteria)
		{
			var q = this.Query<PtPurchaseOrder>();
			if (criteria.No.IsNotEmpty()) q.Where(p => p.No.Contains(criteria.No));
			if (criteria.SupplierCode.IsNotEmpty()) q.Where(p => p.Supplier.Code.Contains(criteria.SupplierCode));
			if (criteria.SupplierName.IsNotEmpty()) q.Where(p => p.Supplier.Name.Contains(criteria.SupplierName));
			if (criteria.State.HasValue) q.Where(p => p.State == criteria.State.Value);
			if (criteria.NoClose) q.Where(p => p.FMRPCloseStatus != FMRPCloseStatus.NonByeClose);
			if (criteria.BillDate != null)
			{
				if (criteria.BillDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.BillDate.BeginValue);
				if (criteria.BillDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.BillDate.EndValue);
			}
			if (criteria.CreateDate != null)
			{
				if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
				if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
			}
			var deliveryBegin = criteria.DeliveryDate?.BeginValue;
			var deliveryEnd = criteria.DeliveryDate?.EndValue;
			// Item, undelivered-quantity and delivery-date conditions belong to detail rows. They
			// are resolved in a separate detail query whose matches are reduced to distinct parent
			// order ids.
			if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty() || criteria.HasUnDelivered || deliveryBegin.HasValue || deliveryEnd.HasValue)
			{
				var dq = this.Query<PurchaseOrderDetail>();
				if (criteria.ItemCode.IsNotEmpty()) dq.Where(p => p.Item.Code.Contains(criteria.ItemCode));
				if (criteria.ItemName.IsNotEmpty()) dq.Where(p => p.Item.Name.Contains(criteria.ItemName));
				if (criteria.HasUnDelivered) dq.Where(p => p.UnDeliveredQty > 0);
				if (deliveryBegin.HasValue) dq.Where(p => p.DeliveryDate >= deliveryBegin.Value);
				if (deliveryEnd.HasValue) dq.Where(p => p.DeliveryDate <= deliveryEnd.Value);
				// Details are loaded into memory before the ids are projected. An order with three
				// matching lines contributes its id once because of Distinct.
				var orderIds = dq.ToList().Select(p => p.PurchaseOrderId).Distinct().ToList();
				// If no detail matches, no order can match, so an empty list is returned at once
				// without running the order query, joins or paging.
				if (orderIds.Count == 0) return new EntityList<PtPurchaseOrder>();
				q.Where(p => orderIds.Contains(p.Id));
			}
			// 只返回与当前员工关联的供应商的订单
			q.Join<CYVIVO.CSM.Suppliers.SupplierUser>((x, y) => x.SupplierId == y.SupplierId)
			 .Join<CYVIVO.CSM.Suppliers.SupplierUser, CYVIVO.Common.Users.User>((y, z) => y.UserId == z.Id && z.EmployeeId == AppRuntime.IdentityId);
			q.OrderBy(criteria.OrderInfoList);
			return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
	}
}
