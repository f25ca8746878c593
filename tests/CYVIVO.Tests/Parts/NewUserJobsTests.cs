/*
 * Runs several first-use jobs on a freshly migrated database through the parts' own code: an API
 * login by user name that returns a ticket the next call is accepted with, a work order created
 * under a planner principal, seeding the QMS workbench demo layouts and components, and a role
 * import where the admin column holds Yes or No. The constructor migrates all tables once per
 * process and sets a default principal for each test.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using App.DataPortal.Invocation;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.MI.QMS.WorkBench.DbMigrations;
using CYVIVO.Domain;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Security.Authenticates;
using CYVIVO.Rbac.Users;
using CYVIVO.Security.Authentications;
using CYVIVO.WorkBenchCommon.Workbench.Base;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 新用户在新库上试的几件事，经部件自己的控制器：按名称调用 API 登录拿到票据，后续调用凭票据通过；计划员新建工单；
    /// 服务启动时 QMS 工作台的演示布局与组件写入；导入角色时“是否管理员”填“是”
    /// </summary>
    [Collection("DataTests")]
    public class NewUserJobsTests
    {
        /// <summary>
        /// The static Lazy migrates the part tables and every mapped entity type once, however many
        /// test instances are constructed.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public NewUserJobsTests()
        {
            // Reading Value forces the one-time migration, and the result is discarded.
            _ = _tables.Value;
            // Every test starts with this principal, and the work-order test replaces it with its
            // own.
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        /// <summary>
        /// Builds an ApiRequest that carries each argument, in order, as a parameter value,
        /// together with the given context, and runs it through InvocationRunner with a timeout.
        /// The response carries Success, Message and Context.
        /// </summary>
        private static ApiResponse Call(string apiType, string method, HybridDictionary context, params object[] parameters)
            => InvocationRunner.InvokeWithTimeout(new ApiRequest
            {
                ApiType = apiType,
                Method = method,
                Parameters = parameters.Select(p => new ApiMethodParameter { Value = p }).ToArray(),
                Context = context
            });

        [Fact]
        public void An_api_login_by_name_answers_with_a_ticket_that_the_next_call_passes_with()
        {
            // 103 的模块在服务启动时登记本地账号密码验证
            AuthenticateManager.Current.RegisterProvider<NativeProvider>();
            var employee = new CYVIVO.Common.Employees.Employee { Code = "E" + _key, Name = "新用户" };
            RF.Save(employee);
            var user = new User { Code = "U" + _key, EmployeeId = employee.Id };
            RF.Save(user);
            // The user's security row is found by user id. The raw password is set on it, and the
            // change-next-time flag is turned off before logging in.
            var security = DB.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            var users = AppRuntime.Service.Resolve<UserController>();
            users.SaveRawPwd(security, "pw" + _key);
            users.UpdateChangePwdNextTime(security.Id, false);

            // Login takes the user code and the password, and the client IP goes in the context.
            var login = Call("AuthenticationController", "Login", new HybridDictionary { ["ClientIPAddress"] = "127.0.0.1" }, user.Code, "pw" + _key);
            Assert.True(login.Success, login.Message);
            // The ticket comes back in the response context and must not be empty.
            var ticket = login.Context["Ticket"] as string;
            Assert.False(string.IsNullOrEmpty(ticket));

            // The second call carries only the ticket and the IP in its context, so its success
            // shows the ticket was accepted.
            var next = Call("MiController", "GetTestData", new HybridDictionary { ["ClientIPAddress"] = "127.0.0.1", ["Ticket"] = ticket });
            Assert.True(next.Success, next.Message);
        }

        [Fact]
        public void A_work_order_made_by_a_planner_is_saved()
        {
            AppRuntime.Principal = new DataPortalPrincipal(2, 2, "计划员[P" + _key + "]");
            var workOrder = new CYVIVO.MES.WorkOrders.WorkOrder { No = "WO" + _key, OrderQty = 10, PlanQty = 10, PlanBeginDate = DateTime.Today, PlanEndDate = DateTime.Today };
            // The id is generated before the work order is saved.
            workOrder.GenerateId();

            RF.Save(workOrder);

            Assert.Equal(10, RF.GetById<CYVIVO.MES.WorkOrders.WorkOrder>(workOrder.Id).PlanQty);
        }

        [Fact]
        public void The_qms_workbench_of_a_fresh_database_is_seeded_with_its_demo_layouts_and_widgets()
        {
            // Clears every layout and component so the seed migration runs as it would on a fresh
            // database. The counts of 2 and 19 checked below are what it seeds.
            DB.Delete<LayoutInfo>().Where(p => p.Id > 0).Execute();
            DB.Delete<ComponentInfo>().Where(p => p.Id > 0).Execute();

            // The migration's RunUp is called directly, not through the migration runner.
            new _20201010_000000_InitWorkBenchData().RunUp();

            Assert.Equal(2, LayoutInfo.Repository.CountAll());
            Assert.Equal(19, ComponentInfo.Repository.CountAll());
        }

        [Fact]
        public void A_role_imported_with_is_admin_yes_is_an_admin_and_with_no_is_not()
        {
            var table = new DataTable();
            // Column headers in the import sheet's own names: code, name, description and
            // is-admin.
            foreach (var column in new[] { "编码", "名称", "描述", "是否管理员" }) table.Columns.Add(column);
            table.Rows.Add("RA" + _key, "管理员" + _key, "", "是");
            table.Rows.Add("RB" + _key, "操作员" + _key, "", "否");

            // Imports both rows with RoleImportHandle, and the returned message must report that
            // the import finished.
            var message = new ImportDataHandle().ImportProcess(table, typeof(RoleImportHandle), null);

            Assert.Contains("导入完成", message);
            // Reads both roles back by code: the row marked 是 must be an admin, and the row marked
            // 否 must not.
            var roles = AppRuntime.Service.Resolve<RoleController>().GetRoleList(new[] { "RA" + _key, "RB" + _key }).ToDictionary(p => p.Code);
            Assert.True(roles["RA" + _key].IsAdmin);
            Assert.False(roles["RB" + _key].IsAdmin);
        }
    }
}
