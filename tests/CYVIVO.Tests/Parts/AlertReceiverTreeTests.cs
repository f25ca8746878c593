/*
 * Checks that EmployeeController feeds the receiver tree correctly: a group, one employee in it
 * and one without a group are created under a random eight-character key, then the group list must
 * include the group, the member must carry the group's Id and the other employee a null group Id.
 */
using System;
using System.Linq;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 112 的接收人设置（ReceiverControl）的员工树：072 的 EmployeeController 给出所有员工组与所有员工，组里的员工带着组的 Id
    /// </summary>
    [Collection("DataTests")]
    public class AlertReceiverTreeTests
    {
        [Fact]
        public void The_receiver_tree_gets_every_group_and_every_employee_with_its_group()
        {
            PartTables.Migrate(typeof(Employee), typeof(EmployeeGroup));
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var group = new EmployeeGroup { Code = "G" + key, Name = "组" + key };
            RF.Save(group);
            var member = new Employee { Code = "M" + key, Name = "组员" + key, EmployeeGroupId = group.Id };
            var single = new Employee { Code = "S" + key, Name = "个人" + key };
            RF.Save(member);
            RF.Save(single);

            var ctl = AppRuntime.Service.Resolve<EmployeeController>();
            Assert.Contains(ctl.GetEmployeeGroups(), g => g.Code == group.Code);
            var employees = ctl.GetEmplotees();
            Assert.Equal(group.Id, employees.Single(e => e.Code == member.Code).EmployeeGroupId);
            // Single on the keyed code fails when zero or several employees match, so each run's
            // rows must stay distinct.
            Assert.Null(employees.Single(e => e.Code == single.Code).EmployeeGroupId);
        }
    }
}
