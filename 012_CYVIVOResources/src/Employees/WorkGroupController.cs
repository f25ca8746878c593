/*
 * Work group queries: a paged keyword search, and the group of the logged-in employee.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 班组的查询
    /// </summary>
    public class WorkGroupController : DomainController
    {
        /// <summary>
        /// 按关键字（编码或名称包含）分页查询班组
        /// </summary>
        public virtual EntityList<WorkGroup> GetWorkGroups(PagingInfo pagingInfo, string keyword)
        {
            // A whitespace-only keyword searches all groups; results are ordered by code before
            // paging.
            var query = Query<WorkGroup>();
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 当前登录员工所在的班组；员工没有班组时为 null
        /// </summary>
        public virtual WorkGroup GetLoginUserWorkGroup()
        {
            // The identity id is used directly as the employee's id.
            var employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            // The null-conditional covers both a missing employee and an employee without a group.
            // Only when neither applies is the group loaded by id.
            return employee?.WorkGroupId == null ? null : RF.GetById<WorkGroup>(employee.WorkGroupId.Value);
        }
    }
}
