/*
 * Saves one employee-resource relation and one process-employee relation under fresh ids. It then
 * checks that EmployeeController.UserHasResource and ProcessController.EmployeeHasProcess return
 * true only for the exact pair saved, and false when either the employee or the other id is wrong.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的生产任务界面只让有机台和工序权限的员工开工作单元：012 EmployeeController.UserHasResource 读员工资源关系，
    /// 016 ProcessController.EmployeeHasProcess 读工序指派员工
    /// </summary>
    [Collection("DataTests")]
    public class ProduceTaskWorkstationTests
    {
        public ProduceTaskWorkstationTests()
        {
            PartTables.Migrate(typeof(EmployeeResource), typeof(ProcessEmployee));
        }

        [Fact]
        public void An_employee_has_only_the_resources_and_processes_assigned_to_him()
        {
            // 每次运行用新的 Id，库里以前的关系不相干
            var employee = 7001 + new System.Random().Next(1, 1000000) * 10;
            RF.Save(new EmployeeResource { EmployeeId = employee, ResourceId = employee + 1 });
            RF.Save(new ProcessEmployee { EmployeeId = employee, ProcessId = employee + 2 });

            var employees = AppRuntime.Service.Resolve<EmployeeController>();
            Assert.True(employees.UserHasResource(employee, employee + 1));
            // A resource id that was never assigned to this employee.
            Assert.False(employees.UserHasResource(employee, employee + 3));
            // The right resource with an employee that has no relation.
            Assert.False(employees.UserHasResource(employee + 5, employee + 1));

            var processes = AppRuntime.Service.Resolve<ProcessController>();
            Assert.True(processes.EmployeeHasProcess(employee, employee + 2));
            Assert.False(processes.EmployeeHasProcess(employee, employee + 3));
            Assert.False(processes.EmployeeHasProcess(employee + 5, employee + 2));
        }
    }
}
