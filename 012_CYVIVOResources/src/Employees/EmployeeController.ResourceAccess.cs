/*
 * Checks whether an employee holds a permission row for one production resource.
 */
using CYVIVO.Domain;

namespace CYVIVO.Resources.Employees
{
    public partial class EmployeeController
    {
        /// <summary>
        /// 员工是否有资源（机台）的权限（员工资源关系）
        /// </summary>
        public virtual bool UserHasResource(double userId, double resourceId)
        {
            // The userId argument is matched against EmployeeId, so callers must pass an employee
            // id. The result is true when at least one row exists.
            return Query<EmployeeResource>().Where(p => p.EmployeeId == userId && p.ResourceId == resourceId).Count() > 0;
        }
    }
}
