/*
 * Checks that WMS sends instructs to WCS. Creating an instruct puts the pallet's tasks into Doing
 * with the suggested target station, stores an executing instruct linked to the tasks, and sends
 * it to WCS. A target equal to the pallet's current address is refused. It also checks that a
 * bill's tasks are found by the state of their instructs, and that the device report pages and
 * sorts when a filter matches more than a thousand devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common;
using CYVIVO.EventMessages.WCS;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.Statistics;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.WMS.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 029 的 WMS 给 WCS 下指令（IInstruct，即 WcsCommonController）：垛的任务转执行中并记建议目标站台，存下执行中的指令及其任务关联并发给 WCS；目标即垛当前地址时拒绝
    /// </summary>
    [Collection("DataTests")]
    public class WcsInstructTests
    {
        private class SentToWcs : IWcsRequest
        {
            /// <summary>
            /// Every message passed to SendInstruct, kept in arrival order.
            /// </summary>
            public readonly List<InstructData> Sent = new List<InstructData>();
            public void SendInstruct(InstructData data) => Sent.Add(data);
            public void SendCancelInstruct(CancelInstructData data) { }
        }

        public WcsInstructTests()
        {
            // The module's interfaces must be registered before IInstruct can be resolved.
            PartTables.Migrate(typeof(InstructOperate), typeof(TaskInstruct), typeof(TaskManagement), typeof(Pile), typeof(CYVIVO.WMS.Common.WareHouseExt));
            // IInstruct 由 029 模块注册为 WcsCommonController（未启动服务端时由测试初始化该模块）
            new CYVIVO.WCS.Module().Initialize(new RepositoryMapping.TestApp());
        }

        [Fact]
        public void Creating_an_instruct_starts_the_pallet_tasks_and_sends_it_to_the_wcs()
        {
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var lpn = "LPN-" + key;
            var wcs = new SentToWcs();
            AppRuntime.Service.Register<IWcsRequest>(wcs);
            var wh = new Warehouse { Code = "WH-" + key, Name = "立库" + key };
            RF.Save(wh);
            RF.Save(new Pile { Code = lpn, BillNo = "SO-" + key, PileState = PileState.在库, CurLocation = "ST-01" });
            var task = new TaskManagement { No = "T-" + key, OperationType = OperationType.Carry, State = TaskState.Executable, BillNo = "SO-" + key, FromWarehouseId = wh.Id, SuggestFromLpn = lpn, ItemId = 1, Qty = 5 };
            RF.Save(task);
            var instructs = AppRuntime.Service.Resolve<IInstruct>();

            // The start and target are both ST-01, which is the rule being refused.
            var refused = Assert.Throws<ValidationException>(() => instructs.CreateInstruct(wh.Id, lpn, "ST-01", "ST-01", InstructType.Outbound, new List<double> { task.Id }));
            Assert.Contains("当前地址不能与目标库位或目标站台相同", refused.Message);
            // After the refusal no instruct is linked to the task.
            Assert.Empty(instructs.GetTaskInstruct(new List<double> { task.Id }));

            // The optional last argument, 3, becomes the sent instruct's priority.
            instructs.CreateInstruct(wh.Id, lpn, "ST-01", "ST-09", InstructType.Outbound, new List<double> { task.Id }, 3);
            var started = RF.GetById<TaskManagement>(task.Id);
            Assert.Equal(TaskState.Doing, started.State);
            Assert.Equal("ST-09", started.SuggestToStation);
            var open = instructs.GetTaskInstruct(new List<double> { task.Id }).Single();
            Assert.Equal(lpn, open.Lpn);
            // The stored status is an int, so the enum is cast before comparing.
            Assert.Equal((int)CYVIVO.WMS.WMSStatus.Execute, open.WmsStatus);
            // Exactly one message holding exactly one instruct must have been sent.
            var sent = wcs.Sent.Single().Instructs.Single();
            Assert.Equal(wh.Code, wcs.Sent.Single().WarehouseCode);
            Assert.Equal((lpn, "ST-01", "ST-09", 3), (sent.Barcode, sent.Start_Addr, sent.Dest_Addr, sent.Priority));
        }
            [Fact]
        public void Tasks_of_a_bill_are_found_by_the_state_of_their_instructs()
        {
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A bill id taken from the clock ticks, in 0..999999999, keeps this run's tasks apart
            // from others.
            var billId = (double)(DateTime.Now.Ticks % 1000000000);
            // Saves a Doing task on the shared bill. When a status is given it also saves an
            // instruct with that status and links the two. A null status leaves the task with no
            // instruct.
            TaskManagement Task(CYVIVO.WMS.WMSStatus? status)
            {
                var t = new TaskManagement { No = "T-" + key, OrderType = CYVIVO.Core.Enums.OrderType.ShippingOrder, BillId = billId, OperationType = OperationType.Carry, State = TaskState.Doing, ItemId = 1, Qty = 1 };
                RF.Save(t);
                if (status == null) return t;
                var o = new InstructOperate { PalletBarcode = "P-" + key, WmsStatus = status.Value };
                RF.Save(o);
                RF.Save(new TaskInstruct { TaskManagementId = t.Id, InstructOperateId = o.Id });
                return t;
            }
            // Three tasks share the bill: one with an executing instruct, one with a finished
            // instruct and one with none. Only the first may match.
            var executing = Task(CYVIVO.WMS.WMSStatus.Execute);
            Task(CYVIVO.WMS.WMSStatus.Finished);
            Task(null);

            // 任务-指令关联里再按指令状态（子查询中的子查询）
            var ids = AppRuntime.Service.Resolve<InstructController>().GetTasksByBillid(CYVIVO.Core.Enums.OrderType.ShippingOrder, billId, CYVIVO.WMS.WMSStatus.Execute);

            Assert.Equal(new[] { executing.Id }, ids);
        }

        [Fact]
        public void The_device_report_pages_and_sorts_over_more_than_a_thousand_devices()
        {
            // These tables are migrated here because only this test uses them.
            PartTables.Migrate(typeof(InstructDevice), typeof(EquipAccount));
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var op = new InstructOperate { PalletBarcode = "P-" + key };
            RF.Save(op);
            // 1001 devices. Zero-padding to four digits makes text order match numeric order, so
            // "-0000" sorts first.
            var devices = Enumerable.Range(0, 1001).Select(i => new EquipAccount { Code = key + "-" + i.ToString("D4"), Name = "设备" + i }).ToList();
            RepositoryFactory.BatchInsert(devices);
            // All devices link to one instruct so the report has 1001 rows for the key.
            RepositoryFactory.BatchInsert(devices.Select(d => new InstructDevice { EquipAccountId = d.Id, InstructOperateId = op.Id, InstructDeviceStatus = InstructDeviceStatus.Create }).ToList());
            // Filters by the key's code prefix and asks for page 1 with 20 rows, sorted by code
            // ascending.
            var criteria = new InstructDeviceReportCriteria { Code = key, PagingInfo = new PagingInfo(1, 20) };
            criteria.OrderInfoList.Add(new OrderInfo { Property = "Code", SortOrder = System.ComponentModel.ListSortDirection.Ascending });

            var report = AppRuntime.Service.Resolve<InstructDeviceReportController>().GetInstructDeviceReport(criteria);

            // The total counts all 1001 matches even though the page holds only 20 rows.
            Assert.Equal(1001, report.TotalCount);
            Assert.Equal(key + "-0000", report.First().Code);
        }
    }
}
