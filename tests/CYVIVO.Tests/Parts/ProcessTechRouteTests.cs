/*
 * Tests process tech routes. A route diagram is deserialized from XML and validated. A route with
 * a detached loop is refused on save. A batch of orders still produces tech orders when one
 * order's item has no default route. Editing a non-default plan record leaves the item's route
 * unchanged. NewItem and NewRoute build their codes from the shared _key, and NewRoute adds a name
 * so that routes within one test differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Items;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 061 的制程路线：路线图中节点自连（不在第一条连线上）保存时报错；节点另成回路的路线保存时报错；
    /// 一批订单中有物料无默认制程路线的带属性订单时其余订单照常生成制程单；修改非默认的计划资料不改物料的制程路线
    /// </summary>
    [Collection("DataTests")]
    public class ProcessTechRouteTests
    {
        /// <summary>
        /// Fresh per test instance, so each test's codes are unique across runs of the shared
        /// database.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ProcessTechRouteTests()
        {
            PartTables.Migrate(typeof(ProductOrder), typeof(ProcessTechOrder), typeof(ProcessTechRoute), typeof(ProcessTechRouteNode), typeof(ProcessTech),
                typeof(ProductOrderRelation), typeof(ItemPropertyValue), typeof(ItemPlanEx), typeof(ProcessTechRNodeItem),
                typeof(CYVIVO.APS.ProductionOrderBoms.ProductionOrderBom), typeof(CYVIVO.APS.CriticalEvents.CriticalEventRule),
                typeof(CYVIVO.Common.Configs.Config), typeof(CYVIVO.Common.Configs.ConfigDetail),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// Codes depend only on _key, so this is called at most once per test.
        /// </summary>
        private Item NewItem()
        {
            var unit = new Unit { Code = "U" + _key, Name = "个" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "P" + _key, Name = "草坪" + _key, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            return item;
        }

        private ProcessTechRoute NewRoute(string name)
        {
            var tech = new ProcessTech { Code = "T" + name + _key, Name = "簇绒" + name + _key, IsScheduling = true };
            RF.Save(tech);
            var route = new ProcessTechRoute { Code = name + _key, Name = name + _key, Qty = 1 };
            // A single node referencing the new tech. Its Id is generated before it is added so
            // that it has a key before the route is saved.
            var node = new ProcessTechRouteNode { Code = "N" + name + _key, No = 1, BatchRatio = 1, ProcessTechId = tech.Id };
            node.GenerateId();
            route.ProcessTechRouteNodeList.Add(node);
            RF.Save(route);
            return route;
        }

        [Fact]
        public void A_diagram_whose_step_links_to_itself_after_another_link_is_not_saved()
        {
            // A→B、B→C，B 另有一条连回自己的线
            var layout = @"<Container Id=""c"" ProcessTechRouteId=""1"">
  <Activitys>
    <Activity Id=""A"" ProcessId=""1"" />
    <Activity Id=""B"" ProcessId=""2"" />
    <Activity Id=""C"" ProcessId=""3"" />
  </Activitys>
  <Rules>
    <Rule Id=""r1"" SourceActivityId=""A"" BeginActivityId=""A"" EndActivityId=""B"" />
    <Rule Id=""r2"" SourceActivityId=""B"" BeginActivityId=""B"" EndActivityId=""C"" />
    <Rule Id=""r3"" SourceActivityId=""B"" BeginActivityId=""B"" EndActivityId=""B"" />
  </Rules>
</Container>";
            // The diagram is checked only through ValidateSave, with nothing saved.
            var model = new TechContainerModel();
            model.Deserialize(layout);

            // Rule r3 starts and ends at B and comes after r1, so the self-link is not on the
            // first rule; the message must contain "自身连接自身".
            Assert.Contains("自身连接自身", Assert.Throws<ValidationException>(() => model.ValidateSave()).Message);
        }

        [Fact]
        public void A_route_with_a_separate_loop_of_steps_is_not_saved()
        {
            // 起点→终点一条链，另有三个节点首尾相连成环
            var route = new ProcessTechRoute { Code = "R" + _key, Name = "R" + _key };
            // Ids are generated up front so that NextRouteNodeId can point at other nodes before
            // anything is saved.
            var nodes = Enumerable.Range(1, 5).Select(i => new ProcessTechRouteNode { Code = "N" + i + _key, BatchRatio = 1, ProductRelation = ProductRelation.ES }).ToList();
            nodes.ForEach(p => p.GenerateId());
            // Nodes 0→1 form the start-to-end chain. Node 1 has no next node, and nodes 2→3→4→2
            // close a loop that is not connected to it.
            nodes[0].NextRouteNodeId = nodes[1].Id;
            nodes[1].NextRouteNodeId = null;
            nodes[2].NextRouteNodeId = nodes[3].Id;
            nodes[3].NextRouteNodeId = nodes[4].Id;
            nodes[4].NextRouteNodeId = nodes[2].Id;
            route.ProcessTechRouteNodeList.AddRange(nodes);

            // The save must throw with "回路" in the message.
            Assert.Contains("回路", Assert.Throws<ValidationException>(() => RF.Save(route)).Message);
        }

        [Fact]
        public void An_order_whose_item_has_no_default_route_does_not_stop_the_other_orders()
        {
            var item = NewItem();
            var route = NewRoute("R");
            var order = new ProductOrder { Code = "PO" + _key, Qty = 10, Priority = 1, ItemId = item.Id, ProcessTechRouteId = route.Id,
                RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);
            // 带属性、未指定路线的订单，物料也没有任何默认制程路线
            var noRoute = new ProductOrder { Code = "PN" + _key, Qty = 10, Priority = 1, ItemId = item.Id, ItemExtPropName = "颜色:蓝",
                RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(noRoute);

            // Both orders go in one call, and the reply must still report success for the one that
            // has a route.
            var message = AppRuntime.Service.Resolve<ProductOrderController>().GenerateTechOrder(new List<double> { order.Id, noRoute.Id });

            Assert.Contains("生成制程单成功", message);
            // Exactly one tech order for the routed order, and none for the attribute order with
            // no route.
            Assert.Equal(1, RF.Query<ProcessTechOrder>().Where(p => p.ProductOrderId == order.Id).Count());
            Assert.Equal(0, RF.Query<ProcessTechOrder>().Where(p => p.ProductOrderId == noRoute.Id).Count());
        }

        [Fact]
        public void Changing_the_route_of_a_non_default_plan_record_keeps_the_items_route()
        {
            var item = NewItem();
            var r1 = NewRoute("R1");
            var r2 = NewRoute("R2");
            var r3 = NewRoute("R3");
            // The first plan record for the item points at r1; the second one saved below points
            // at r2.
            RF.Save(new ItemPlanEx { ItemId = item.Id, ProcessTechRouteId = r1.Id, ItemExtProp = "" });
            var second = new ItemPlanEx { ItemId = item.Id, ProcessTechRouteId = r2.Id, ItemExtProp = "" };
            RF.Save(second);

            var saved = RF.GetById<ItemPlanEx>(second.Id);
            // The second record must not have become the default, which makes the route change
            // below a change to a non-default record.
            Assert.False(saved.IsDefault);
            saved.ProcessTechRouteId = r3.Id;
            RF.Save(saved);

            // The item's route remains r1, from the first plan record, even after the non-default
            // record moves to r3.
            Assert.Equal(r1.Id, RF.GetById<Item>(item.Id).GetProcessTechRouteId());
        }
    }
}
