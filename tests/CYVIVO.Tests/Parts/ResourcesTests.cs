/*
 * Tests employee online and offline recording through its own controller on MariaDB. The
 * constructor points the "master" connection at a test database, drops the employee and
 * online-record tables, and migrates them again, so the test starts with both tables empty. The
 * test swaps AppRuntime.Principal to a minimal principal carrying an employee id. It then checks
 * the refused transitions, the returned status view, and the OperationType stored on the employee.
 */
using System;
using System.Collections.Specialized;
using System.Security.Principal;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Employees.Enums;
using CYVIVO.Security;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 012 的员工上下线经它自己的控制器在 MariaDB 上记录：上线、重复上线被拒、下线，员工的当前状态随之更新
    /// </summary>
    [Collection("DataTests")]
    public class ResourcesTests
    {
        /// <summary>
        /// Minimal identity whose Id carries the employee id; UserId is 0 and Context is null.
        /// </summary>
        [Serializable]
        private class TestIdentity : IPlatformIdentity
        {
            public TestIdentity(double id) { Id = id; }
            public string AuthenticationType => "Test";
            public bool IsAuthenticated => true;
            public string Name => "test";
            public double Id { get; }
            public double UserId => 0;
            public HybridDictionary Context => null;
        }

        /// <summary>
        /// Wraps a TestIdentity for the given id and is in no role.
        /// </summary>
        private class TestPrincipal : IPrincipal
        {
            public TestPrincipal(double id) { Identity = new TestIdentity(id); }
            public IIdentity Identity { get; }
            public bool IsInRole(string role) => false;
        }

        public ResourcesTests()
        {
            // The CYVIVO_TEST_DB variable overrides the connection; when it is unset or blank, a
            // local default is used.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
            {
                // Both tables are dropped and then migrated again, so the fixed codes E-001 and
                // E-002 saved by the test start from empty tables.
                db.ExecuteNonQuery("DROP TABLE IF EXISTS EMS_ONLINE_RECORD");
                db.ExecuteNonQuery("DROP TABLE IF EXISTS RES_EMP");
            }
            DbMigrationRunner.MigrateTables("master", new[] { typeof(Employee), typeof(EmployeeOnlineRecord) });
        }

        [Fact]
        public void An_employee_goes_online_and_offline_through_the_controller()
        {
            var employee = new Employee { Code = "E-001", Name = "张三" };
            RF.Save(employee);
            var other = new Employee { Code = "E-002", Name = "李四" };
            RF.Save(other);

            // The principal is swapped per employee below; the finally block restores it even when
            // an assertion fails.
            var old = AppRuntime.Principal;
            try
            {
                var controller = AppRuntime.Service.Resolve<EmployeeOnlineRecordController>();

                // 没有上线记录时不能下线
                AppRuntime.Principal = new TestPrincipal(other.Id);
                // The other employee has never gone online, so going offline is rejected.
                Assert.Throws<ValidationException>(() => controller.ChangeOperationType((int)OperationType.OffLine));

                AppRuntime.Principal = new TestPrincipal(employee.Id);
                controller.ChangeOperationType((int)OperationType.Online);
                var status = controller.GetEmployeeOnlineRecord();
                Assert.Equal("E-001", status.EmployeeCode);
                Assert.Equal("张三", status.EmployeeName);
                Assert.Equal(OperationType.Online.ToLabel(), status.OperationTypeName);
                // After going online the online time is filled and the offline time is an empty
                // string.
                Assert.NotEqual("", status.OnlineDateStr);
                Assert.Equal("", status.OfflineDateStr);
                // Going online also updates the OperationType stored on the employee row.
                Assert.Equal(OperationType.Online, RF.GetById<Employee>(employee.Id).OperationType);

                // 已经上线，再次上线被拒
                Assert.Throws<ValidationException>(() => controller.ChangeOperationType((int)OperationType.Online));

                // Going offline is accepted now that an online record exists, and it fills the
                // offline time.
                controller.ChangeOperationType((int)OperationType.OffLine);
                status = controller.GetEmployeeOnlineRecord();
                Assert.NotEqual("", status.OfflineDateStr);
                Assert.Equal(OperationType.OffLine, RF.GetById<Employee>(employee.Id).OperationType);
            }
            finally
            {
                // Restored so later tests in the collection do not run as this employee.
                AppRuntime.Principal = old;
            }
        }
    }
}
