/*
 * Serves MPN record queries. One query filters by the text fields of a criteria object with
 * paging, and the other filters by item and supplier ids. Both load view properties, so item and
 * supplier codes and names come back filled.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Localization;
using System.Transactions;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.Elec.Core.MPN
{
	public class MpnManagementController : DomainController
	{
		/// <summary>
		/// 获取MPN管理
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public virtual EntityList<MpnManagement> GetMpnManagements(MpnManagementCriteria criteria)
		{
			// Item and Supplier are joined so the filters below can match on their code and name.
			// Each blank criteria field adds no condition, and each filled one is a substring
			// match: ItemCode R10 matches R100 and AR10.
			var entityQueryer = Query<MpnManagement>();
			entityQueryer.Join<Item>((t, m) => t.ItemId == m.Id);
			entityQueryer.Join<Supplier>((t, s) => t.SupplierId == s.Id);
				if (!string.IsNullOrEmpty(criteria.ItemCode))
					entityQueryer.Where<Item>((t, m) => m.Code.Contains(criteria.ItemCode));
				if (!string.IsNullOrEmpty(criteria.ItemName))
					entityQueryer.Where<Item>((t, m) => m.Name.Contains(criteria.ItemName));
				if (!string.IsNullOrEmpty(criteria.SupplerCode))
					entityQueryer.Where<Supplier>((t, s) => s.Code.Contains(criteria.SupplerCode));
				if (!string.IsNullOrEmpty(criteria.SupplierName))
					entityQueryer.Where<Supplier>((t, s) => s.Name.Contains(criteria.SupplierName));
				if (!string.IsNullOrEmpty(criteria.Mpn))
					entityQueryer.Where(p => p.Mpn.Contains(criteria.Mpn));
			return entityQueryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
		
		public virtual EntityList<MpnManagement> GetMpnManagementList(double itemId, double supplierId)
		{
			var entityQueryer = this.Query<MpnManagement>();
			// An id of zero or less turns that filter off, so passing 0 and 0 returns every MPN
			// record.
			if (itemId > 0)
				entityQueryer.Where(p => p.ItemId == itemId);
			if (supplierId > 0)
				entityQueryer.Where(p => p.SupplierId == supplierId);
			return entityQueryer.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
		}
	}
}
