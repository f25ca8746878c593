/*
 * Covers several unrelated server operations. It rebinds and unboxes paper batch records with
 * BatchRecordController, records a data sync failure with an over-long reason, and runs two
 * imports through ImportController with the UDI and assist-weight handlers. Tables for all these
 * entities are migrated in the constructor. The batch-record tests run under a temporary principal
 * that is restored afterwards, and the import tests build an in-memory table of string columns
 * with the Import helper; every code carries a random tag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.BatchRecord.BatchRecords;
using CYVIVO.BatchRecord.Controllers;
using CYVIVO.BatchRecord.Models;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Processs;
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.DataSync.DataSyncTasks;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.AssistWeights;
using CYVIVO.Items.AuxWeights;
using CYVIVO.Items.Udis;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Shipment;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 069 的纸质批记录装盒（移出盒子的记录可再装盒，且不再指向原库位）、
    /// 076 的数据同步任务失败记录（超长的失败原因）、091 的 UDI 与辅材重量导入（经 072 ImportController）
    /// </summary>
    [Collection("DataTests")]
    public class BoxingChartSyncImportTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public BoxingChartSyncImportTests()
        {
            PartTables.Migrate(typeof(BatchRecord.BatchRecords.BatchRecord), typeof(BatchRecordLocation), typeof(BatchRecordOperationHistory), typeof(WorkOrder), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase), typeof(ShippingOrder),
                typeof(DataSyncTask), typeof(UdiItem), typeof(CYVIVO.Packages.UdiItemProduct), typeof(Item), typeof(Unit), typeof(AssistWeight), typeof(Process),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// Builds a table with string columns from the given names, adds each array as a row in
        /// column order, and returns the table ImportController gives back; tests read each row's
        /// message column from that result.
        /// </summary>
        private static DataTable Import(Type handler, string[] columns, params string[][] rows)
        {
            var table = new DataTable();
            foreach (var name in columns) table.Columns.Add(name, typeof(string));
            foreach (var row in rows) table.Rows.Add(row);
            return AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, handler);
        }

        /// <summary>
        /// Swaps in a principal with ids 11 and 22 for the action and restores the previous one in
        /// finally, so a failing assertion does not leave it in place for later tests.
        /// </summary>
        private void AsTester(Action action)
        {
            var old = AppRuntime.Principal;
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try { action(); }
            finally { AppRuntime.Principal = old; }
        }

        /// <summary>
        /// Creates a work order and binds the page scanned by its number to box "BOX"+tag; in these
        /// tests the page number is the work order number.
        /// </summary>
        private WorkOrder BoxedRecord(BatchRecordController controller)
        {
            var wo = new WorkOrder { No = "BR" + _tag, OrderQty = 1, PlanQty = 1 };
            RF.Save(wo);
            controller.BindPageToBox("BOX" + _tag, new List<ScanPageNoData> { controller.ScanPageNo(wo.No) });
            return wo;
        }

        [Fact]
        public void A_record_taken_out_of_its_box_can_be_scanned_for_a_box_again()
        {
            AsTester(() =>
            {
                var controller = AppRuntime.Service.Resolve<BatchRecordController>();
                var wo = BoxedRecord(controller);

                // Binding the same box to an empty page list takes the earlier page out of it.
                controller.BindPageToBox("BOX" + _tag, new List<ScanPageNoData>());

                // The unboxed page can be scanned again and still resolves to its work order.
                Assert.Equal(wo.Id, controller.ScanPageNo(wo.No).WorkOrderId);
            });
        }

        [Fact]
        public void A_stored_record_taken_out_of_its_box_no_longer_points_to_its_location()
        {
            AsTester(() =>
            {
                var controller = AppRuntime.Service.Resolve<BatchRecordController>();
                var wo = BoxedRecord(controller);
                var location = new BatchRecordLocation { Code = "L" + _tag, Name = "L" + _tag };
                RF.Save(location);
                // The box is stored at the location first, so the record has a location to lose
                // when it is unboxed.
                controller.BindBoxToLoc(location.Code, new List<string> { "BOX" + _tag });

                controller.BindPageToBox("BOX" + _tag, new List<ScanPageNoData>());

                var record = RF.Query<BatchRecord.BatchRecords.BatchRecord>().Where(r => r.PageNo == wo.No).ToList().Single();
                // After unboxing, the record is expected to be OutStored with no LocationId.
                Assert.Equal(RecordStatus.OutStored, record.Status);
                Assert.Null(record.LocationId);
            });
        }

        [Fact]
        public void A_sync_failure_with_a_message_longer_than_its_column_is_recorded()
        {
            var task = new DataSyncTask { SyncHandlerName = "H" + _tag, Contexts = "{}", TaskStatus = TaskState.Todo };
            RF.Save(task);

            // The 1500-character reason is one character repeated, so the stored text can be
            // compared with its first 1000 characters.
            AppRuntime.Service.Resolve<DataSyncTaskController>().UpdateTaskError(task.Id, new string('误', 1500));

            var saved = RF.GetById<DataSyncTask>(task.Id);
            // One call on a new task is expected to count exactly one failure.
            Assert.Equal(1, saved.FailTimes);
            Assert.Equal(new string('误', 1000), saved.FailReason);
        }

        [Fact]
        public void Importing_changes_to_two_existing_udi_products_updates_both()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            RF.Save(new Item { Code = "UA" + _tag, Name = "A" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial });
            RF.Save(new Item { Code = "UB" + _tag, Name = "B" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial });
            // The org code is 100000 plus the absolute remainder of the tag's hash by 900000, so
            // always six digits from 100000 to 999999; a remainder of -12345 gives 112345.
            var org = (100000 + Math.Abs(_tag.GetHashCode() % 900000)).ToString();
            var existing = new[] { 1, 2 }.Select(n => new UdiItem { OrgCode = org, OrgSeqNumber = n, UdiModel = "M", Brand = "旧" }).ToList();
            // OrgSeqNumber 1 and 2 match the product-number column of the two imported rows, which
            // is how the rows are expected to find these existing items.
            AppRuntime.Service.Resolve<UdiItemController>().BuildUdiItems(existing);
            existing.ForEach(u => RF.Save(u));

            Import(typeof(UdiImportHandle), new[] { "物料编码", "机器型号", "语言", "品牌", "组织代码", "产品编号" },
                new[] { "UA" + _tag, "M", "中文", "新", org, "1" }, new[] { "UB" + _tag, "M", "中文", "新", org, "2" });

            // Both existing items must get the new brand, not only the first row's.
            foreach (var udi in existing)
                Assert.Equal("新", RF.GetById<UdiItem>(udi.Id).Brand);
        }

        [Fact]
        public void An_assist_weight_row_with_a_non_numeric_weight_gets_a_message_and_the_other_rows_are_saved()
        {
            var process = new Process { Code = "P" + _tag, Name = "工序" + _tag };
            RF.Save(process);
            RF.Save(new Unit { Code = "U" + _tag, Name = "kg" + _tag, Precision = 2 });

            // The first row's standard weight "abc" cannot be parsed as a number; the second row's
            // "1.5" can.
            var result = Import(typeof(ImportAssistWeightHandle), new[] { "工序名称", "编码", "名称", "单位", "标准重量", "辅材大类" },
                new[] { "工序" + _tag, "X" + _tag, "坏", "kg" + _tag, "abc", "托盘" },
                new[] { "工序" + _tag, "Y" + _tag, "好", "kg" + _tag, "1.5", "托盘" });

            // The bad row's message column must contain the weight-format message, showing the
            // error is reported per row.
            Assert.Contains("标准重量格式不正确".L10N(), result.Rows[0][ImportDataHandle.MessageColumnName].ToString());
            // The bad row must not be saved, while the good row is saved with weight 1.5 despite
            // the earlier failure.
            Assert.Null(AppRuntime.Service.Resolve<AssistWeightController>().GetAssistWeight(process.Id, "X" + _tag));
            Assert.Equal(1.5m, AppRuntime.Service.Resolve<AssistWeightController>().GetAssistWeight(process.Id, "Y" + _tag).Weight);
        }
    }
}
