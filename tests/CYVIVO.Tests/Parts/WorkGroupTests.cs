/*
 * Checks that the work-group lookup follows the current principal. An employee saved with a
 * WorkGroupId gets that group back, and an employee without one gets null. The test swaps
 * AppRuntime.Principal between the two employees and restores the earlier principal at the end, so
 * later tests in the shared collection keep their identity.
 */
using System;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 012 当前登录员工的班组（桌面端 030 成本中心入库显示班组时调用）
    /// </summary>
    [Collection("DataTests")]
    public class WorkGroupTests
    {
        public WorkGroupTests()
        {
            PartTables.Migrate(typeof(Employee), typeof(WorkGroup));
        }

        [Fact]
        public void The_login_user_work_group_is_the_group_of_the_logged_in_employee()
        {
            // The eight-character random suffix keeps codes and names unique across runs against
            // the same database, so the name assertion can only match this run's group.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var group = new WorkGroup { Code = "G" + tag, Name = "甲班" + tag };
            RF.Save(group);
            var employee = new Employee { Code = "E" + tag, Name = "张三", WorkGroupId = group.Id };
            RF.Save(employee);
            var alone = new Employee { Code = "F" + tag, Name = "李四" };
            RF.Save(alone);
            var old = AppRuntime.Principal;
            try
            {
                var ctl = AppRuntime.Service.Resolve<WorkGroupController>();
                AppRuntime.Principal = new DataPortalPrincipal(employee.Id, 0, "tester");
                Assert.Equal("甲班" + tag, ctl.GetLoginUserWorkGroup().Name);
                AppRuntime.Principal = new DataPortalPrincipal(alone.Id, 0, "tester");
                Assert.Null(ctl.GetLoginUserWorkGroup());
            }
            finally
            {
                // This runs in finally, so a failed assertion does not leave the tester principal
                // in place for other tests.
                AppRuntime.Principal = old;
            }
        }
    }
}
