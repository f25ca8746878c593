/*
 * Reads employees and employee groups through the domain query API, and each method returns an
 * EntityList. The id-based queries return an empty list without querying when their input is null
 * or empty. GetEmployeeUsers passes the criteria, ordering and paging of a CriteriaQuery straight
 * through to CustomEmployee.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Employees
{
    /// <summary>
    /// 员工（通用）的查询
    /// </summary>
    public class EmployeeController : DomainController
    {
        /// <summary>
        /// 按一组Id取员工（不存在的Id忽略）
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeList(List<double> ids)
        {
            // Null or empty ids return a new empty list, so the Contains filter is never built
            // over an empty set.
            if (ids == null || ids.Count == 0) return new EntityList<Employee>();
            // Duplicates are dropped before filtering, so ids [3, 3, 5] become [3, 5].
            var distinctIds = ids.Distinct().ToList();
            return Query<Employee>().Where(p => distinctIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 按Id取员工姓名，员工不存在时为 null
        /// </summary>
        public virtual string GetEmployeeNameById(double id)
        {
            return Query<Employee>().Where(p => p.Id == id).FirstOrDefault()?.Name;
        }

        /// <summary>
        /// 取接收者：Id 在 <paramref name="employeeIds"/> 中的员工，加上属于 <paramref name="groupIds"/> 中员工组的员工
        /// </summary>
        public virtual EntityList<Employee> GetEmplotees(List<double> employeeIds, List<double?> groupIds)
        {
            // Null lists are replaced by empty ones so the Contains calls below never receive
            // null.
            var ids = employeeIds ?? new List<double>();
            var groups = groupIds ?? new List<double?>();
            if (ids.Count == 0 && groups.Count == 0) return new EntityList<Employee>();
            // An employee matches if either its id or its group id is listed. With employeeIds [1]
            // and groupIds [7], the result is employee 1 plus every employee in group 7.
            return Query<Employee>().Where(p => ids.Contains(p.Id) || groups.Contains(p.EmployeeGroupId)).ToList();
        }

        /// <summary>
        /// 所有员工（接收人设置中的员工树）
        /// </summary>
        public virtual EntityList<Employee> GetEmplotees()
        {
            return Query<Employee>().ToList();
        }

        /// <summary>
        /// 所有员工组（接收人设置中的员工树的组）
        /// </summary>
        public virtual EntityList<EmployeeGroup> GetEmployeeGroups()
        {
            return Query<EmployeeGroup>().ToList();
        }

        /// <summary>
        /// 员工高级查询（组织架构中的员工选择）
        /// </summary>
        public virtual EntityList GetEmployeeUsers(CriteriaQuery query)
        {
            return Query<CustomEmployee>()
                .Where(query.Criteria)
                .OrderBy(query.OrderInfoList)
                .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
