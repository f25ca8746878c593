/*
 * Checks five planning behaviours: the list of schedulable top orders, looking up a product BOM
 * code during order import, clearing the type of a sub-resource, checking the strategy code during
 * regulation import, and the critical completion date of a process order. A static Lazy prepares
 * every mapped table once for the class, and each test instance forces it in the constructor.
 * Orders come from one helper that marks them reviewed and gives delivery dates relative to today.
 * Each test uses its own instance key in its codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.ImportProductOrder;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResources.ImportSubResRegulation;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Resources.ProcessTechTypes;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 061 的生产订单与副资源：可排产的顶层订单不含有已评审却非已生成子订单的树；导入时同一产品BOM编码的
    /// 第二行仍给出产品编码；副资源清空类型不出错；副资源规则导入按策略名称列校验名称
    /// </summary>
    [Collection("DataTests")]
    public class ApsOrderAndSubResourceTests
    {
        /// <summary>
        /// Lazy runs the full migration at most once per process, however many test instances are
        /// built; it first runs the part migration with no types and then migrates every mapped
        /// entity type on master.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ApsOrderAndSubResourceTests()
        {
            // Reading Value is what triggers the one-time migration; the discard keeps the result
            // unused.
            _ = _tables.Value;
        }

        /// <summary>
        /// Every order points at item 1 and is reviewed, so only the state passed in varies between
        /// orders.
        /// </summary>
        private ProductOrder NewOrder(string code, ProductOrderState state)
        {
            var order = new ProductOrder
            {
                Code = code + _key, ItemId = 1, Qty = 1, Priority = 1, OrderState = state, ReviewStatus = ReviewStatus.Reviewed,
                SuggestStart = DateTime.Today.AddDays(1), RequireDelivery = DateTime.Today.AddDays(5), PromiseDelivery = DateTime.Today.AddDays(5)
            };
            RF.Save(order);
            return order;
        }

        [Fact]
        public void A_tree_with_a_reviewed_child_that_is_already_produced_is_not_schedulable()
        {
            var top = NewOrder("TOP", ProductOrderState.Created);
            // The top order must be saved once to get an Id before it can point at itself as its
            // own top order.
            top.TopOrderId = top.Id;
            RF.Save(top);
            var child = NewOrder("SUB", ProductOrderState.已生产);
            child.TopOrderId = top.Id;
            RF.Save(child);
            // The relation row links the child to the top order, so the tree holds a reviewed
            // child in state 已生产.
            RF.Save(new ProductOrderRelation { ProductOrderId = top.Id, RelationProductOrderId = child.Id });

            // The argument 2 is passed as it stands; the assertion only needs the top order's Id
            // to be absent.
            var ids = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderIdsList(2);

            Assert.DoesNotContain(top.Id, ids);
        }

        [Fact]
        public void A_second_row_with_the_same_product_bom_code_still_gets_the_product_code()
        {
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "P" + _key, Name = "产品" + _key, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            RF.Save(new ProductBom { Code = "BOM" + _key, ProductId = item.Id });
            // The same dictionary goes by ref into both calls, so the second call runs with
            // whatever the first one left in it.
            var cache = new Dictionary<string, ProductBom>();

            var first = ValidProductOrderDataHelper.ValidProductBom(ref cache, "BOM" + _key, out _);
            var second = ValidProductOrderDataHelper.ValidProductBom(ref cache, "BOM" + _key, out _);

            // Both rows must pass and return the product's code, not just the first.
            Assert.Equal((true, item.Code), (first.Item1, first.Item2));
            Assert.Equal((true, item.Code), (second.Item1, second.Item2));
        }

        [Fact]
        public void Clearing_the_type_of_a_sub_resource_does_not_throw()
        {
            var type = new SubResourceType { Code = "T" + _key, Name = "模具" + _key, AlgorithmMarking = AlgorithmMarking.Molding };
            RF.Save(type);
            var subResource = new SubResource { Code = "S" + _key, Name = "副资源" + _key };
            subResource.SubResourceTypeId = type.Id;

            // No assertion: the test passes if setting the type Id to 0 after a real type does not
            // throw.
            subResource.SubResourceTypeId = 0;
        }

        [Fact]
        public void A_regulation_row_whose_strategy_name_matches_the_strategy_passes_the_code_check()
        {
            var strategy = new SubResStrategy { Code = "C" + _key, Name = "策略" + _key };
            RF.Save(strategy);
            var handle = new ImportSubResRegulationHandle();
            // Runs before the table is built, because ColumnNameList and ColumnValidList are read
            // only after it.
            handle.CreaetColumnValid();
            var table = new DataTable();
            handle.ColumnNameList.ForEach(c => table.Columns.Add(c));
            var row = table.NewRow();
            row["副资源策略编码"] = strategy.Code;
            row["副资源策略名称"] = strategy.Name;
            table.Rows.Add(row);

            // The row is passed with the value so the code check can compare it with the row's
            // strategy-name column.
            var passed = handle.ColumnValidList["副资源策略编码"].OnValidation(strategy.Code, out var tip, row);

            Assert.True(passed, tip);
        }

        [Fact]
        public void Giving_a_schedule_its_first_completion_date_on_edit_sets_the_order_critical_completion_date()
        {
            var order = new ProcessTechOrder { Code = "PT" + _key, Qty = 1, ProductOrderId = 1, ProcessTechId = 1, ProcessTechItemId = 1, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(order);
            // The schedule is saved once without a finish date, so the later save is an edit that
            // adds the first date.
            var schedule = new EventSchedule { ProcessTechOrderId = order.Id, CriticalEventId = 1, CriticalEventFlowNodeId = 1, CriticalNodeType = CriticalNodeType.BeforeProducting };
            RF.Save(schedule);

            schedule.PlanFinishDate = DateTime.Today.AddDays(3);
            RF.Save(schedule);

            // The date is read through the controller, so it must have reached the stored process
            // order.
            Assert.Equal(DateTime.Today.AddDays(3), AppRuntime.Service.Resolve<CriticalEventController>().GetProcessTechOrderById(order.Id).CruxCompleteDate);
        }
    }
}
