/*
 * Checks the server methods used by burn reporting and security collection. These are
 * SecurityController lookups of collected codes and handles, WOSecurityController lookups by work
 * order and host code, work-order BOM lines linked to manuscripts, and the dispatch-task start,
 * report-quantity and validation paths. Collected saves one WOSecurity whose four codes share a
 * fresh ten-character tag; each lookup test checks that record is found while a code built from a
 * full GUID is not. DispatchedOrder saves a work order plus dispatch tasks with a given process,
 * status and report quantity, so the task tests can check which tasks a call touches.
 */
using System;
using System.Linq;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.Manuscriptfiles;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的烧录报工与防伪采集调用的服务端方法
    /// </summary>
    [Collection("DataTests")]
    public class SecurityBurnClientTests
    {
        /// <summary>
        /// Only the WOSecurity table is migrated up front; tests that need more tables migrate them
        /// themselves.
        /// </summary>
        public SecurityBurnClientTests()
        {
            PartTables.Migrate(typeof(WOSecurity));
        }

        private static WOSecurity Collected()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 10);
            // The prefixes H, S, A and B keep the four codes apart even though they share one tag.
            var security = new WOSecurity { HostCodeStr = "H" + tag, SecurityCode = "S" + tag, HandleCodeStr = "A" + tag, HandleCodeStrB = "B" + tag };
            RF.Save(security);
            return security;
        }

        /// <summary>
        /// The controller is resolved again on every access.
        /// </summary>
        private static SecurityController Security => AppRuntime.Service.Resolve<SecurityController>();

        [Fact]
        public void All_security_codes_hold_each_collected_code()
            => Assert.Contains(Collected().SecurityCode, Security.GetAllSecurityCodes());

        [Fact]
        public void All_handles_hold_each_collected_first_handle()
            => Assert.Contains(Collected().HandleCodeStr, Security.GetAllHandles());

        [Fact]
        public void All_second_handles_hold_each_collected_second_handle()
            => Assert.Contains(Collected().HandleCodeStrB, Security.GetAllHandlesB());

        [Fact]
        public void A_security_code_exists_once_collected()
        {
            Assert.True(Security.ExistByCode(Collected().SecurityCode));
            // A full 32-character GUID after the prefix gives a 33-character code. That is longer
            // than any code Collected makes, so it matches only if some other row holds it.
            Assert.False(Security.ExistByCode("S" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void A_first_handle_exists_once_collected()
        {
            Assert.True(Security.ExistByHandle(Collected().HandleCodeStr));
            Assert.False(Security.ExistByHandle("A" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void A_second_handle_exists_once_collected()
        {
            Assert.True(Security.ExistByHandleB(Collected().HandleCodeStrB));
            Assert.False(Security.ExistByHandleB("B" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void The_top_record_of_a_work_order_is_its_last_collected_one()
        {
            // Next excludes its upper bound, so ids fall between 1,000,000 and 8,999,999. The cast
            // matches the double ids the entities use, and both records share this id so the query
            // has two rows to choose between.
            var workOrderId = (double)new Random().Next(1_000_000, 9_000_000);
            RF.Save(new WOSecurity { HostCodeStr = "H1" + workOrderId, WorkOrderId = workOrderId });
            var last = new WOSecurity { HostCodeStr = "H2" + workOrderId, WorkOrderId = workOrderId };
            RF.Save(last);
            // The record saved second is the one expected back, so the top record here is the
            // latest one collected.
            Assert.Equal(last.Id, AppRuntime.Service.Resolve<WOSecurityController>().GetTop1ByWorkOrder(workOrderId).Id);
        }

        [Fact]
        public void A_host_code_exists_once_collected()
        {
            var controller = AppRuntime.Service.Resolve<WOSecurityController>();
            Assert.True(controller.GetExistsWOSecurity(Collected().HostCodeStr));
            Assert.False(controller.GetExistsWOSecurity("H" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void The_unprinted_records_of_a_work_order_leave_out_the_printed_ones()
        {
            var workOrderId = (double)new Random().Next(1_000_000, 9_000_000);
            var unprinted = new WOSecurity { HostCodeStr = "U" + workOrderId, WorkOrderId = workOrderId };
            RF.Save(unprinted);
            RF.Save(new WOSecurity { HostCodeStr = "P" + workOrderId, WorkOrderId = workOrderId, WasPrinted = true });
            // WasPrinted true drops the second record, leaving only the unprinted id.
            Assert.Equal(new[] { unprinted.Id }, Security.GetNoPrintSecurityList(workOrderId).Select(w => w.Id));
        }

        [Fact]
        public void Records_are_found_by_their_host_codes()
        {
            var security = Collected();
            // One known and one unknown host code are passed; the unknown code adds nothing to the
            // result.
            var found = Security.GetByCodes(new System.Collections.Generic.List<string> { security.HostCodeStr, "H" + Guid.NewGuid().ToString("N") });
            Assert.Equal(new[] { security.Id }, found.Select(w => w.Id));
        }

        [Fact]
        public void The_manuscript_boms_of_a_work_order_are_its_bom_lines_linked_to_a_manuscript()
        {
            PartTables.Migrate(typeof(WorkOrderBom), typeof(Manuscriptfile), typeof(ManuscriptfileDetail));
            var workOrderId = (double)new Random().Next(1_000_000, 9_000_000);
            var detail = new ManuscriptfileDetail { ManuscriptType = ManuscriptType.Certificate, StorageAdress = "manuscripts/cert.btw" };
            var file = new Manuscriptfile { Name = "合格证" + workOrderId };
            // The detail is saved through its parent file. Its Id is read only after that save, so
            // the bom line links to the stored id.
            file.ManuscriptfileDetailList.Add(detail);
            RF.Save(file);
            var linked = new WorkOrderBom { WorkOrderId = workOrderId, ItemId = 1, ManuscriptfileDetailId = detail.Id };
            RF.Save(linked);
            // A bom line on the same work order with no manuscript detail, which the query must
            // leave out.
            RF.Save(new WorkOrderBom { WorkOrderId = workOrderId, ItemId = 2 });

            var boms = AppRuntime.Service.Resolve<WorkOrderBomController>().GetManuscriptBomsByWorkOrder(workOrderId);

            Assert.Equal(new[] { linked.Id }, boms.Select(b => b.Id));
            // The returned bom carries its linked detail, so the storage path can be read without
            // another query.
            Assert.Equal("manuscripts/cert.btw", boms[0].ManuscriptfileDetail.StorageAdress);
        }

        private static WorkOrder DispatchedOrder(out DispatchTask[] saved, params (double ProcessId, DispatchTaskStatus Status, decimal ReportQty)[] tasks)
        {
            // These tables are migrated here because the class constructor migrates only
            // WOSecurity.
            PartTables.Migrate(typeof(DispatchTask), typeof(WorkOrder), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase));
            var workOrder = new WorkOrder { No = "W" + Guid.NewGuid().ToString("N").Substring(0, 10), OrderQty = 1, PlanQty = 1 };
            var old = AppRuntime.Principal;
            // The work order is saved under this principal, and the previous principal is restored
            // in finally even when the save throws.
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try { RF.Save(workOrder); }
            finally { AppRuntime.Principal = old; }
            // Builds one task per tuple, each with its own tagged number and the given process,
            // status and report quantity. The tasks are saved next and handed out through saved,
            // so tests can reload them by id.
            saved = tasks.Select(t => new DispatchTask { No = "T" + Guid.NewGuid().ToString("N").Substring(0, 10), WorkOrderId = workOrder.Id, ProcessId = t.ProcessId, TaskStatus = t.Status, ReportQty = t.ReportQty }).ToArray();
            foreach (var task in saved) RF.Save(task);
            return workOrder;
        }

        [Fact]
        public void Starting_a_work_orders_process_starts_its_tasks_waiting_for_work()
        {
            var workOrder = DispatchedOrder(out var tasks, (5, DispatchTaskStatus.WorkPrepare, 0), (6, DispatchTaskStatus.WorkPrepare, 0));
            // Starts process 5 of the order. Its waiting task should move to Executing while the
            // task at process 6 stays in WorkPrepare.
            AppRuntime.Service.Resolve<IWipTaskReport>().StartDispatchTask(workOrder.No, 5, 1);
            Assert.Equal(DispatchTaskStatus.Executing, RF.GetById<DispatchTask>(tasks[0].Id).TaskStatus);
            Assert.Equal(DispatchTaskStatus.WorkPrepare, RF.GetById<DispatchTask>(tasks[1].Id).TaskStatus);
            // An unknown work order number is refused with ValidationException instead of being
            // ignored.
            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<IWipTaskReport>().StartDispatchTask("NO-SUCH-WO", 5, 1));
        }

        [Fact]
        public void The_report_qty_of_a_work_orders_process_sums_its_tasks()
        {
            var workOrder = DispatchedOrder(out _, (5, DispatchTaskStatus.Executing, 3), (5, DispatchTaskStatus.Finished, 4), (6, DispatchTaskStatus.Executing, 9));
            // Process 5 adds its Executing 3 and Finished 4 to give 7, whatever the status, and
            // the 9 at process 6 is left out. An unknown order yields 0 instead of throwing.
            Assert.Equal(7m, AppRuntime.Service.Resolve<IWipTaskReport>().GetDispatchTaskReportQty(workOrder.No, 5));
            Assert.Equal(0m, AppRuntime.Service.Resolve<IWipTaskReport>().GetDispatchTaskReportQty("NO-SUCH-WO", 5));
        }

        [Fact]
        public void A_task_can_be_reported_unless_it_is_missing_paused_or_closed()
        {
            var controller = AppRuntime.Service.Resolve<ReportController>();
            // An Executing task passes without an exception, while null, Pause and Closed each
            // throw ValidationException.
            controller.ValidateTask(new DispatchTask { No = "T1", TaskStatus = DispatchTaskStatus.Executing });
            Assert.Throws<ValidationException>(() => controller.ValidateTask(null));
            Assert.Throws<ValidationException>(() => controller.ValidateTask(new DispatchTask { No = "T2", TaskStatus = DispatchTaskStatus.Pause }));
            Assert.Throws<ValidationException>(() => controller.ValidateTask(new DispatchTask { No = "T3", TaskStatus = DispatchTaskStatus.Closed }));
        }
    }
}
