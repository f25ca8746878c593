/*
 * Tests the work order stock queries that list BOM material lots ready for feeding, one page at a
 * time. A helper saves a unit, an item, a BOM line and several lots with onhand rows. The first
 * lot of each item has no available quantity. The tests then check the page rows and the total
 * returned by the controller.
 */
using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 草丝工单的待上料库存（桌面端 030 加捻、环锭/KDK编织通知单调用）：工单BOM物料的可用批次库存，分页
    /// </summary>
    [Collection("DataTests")]
    public class SilkInventoryTests
    {
        /// <summary>
        /// Each test migrates the BOM, onhand and lot tables, plus the item tables that saving an
        /// item writes into.
        /// </summary>
        public SilkInventoryTests()
        {
            PartTables.Migrate(typeof(WorkOrderBom), typeof(LotLpnOnhand), typeof(Lot), typeof(ItemIOLimit), typeof(ItemStorage), typeof(ItemStockData),
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// Saves a unit, an item and one BOM line under a single random code, then saves one lot
        /// and onhand row per requested lot. Only lot 0 has AvailableQty 0, so 4 lots give 3
        /// available and 2 lots give 1.
        /// </summary>
        private static double WorkOrderWithStock(int lots)
        {
            var no = "SI-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = new Unit { Code = no, Name = "kg", Precision = 2 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "草丝", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            // The work order id is a positive number taken from a GUID hash, plus 1, so it is
            // never zero. The BOM row is keyed by this id alone, without a saved work order.
            var workOrderId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            RF.Save(new WorkOrderBom { WorkOrderId = workOrderId, ItemId = item.Id, RequireQty = 8, ErpKey = no });
            for (int i = 0; i < lots; i++)
            {
                // LotAtt04 is set to "PB" plus the index, and the test reads it back as
                // ProductBatch.
                var lot = new Lot { ItemId = item.Id, Code = no + i, LotAtt04 = "PB" + i };
                RF.Save(lot);
                RF.Save(new LotLpnOnhand { WarehouseId = 7, StorageLocationId = 70, ItemId = item.Id, LotId = lot.Id, LotCode = lot.Code,
                    StorerCode = "*", Lpn = "*", ProjectNo = "*", TaskNo = "*", State = OnhandState.Normal, Qty = 10, AvailableQty = i == 0 ? 0 : 10 });
            }
            return workOrderId;
        }

        [Fact]
        public void Ring_and_kdk_weave_stock_is_the_available_lots_of_the_work_order_bom_a_page_at_a_time()
        {
            var workOrderId = WorkOrderWithStock(4);
            var (page, total) = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetRingKdkWeaveSilkInvs(workOrderId, new PagingInfo(1, 2, true));
            // With 4 lots and lot 0 not available, the total is 3 (PB1 to PB3). A page size of 2
            // returns two of them, starting with PB1 at its full quantity of 10.
            Assert.Equal(3, total);
            Assert.Equal(2, page.Count);
            Assert.Equal("PB1", page[0].ProductBatch);
            Assert.Equal(10, page[0].Qty);
        }

        [Fact]
        public void Twisting_stock_is_the_available_lots_of_the_work_order_bom_and_none_without_a_bom()
        {
            var workOrderId = WorkOrderWithStock(2);
            var ctl = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            var (page, total) = ctl.GetTwistingSilkInvs(workOrderId, new PagingInfo(1, 5, true));
            // With 2 lots only lot 1 is available, so the total is 1, and the row must carry the
            // id of its onhand record.
            Assert.Equal(1, total);
            Assert.True(page[0].OnhandId > 0);
            // Work order -1 has no BOM, so the total (Item2 of the tuple) must be 0.
            Assert.Equal(0, ctl.GetTwistingSilkInvs(-1, new PagingInfo(1, 5, true)).Item2);
        }
    }
}
