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
    /// 053 的发运单：手工按包装分配时每个包装组看到明细剩余的需求数
    /// </summary>
    [Collection("DataTests")]
    public class ShippingOrderAssignAndPickTests
    {
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ShippingOrderAssignAndPickTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        private static ShippingOrderDetail NewDetail(ShippingOrder so, string lineNo, decimal expectQty)
        {
            var d = new ShippingOrderDetail { LineNo = lineNo, ItemId = 1, ExpectQty = expectQty, OrderState = ShippingOrderState.Audited };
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
            foreach (var loc in new[] { 71, 72 })
            {
                var onhand = new LotLpnOnhand { WarehouseId = 7, StorageLocationId = loc, ItemId = 1, LotCode = "L" + _key, Lpn = "*", Qty = 8, AvailableQty = 8 };
                RF.Save(onhand);
                onhands.Add(onhand);
                pkgs.Add(new PackingOnhandView { PackageNo = "P" + loc + _key, WarehouseId = 7, StorageLocationId = loc, ItemId = 1, Lot = "L" + _key, Lpn = "*", Qty = 8 });
            }

            AppRuntime.Service.Resolve<ShippingOrderController>().ManualAssign(so, new List<double> { d1.Id, d2.Id }, pkgs.Select(p => p.PackageNo).ToList(), pkgs, onhands, new List<InvCollectData>(), new List<double>());

            Assert.Equal(new[] { 8m, 8m }, new[] { d1, d2 }.Select(d => so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id).Sum(a => a.AssignQty)).ToArray());
        }
    }
}
