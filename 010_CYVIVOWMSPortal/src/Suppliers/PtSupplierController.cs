/*
 * Builds the supplier list for the portal. It combines the optional code, name and creation-date
 * filters with two fixed rules: only suppliers bound to the signed-in employee through a
 * supplier-user link, and only active suppliers that are enabled for the portal.
 */
using CYVIVO.Common.Users;
using CYVIVO.CSM.Addresses;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel.Hooks;
using System;
using System.Linq;

namespace CYVIVO.WMS.Portal.Suppliers
{
    public class PtSupplierController : DomainController
    {
        /// <summary>
        /// 查询供应商
        /// </summary>        
        /// <param name="criteria">查询条件</param>
        /// <returns>查询条件数据实体</returns>
        public virtual EntityList<Supplier> GetSuppliers(PtSupplierCriteria criteria)
        {
            var query = Query<Supplier>();
            if (!criteria.Code.IsNullOrEmpty())
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!criteria.Name.IsNullOrEmpty())
                query.Where(p => p.Name.Contains(criteria.Name));
            // CreateDate is dereferenced without a null check, so the criteria must carry a
            // DateRange instance even when both of its ends are empty. Both bounds are inclusive.
            if (criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // The two joins narrow the result to suppliers linked through SupplierUser to a User
            // whose EmployeeId equals the current AppRuntime.IdentityId.
            query.Join<SupplierUser>((x, y) => x.Id == y.SupplierId).Join<SupplierUser, User>((y, z) => y.UserId == z.Id && z.EmployeeId == AppRuntime.IdentityId);
            // These conditions apply whatever the criteria holds: the state must be Activated and
            // IsPortal must be true.
            query.Where(p => p.State == BillStates.Activated && p.IsPortal);
            var load = new EagerLoadOptions();
            load.LoadWithViewProperty();
            query.OrderBy(criteria.OrderInfoList);
            // Sorting and the page window come from the criteria, and view properties are loaded
            // with the results.
            return query.ToList(criteria.PagingInfo, load);
        }
    }
}
