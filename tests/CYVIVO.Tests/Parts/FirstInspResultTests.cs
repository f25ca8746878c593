/*
 * Checks that a production note's first-inspection result comes from the last first-inspection
 * bill for the note's work order whose LineId equals the note's MachineId and whose ProcessIds is
 * the note's process id. The result is null while no such bill exists.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.PQC.FirstInspBills;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 045 生产通知单的首检结果（桌面端 030 工作卡显示首检结果时调用）
    /// </summary>
    [Collection("DataTests")]
    public class FirstInspResultTests
    {
        public FirstInspResultTests()
        {
            PartTables.Migrate(typeof(ProductionNote), typeof(SilkWOProdNote), typeof(FirstInspBill));
        }

        [Fact]
        public void The_first_inspection_result_of_a_note_is_that_of_the_last_bill_of_its_work_order_machine_and_process()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var workOrderId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            var note = new ProductionNote { No = "PN-" + tag, MachineId = 31, ProcessId = 7 };
            RF.Save(note);
            // This link row is the only tie between the note and the work order that the bills
            // reference.
            RF.Save(new SilkWOProdNote { ProductionNoteId = note.Id, WorkOrderId = workOrderId });
            var ctl = AppRuntime.Service.Resolve<FirstInspBillController>();
            // Before any bill is saved, the lookup must give null.
            Assert.Null(ctl.GetFirstInspBillResult(note.Id));

            RepositoryFactory.SaveIngoreValidations(new FirstInspBill { No = "F1" + tag, WorkOrderId = workOrderId, LineId = 31, ProcessIds = "7", DecisionResult = InspectionResult.Fail });
            RepositoryFactory.SaveIngoreValidations(new FirstInspBill { No = "F2" + tag, WorkOrderId = workOrderId, LineId = 31, ProcessIds = "7", DecisionResult = InspectionResult.Pass });
            RepositoryFactory.SaveIngoreValidations(new FirstInspBill { No = "F3" + tag, WorkOrderId = workOrderId, LineId = 32, ProcessIds = "7", DecisionResult = InspectionResult.Fail });
            Assert.Equal(InspectionResult.Pass, ctl.GetFirstInspBillResult(note.Id));
        }
    }
}
