using System;
using System.Linq;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Proofs;
using CYVIVO.MES.TaskManagement.Proofs.Controllers;
using CYVIVO.MES.TaskManagement.Proofs.Models;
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
            PartTables.Migrate(typeof(ProofTask), typeof(ProcessTechOrder));
        }

        [Fact]
        public void The_snatch_list_holds_the_issued_proof_tasks_that_nobody_has_taken()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            ProofTask Task(string no, ProofTaskStatus status, double? snatchedBy)
            {
                var task = new ProofTask { No = no + tag, Status = status, ItemName = "样品", Applicant = "张三", ApplicantQty = 1, IssueTime = DateTime.Now, SnatchOrderEmpId = snatchedBy };
                RF.Save(task);
                return task;
            }
            var open = Task("P1", ProofTaskStatus.Issued, null);
            Task("P2", ProofTaskStatus.Issued, 5);
            Task("P3", ProofTaskStatus.Created, null);

            var list = AppRuntime.Service.Resolve<ProofController>().GetProofTaskList(new ProofTaskQueryModel { KeyWord = tag });

            Assert.Equal(new[] { open.Id }, list.Select(t => t.Id));
        }

        [Fact]
        public void A_process_tech_order_is_found_by_its_code()
        {
            var order = new ProcessTechOrder { Code = "PT" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            RF.Save(order);

            Assert.Equal(order.Id, AppRuntime.Service.Resolve<ProcessTechOrderController>().GetProTechOrderFromCode(order.Code).Id);
        }
    }
}
