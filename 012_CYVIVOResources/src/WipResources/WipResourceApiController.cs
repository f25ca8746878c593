/*
 * Lists the employees linked to one production resource through EmployeeResource rows, filtered by
 * a keyword on Code or Name and paged after sorting by Code.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 生产资源与其人员的查询
    /// </summary>
    public class WipResourceApiController : DomainController
    {
        /// <summary>
        /// 资源下的员工（员工资源关系），按关键字（工号或姓名包含）分页
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeByWipResource(double wipResourceId, PagingInfo pagingInfo, string keyword)
        {
            // Exists keeps an employee only if at least one EmployeeResource row pairs its Id with
            // wipResourceId. Several rows for the same pair still yield the employee once.
            var query = Query<Employee>()
                .Exists<EmployeeResource>((e, q) => q.Where(er => er.EmployeeId == e.Id && er.ResourceId == wipResourceId));
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
