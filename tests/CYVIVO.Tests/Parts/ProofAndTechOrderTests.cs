/*
 * Tests three controllers against a migrated database. The proof snatch list should return only
 * issued, unclaimed tasks. Evaluating a proof task should depend on the role stored in the proof
 * role config. A process tech order should be found by its code. Every test adds a random suffix
 * to what it saves, so a keyword or code filter picks out only its own rows among those left by
 * other tests in the shared DataTests collection. The evaluation test swaps AppRuntime.Principal
 * and restores the previous caller in a finally block.
 */
using System;
using System.Linq;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Common.Configs;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.TaskManagement.Proofs.Configs;
using CYVIVO.MES.TaskManagement.Proofs;
using CYVIVO.MES.TaskManagement.Proofs.Controllers;
using CYVIVO.MES.TaskManagement.Proofs.Models;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 023 的打样抢单列表：只列出已下达、还没有人抢的打样任务；061 的工艺订单按编码取
    /// </summary>
    [Collection("DataTests")]
    public class ProofAndTechOrderTests
    {
        public ProofAndTechOrderTests()
        {
            // xUnit builds a new instance for each test, so this migration runs before every test
            // in the class, not once.
            PartTables.Migrate(typeof(ProofTask), typeof(ProcessTechOrder), typeof(ProofTaskHis), typeof(UserInRole), typeof(SecurityPolicy), typeof(UserSecurity), typeof(Config), typeof(ConfigDetail));
        }

        [Fact]
        public void The_snatch_list_holds_the_issued_proof_tasks_that_nobody_has_taken()
        {
            // An eight-character hex suffix from a new GUID. It is appended to each task number
            // and reused as the query keyword, so only the three tasks saved here can match.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Local helper that saves and returns a task with a fixed item, applicant and
            // quantity. Only the number, status and claimant vary.
            ProofTask Task(string no, ProofTaskStatus status, double? snatchedBy)
            {
                var task = new ProofTask { No = no + tag, Status = status, ItemName = "样品", Applicant = "张三", ApplicantQty = 1, IssueTime = DateTime.Now, SnatchOrderEmpId = snatchedBy };
                RF.Save(task);
                return task;
            }
            // The three tasks each change one condition. P1 is issued and unclaimed, P2 is issued
            // but already claimed by 5, and P3 is unclaimed but only Created. Only P1 should be
            // listed.
            var open = Task("P1", ProofTaskStatus.Issued, null);
            Task("P2", ProofTaskStatus.Issued, 5);
            Task("P3", ProofTaskStatus.Created, null);

            var list = AppRuntime.Service.Resolve<ProofController>().GetProofTaskList(new ProofTaskQueryModel { KeyWord = tag });

            // Comparing the whole Id sequence proves both that P1 is present and that P2 and P3
            // are filtered out.
            Assert.Equal(new[] { open.Id }, list.Select(t => t.Id));
        }

        [Fact]
        public void Only_a_caller_holding_the_evaluate_role_evaluates_a_proof_task()
        {
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Code and name carry the key so repeated runs create distinct roles.
            var role = new Role { Code = "R" + key, Name = "评价" + key };
            RF.Save(role);
            // The employee is saved first because the user refers to it through EmployeeId, which
            // is only set after the save.
            User NewUser(string name)
            {
                var employee = new CYVIVO.Common.Employees.Employee { Code = "E" + name, Name = name };
                RF.Save(employee);
                var user = new User { Code = "U" + name, EmployeeId = employee.Id };
                RF.Save(user);
                return user;
            }
            var evaluator = NewUser("评价人" + key);
            // Only the evaluator is linked to the role; the caller gets no UserInRole row.
            RF.Save(new UserInRole { UserId = evaluator.Id, RoleId = role.Id });
            var caller = NewUser("操作员" + key);
            var configs = AppRuntime.Service.Resolve<ConfigController>();
            // Reuses the stored proof role config for ProofTask when one exists and builds a new
            // one otherwise. Later runs therefore rewrite the same config instead of adding
            // another.
            var config = configs.Get(typeof(ProofRoleChooiseConfig).GetQualifiedName(), typeof(ProofTask).GetQualifiedName())
                ?? new Config { TypeName = typeof(ProofRoleChooiseConfig).GetQualifiedName(), EntityType = typeof(ProofTask).GetQualifiedName() };
            // Takes the first detail, or creates one in the default category. It is added to the
            // list only when new, so an existing detail is not listed twice.
            var detail = config.ConfigDetailList.FirstOrDefault() ?? new ConfigDetail { Category = DefaultCategory.Default.Id };
            if (detail.IsNew) config.ConfigDetailList.Add(detail);
            // The role Id is written into the detail as JSON, using the same serializer settings
            // as other config values.
            detail.Value = DomainJsonConvert.SerializeObject(new ProofRoleChooiseConfigValue { EvaluateRoleId = role.Id }, ConfigValueSerializerSettings.Settings);
            RF.Save(config);
            // The task starts in Evaluating, the status that evaluation moves to Completed.
            var task = new ProofTask { No = "PE" + key, Status = ProofTaskStatus.Evaluating, ItemName = "样品", Applicant = "张三", ApplicantQty = 1 };
            RF.Save(task);
            var proofs = AppRuntime.Service.Resolve<ProofController>();
            var old = AppRuntime.Principal;
            try
            {
                // 没有评价角色的操作员填上有角色的员工姓名，也不能评价
                AppRuntime.Principal = new DataPortalPrincipal(caller.EmployeeId.Value, caller.Id, caller.Code);
                // The name of an employee who holds the role is passed, but the current principal
                // lacks it. Evaluation must still throw, so the check goes by the caller, not by
                // the supplied name.
                Assert.Throws<ValidationException>(() => proofs.EvaluateTask(task.Id.ToString(), 90, null, null, "评价人" + key));
                // Reloading from the database shows the rejected call left the status at
                // Evaluating.
                Assert.Equal(ProofTaskStatus.Evaluating, RF.GetById<ProofTask>(task.Id).Status);

                AppRuntime.Principal = new DataPortalPrincipal(evaluator.EmployeeId.Value, evaluator.Id, evaluator.Code);
                // Same arguments, now from the evaluator's principal. This call succeeds and moves
                // the task to Completed.
                proofs.EvaluateTask(task.Id.ToString(), 90, null, null, "评价人" + key);
                Assert.Equal(ProofTaskStatus.Completed, RF.GetById<ProofTask>(task.Id).Status);
            }
            finally { AppRuntime.Principal = old; }
        }

        [Fact]
        public void A_process_tech_order_is_found_by_its_code()
        {
            var order = new ProcessTechOrder { Code = "PT" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            RF.Save(order);

            // The code carries a fresh GUID fragment, so the lookup can match only the order saved
            // here.
            Assert.Equal(order.Id, AppRuntime.Service.Resolve<ProcessTechOrderController>().GetProTechOrderFromCode(order.Code).Id);
        }
    }
}
