/*
 * Tests finishing and saving stock counts. A helper saves a bill in the PartCount state from
 * tuples of book quantity, counted quantity and line state, with the difference computed as
 * counted minus book. The tests call the controller's finish and save methods. They check the
 * per-line results that are returned, the error messages, and the bill's stored state and result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.WCS.Instructs;
using CYVIVO.WMS.INV.Count;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 027 的盘点完成：已盘点明细按盘点差异判正常/异常；有盘盈盘亏时返回各行结果且单据不完工，全部正常则单据完工
    /// </summary>
    [Collection("DataTests")]
    public class StockCountDiffTests
    {
        public StockCountDiffTests()
        {
            PartTables.Migrate(typeof(StockCount), typeof(StockCountDetail), typeof(StockCountSn), typeof(TaskManagement), typeof(TaskInstruct), typeof(InstructOperate));
        }

        /// <summary>
        /// Lines are numbered 1, 2, 3 in order of addition, and DiffCountQty is counted minus book.
        /// For example, (10, 7) gives -3.
        /// </summary>
        private static StockCount SaveBill(params (decimal qty, decimal counted, CountState state)[] lines)
        {
            var bill = new StockCount { No = "PD-" + Guid.NewGuid().ToString("N").Substring(0, 8), State = CountState.PartCount, TransactionDate = DateTime.Now };
            foreach (var l in lines)
                bill.StockCountDetailList.Add(new StockCountDetail { LineNo = (bill.StockCountDetailList.Count + 1).ToString(), WarehouseId = 7, ItemId = 1, Qty = l.qty, ActualCountQty = l.counted, DiffCountQty = l.counted - l.qty, State = l.state });
            RF.Save(bill);
            return bill;
        }

        [Fact]
        public void A_counted_shortage_is_abnormal_and_keeps_the_bill_open_while_an_all_normal_count_finishes_it()
        {
            var ctl = AppRuntime.Service.Resolve<StockCountController>();

            var uncounted = SaveBill((10m, 10m, CountState.Audit));
            // The only line is still Audit and has not been counted, so finishing is refused with
            // a message containing "已盘点".
            Assert.Contains("已盘点", Assert.Throws<ValidationException>(() => ctl.FinishedStockCount(uncounted.Id)).Message);

            // The third line is a shortage too (4 to 1), but it is still Audit. So only the two
            // FinishCount lines come back: -3 is Abnormal and 0 is Normal.
            var diff = SaveBill((10m, 7m, CountState.FinishCount), (5m, 5m, CountState.FinishCount), (4m, 1m, CountState.Audit));
            var rst = ctl.FinishedStockCount(diff.Id);
            Assert.Equal(2, rst.Count);
            var shortage = rst.Single(r => r.StockCountDetailResult == StockCountDetailResult.Abnormal);
            Assert.Equal(-3m, shortage.DiffCountQty);
            Assert.Equal(StockCountDetailResult.Normal, rst.Single(r => r.Id != shortage.Id).StockCountDetailResult);
            // Because one counted line is abnormal, the bill stays PartCount.
            Assert.Equal(CountState.PartCount, RF.GetById<StockCount>(diff.Id).State);

            var normal = SaveBill((6m, 6m, CountState.FinishCount));
            // One counted line with no difference returns no rows, and the bill becomes Finished
            // with a Normal result.
            Assert.Empty(ctl.FinishedStockCount(normal.Id));
            var finished = RF.GetById<StockCount>(normal.Id);
            Assert.Equal(CountState.Finished, finished.State);
            Assert.Equal(StockCountResult.Normal, finished.StockCountResult);
        }

        [Fact]
        public void Two_surplus_lines_added_beside_a_counted_line_of_the_same_key_are_rejected_when_saving()
        {
            var ctl = AppRuntime.Service.Resolve<StockCountController>();
            // The bill has one range with the chosen dimension, plus three lines with the same
            // warehouse, location and item. The first line is an existing one and the other two
            // are new.
            StockCount Bill(CountDimension dimension)
            {
                var bill = new StockCount { No = "PD-" + Guid.NewGuid().ToString("N").Substring(0, 8), State = CountState.PartCount, TransactionDate = DateTime.Now };
                bill.StockCountRangeList.Add(new StockCountRange { Warehouses = "W7", ErpWarehouses = "E7", CountDimension = dimension });
                foreach (var isNew in new[] { false, true, true })
                    bill.StockCountDetailList.Add(new StockCountDetail { LineNo = (bill.StockCountDetailList.Count + 1).ToString(), WarehouseId = 7, StorageLocationId = 5, ItemId = 1, Qty = 0, IsNewInventory = isNew });
                return bill;
            }

            // The bill is refused for both dimensions, and each message names the dimension that
            // was chosen.
            Assert.Contains("仓库盘点细度", Assert.Throws<ValidationException>(() => ctl.SaveStockCount(Bill(CountDimension.Warehouse))).Message);
            Assert.Contains("库位盘点细度", Assert.Throws<ValidationException>(() => ctl.SaveStockCount(Bill(CountDimension.Location))).Message);
        }

        [Fact]
        public void A_serial_line_with_a_serial_marked_abnormal_is_returned_with_its_serial_abnormality()
        {
            // The line counts 1 of 1, so by its difference it would be normal.
            var bill = SaveBill((1m, 1m, CountState.FinishCount));
            var line = bill.StockCountDetailList.Single();
            line.IsImportSn = true;
            // The serial under the line is marked "盘亏", and the line is flagged as having imported
            // serials before the bill is saved again.
            bill.StockCountSnList.Add(new StockCountSn { StockCountId = bill.Id, StockCountDetailId = line.Id, LineNo = "1", SN = "SN-" + Guid.NewGuid().ToString("N").Substring(0, 8), Qty = 1, Abnormality = "盘亏" });
            RF.Save(bill);

            var only = Assert.Single(AppRuntime.Service.Resolve<StockCountController>().FinishedStockCount(bill.Id));
            Assert.Equal(StockCountDetailResult.Abnormal, only.StockCountDetailResult);
            // The serial's abnormality makes the line Abnormal despite its zero difference, and
            // SnAbnormity reports it.
            Assert.True(only.SnAbnormity);
        }
    }
}
