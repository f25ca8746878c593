/*
 * Runs the two warehouse flows end to end through the parts' own services and controllers.
 * Receiving goes from ASN audit, release and collect to a temporary dock, then a handheld put-away
 * to a shelf location. Shipping goes from audit and release through allocation, confirmation,
 * picking and delivery. The constructor builds a fresh unit, item, warehouse, area, dock, shelf
 * and a receipt and a shipping transaction, all keyed by an eight-character tag. Stock is then
 * checked by summing on-hand quantities per location through OnhandAt. Further tests reuse that
 * setup for package-based allocation, equal-split aisle selection and reversing one shipped
 * outsourcing line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Items;
using CYVIVO.MES.OutSourceStockPlans;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.WMS.Strategy;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 仓库的两条作业，经各部件自己的控制器：收货通知单审核、释放、收货到暂存库位，再由手持上架到货架库位（上架任务完成）；
    /// 发运单审核、释放、分配、确认分配、拣货与发货
    /// </summary>
    [Collection("DataTests")]
    public class WmsFlowTests
    {
        /// <summary>
        /// The Lazy runs the full migration once per process, however many test instances are
        /// created. Its value is ignored and only the side effect counts.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            // Beyond the part tables, every mapped entity type is migrated on "master", because
            // these flows touch many parts.
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// Each test instance gets its own key, so codes such as "ASN"+key never clash between
        /// tests on the shared database.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly Item _item;
        private readonly Warehouse _warehouse;
        private readonly StorageLocation _dock, _shelf;
        private readonly Transaction _receipt, _shipping;

        public WmsFlowTests()
        {
            // Reading Value forces the one-time migration before any row is saved.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
            var unit = Saved(new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 });
            _item = Saved(new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial });
            _warehouse = Saved(new Warehouse { Code = "W" + _key, Name = "W" + _key });
            var area = Saved(new StorageArea { Code = "A" + _key, Name = "A" + _key, WarehouseId = _warehouse.Id, IsAllowManualGrounding = true });
            // The dock is marked temporary and the shelf is not, and both are in an area that
            // allows manual put-away.
            _dock = Saved(new StorageLocation { Code = "R" + _key, Name = "R" + _key, WarehouseId = _warehouse.Id, AreaId = area.Id, IsTemporary = true });
            _shelf = Saved(new StorageLocation { Code = "S" + _key, Name = "S" + _key, WarehouseId = _warehouse.Id, AreaId = area.Id });
            _receipt = NewTransaction(OrderType.ASN);
            _shipping = NewTransaction(OrderType.SO);
        }

        private Transaction NewTransaction(OrderType orderType)
        {
            // An existing function for the order type is reused, and one is saved only when none
            // is found, so repeated runs do not add duplicates.
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(orderType) ?? Saved(new Function { Code = orderType.ToString(), Name = orderType.ToString() });
            return Saved(new Transaction { FunctionId = function.Id, Code = orderType + _key, Name = orderType + _key });
        }

        /// <summary>
        /// Returns the same instance after saving, so creation and saving fit in one expression.
        /// </summary>
        private static T Saved<T>(T entity) where T : Entity
        {
            RF.Save(entity);
            return entity;
        }

        /// <summary>
        /// 一张收货通知单收到暂存库位并上架到货架库位，返回上架任务
        /// </summary>
        private TaskManagement ReceiveAndPutAway(string no, decimal qty)
        {
            var asn = new Asn { No = no, OrderType = OrderType.ASN, WarehouseId = _warehouse.Id, TransactionId = _receipt.Id };
            // The detail is fully received at the dock with the shelf as put-away location, using
            // the order number as the lot and "*" as the pallet.
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", ItemId = _item.Id, Lot = no, ExpectQty = qty, ActualQty = qty, ItemPackQty = 1, ReceiveStorageLocationId = _dock.Id, GroudingStorageLocationId = _shelf.Id, Lpn = "*" });
            RF.Save(asn);
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            asnService.AuditAsn(new List<double> { asn.Id });
            // Release is only called when audit did not already release the ASN, so the flow works
            // either way.
            if (!RF.GetById<Asn>(asn.Id).IsRelease) asnService.ReleaseAsn(new List<double> { asn.Id }, 1, DateTime.Now);
            AppRuntime.Service.Resolve<AsnController>().CollectAsn(new List<double> { asn.Id }, false);

            var receipt = AppRuntime.Service.Resolve<ReceiptController>();
            // The handheld list can hold tasks from earlier ASNs of the same test, so this ASN's
            // task is picked out by its number.
            var task = receipt.GetGroundingTask(_warehouse.Id, null, null, 1, 20).Single(t => t.AsnNo == no);
            // The whole received quantity is put away in one submission from the task's bill line
            // to the shelf code.
            receipt.SubmitGroundingTask(new List<GroundingData>
            {
                new GroundingData { WarehouseId = _warehouse.Id, TaskId = task.TaskId, BillId = task.BillId.Value, BillDtlId = task.BillDtlId.Value, ToLocCode = _shelf.Code, ToLpn = "*", Qty = qty }
            });
            // The task is re-read, so its state and actual quantity reflect what the submission
            // saved.
            return RF.GetById<TaskManagement>(task.TaskId);
        }

        /// <summary>
        /// Sums on-hand quantity for the item at one location over all lots and pallets, with the
        /// null filters left open.
        /// </summary>
        private decimal OnhandAt(StorageLocation location)
            => AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhands(_warehouse.Id, _item.Id, location.Code, null, null, null).Sum(p => p.Qty);

        [Fact]
        public void Every_received_asn_is_put_away_to_the_shelf_and_its_task_finishes()
        {
            // 收货时任务分配规则在后台执行，曾与收货的事务共用一个连接而约半数失败：连收五张
            for (var i = 0; i < 5; i++)
            {
                // Each pass receives 4, so five passes must leave 5 × 4 = 20 on the shelf and
                // nothing at the dock.
                var task = ReceiveAndPutAway("ASN" + _key + i, 4);
                Assert.Equal(TaskState.Finished, task.State);
                Assert.Equal(4, task.ActualQty);
            }
            Assert.Equal(0, OnhandAt(_dock));
            Assert.Equal(20, OnhandAt(_shelf));
        }

        [Fact]
        public void A_shipping_order_is_allocated_confirmed_picked_and_shipped_from_the_shelf()
        {
            // 10 units reach the shelf before the order below asks for 6.
            ReceiveAndPutAway("ASN" + _key, 10);
            // 发运行按分配规则（非自动化库区优先）、周转规则与物料的默认包装规则分配
            var packing = Saved(new PackingUnit { Code = "P" + _key, Name = "P" + _key, IsMasterUnit = true });
            // A default package rule with a one-piece master unit is needed by the allocation, as
            // the note above says.
            var package = new ItemPackageRule { Code = "P" + _key, Name = "P" + _key, IsDefault = true, ItemId = _item.Id };
            package.ItemPackageRuleDetailList.Add(new ItemPackageRuleDetail { PackageUnitId = packing.Id, Qty = 1, LevelQty = 1, IsMasterUnit = true });
            RF.Save(package);
            var assignRule = new AssignRule { Code = "AR" + _key, Name = "AR" + _key };
            assignRule.AssignRuleDetailList.Add(new AssignRuleDetail { LineNo = "1", AssignBase = AssignBase.Qty, Sort1 = AssignSortType.NonAreaAutomated, Sort2 = AssignSortType.NonAreaAutomated, Sort3 = AssignSortType.NonAreaAutomated });
            RF.Save(assignRule);
            var turnOver = Saved(new TurnOverRule { Code = "TR" + _key, Name = "TR" + _key });
            // The pick-to location uses the code WarehouseController expects, and the final check
            // requires stock to leave it on delivery.
            var pickTo = Saved(new StorageLocation { Code = WarehouseController.PickToCode, Name = "T" + _key, WarehouseId = _warehouse.Id, AreaId = _shelf.AreaId });
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.SO, ShippingWareHouseId = _warehouse.Id, TransactionId = _shipping.Id };
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = _item.Id, ExpectQty = 6, AssignRuleId = assignRule.Id, TurnOverRuleId = turnOver.Id });
            RF.Save(so);
            var ids = new List<double> { so.Id };
            AppRuntime.Service.Resolve<ShippingOrderService>().AuditShippingOrder(ids);
            if (!RF.GetById<ShippingOrder>(so.Id).IsRelease)
                AppRuntime.Service.Resolve<ShippingOrderService>().ReleaseShippingOrder(ids, 1, DateTime.Now);
            var ctl = AppRuntime.Service.Resolve<ShippingOrderController>();

            ctl.AssignShippingOrder(ids);
            // With stock only on the shelf, the single allocation line must pick from the shelf.
            Assert.Equal(_shelf.Id, RF.GetById<ShippingOrder>(so.Id).ShippingOrderAssignList.Single().PickingStorageLocationId);
            ctl.ConfirmAssignShippingOrder(ids);
            ctl.PickingShippingOrder(ids);
            ctl.DeliverShippingOrder(ids);

            Assert.Equal(ShippingOrderState.Delivery, RF.GetById<ShippingOrder>(so.Id).OrderState);
            // 10 received minus 6 delivered leaves 4 on the shelf and 0 at the pick-to location.
            Assert.Equal(4, OnhandAt(_shelf));
            Assert.Equal(0, OnhandAt(pickTo));
        }

        [Fact]
        public void Every_line_of_an_independent_package_rule_gets_stock_from_the_shelf()
        {
            ReceiveAndPutAway("ASN" + _key, 10);
            var packing = Saved(new PackingUnit { Code = "P" + _key, Name = "P" + _key, IsMasterUnit = true });
            var package = new ItemPackageRule { Code = "P" + _key, Name = "P" + _key, IsDefault = true, ItemId = _item.Id };
            package.ItemPackageRuleDetailList.Add(new ItemPackageRuleDetail { PackageUnitId = packing.Id, Qty = 1, LevelQty = 1, IsMasterUnit = true });
            RF.Save(package);
            var assignRule = new AssignRule { Code = "AR" + _key, Name = "AR" + _key };
            // AssignBase.Package is used here instead of the quantity base of the other tests.
            assignRule.AssignRuleDetailList.Add(new AssignRuleDetail { LineNo = "1", AssignBase = AssignBase.Package, Sort1 = AssignSortType.NonAreaAutomated });
            RF.Save(assignRule);
            var turnOver = Saved(new TurnOverRule { Code = "TR" + _key, Name = "TR" + _key });
            // Two identical lines of 4 each against 10 on hand: 8 in total fits, so the second
            // line must still receive stock.
            var lines = Enumerable.Range(0, 2).Select(_ => new AssignParam { ItemId = _item.Id, WarehouseId = _warehouse.Id, OrderType = OrderType.SO, Qty = 4, AssignRuleId = assignRule.Id, TurnOverRuleId = turnOver.Id }).ToList();

            // An empty dictionary is passed as the second argument, so nothing is held back before
            // allocation.
            AppRuntime.Service.Resolve<AssignStrategyController>().GetAssignOnhands(lines, new Dictionary<double, decimal>());

            // Only the second line is checked, because it is the one allocated after the first has
            // already taken its share.
            Assert.NotEmpty(lines[1].OnhandUseData);
        }

        [Fact]
        public void An_equal_split_put_away_starts_on_the_first_routeway_in_turn()
        {
            // 库位按巷道 2、1 的顺序给出；均分巷道从巷道 1 开始轮换
            var locs = new EntityList<StorageLocation>();
            // Locations are added for aisle 2 first and then aisle 1, so the expected choice is
            // not simply the first in the list.
            foreach (var number in new[] { 2, 1 })
            {
                var lane = Saved(new Routeway { Code = "RW" + number + _key, Name = "RW" + number + _key, RoutewayNumber = number, WarehouseId = _warehouse.Id, AreaId = _shelf.AreaId });
                // Each aisle gets one location marked IsMaxDepth in the shelf's area.
                locs.Add(Saved(new StorageLocation { Code = "L" + number + _key, Name = "L" + number + _key, WarehouseId = _warehouse.Id, AreaId = _shelf.AreaId, RoutewayId = lane.Id, IsMaxDepth = true }));
            }
            var dtl = new OnShelvesRuleDetail { WarehouseId = _warehouse.Id, Strategy = StrategyType.均分巷道, SceneType = SceneType.备货 };
            // RouteFromAddr "Dock" is only a source address; no route is saved for it in this
            // test.
            var param = new OnShelvesParam { Warehouse = _warehouse, Item = _item, ItemExtViewData = new ItemExtViewData { ItemId = _item.Id }, RouteFromAddr = "Dock" };

            var loc = AppRuntime.Service.Resolve<ValidateStrategyService>().ValidateASRSTargetLoc(locs, dtl, param);

            // locs[1] is the aisle 1 location, so the equal split must start from the lowest
            // RoutewayNumber rather than list order.
            Assert.Equal(locs[1].Id, loc.Id);
        }

        [Fact]
        public void Reversing_one_shipped_outsourcing_line_gives_back_only_its_own_plan()
        {
            ReceiveAndPutAway("ASN" + _key, 10);
            var packing = Saved(new PackingUnit { Code = "P" + _key, Name = "P" + _key, IsMasterUnit = true });
            var package = new ItemPackageRule { Code = "P" + _key, Name = "P" + _key, IsDefault = true, ItemId = _item.Id };
            package.ItemPackageRuleDetailList.Add(new ItemPackageRuleDetail { PackageUnitId = packing.Id, Qty = 1, LevelQty = 1, IsMasterUnit = true });
            RF.Save(package);
            var assignRule = new AssignRule { Code = "AR" + _key, Name = "AR" + _key };
            assignRule.AssignRuleDetailList.Add(new AssignRuleDetail { LineNo = "1", AssignBase = AssignBase.Qty, Sort1 = AssignSortType.NonAreaAutomated, Sort2 = AssignSortType.NonAreaAutomated, Sort3 = AssignSortType.NonAreaAutomated });
            RF.Save(assignRule);
            var turnOver = Saved(new TurnOverRule { Code = "TR" + _key, Name = "TR" + _key });
            Saved(new StorageLocation { Code = WarehouseController.PickToCode, Name = "T" + _key, WarehouseId = _warehouse.Id, AreaId = _shelf.AreaId });
            // The outsourcing order needs its own transaction, built the same way as the
            // constructor's two.
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.Outsourcing, SourceType = SourceType.Outsourcing, ShippingWareHouseId = _warehouse.Id, TransactionId = NewTransaction(OrderType.Outsourcing).Id };
            // Lines of 4 and 6 use up all 10 units received, and their line numbers come from the
            // quantities.
            foreach (var qty in new[] { 4m, 6m })
                so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = qty.ToString(), ItemId = _item.Id, ExpectQty = qty, AssignRuleId = assignRule.Id, TurnOverRuleId = turnOver.Id });
            RF.Save(so);
            var ids = new List<double> { so.Id };
            AppRuntime.Service.Resolve<ShippingOrderService>().AuditShippingOrder(ids);
            if (!RF.GetById<ShippingOrder>(so.Id).IsRelease)
                AppRuntime.Service.Resolve<ShippingOrderService>().ReleaseShippingOrder(ids, 1, DateTime.Now);
            var ctl = AppRuntime.Service.Resolve<ShippingOrderController>();
            ctl.AssignShippingOrder(ids);
            ctl.ConfirmAssignShippingOrder(ids);
            ctl.PickingShippingOrder(ids);
            ctl.DeliverShippingOrder(ids);
            // 每行各有一条委外备料计划需求，发货数量等于行的数量
            var reqs = so.ShippingOrderDetailList.Select(d =>
            {
                // Each plan and requirement is saved after delivery with shipped quantity equal to
                // the line quantity, standing for what shipping recorded.
                var plan = Saved(new OutSourceStockPlan { No = "OP" + d.LineNo + _key, RequireQty = d.ExpectQty, ShippedQty = d.ExpectQty });
                return Saved(new ShippingOrderRequireDetail { ShippingOrderId = so.Id, ShippingOrderDetailId = d.Id, ItemId = _item.Id, RequireQty = d.ExpectQty, ShippingQty = d.ExpectQty, ShipPlanId = plan.Id });
            }).ToList();

            // 取消发货时间限制设为 24 小时
            AppRuntime.Location.IsTest = true;
            // The mock answers only the cancel-shipping config, with a 24-hour limit, and returns
            // null for any other config.
            ConfigService.Mock = c => c is CancelShippingConfig ? new CancelShippingConfigValue { CancelTimeLimit = 24 } : null;
            // The finally block clears the mock and the test flag even if the reversal throws, so
            // later tests see normal configuration.
            try { ctl.UnDeliverShippingOrderDetail(new List<double> { so.ShippingOrderDetailList[0].Id }); }
            finally
            {
                ConfigService.Mock = null;
                AppRuntime.Location.IsTest = false;
            }

            // Reversing the 4-unit line must zero its own requirement.
            Assert.Equal(0m, RF.GetById<ShippingOrderRequireDetail>(reqs[0].Id).ShippingQty);
            Assert.Equal(6m, RF.GetById<ShippingOrderRequireDetail>(reqs[1].Id).ShippingQty);
            // The 6-unit line's requirement and its plan must keep 6, so the reversal touches only
            // the reversed line.
            Assert.Equal(6m, RF.GetById<OutSourceStockPlan>(reqs[1].ShipPlanId.Value).ShippedQty);
        }
    }
}
