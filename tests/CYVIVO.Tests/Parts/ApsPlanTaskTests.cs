/*
 * Checks plan-task behaviours across critical events, order follow-up, kitting callbacks and the
 * produce schedule report. Three helpers build the data. NewStep saves a process order, NewLine
 * saves a workshop level, a workshop and an enabled line, and NewTask saves a plan task on that
 * line with one detail per step and amount given. Every task in a test gets the same plan number,
 * so tests that need to tell tasks apart must use task or detail Ids. The report tests swap in a
 * principal linked to the line's workshop and restore the previous one in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Simulations;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.ProduceScheduleReports;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.DataPortal;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.ProcessTechs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 066/067 的计划任务：已存的关键事件填上计划完成日再保存时，计划明细空着的关键事件完成期被算出；
    /// 订单跟踪取工艺单的完成数量为其各计划任务之和，且只取所给工艺单；物料齐套回写只清所回写计划明细的 BOM；
    /// 两节点关键事件流程在工单关键事件进度里的两行 Id 各不相同；生产排程报表列出用户可见工厂的计划任务及其完成数，
    /// 计划视图下有两条明细的计划任务按一行计入行数上限
    /// </summary>
    [Collection("DataTests")]
    public class ApsPlanTaskTests
    {
        /// <summary>
        /// Built per test instance, so codes and the shared plan number differ between tests.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ApsPlanTaskTests()
        {
            // Only the tables the shared helpers and most tests need; the report tests migrate a
            // few more for themselves.
            PartTables.Migrate(typeof(DailySchedule), typeof(PlanTask), typeof(PlanTaskDetail), typeof(PlanTaskDetailBom), typeof(PlanTaskDetailBomSupply),
                typeof(ProcessTechOrder), typeof(WipResource), typeof(Enterprise), typeof(EnterpriseLevel), typeof(EventWorkOrderSchedule),
                typeof(CriticalEventFlow), typeof(CriticalEventFlowNode), typeof(CriticalEvent));
        }

        private ProcessTechOrder NewStep(string code)
        {
            // Every step plans 10 and points at fixed order, process and item Ids of 1, with no
            // saved rows behind them.
            var step = new ProcessTechOrder { Code = code, Qty = 10, ProductOrderId = 1, ProcessTechId = 1, ProcessTechItemId = 1, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(step);
            return step;
        }

        /// <summary>
        /// Each call saves a new level, workshop and line under the same key-based codes, so it is
        /// called once per test.
        /// </summary>
        private WipResource NewLine()
        {
            var level = new EnterpriseLevel { Name = "S" + _key, Type = EnterpriseType.WorkShop };
            RF.Save(level);
            var shop = new Enterprise { Code = "S" + _key, Name = "车间" + _key, LevelId = level.Id };
            RF.Save(shop);
            var line = new WipResource { Code = "R" + _key, Name = "一号线" + _key, Qty = 1, ResourceState = ResourceState.Enabled, WorkShopId = shop.Id };
            RF.Save(line);
            return line;
        }

        private PlanTask NewTask(WipResource line, params (ProcessTechOrder Step, decimal Amount)[] details)
        {
            // The task starts three days ago at 08:00 and lasts two days, so it lies fully in the
            // past; this lets daily reports dated in the last two days fall inside it.
            var start = DateTime.Today.AddDays(-3).AddHours(8);
            var task = new PlanTask { ResourceId = line.Id, StartTime = start, EndTime = start.AddDays(2), Status = TaskPlanStatus.Undone, PlanNo = "PN" + _key };
            // The task needs its Id before its details are built, because each detail stores it as
            // PlanTaskId.
            task.GenerateId();
            foreach (var (step, amount) in details)
            {
                // SAM 50, efficiency 1 and unit quantity 1 are the same for every detail, so only
                // the step and the amount differ.
                var detail = new PlanTaskDetail { PlanTaskId = task.Id, ProcessTechTaskId = step.Id, PlanAmount = amount, SAM = 50, Eff = 1, UnitQty = 1, IsMainItem = true };
                detail.GenerateId();
                task.PlanTaskDetailList.Add(detail);
            }
            RF.Save(task);
            return task;
        }

        [Fact]
        public void Giving_a_saved_key_event_a_plan_finish_date_fills_the_empty_key_event_completion_date_of_the_plan_detail()
        {
            var step = NewStep("PT" + _key);
            var line = NewLine();
            var task = NewTask(line, (step, 10m));
            var detail = task.PlanTaskDetailList.Single();
            var finish = DateTime.Today.AddDays(5);

            // 关键事件先不带日期保存，再填上计划完成日保存
            var keyEvent = new EventWorkOrderSchedule { PlanTaskDetailId = detail.Id, PlanTaskId = task.Id, ProcessTechOrderId = step.Id, CriticalEventId = 1,
                CriticalNodeType = CriticalNodeType.Crux, SerialNumber = 1 };
            RF.Save(keyEvent);
            keyEvent.PlanFinishDate = finish;
            RF.Save(keyEvent);

            // The detail is read back by Id, so the date must have been written to the stored
            // detail and not only to the object in memory.
            Assert.Equal(finish, RF.Query<PlanTaskDetail>().Where(p => p.Id == detail.Id).ToList().Single().CruxCompleteDate);
        }

        [Fact]
        public void The_follow_up_info_of_an_order_split_over_two_plan_tasks_sums_their_reports_and_holds_only_the_asked_order()
        {
            var step = NewStep("PT" + _key);
            var other = NewStep("PO" + _key);
            var line = NewLine();
            var first = NewTask(line, (step, 5m));
            // The step is split 5 and 5 over two tasks, and the second task also carries 4 of
            // another step that must not be counted.
            var second = NewTask(line, (step, 5m), (other, 4m));
            RF.Save(new DailySchedule { PlanTaskId = first.Id, ProcessTechOrderId = step.Id, WipResourceId = line.Id, ShiftId = 1, ProductionDate = DateTime.Today.AddDays(-2), Qty = 3, Sam = 50, DataSource = APS.Scheduling.DailySchedules.SourceType.MES });
            // Reports of 3 two days ago and 4 yesterday sit on the two tasks, one each.
            RF.Save(new DailySchedule { PlanTaskId = second.Id, ProcessTechOrderId = step.Id, WipResourceId = line.Id, ShiftId = 1, ProductionDate = DateTime.Today.AddDays(-1), Qty = 4, Sam = 50, DataSource = APS.Scheduling.DailySchedules.SourceType.MES });

            // Only the first step is asked for, so the result keys must be exactly that Id even
            // though the second task also holds the other step.
            var infos = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTasksByTechOrderId(new List<double> { step.Id });

            Assert.Equal(new[] { step.Id }, infos.Keys);
            var info = infos[step.Id];
            // Worked numbers: plan 5 + 5 = 10 (the other step's 4 left out), done 3 + 4 = 7, and
            // the actual start is the earlier report date, two days ago.
            Assert.Equal((10m, 7m, DateTime.Today.AddDays(-2)), (info.PlanQty, info.DoneQty, info.ActualStartTime.Value));
        }

        [Fact]
        public void A_kitting_callback_for_one_plan_detail_leaves_the_bom_rows_of_other_plan_details()
        {
            var step = NewStep("PT" + _key);
            var line = NewLine();
            var kept = NewTask(line, (step, 5m));
            // Both tasks get the same plan number from NewTask, so only the detail Id in the
            // callback can tell which BOM rows to clear.
            var replaced = NewTask(line, (step, 5m));
            var keptDetail = kept.PlanTaskDetailList.Single();
            var replacedDetail = replaced.PlanTaskDetailList.Single();
            foreach (var detail in new[] { keptDetail, replacedDetail })
            {
                var bom = new PlanTaskDetailBom { PlanTaskDetailId = detail.Id, ProcessTechOrderId = step.Id, ProcessTechOrderBomId = 1, ItemId = 1, RequireQty = 5, UnitQty = 1 };
                bom.GenerateId();
                // Each detail gets exactly one BOM row for the same step, so the counts afterwards
                // show which one was cleared.
                RF.Save(bom);
            }

            AppRuntime.Service.Resolve<PlanTaskController>().UpdatePlanTaskDetailBom(new List<DemandCallBackInfo>
            {
                new DemandCallBackInfo { DemandId = 1, DemandSourceType = DemandSourceType.生产计划, PlanCode = replaced.PlanNo, ProcessOrderCode = step.Code,
                    PlanTaskDetailId = replacedDetail.Id, DemandQty = 5 }
            }, new List<DemandDetailCallBackInfo>());

            Assert.Equal(1, RF.Query<PlanTaskDetailBom>().Where(p => p.PlanTaskDetailId == keptDetail.Id).Count());
            // The kept detail must still have its one row and the replaced detail none.
            Assert.Equal(0, RF.Query<PlanTaskDetailBom>().Where(p => p.PlanTaskDetailId == replacedDetail.Id).Count());
        }

        [Fact]
        public void Each_node_of_a_two_node_key_event_flow_gets_its_own_row_id_in_the_work_order_key_event_progress()
        {
            var step = NewStep("PT" + _key);
            var task = NewTask(NewLine(), (step, 10m));
            var detail = task.PlanTaskDetailList.Single();
            var flow = new CriticalEventFlow { Code = "F" + _key, Name = "流程" + _key };
            foreach (var no in new[] { 1, 2 })
            {
                // Both events have an offset of 1, so the two nodes differ only in number, code
                // and event.
                var cEvent = new CriticalEvent { Code = "E" + no + _key, Name = "事件" + no + _key, OffsetTime = 1 };
                RF.Save(cEvent);
                flow.CriticalEventFlowNodeList.Add(new CriticalEventFlowNode { Code = "N" + no + _key, No = no, CriticalEventId = cEvent.Id });
            }
            RF.Save(flow);
            // The flow is linked on the detail and the whole task is saved again to store the
            // link.
            detail.CriticalEventFlowId = flow.Id;
            RF.Save(task);

            var rows = AppRuntime.Service.Resolve<EventWorkOrderScheduleController>()
                .GetEventWorkOrderScheduleList(new EventWorkOrderViewModelScheduleCriteria { PlanTaskDetailId = detail.Id });

            // Two rows whose Ids all differ; a shared Id would make the distinct count 1.
            Assert.Equal(2, rows.Select(r => r.Id).Distinct().Count());
        }

        [Fact]
        public void The_produce_schedule_report_lists_a_plan_task_of_a_factory_the_user_sees_with_its_finished_amount()
        {
            // These extra tables are read by the report, so this test migrates them itself.
            PartTables.Migrate(typeof(ProductOrder), typeof(ProcessTech), typeof(ProcessTechType), typeof(Customer), typeof(ProcessTechRoute), typeof(CriticalEventFlow), typeof(EmployeeEnterprise));
            var type = new ProcessTechType { Code = _key, Name = "簇绒" };
            RF.Save(type);
            var tech = new ProcessTech { Code = _key, Name = "簇绒", ProcessTechTypeId = type.Id };
            RF.Save(tech);
            var order = new ProductOrder { Code = _key, Qty = 10, Priority = 1, ItemId = 1, RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);
            var step = new ProcessTechOrder { Code = "PT" + _key, Qty = 10, ProductOrderId = order.Id, ProcessTechId = tech.Id, ProcessTechItemId = 1, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(step);
            var line = NewLine();
            // The line's factory is set to its own workshop, and the employee below is linked to
            // that same enterprise, so the line is in a factory the user sees.
            DB.Update<WipResource>().Set(r => r.FactoryId, line.WorkShopId).Where(r => r.Id == line.Id).Execute();
            var task = NewTask(line, (step, 10m));
            RF.Save(new DailySchedule { PlanTaskId = task.Id, ProcessTechOrderId = step.Id, WipResourceId = line.Id, ShiftId = 1, ProductionDate = DateTime.Today.AddDays(-2), Qty = 4, Sam = 50, DataSource = APS.Scheduling.DailySchedules.SourceType.MES });
            // A random employee Id keeps this user's enterprise links apart from those left by
            // other tests.
            var employeeId = (double)new Random().Next(1_000_000, 9_000_000);
            RF.Save(new EmployeeEnterprise { EmployeeId = employeeId, EnterpriseId = line.WorkShopId.Value });

            var old = AppRuntime.Principal;
            // The previous principal is saved first and restored in the finally block, so a
            // failing assertion cannot leave later tests running as this user.
            AppRuntime.Principal = new DataPortalPrincipal(employeeId, 1, "tester");
            try
            {
                var controller = AppRuntime.Service.Resolve<ProduceScheduleReportController>();
                // The criteria are narrowed to this test's plan number, so exactly one row is
                // expected, and its finished amount is the single report of 4.
                var rows = controller.GetDatas(controller.UpdateQuerySentences(new ProduceScheduleReportCriteria { PlanNo = "PN" + _key }));
                Assert.Equal(4m, Assert.Single(rows).CompleteQty);
            }
            finally { AppRuntime.Principal = old; }
        }

        [Fact]
        public void The_plan_view_of_the_produce_schedule_report_counts_a_plan_task_with_two_details_as_one_row_against_the_limit()
        {
            PartTables.Migrate(typeof(ProductOrder), typeof(ProcessTech), typeof(ProcessTechType), typeof(Customer), typeof(ProcessTechRoute), typeof(CriticalEventFlow), typeof(EmployeeEnterprise));
            var type = new ProcessTechType { Code = _key, Name = "簇绒" };
            RF.Save(type);
            var tech = new ProcessTech { Code = _key, Name = "簇绒", ProcessTechTypeId = type.Id };
            RF.Save(tech);
            var order = new ProductOrder { Code = _key, Qty = 10, Priority = 1, ItemId = 1, RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);
            var step = new ProcessTechOrder { Code = "PT" + _key, Qty = 10, ProductOrderId = order.Id, ProcessTechId = tech.Id, ProcessTechItemId = 1, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(step);
            var other = new ProcessTechOrder { Code = "PO" + _key, Qty = 10, ProductOrderId = order.Id, ProcessTechId = tech.Id, ProcessTechItemId = 1, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(other);
            var line = NewLine();
            DB.Update<WipResource>().Set(r => r.FactoryId, line.WorkShopId).Where(r => r.Id == line.Id).Execute();
            // One plan task with two details, 6 and 4, of two steps from the same order.
            NewTask(line, (step, 6m), (other, 4m));
            var employeeId = (double)new Random().Next(1_000_000, 9_000_000);
            RF.Save(new EmployeeEnterprise { EmployeeId = employeeId, EnterpriseId = line.WorkShopId.Value });

            var old = AppRuntime.Principal;
            AppRuntime.Principal = new DataPortalPrincipal(employeeId, 1, "tester");
            try
            {
                var table = AppRuntime.Service.Resolve<ProduceScheduleReportController>()
                    .GetPSReportTable(new ProduceScheduleReportCriteria { PlanNo = "PN" + _key, DisplayDimension = DisplayDimension.InPlanWay }, 1);
                Assert.NotNull(table);
                // Exactly one row: the plan view shows the task once, not once per detail.
                Assert.Single(table.Rows.Cast<DataRow>());
            }
            finally { AppRuntime.Principal = old; }
        }
    }
}
