/*
 * Tests DispatchController's task listing and performer removal on real tables. The listing tests
 * save a work group, employees and dispatch tasks. Each task has a single detail that names its
 * performer by AdoType and AdoId. The tests then check which task numbers
 * CreateTaskDetailViewModels returns for an employee or for a group. The last test calls
 * SaveTaskPerformer over two selected tasks and checks that no error comes back and that the
 * employee's detail row is gone.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Resources.Employees;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 023 的员工任务视图：员工的调度任务是派给他本人的和派给他所在班组的
    /// </summary>
    [Collection("DataTests")]
    public class DispatchTaskTests
    {
        public DispatchTaskTests()
        {
            PartTables.Migrate(typeof(DispatchTask), typeof(DispatchTaskDetail), typeof(Employee), typeof(WorkGroup));
        }

        [Fact]
        public void An_employees_tasks_are_those_dispatched_to_him_or_to_his_work_group()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var group = new WorkGroup { Code = "WG" + tag, Name = "WG" + tag };
            RF.Save(group);
            var employee = new Employee { Code = "E" + tag, Name = "E" + tag, WorkGroupId = group.Id };
            var other = new Employee { Code = "O" + tag, Name = "O" + tag };
            RF.Save(employee);
            RF.Save(other);
            // Each task gets exactly one detail pointing at one performer, and its number carries
            // the run tag so rows from other runs never match.
            void Dispatch(string no, AdoType adoType, double adoId)
            {
                var task = new DispatchTask { No = no + tag };
                task.Details.Add(new DispatchTaskDetail { AdoType = adoType, AdoId = adoId });
                RF.Save(task);
            }
            Dispatch("T1", AdoType.Employee, employee.Id);
            Dispatch("T2", AdoType.WorkGroup, group.Id);
            // T3 goes to an employee outside the group and must not show up in the employee's
            // list.
            Dispatch("T3", AdoType.Employee, other.Id);

            var tasks = AppRuntime.Service.Resolve<DispatchController>().CreateTaskDetailViewModels(employee.Id, AdoType.Employee);

            // Numbers are sorted before comparing, so the order in which the controller returns
            // tasks does not matter.
            Assert.Equal(new[] { "T1" + tag, "T2" + tag }, tasks.Select(t => t.No).OrderBy(n => n));
        }

        [Fact]
        public void A_work_groups_tasks_list_a_task_of_its_member_once()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var group = new WorkGroup { Code = "WG" + tag, Name = "WG" + tag };
            RF.Save(group);
            var employee = new Employee { Code = "E" + tag, Name = "E" + tag, WorkGroupId = group.Id };
            RF.Save(employee);
            var task = new DispatchTask { No = "T1" + tag };
            task.Details.Add(new DispatchTaskDetail { AdoType = AdoType.Employee, AdoId = employee.Id });
            RF.Save(task);

            // The task is dispatched only to the member, never to the group, and the group's list
            // must still show it exactly once.
            var tasks = AppRuntime.Service.Resolve<DispatchController>().CreateTaskDetailViewModels(group.Id, AdoType.WorkGroup);

            Assert.Equal(new[] { "T1" + tag }, tasks.Select(t => t.No));
        }

        [Fact]
        public void Unassigning_a_performer_from_selected_tasks_passes_over_a_task_he_is_not_on()
        {
            PartTables.Migrate(typeof(AssociatedTask));
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var employee = new Employee { Code = "E" + tag, Name = "E" + tag };
            RF.Save(employee);
            var assigned = new DispatchTask { No = "T1" + tag, TaskStatus = DispatchTaskStatus.Dispatched };
            assigned.Details.Add(new DispatchTaskDetail { AdoType = AdoType.Employee, AdoId = employee.Id, AdoName = employee.Name });
            RF.Save(assigned);
            // The second task has no detail for the employee; the call must pass over it rather
            // than report an error.
            var other = new DispatchTask { No = "T2" + tag, TaskStatus = DispatchTaskStatus.Dispatched };
            RF.Save(other);

            // Here AdoType is the text label for an employee, not the AdoType enum, and
            // SelectedTaskIds covers both tasks.
            var error = AppRuntime.Service.Resolve<DispatchController>().SaveTaskPerformer(new AdoInfo
            {
                AdoId = employee.Id, AdoType = "员工", Status = true, SelectedTaskIds = new[] { assigned.Id, other.Id }.ToList(),
            });

            // Success is signalled by an empty error string, and the assigned task must then have
            // no detail rows left.
            Assert.Equal(string.Empty, error);
            Assert.Empty(RF.Query<DispatchTaskDetail>().Where(p => p.DispatchTaskId == assigned.Id).ToList());
        }
    }
}
