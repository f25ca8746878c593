/*
 * Drives the WCS "instruct finished" notice for a pallet that has an instruct created for its
 * task. A notice naming a different warehouse must be refused with the task left in progress. A
 * notice for a carry task must finish the task for the WCS employee, record the actual station,
 * mark the instruct finished at its real destination and move the pallet there. For a pick task
 * the notice releases the task and moves the pallet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WCS;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.Interfaces;
using CYVIVO.WCS.Interfaces.datas;
using CYVIVO.WMS;
using CYVIVO.WMS.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 029 的 WCS 通知指令完成（WcsController.NotifyInstructFinish → FinishCarry）：搬运任务由 WCS 员工完成并记实际站台，指令记实际目的地址，垛移到目的地址；请求仓库与任务来源仓库不符时拒绝
    /// </summary>
    [Collection("DataTests")]
    public class WcsInstructFinishTests
    {
        private class SentToWcs : IWcsRequest
        {
            public void SendInstruct(InstructData data) { }
            public void SendCancelInstruct(CancelInstructData data) { }
        }

        public WcsInstructFinishTests()
        {
            PartTables.Migrate(typeof(InstructOperate), typeof(TaskInstruct), typeof(TaskManagement), typeof(TaskOperator), typeof(Pile), typeof(Employee), typeof(LotLpnOnhand), typeof(CYVIVO.WMS.Common.WareHouseExt));
            // Initializing the WCS module with the test app makes the interfaces it registers,
            // such as IInstruct, resolvable without starting a server.
            new CYVIVO.WCS.Module().Initialize(new RepositoryMapping.TestApp());
        }

        [Fact]
        public void Finishing_a_carry_instruct_finishes_its_tasks_and_moves_the_pallet()
        {
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var lpn = "LPN-" + key;
            AppRuntime.Service.Register<IWcsRequest>(new SentToWcs());
            var wh = new Warehouse { Code = "WH-" + key, Name = "立库" + key };
            var other = new Warehouse { Code = "WX-" + key, Name = "平库" + key };
            RF.Save(wh);
            RF.Save(other);
            var emp = AppRuntime.Service.Resolve<EmployeeController>().GetWcsEmployee();
            // Reuses the WCS employee if one exists, otherwise saves one coded "WCS_" plus the
            // inventory org. The finished task is expected to name this employee as operator.
            if (emp == null) RF.Save(emp = new Employee { Code = "WCS_" + AppRuntime.InvOrg, Name = "WCS" });
            RF.Save(new Pile { Code = lpn, BillNo = "MV-" + key, PileState = PileState.在库, BusinessType = BusinessType.Carry, CurLocation = "ST-01" });
            var task = new TaskManagement { No = "T-" + key, OperationType = OperationType.Carry, State = TaskState.Executable, BillNo = "MV-" + key, FromWarehouseId = wh.Id, SuggestFromLpn = lpn, GetById = AppRuntime.IdentityId, ItemId = 1, Qty = 5 };
            RF.Save(task);
            // The instruct moves the pallet from ST-01 to ST-09 and links this one task. Creating
            // it puts the task into Doing.
            AppRuntime.Service.Resolve<IInstruct>().CreateInstruct(wh.Id, lpn, "ST-01", "ST-09", InstructType.Outbound, new List<double> { task.Id });
            var wcs = AppRuntime.Service.Resolve<WcsController>();

            // The notice names the other warehouse, not the task's source warehouse, so it must be
            // refused.
            var refused = Assert.Throws<ValidationException>(() => wcs.NotifyInstructFinish(new InstructFinish { WarehouseCode = other.Code, Barcode = lpn, Dest_Addr = "ST-09" }));
            Assert.Contains("请求仓库与", refused.Message);
            // The refusal changes nothing, and the task is still Doing.
            Assert.Equal(TaskState.Doing, RF.GetById<TaskManagement>(task.Id).State);

            wcs.NotifyInstructFinish(new InstructFinish { WarehouseCode = wh.Code, Barcode = lpn, Dest_Addr = "ST-09" });
            var done = RF.GetById<TaskManagement>(task.Id);
            // The actual quantity is taken from the task's quantity of 5. The actual pallet is the
            // barcode that was reported.
            Assert.Equal((TaskState.Finish, "ST-09", lpn, (decimal?)5m), (done.State, done.ActualToStaion, done.ActualToLpn, done.ActualQty));
            Assert.Equal(emp.Id, done.OperatorList.Single().EmployeeId);
            var instruct = AppRuntime.Service.Resolve<InstructController>().GetInstructOperates(lpn).Single();
            // The instruct keeps the destination WCS reported and is marked finished.
            Assert.Equal(("ST-09", WMSStatus.Finished), (instruct.ActualDestAddr, instruct.WmsStatus));
            Assert.Equal("ST-09", AppRuntime.Service.Resolve<PileController>().GetPile(lpn).CurLocation);
        }
            /// <summary>
            /// Same flow as the carry case but with a pick task, whose end state differs.
            /// </summary>
            [Fact]
        public void Finishing_a_pick_instruct_at_a_station_releases_the_pallet_pick_tasks()
        {
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var lpn = "LPN-" + key;
            AppRuntime.Service.Register<IWcsRequest>(new SentToWcs());
            var wh = new Warehouse { Code = "WH-" + key, Name = "立库" + key };
            RF.Save(wh);
            // The WCS employee is created only when it is missing.
            if (AppRuntime.Service.Resolve<EmployeeController>().GetWcsEmployee() == null) RF.Save(new Employee { Code = "WCS_" + AppRuntime.InvOrg, Name = "WCS" });
            RF.Save(new Pile { Code = lpn, BillNo = "SO-" + key, PileState = PileState.在库, CurLocation = "ST-01" });
            var task = new TaskManagement { No = "T-" + key, OperationType = OperationType.Pick, State = TaskState.Executable, BillNo = "SO-" + key, FromWarehouseId = wh.Id, SuggestFromLpn = lpn, GetById = AppRuntime.IdentityId, ItemId = 1, Qty = 5 };
            RF.Save(task);
            AppRuntime.Service.Resolve<IInstruct>().CreateInstruct(wh.Id, lpn, "ST-01", "ST-09", InstructType.Outbound, new List<double> { task.Id });

            AppRuntime.Service.Resolve<WcsController>().NotifyInstructFinish(new InstructFinish { WarehouseCode = wh.Code, Barcode = lpn, Dest_Addr = "ST-09" });

            // A pick task is set to Released rather than Finish, while the pallet still moves to
            // the station.
            Assert.Equal(TaskState.Released, RF.GetById<TaskManagement>(task.Id).State);
            Assert.Equal("ST-09", AppRuntime.Service.Resolve<PileController>().GetPile(lpn).CurLocation);
        }
    }
}
