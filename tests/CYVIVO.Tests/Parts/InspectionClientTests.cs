/*
 * Checks the work-order and report controller methods behind production inspection against rows
 * each test saves itself. Order saves a work order under a temporary principal, and Inspected
 * saves one inspection head per serial with a single detail row at a process. Each test then
 * resolves the controller from the service container and asserts which combinations of order,
 * serial and process it accepts.
 */
using System;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 036 的生产检验（InspectionViewModel）调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class InspectionClientTests
    {
        /// <summary>
        /// Eight hex characters of a new GUID. xUnit builds a fresh instance for each test, so each
        /// test's order numbers and serials differ from rows left by other tests.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public InspectionClientTests()
        {
            // This runs in the constructor, so the tables are prepared before every test method
            // saves into them.
            PartTables.Migrate(typeof(WorkOrderInspectionSn), typeof(WorkOrderInspectionSnDtl), typeof(DispatchTask), typeof(WorkOrder), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase));
        }

        private WorkOrder Order(decimal planQty)
        {
            var wo = new WorkOrder { No = "I" + _tag, OrderQty = planQty, PlanQty = planQty };
            var old = AppRuntime.Principal;
            // The order is saved under this principal, and the finally block puts the previous
            // principal back even when the save throws.
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try { RF.Save(wo); }
            finally { AppRuntime.Principal = old; }
            return wo;
        }

        private void Inspected(double woId, string sn, double processId)
        {
            var head = new WorkOrderInspectionSn { WorkOrderId = woId, LabelNo = sn };
            head.InspectionSnDtlList.Add(new WorkOrderInspectionSnDtl { LabelNo = sn, ProcessId = processId });
            RF.Save(head);
        }

        [Fact]
        public void A_serial_inspected_at_a_process_of_the_order_is_found_there_only()
        {
            var wo = Order(5);
            Inspected(wo.Id, "S" + _tag, 7);
            var controller = AppRuntime.Service.Resolve<WorkOrderController>();
            Assert.True(controller.IsWoProcessLabelInspection(wo.Id, "S" + _tag, 7));
            // With the same serial and order, process 8 gives false. With order id plus one,
            // process 7 also gives false.
            Assert.False(controller.IsWoProcessLabelInspection(wo.Id, "S" + _tag, 8));
            Assert.False(controller.IsWoProcessLabelInspection(wo.Id + 1, "S" + _tag, 7));
        }

        [Fact]
        public void A_link_serial_bound_in_the_order_at_the_process_repeats()
        {
            var wo = Order(5);
            Inspected(wo.Id, "L" + _tag, 7);
            var controller = AppRuntime.Service.Resolve<WorkOrderController>();
            Assert.True(controller.IsWorkOrderInspectionLinkSnRepeat(wo.Id, "L" + _tag, new Process { Id = 7 }));
            Assert.False(controller.IsWorkOrderInspectionLinkSnRepeat(wo.Id, "X" + _tag, new Process { Id = 7 }));
        }

        [Fact]
        public void The_process_rule_needs_an_open_task_of_the_order_at_the_process()
        {
            var wo = Order(5);
            RF.Save(new DispatchTask { No = "T1" + _tag, WorkOrderId = wo.Id, ProcessId = 7, TaskStatus = DispatchTaskStatus.Executing });
            RF.Save(new DispatchTask { No = "T2" + _tag, WorkOrderId = wo.Id, ProcessId = 8, TaskStatus = DispatchTaskStatus.Pause });
            var controller = AppRuntime.Service.Resolve<WorkOrderController>();
            controller.ProcessValidationByWorkOrderId(wo.Id, 7, "B" + _tag);
            // Process 7 has an Executing task and passes. Process 8 has only a paused task and
            // process 9 has none, so both calls throw.
            Assert.Throws<ValidationException>(() => controller.ProcessValidationByWorkOrderId(wo.Id, 8, "B" + _tag));
            Assert.Throws<ValidationException>(() => controller.ProcessValidationByWorkOrderId(wo.Id, 9, "B" + _tag));
        }

        [Fact]
        public void The_inspected_serials_reach_the_plan_quantity()
        {
            var wo = Order(2);
            var controller = AppRuntime.Service.Resolve<ReportController>();
            Inspected(wo.Id, "A" + _tag, 7);
            // With plan quantity 2, one inspected serial gives false and the second one gives
            // true.
            Assert.False(controller.ValidateWorkOrderInspectionSnExceedPlanQty(wo.Id));
            Inspected(wo.Id, "B" + _tag, 7);
            Assert.True(controller.ValidateWorkOrderInspectionSnExceedPlanQty(wo.Id));
        }
    }
}
