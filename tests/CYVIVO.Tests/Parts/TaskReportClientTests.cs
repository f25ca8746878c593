/*
 * Exercises server calls behind the task-report client through their controllers. One test covers
 * finding marked serials and finding a barcode by either of its two numbers. Another covers
 * picking the critical-component collect setting for a model and process. The last covers listing
 * the work orders a line can change to. Each test builds its own rows, keyed by a random tag so
 * runs sharing the database do not collide.
 */
using System;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductModels;
using CYVIVO.MES.Marks;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 036 的报工客户端（刻标采集、生产检验、关重件绑定、更换工单）调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class TaskReportClientTests
    {
        /// <summary>
        /// Eight random hex characters that suffix every code, serial and number made here.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public TaskReportClientTests()
        {
            PartTables.Migrate(typeof(MarkSN), typeof(Barcode), typeof(CriticalComponentCollect), typeof(DispatchTask), typeof(WorkOrder));
        }

        [Fact]
        public void A_scanned_serial_is_found_marked_and_a_link_serial_finds_its_barcode_by_either_number()
        {
            var record = new MarkRecord();
            RF.Save(record);
            RF.Save(new MarkSN { SN = "M" + _tag, MarkRecordId = record.Id, MarkDate = DateTime.Now });
            RF.Save(new Barcode { Sn = "B" + _tag, LinkSn = "L" + _tag });

            var reports = AppRuntime.Service.Resolve<ReportController>();
            Assert.True(reports.HasMarkSN("M" + _tag));
            // A serial that exists only as a barcode and was never saved as a mark must not count
            // as marked.
            Assert.False(reports.HasMarkSN("B" + _tag));

            var barcodes = AppRuntime.Service.Resolve<BarcodeController>();
            // The barcode is found whether the given number is its link serial or its own serial.
            // The mark-only serial matches neither field, so the lookup returns null.
            Assert.Equal("B" + _tag, barcodes.GetBarcodeByLinkSn("L" + _tag)?.Sn);
            Assert.Equal("L" + _tag, barcodes.GetBarcodeByLinkSn("B" + _tag)?.LinkSn);
            Assert.Null(barcodes.GetBarcodeByLinkSn("M" + _tag));
        }

        [Fact]
        public void The_critical_component_collect_of_a_model_is_the_one_of_the_process()
        {
            // The remainder of the hash lies in -99999..99999. Math.Abs and +1 turn it into a
            // model id in 1..100000, so the id is never zero.
            var modelId = (double)Math.Abs(_tag.GetHashCode() % 100000) + 1;
            RF.Save(new CriticalComponentCollect { ProductModelId = modelId, CollectProcessId = 1, CollectComponentTypeId = 11 });
            RF.Save(new CriticalComponentCollect { ProductModelId = modelId, CollectProcessId = 2, CollectComponentTypeId = 22 });

            var controller = AppRuntime.Service.Resolve<ProductModelController>();
            Assert.Equal(22d, controller.GetCriticalComponentCollect(modelId, 2)?.CollectComponentTypeId);
            // The model has settings for processes 1 and 2 only, so process 3 yields null rather
            // than another process's row.
            Assert.Null(controller.GetCriticalComponentCollect(modelId, 3));
        }

        [Fact]
        public void The_work_orders_to_change_to_are_those_with_a_task_on_the_line_and_process()
        {
            var resourceId = (double)Math.Abs(_tag.GetHashCode() % 100000) + 1;
            // Saves a work order with one dispatch task for the shared resource, on the given
            // process and with the given status, and returns the order's id.
            double Order(string no, double processId, DispatchTaskStatus status)
            {
                var wo = new WorkOrder { No = no + _tag, OrderQty = 1, PlanQty = 1 };
                RF.Save(wo);
                RF.Save(new DispatchTask { No = "T" + no + _tag, WorkOrderId = wo.Id, ResourceId = resourceId, ProcessId = processId, TaskStatus = status });
                return wo.Id;
            }
            // The saves run under a fixed test principal. The finally block puts the previous
            // principal back even if a save throws, so later tests are not affected.
            var old = AppRuntime.Principal;
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try
            {
                Order("W1", 5, DispatchTaskStatus.Executing);
                Order("W2", 5, DispatchTaskStatus.Finished);
                Order("W3", 6, DispatchTaskStatus.Executing);
            }
            finally { AppRuntime.Principal = old; }

            var controller = AppRuntime.Service.Resolve<DispatchController>();
            // Only W1 has an executing task on process 5. W2's task is finished, and W3 is on
            // process 6. With the last argument false only W1 is expected. With "W" as the second
            // argument and true, W2 is expected as well.
            Assert.Equal(new[] { "W1" + _tag }, controller.GetWorkOrders(null, null, resourceId, 5, false).Select(w => w.No));
            // The results are sorted first because the call's order is not what is being checked.
            Assert.Equal(new[] { "W1" + _tag, "W2" + _tag }, controller.GetWorkOrders(null, "W", resourceId, 5, true).Select(w => w.No).OrderBy(n => n));
        }
    }
}
