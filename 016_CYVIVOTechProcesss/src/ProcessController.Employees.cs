/*
 * Loads process-to-employee assignment rows for a set of employees, handing the keys to
 * SplitContains.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Tech.Processs
{
    public partial class ProcessController
    {
        /// <summary>
        /// 员工的工序权限（工序指派员工）
        /// </summary>
        public virtual EntityList<ProcessEmployee> GetProcessEmployees(List<double> employeeIds)
        {
            // Null or empty input returns an empty list without querying; duplicates are removed
            // first, and the cast means rows with a null EmployeeId never match.
            if (employeeIds == null || employeeIds.Count == 0) return new EntityList<ProcessEmployee>();
            var ids = employeeIds.Distinct().ToList();
            return EntityQueryerExtension.SplitContains<ProcessEmployee, double>(ids,
                keys => { var list = keys.ToList(); return Query<ProcessEmployee>().Where(p => list.Contains((double)p.EmployeeId)).ToList(); });
        }
    }
}
