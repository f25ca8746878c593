/*
 * Finds the dispatch tasks an employee may report on. It collects the ids of tasks whose detail
 * rows name the employee, the employee's employee group or their work group, then loads those
 * tasks filtered by report mode and process. An unknown employee or no matching detail row gives
 * an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    public partial class DispatchController : DomainController
    {
        /// <summary>
        /// 员工有权报工的派工任务：任务指派给该员工本人、其员工组或其班组，
        /// 且工序（0 表示无工序）与报工方式相符
        /// </summary>
        /// <param name="employeeId">员工Id</param>
        /// <param name="retrospectType">产品的追溯方式（暂不参与筛选）</param>
        /// <param name="processId">工序Id</param>
        /// <param name="reportMode">报工方式</param>
        public virtual EntityList<DispatchTask> GetEmployeeRefDispatchTasks(double employeeId, RetrospectType retrospectType, double processId, ReportMode reportMode)
        {
            var employee = Query<Employee>().Where(p => p.Id == employeeId).FirstOrDefault();
            if (employee == null) return new EntityList<DispatchTask>();
            // A missing group becomes 0, and the > 0 guards below keep that 0 from matching any
            // detail row.
            var employeeGroupId = employee.EmployeeGroupId.GetValueOrDefault();
            var workGroupId = employee.WorkGroupId.GetValueOrDefault();
            var taskIds = Query<DispatchTaskDetail>()
                .Where(p => (p.AdoType == AdoType.Employee && p.AdoId == employeeId)
                    || (p.AdoType == AdoType.EmployeeGroup && p.AdoId == employeeGroupId && employeeGroupId > 0)
                    || (p.AdoType == AdoType.WorkGroup && p.AdoId == workGroupId && workGroupId > 0))
                .ToList().Select(p => p.DispatchTaskId).Distinct().ToList();
            if (taskIds.Count == 0) return new EntityList<DispatchTask>();
            // A processId of 0 or less selects only tasks with no process, while a positive one
            // selects tasks on that process.
            return taskIds.SplitContains(ids => Query<DispatchTask>()
                .Where(p => ids.Contains(p.Id) && p.ReportMode == reportMode)
                .WhereIf(processId > 0, p => p.ProcessId == processId)
                .WhereIf(processId <= 0, p => p.ProcessId == null)
                .ToList());
        }
    }
}
