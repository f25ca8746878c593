/*
 * Lists the factory-level enterprise nodes that the logged-in employee has a permission row for.
 * AuthorizedFactories builds the shared filtered query. One public method returns only ids; the
 * other applies the criteria's ordering and paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 当前登录员工有权限的企业模型（工厂）
    /// </summary>
    public class EmployeeEnterpriseSelectController : DomainController
    {
        /// <summary>
        /// 当前登录员工有权限的工厂Id
        /// </summary>
        public virtual List<double> GetAuthorityFactoryId()
        {
            // Rows are loaded before the ids are taken, and Distinct removes any repeated id.
            return AuthorizedFactories().ToList().Select(p => p.Id).Distinct().ToList();
        }

        /// <summary>
        /// 当前登录员工有权限的工厂，按条件的排序与分页
        /// </summary>
        public virtual EntityList<Enterprise> GetEmployeeEnterprises(EmployeeEnterpriseSelectCriteria criteria)
        {
            var query = AuthorizedFactories();
            // With no criteria, all authorized factories are returned ordered by code, without
            // paging.
            if (criteria == null) return query.OrderBy(p => p.Code).ToList();
            // An ordering supplied in the criteria replaces the default order by code.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) query = query.OrderBy(criteria.OrderInfoList);
            else query = query.OrderBy(p => p.Code);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        private IEntityQueryer<Enterprise> AuthorizedFactories()
        {
            // The identity id is compared with EmployeeId, so it is taken to be the logged-in
            // employee's id.
            var employeeId = AppRuntime.IdentityId;
            return Query<Enterprise>()
                .Where(p => p.Level.Type == EnterpriseType.Factory)
                .Exists<EmployeeEnterprise>((e, q) => q.Where(ee => ee.EnterpriseId == e.Id && ee.EmployeeId == employeeId));
        }
    }
}
