/*
 * Tests the handheld stock-count interface of InvCountController. One test scans a label and
 * expects the count task of the group to come back with the task's item extension value and name.
 * The other submits a reel count with no actual quantity and expects the counted detail to return
 * to Audit with its counted values cleared. Every number carries a per-instance key, and item 1
 * and warehouse 7 are used without saving matching rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.INV.Interfaces.Datas;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 027 的手持盘点接口：扫描取任务时带出任务的物料扩展属性值；按 ReelId 提交不带实盘数时明细退回审核
    /// </summary>
    [Collection("DataTests")]
    public class WmsInvInterfacesTests
    {
        /// <summary>
        /// A fresh key per test instance keeps bill, task and label numbers unique in the shared
        /// database.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WmsInvInterfacesTests()
        {
            PartTables.Migrate(typeof(TaskManagement), typeof(TaskOperator), typeof(ActualOperator), typeof(StorageLocation), typeof(StorageArea), typeof(Lot),
                typeof(PackingLabelEx), typeof(PackingLabelSn), typeof(ItemStockData), typeof(TaskGroup),
                typeof(StockCount), typeof(StockCountDetail), typeof(StockCountRange), typeof(StockCountRangeDetail), typeof(StockCountSn), typeof(WareHouseExt));
        }

        [Fact]
        public void Count_by_scan_returns_the_task_extension_property_value_and_its_name()
        {
            var wh = new Warehouse { Code = "WH-" + _key, Name = "仓库" + _key };
            RF.Save(wh);
            var area = new StorageArea { Code = "A-" + _key, Name = "A", WarehouseId = wh.Id };
            RF.Save(area);
            var loc = new StorageLocation { Code = "L-" + _key, Name = "L", WarehouseId = wh.Id, AreaId = area.Id };
            RF.Save(loc);
            var lot = new Lot { ItemId = 1, Code = "LOT-" + _key };
            RF.Save(lot);
            var initial = new PackingLabelEx { No = "I-" + _key, ItemId = 1, Qty = 6, Lot = lot.Code };
            RF.Save(initial);
            // The scanned label is a child of the initial label through RootId, and both carry 6
            // of item 1 in the same lot.
            var label = new PackingLabelEx { No = "R-" + _key, ItemId = 1, Qty = 6, Lot = lot.Code, RootId = initial.Id };
            RF.Save(label);
            // The only serial row is under the initial label's number at the location, so the scan
            // of the child label has to be resolved through RootId.
            RF.Save(new PackingLabelSn { Sn = initial.No, PackingLabelId = initial.Id, ItemId = 1, WarehouseId = wh.Id, StorageLocationId = loc.Id, Lpn = "*" });
            var bill = new StockCount { No = "PD-" + _key, State = CountState.Audit, TransactionDate = DateTime.Now };
            bill.StockCountDetailList.Add(new StockCountDetail { LineNo = "1", WarehouseId = wh.Id, ItemId = 1, Qty = 6 });
            RF.Save(bill);
            // The group counts by location and belongs to the audited bill, and the scan below
            // passes this group's id.
            var group = new TaskGroup { No = "G-" + _key, BillId = bill.Id, BillNo = bill.No, WarehouseId = wh.Id, CountDimension = CountDimension.Location };
            RF.Save(group);
            // The task is released for the counted location, pallet "*" and lot, and carries the
            // extension value and display name the scan must return.
            var task = new TaskManagement { No = "T-" + _key, OperationType = OperationType.StorageCount, State = TaskState.Released, BillId = bill.Id, BillNo = bill.No,
                BillDtlId = bill.StockCountDetailList.Single().Id, TaskGroupId = group.Id, FromWarehouseId = wh.Id, FromAreaId = area.Id, SuggestFromLocId = loc.Id,
                SuggestFromLpn = "*", SuggestLotId = lot.Id, ItemId = 1, Qty = 6, ItemExtProp = "RED", ItemExtPropName = "颜色:红" };
            RF.Save(task);

            // The child label's number is scanned, not the root's; the last argument is false.
            var data = AppRuntime.Service.Resolve<InvCountController>().GetCountTaskDataByScanNo(wh.Id, group.Id, label.No, false);

            Assert.Equal(task.Id, data.TaskId);
            // Both extension fields are compared together as a tuple.
            Assert.Equal(("RED", "颜色:红"), (data.ItemExtProp, data.ItemExtPropName));
        }

        [Fact]
        public void A_reel_count_submitted_without_a_quantity_returns_the_counted_line_to_audit()
        {
            // The bill is already FinishCount and carries one empty count range.
            var bill = new StockCount { No = "PD-" + _key, State = CountState.FinishCount, TransactionDate = DateTime.Now };
            bill.StockCountRangeList.Add(new StockCountRange());
            // The detail was counted at 5 against a book quantity of 6, giving a difference of -1.
            bill.StockCountDetailList.Add(new StockCountDetail { LineNo = "1", WarehouseId = 7, ItemId = 1, Qty = 6, ActualCountQty = 5, DiffCountQty = -1, State = CountState.FinishCount });
            RF.Save(bill);
            var dtl = bill.StockCountDetailList.Single();
            // The task is Running and GetById is set to AppRuntime.IdentityId, tying it to the
            // current identity.
            var task = new TaskManagement { No = "T-" + _key, OperationType = OperationType.StorageCount, OrderType = bill.OrderType, State = TaskState.Running, BillId = bill.Id, BillNo = bill.No,
                BillDtlId = dtl.Id, FromWarehouseId = 7, GetById = AppRuntime.IdentityId, ItemId = 1, Qty = 6 };
            RF.Save(task);

            // ActualCountQty is null in the submission, which is the case under test.
            AppRuntime.Service.Resolve<InvCountController>().SubmmitCountReelIdData(new List<SubmitCountTaskData>
            {
                new SubmitCountTaskData { TaskId = task.Id, BillId = bill.Id, BillDtlId = dtl.Id, WarehouseId = 7, ItemCode = "X-" + _key, ActualCountQty = null }
            });

            var saved = RF.GetById<StockCountDetail>(dtl.Id);
            // The detail is re-read: a submission with no quantity must send it back to Audit and
            // clear both the counted quantity and the difference.
            Assert.Equal(CountState.Audit, saved.State);
            Assert.Null(saved.ActualCountQty);
            Assert.Null(saved.DiffCountQty);
        }
    }
}
