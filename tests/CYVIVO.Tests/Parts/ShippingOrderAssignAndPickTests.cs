/*
 * Tests the shipping order calls that hand packages to order lines and that fetch orders by id.
 * Each test builds an order in memory with detail ids made up front, calls the controller or
 * service, and checks the returned or attached records. The table migration runs once per test
 * class through a shared lazy value. The principal is reset for every test, and each instance gets
 * its own key suffix so order numbers and lot codes stay apart on the shared database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的发运单：手工按包装分配时每个包装组看到明细剩余的需求数；按 Id 取有拣货明细的发运单时只返回有拣货明细的单，每张一次
    /// </summary>
    [Collection("DataTests")]
    public class ShippingOrderAssignAndPickTests
    {
        /// <summary>
        /// Lazy&lt;bool&gt; uses the thread-safe default mode, so the part tables and the mapped
        /// entity tables are migrated only the first time any instance reads Value; later tests
        /// reuse the result.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// Eight hex characters of a new GUID. xUnit makes a new instance for every test, so each
        /// test gets its own suffix.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ShippingOrderAssignAndPickTests()
        {
            // Reading Value forces the one-time migration before the test touches any table.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        /// <summary>
        /// GenerateId gives the detail its Id before any save, so id lists and assign records can
        /// point at it while the order exists only in memory.
        /// </summary>
        private static ShippingOrderDetail NewDetail(ShippingOrder so, string lineNo, decimal expectQty, decimal pickingQty = 0)
        {
            var d = new ShippingOrderDetail { LineNo = lineNo, ItemId = 1, ExpectQty = expectQty, PickingQty = pickingQty, OrderState = ShippingOrderState.Audited };
            d.GenerateId();
            so.ShippingOrderDetailList.Add(d);
            return d;
        }

        [Fact]
        public void Two_packages_assigned_by_hand_to_two_lines_fill_one_line_each()
        {
            var so = new ShippingOrder { No = "SO" + _key, OrderType = OrderType.SO, ShipperCode = "*", ShippingWareHouseId = 7 };
            var d1 = NewDetail(so, "1", 8);
            var d2 = NewDetail(so, "2", 8);
            var pkgs = new List<PackingOnhandView>();
            var onhands = new EntityList<LotLpnOnhand>();
            // Two locations each hold one onhand row and one package of 8 from the same lot, so 16
            // is in stock against 8 + 8 demanded. The onhand rows are saved first so they have
            // ids.
            foreach (var loc in new[] { 71, 72 })
            {
                var onhand = new LotLpnOnhand { WarehouseId = 7, StorageLocationId = loc, ItemId = 1, LotCode = "L" + _key, Lpn = "*", Qty = 8, AvailableQty = 8 };
                RF.Save(onhand);
                onhands.Add(onhand);
                pkgs.Add(new PackingOnhandView { PackageNo = "P" + loc + _key, WarehouseId = 7, StorageLocationId = loc, ItemId = 1, Lot = "L" + _key, Lpn = "*", Qty = 8 });
            }

            AppRuntime.Service.Resolve<ShippingOrderController>().ManualAssign(so, new List<double> { d1.Id, d2.Id }, pkgs.Select(p => p.PackageNo).ToList(), pkgs, onhands, new List<InvCollectData>(), new List<double>());

            // For each line, sums AssignQty over the assign records that point at it. With 16
            // packed and 8 due on each line, the expected 8 and 8 means each package was matched
            // against what the line still needed.
            Assert.Equal(new[] { 8m, 8m }, new[] { d1, d2 }.Select(d => so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id).Sum(a => a.AssignQty)).ToArray());
        }

        [Fact]
        public void Orders_with_picked_lines_are_returned_once_and_orders_without_are_left_out()
        {
            // Both lines of this order have PickingQty equal to ExpectQty (4 of 4). The second
            // order has no picking quantity and stays Audited.
            var picked = new ShippingOrder { No = "SOP" + _key, OrderType = OrderType.SO, ShippingWareHouseId = 7, OrderState = ShippingOrderState.Picking };
            NewDetail(picked, "1", 4, 4);
            NewDetail(picked, "2", 4, 4);
            RF.Save(picked);
            var open = new ShippingOrder { No = "SOO" + _key, OrderType = OrderType.SO, ShippingWareHouseId = 7, OrderState = ShippingOrderState.Audited };
            NewDetail(open, "1", 4);
            RF.Save(open);

            var orders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingSuiteOrders(new List<double> { picked.Id, open.Id });

            // Comparing the full id array checks two things. The open order is absent, and the
            // picked order appears once even though it has two picked lines.
            Assert.Equal(new[] { picked.Id }, orders.Select(o => o.Id).ToArray());
        }
    }
}
