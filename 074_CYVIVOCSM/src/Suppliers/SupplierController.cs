/*
 * Looks up suppliers and supplier-user links by criteria text, code, name, id, or the employee
 * behind a user. Lookups that take a list of codes, names or ids drop duplicates, and they return
 * an empty list for null or empty input without querying. Single lookups return null when nothing
 * matches. GetSuppliers(identityId) chains three queries: the employee's users, those users'
 * SupplierUser rows, and then the suppliers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.CSM.Suppliers
{
    /// <summary>
    /// 供应商控制器
    /// </summary>
    public partial class SupplierController : DomainController
    {
        /// <summary>
        /// 按查询条件查询供应商
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns></returns>
        public virtual EntityList<Supplier> GetSuppliers(SupplierCriteria criteria)
        {
            // Each criterion adds its Contains filter only when it has text, so a criteria object
            // with both fields empty lists every supplier in the requested order and page.
            var query = Query<Supplier>();
            if (!criteria.Code.IsNullOrEmpty())
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!criteria.Name.IsNullOrEmpty())
                query.Where(p => p.Name.Contains(criteria.Name));
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据编码获取供应商
        /// </summary>
        /// <param name="code">供应商编码</param>
        /// <returns>没有时为 null</returns>
        public virtual Supplier GetSupplier(string code)
        {
            // Exact match, unlike the substring match in GetSuppliers(criteria). A null or empty
            // code returns null before any query runs.
            if (code.IsNullOrEmpty()) return null;
            return Query<Supplier>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 根据Id获取供应商
        /// </summary>
        /// <param name="id">供应商Id</param>
        /// <returns>没有时为 null</returns>
        public virtual Supplier GetSupplier(double id)
        {
            return Query<Supplier>().Where(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 根据编码获取供应商
        /// </summary>
        public virtual Supplier GetSupplierFromCode(string code)
        {
            // Returns the same result as GetSupplier(string), including null for a null or empty
            // code.
            return GetSupplier(code);
        }

        /// <summary>
        /// 根据编码集合获取供应商
        /// </summary>
        /// <param name="codes">供应商编码</param>
        /// <returns></returns>
        public virtual EntityList<Supplier> GetSuppliers(List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<Supplier>();
            return codes.Distinct().ToList().SplitContains(temp => Query<Supplier>().Where(p => temp.Contains(p.Code)).ToList());
        }

        /// <summary>
        /// 获取身份（员工）的用户所关联的供应商
        /// </summary>
        /// <param name="identityId">身份Id（员工Id）</param>
        /// <param name="pagingInfo">分页信息，为 null 时取全部</param>
        public virtual EntityList<Supplier> GetSuppliers(double identityId, PagingInfo pagingInfo = null)
        {
            // Example: employee 10 owns users 3 and 4, and the SupplierUser rows are (3→100),
            // (4→100) and (4→200). This gives supplier ids [100, 200], which are returned ordered
            // by Code and paged when pagingInfo is set.
            var userIds = Query<CYVIVO.Rbac.Users.User>().Where(p => p.EmployeeId == identityId).ToList().Select(p => p.Id).ToList();
            if (userIds.Count == 0) return new EntityList<Supplier>();
            // The method returns early after each empty step, so the next Contains query never
            // runs with an empty list.
            var supplierIds = Query<SupplierUser>().Where(p => userIds.Contains(p.UserId)).ToList().Select(p => p.SupplierId).Distinct().ToList();
            if (supplierIds.Count == 0) return new EntityList<Supplier>();
            return Query<Supplier>().Where(p => supplierIds.Contains(p.Id)).OrderBy(p => p.Code).ToList(pagingInfo);
        }

        /// <summary>
        /// 根据名称集合获取供应商
        /// </summary>
        /// <param name="names">供应商名称</param>
        /// <returns></returns>
        public virtual EntityList<Supplier> GetSuppliersByNames(List<string> names)
        {
            if (names == null || names.Count == 0) return new EntityList<Supplier>();
            return names.Distinct().ToList().SplitContains(temp => Query<Supplier>().Where(p => temp.Contains(p.Name)).ToList());
        }

        /// <summary>
        /// 根据Id集合获取可用的供应商
        /// </summary>
        /// <param name="ids">供应商Id</param>
        /// <returns></returns>
        public virtual EntityList<Supplier> GetEanbleSupplierList(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<Supplier>();
            // Only suppliers in State.Enable come back, so ids of suppliers in other states are
            // left out without any error.
            return ids.Distinct().ToList().SplitContains(temp => Query<Supplier>().Where(p => temp.Contains(p.Id) && p.State == State.Enable).ToList());
        }

        /// <summary>
        /// 获取用户所关联的供应商用户记录
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public virtual EntityList<SupplierUser> GetUsersBySupplier(double userId)
        {
            // Filters on UserId, not on a supplier, and returns every SupplierUser row of that
            // user.
            return Query<SupplierUser>().Where(p => p.UserId == userId).ToList();
        }
    }
}
