/*
 * Tests shipping order confirmation, OQC checks, building lines from stock, cancelling lines
 * against a delivery plan, and marking lines as received. Each test builds an order and its
 * details in memory, and saves them only when the service reads from the database. The test then
 * checks either the returned objects or the reloaded records. The table migration runs once per
 * class through a shared lazy value, and the principal is set again for every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.ViewModels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的发运单：确认分配的任务各带其库存的货主；OQC 校验放行合格、拦下不合格；按库存行建明细取录入数量；
    /// 取消明细按本次取消的需求回写发货计划；无组织的发运单可回写接收状态
    /// </summary>
    [Collection("DataTests")]
    public class ShippingOrderTests
    {
        /// <summary>
        /// The thread-safe Lazy runs the migration only for the first instance that reads Value.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// A per-test suffix that keeps order, plan and storer codes distinct across runs.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ShippingOrderTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        /// <summary>
        /// The line state is passed in, because the tests need lines in the Audited, Picking and
        /// Delivery states.
        /// </summary>
        private static ShippingOrderDetail NewDetail(ShippingOrder so, string lineNo, decimal qty, ShippingOrderState state)
        {
            var d = new ShippingOrderDetail { LineNo = lineNo, ItemId = 1, ExpectQty = qty, OrderState = state };
            d.GenerateId();
            so.ShippingOrderDetailList.Add(d);
            return d;
        }

        [Fact]
        public void Confirming_two_allocations_of_one_line_gives_each_task_the_owner_of_its_own_stock()
        {
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.SO, ShipperCode = "*", ShippingWareHouseId = 7 };
            var d = NewDetail(so, "1", 4, ShippingOrderState.Audited);
            // Two onhand rows for different storers hold 2 each. One allocation of 2 points at
            // each row, which covers the line's demand of 4.
            foreach (var owner in new[] { "A", "B" })
            {
                var onhand = new LotLpnOnhand { StorerCode = owner + _key, Lpn = "*", ItemId = 1, Qty = 2, AvailableQty = 2 };
                RF.Save(onhand);
                var a = new ShippingOrderAssign { ShippingOrderDetailId = d.Id, AssignId = "D" + owner, AssignQty = 2, LotLpnOnhandId = onhand.Id, TargetStorageLocationId = 70, TargetLpn = "*" };
                a.GenerateId();
                so.ShippingOrderAssignList.Add(a);
            }

            var tasks = AppRuntime.Service.Resolve<ShippingOrderController>().CreateConfirmTask(new EntityList<ShippingOrder> { so }, new List<double> { d.Id }, "E1");

            // Assert.Equal compares the sequences in order. Storer A's task must come first,
            // matching the order in which the allocations were added.
            Assert.Equal(new[] { "A" + _key, "B" + _key }, tasks.Select(t => t.BaseTransactionData.StorerCode));
        }

        [Fact]
        public void The_oqc_check_lets_a_qualified_picked_line_ship_and_stops_a_rejected_one()
        {
            // The order is never saved, so the check works only on the in-memory order and the
            // detail ids passed in.
            var so = new ShippingOrder { No = "SO" + _key };
            var d = NewDetail(so, "1", 4, ShippingOrderState.Picking);
            d.QuaInspectionState = QuaInspectionState.Qualified;
            d.InspectionResult = InspectionResult.Pass;
            var ctl = AppRuntime.Service.Resolve<ShippingOrderController>();

            // A Qualified line with a Pass result must go through without an exception.
            ctl.ValidatSoOqc(new EntityList<ShippingOrder> { so }, new List<double> { d.Id });

            // Only InspectionResult changes, while QuaInspectionState stays Qualified. The
            // rejection must therefore come from the result alone.
            d.InspectionResult = InspectionResult.Rejected;
            Assert.Throws<ValidationException>(() => ctl.ValidatSoOqc(new EntityList<ShippingOrder> { so }, new List<double> { d.Id }));
        }

        [Fact]
        public void A_line_built_from_a_stock_row_asks_for_the_entered_quantity_not_the_stock_quantity()
        {
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.SO, ShippingWareHouseId = 7 };
            // The stock row has 10 on hand but 4 entered. The test expects the new line to ask for
            // 4.
            var row = new SelectOnhandViewModel { ItemId = 1, Qty = 10, ExpectQty = 4, ProjectNo = "*", TaskNo = "*" };

            var lines = AppRuntime.Service.Resolve<ShippingOrderService>().CreateSoDtlDataByOnhand(so, new List<SelectOnhandViewModel> { row }, false);

            // Assert.Single also fails if the one stock row produced more than one line.
            Assert.Equal(4m, Assert.Single(lines).ExpectQty);
        }

        [Fact]
        public void Cancelling_the_lines_of_a_plan_one_by_one_returns_each_line_once_to_the_plan()
        {
            // NoCreateQty is left unset on the saved plan, so the expected total depends only on
            // what the cancellations return.
            var plan = new ShippingNoticePlan { No = "P" + _key, RequireQty = 10, State = DeliveryState.Executing };
            RF.Save(plan);
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.SO, ShippingWareHouseId = 7, OrderState = ShippingOrderState.Audited };
            var d1 = NewDetail(so, "1", 4, ShippingOrderState.Audited);
            var d2 = NewDetail(so, "2", 6, ShippingOrderState.Audited);
            RF.Save(so);
            // One require record per line ties it to the plan, with RequireQty equal to the line's
            // demand: 4 and 6.
            foreach (var d in new[] { d1, d2 })
                RF.Save(new ShippingOrderRequireDetail { ShippingOrderId = so.Id, ShippingOrderDetailId = d.Id, ShipPlanId = plan.Id, ItemId = 1, RequireQty = d.ExpectQty });
            var svc = AppRuntime.Service.Resolve<ShippingOrderService>();

            svc.CancelShippingOrderDetails(new List<double> { d1.Id });
            svc.CancelShippingOrderDetails(new List<double> { d2.Id });

            Assert.Equal(10m, RF.GetById<ShippingNoticePlan>(plan.Id).NoCreateQty);
        }

        [Fact]
        public void A_received_label_is_recorded_on_an_order_without_an_enterprise()
        {
            // No enterprise or organisation is set on the order, which is the case this test
            // covers.
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.SO, ShippingWareHouseId = 7 };
            var d = NewDetail(so, "1", 4, ShippingOrderState.Delivery);
            RF.Save(so);

            // Looks the line up by order number and line number "1", and passes a unique label
            // text.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlRecive(so.No, "1", "SN" + _key);

            Assert.True(RF.GetById<ShippingOrderDetail>(d.Id).IsRecive);
        }
    }
}
