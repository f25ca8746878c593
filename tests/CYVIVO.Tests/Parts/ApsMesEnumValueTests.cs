/*
 * Checks that APS and MES status values are stored as the values that later lists and operations
 * test for. One test creates a workshop with an enabled and an unavailable resource and reads the
 * facility list. Another saves a one-node route and an order, generates its process steps and
 * lists them as unplanned. The last dispatches a task and then reports the start of its work-order
 * process. The constructor prepares every table these flows read or write. Each test makes its own
 * random tag, so its codes do not meet rows from other runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// APS 与 MES 的状态值：设定的状态正是后续清单、操作所认的那一个值
    /// </summary>
    [Collection("DataTests")]
    public class ApsMesEnumValueTests
    {
        public ApsMesEnumValueTests()
        {
            // The list also holds tables that the tested flows write as side effects, so a missing
            // table shows up here and not as a failure partway through a flow.
            PartTables.Migrate(typeof(WipResource), typeof(CYVIVO.Resources.Enterprises.Enterprise), typeof(CYVIVO.APS.Common.ResourceGroups.ResourceGroupDetail), typeof(CYVIVO.APS.Common.ResourceGroups.ResourceGroup),
                typeof(ProductOrder), typeof(ProcessTechRoute), typeof(ProcessTechRouteNode), typeof(ProcessTech), typeof(ProcessTechOrder),
                typeof(CYVIVO.APS.Items.ItemPlanEx), typeof(ItemPropertyValue), typeof(CYVIVO.APS.Items.ProcessTechRNodeItem), typeof(CYVIVO.APS.CriticalEvents.EventSchedule),
                typeof(ProcessTechOrderBom), typeof(OrderCombinationReplate), typeof(ProductOrderRelation), typeof(CYVIVO.APS.CriticalEvents.CriticalEventRule), typeof(CYVIVO.APS.ProductionOrderBoms.ProductionOrderBom),
                typeof(DispatchTask), typeof(DispatchTaskDetail), typeof(CYVIVO.Resources.Employees.Employee), typeof(CYVIVO.Common.Configs.ConfigDetail), typeof(CYVIVO.MES.TaskManagement.Dispatchs.AssociatedTask),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        [Fact]
        public void The_aps_facility_list_holds_the_available_resources_of_the_workshop()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var workshop = new CYVIVO.Resources.Enterprises.Enterprise { Code = "WS" + tag, Name = "WS" + tag };
            RF.Save(workshop);
            // A local helper so both resources differ only in code prefix and state; they share
            // the workshop and a fixed process type Id of 1.
            WipResource Resource(string code, ResourceState state)
            {
                var r = new WipResource { Code = code + tag, Name = code + tag, WorkShopId = workshop.Id, ProcessTechTypeId = 1, ResourceState = state };
                RF.Save(r);
                return r;
            }
            var available = Resource("A", ResourceState.Enabled);
            Resource("U", ResourceState.Unavailable);

            // Only this test's workshop Id is passed, so resources from other tests cannot appear
            // in the list.
            var list = AppRuntime.Service.Resolve<WipResourceExController>().GetWipResources(new List<double> { workshop.Id });

            // Sequence equality fails if the unavailable resource is listed too, or if the enabled
            // one is missing.
            Assert.Equal(new[] { available.Id }, list.Select(r => r.Id));
        }

        [Fact]
        public void Generated_process_steps_are_listed_as_unplanned()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = new Unit { Code = tag, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = tag, Name = "草坪" + tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            var tech = new ProcessTech { Code = "T" + tag, Name = "簇绒" + tag };
            RF.Save(tech);
            var route = new ProcessTechRoute { Code = "R" + tag, Name = "R" + tag };
            // BatchRatio and TransferBatch of 1 keep the single node simple, so one process step
            // is expected from it.
            var node = new ProcessTechRouteNode { Code = "N" + tag, No = 1, ProcessTechId = tech.Id, BatchRatio = 1, TransferBatch = 1 };
            node.GenerateId();
            route.ProcessTechRouteNodeList.Add(node);
            RF.Save(route);
            // The order is Normal with delivery a week out and points at the route, so that step
            // generation finds the node.
            var order = new ProductOrder { Code = "PO" + tag, ItemId = item.Id, Qty = 10, ProcessTechRouteId = route.Id, OrderState = ProductOrderState.Normal, Priority = 1,
                PromiseDelivery = DateTime.Today.AddDays(7), RequireDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);

            var msg = AppRuntime.Service.Resolve<ProductOrderController>().GenerateTechOrder(new List<double> { order.Id });

            // The controller reports through a message and not by throwing, so success is read
            // from the message text.
            Assert.Contains("生成制程单成功", msg);
            var unplanned = AppRuntime.Service.Resolve<APLoadingController>().GetUnArrangePoLoading(new List<double> { order.Id });
            // With a route of one node, exactly one unplanned entry is expected for this order.
            Assert.Single(unplanned);
        }
    
        [Fact]
        public void A_dispatched_task_is_not_finished_and_starts_when_its_work_order_process_starts()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var employee = new CYVIVO.Resources.Employees.Employee { Code = "E" + tag, Name = "E" + tag };
            RF.Save(employee);
            // The work order Id is random in a high range because the later start update is keyed
            // by work order and process; a fixed Id could pick up tasks saved by other runs.
            var task = new DispatchTask { No = "D" + tag, TaskStatus = DispatchTaskStatus.ToDispatch, WorkOrderId = Random.Shared.Next(1_000_000, int.MaxValue), ProcessId = 1, DispatchQty = 5 };
            // An employee detail gives the task someone to dispatch to.
            task.Details.Add(new DispatchTaskDetail { AdoType = AdoType.Employee, AdoId = employee.Id, AdoName = employee.Name });
            RF.Save(task);

            // Errors come back as text; null or empty means success, and the text is passed as the
            // failure message.
            var errors = AppRuntime.Service.Resolve<DispatchController>().DispatchTasks(new List<double> { task.Id });

            Assert.True(string.IsNullOrEmpty(errors), errors);
            var saved = RF.GetById<DispatchTask>(task.Id);
            Assert.Equal(DispatchTaskStatus.Dispatched, saved.TaskStatus);
            // After dispatch the sent quantity must equal the dispatch quantity of 5.
            Assert.Equal(5m, saved.SendQty);
            // 工单工序开工：已派工的任务转为执行中
            AppRuntime.Service.Resolve<DispatchTaskController>().UpdateDispatchTask(saved.WorkOrderId, saved.ProcessId.Value);
            // The task is read fresh, so the status comes from what was stored and not from the
            // object held in memory.
            Assert.Equal(DispatchTaskStatus.Executing, RF.GetById<DispatchTask>(task.Id).TaskStatus);
        }
    }
}
