/*
 * Data tests for shipping plans and the stock in/out report, run against tables migrated in the
 * constructor. Every code and plan number carries a random eight-character key, so rows from
 * separate runs stay apart. Helpers save a unit, an item and a warehouse, and write inbound or
 * outbound inventory transactions. Each test then resolves a controller from AppRuntime.Service
 * and checks report rows, a saved shipment or plan stock figures. The last test swaps IErpUpload
 * for a fake and puts the K3 upload controller back in a finally block, so later tests resolve the
 * usual implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingInCns.ViewModels;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Statistics;
using CYVIVO.WMS.Statistics.BillStock;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 050 发运单改需求日期、发货计划的即时库存；051 收发存报表的期初、期末与期间
    /// </summary>
    [Collection("DataTests")]
    public class ShipPlanStatisticsTests
    {
        /// <summary>
        /// Eight hex characters from a new GUID, appended to codes and plan numbers so each test
        /// instance queries only its own rows.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ShipPlanStatisticsTests()
        {
            // Migrates only the tables these tests touch; xUnit builds a new instance for each
            // fact, so this runs before every test.
            PartTables.Migrate(typeof(InvTransaction), typeof(LotLpnOnhand), typeof(ShippingInCn), typeof(ShippingInCnDetail), typeof(ShippingInCnRecord), typeof(ShippingNoticePlan));
        }

        private (Item, Warehouse) ItemAndWarehouse()
        {
            // The unit is saved first because the item refers to its Id; precision 0 keeps
            // quantities whole.
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var wh = new Warehouse { Code = "W" + _key, Name = "W" + _key };
            RF.Save(wh);
            return (item, wh);
        }

        private static void Trans(Item item, Warehouse wh, bool inbound, decimal qty, DateTime date)
        {
            // Inbound rows get order type ASN and only a destination warehouse, outbound rows get
            // SO and only a source warehouse, so each transaction names one side.
            RF.Save(new InvTransaction
            {
                ItemId = item.Id, Qty = qty, TransactionDate = date,
                TransactionType = inbound ? TransactionType.Inbound : TransactionType.Outbound,
                OrderType = inbound ? OrderType.ASN : OrderType.SO,
                ToWarehouseId = inbound ? wh.Id : (double?)null,
                FromWarehouseId = inbound ? (double?)null : wh.Id,
            });
        }

        /// <summary>
        /// Report criteria for one item; a null begin leaves the period start to the report, which
        /// the end-date-only test relies on.
        /// </summary>
        private static BillStockViewModelCriteria Criteria(Item item, DateTime? begin, DateTime end)
        {
            var criteria = new BillStockViewModelCriteria { ItemId = item.Id };
            criteria.StockDate.BeginValue = begin;
            criteria.StockDate.EndValue = end;
            return criteria;
        }

        [Fact]
        public void Stock_received_and_shipped_in_the_period_opens_and_closes_at_zero()
        {
            var (item, wh) = ItemAndWarehouse();
            // 10 received on 5 March and 10 shipped on 6 March, both inside a 1 to 20 March
            // window: nothing is held before or after, so opening and closing stock are 0 on each
            // row.
            Trans(item, wh, true, 10, new DateTime(2025, 3, 5));
            Trans(item, wh, false, 10, new DateTime(2025, 3, 6));

            var rows = AppRuntime.Service.Resolve<StatisticsController>()
                .GetBillStocks(Criteria(item, new DateTime(2025, 3, 1), new DateTime(2025, 3, 20))).BillStockList;

            // One report row per transaction.
            Assert.Equal(2, rows.Count);
            Assert.All(rows, r => Assert.Equal((0m, 0m), (r.StartInvQty, r.EndInvQty)));
        }

        [Fact]
        public void A_report_with_only_an_end_date_covers_the_month_of_that_date()
        {
            var (item, wh) = ItemAndWarehouse();
            // 4 received in February, before the month of the end date, and 3 in March; the onhand
            // row of 7 equals their sum.
            Trans(item, wh, true, 4, new DateTime(2025, 2, 10));
            Trans(item, wh, true, 3, new DateTime(2025, 3, 5));
            RF.Save(new LotLpnOnhand { WarehouseId = wh.Id, ItemId = item.Id, StorerCode = "*", Lpn = "*", ProjectNo = "*", TaskNo = "*",
                State = OnhandState.Normal, Qty = 7, AvailableQty = 7 });

            var row = Assert.Single(AppRuntime.Service.Resolve<StatisticsController>()
                .GetBillStocks(Criteria(item, null, new DateTime(2025, 3, 20))).BillStockList);

            // Expected: period quantity 3 from March only, opening 4 from February, and closing 7
            // = 4 + 3.
            Assert.Equal((3m, 4m, 7m), (row.Qty, row.StartInvQty, row.EndInvQty));
        }

        [Fact]
        public void Moving_all_lines_of_a_shipment_to_its_own_date_keeps_the_shipment()
        {
            // Both lines already carry this require date, so the update moves them to the day they
            // have; the header must still exist afterwards with both lines.
            var day = new DateTime(2025, 3, 10);
            var head = new ShippingInCn { CustomerId = 7, Address = "A" + _key, RequireDate = day, ShippingState = ShippingState.OutVming, CompleteState = CompleteState.No };
            head.ShippingInCnDetailList.Add(new ShippingInCnDetail { ItemId = 1, ShippingNoticePlanId = 1, RequireDate = day, RequireQty = 5, LineState = LineState.OutVming });
            head.ShippingInCnDetailList.Add(new ShippingInCnDetail { ItemId = 2, ShippingNoticePlanId = 2, RequireDate = day, RequireQty = 3, LineState = LineState.OutVming });
            RF.Save(head);
            // The controller takes detail Ids as one comma-separated string.
            var ids = string.Join(",", head.ShippingInCnDetailList.Select(d => d.Id));

            AppRuntime.Service.Resolve<ShippingInCnController>().UpdateRequireDate(new UpdateRequireDateViewModel { Ids = ids, Time = day });

            var kept = RF.GetById<ShippingInCn>(head.Id);
            Assert.NotNull(kept);
            Assert.Equal(2, kept.ShippingInCnDetailList.Count);
        }

        [Fact]
        public void Each_plan_shows_the_stock_of_its_own_item_and_warehouse()
        {
            // 物料/仓库 id 数字串拼接相同：物料 N、仓库 12 与物料 N1、仓库 2
            var first = new Random().Next(100000000, 199999999);
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            // Ids are set explicitly to get the colliding digits. With first = 123456789, item
            // 123456789 with warehouse 12 and item 1234567891 with warehouse 2 both join as text
            // to 12345678912.
            var items = new[] { (double)first, first * 10d + 1 }.Select(id =>
            {
                var item = new Item { Id = id, Code = "I" + _key + id, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
                RF.Save(item);
                return item;
            }).ToList();
            var whs = new double[] { 12, 2 };
            for (var i = 0; i < 2; i++)
            {
                RF.Save(new ShippingNoticePlan { No = "NP" + _key, LineNo = i + 1, IsNoticePlan = true, ItemId = items[i].Id, WarehouseId = whs[i], RequireQty = 1 });
                RF.Save(new LotLpnOnhand { WarehouseId = whs[i], ItemId = items[i].Id, StorerCode = "*", Lpn = "*", ProjectNo = "*", TaskNo = "*",
                    State = OnhandState.Normal, Qty = 5 + i, AvailableQty = 5 + i });
            }

            var plans = AppRuntime.Service.Resolve<ShippingNoticePlanController>().GetShippingNoticePlans(new ShippingNoticePlanCriteria { No = "NP" + _key });

            // Sorted by line number so the expected order does not depend on query order.
            Assert.Equal(new[] { 5m, 6m }, plans.OrderBy(p => p.LineNo).Select(p => p.ImmediateInventory).ToArray());
        }

        /// <summary>
        /// ERP 下推成功；给定单号的出库单保存时抛出异常，其余单号保存失败
        /// </summary>
        private class PushThenFailingSave : IErpUpload
        {
            /// <summary>
            /// Bill number the fake reacts to.
            /// </summary>
            public string No;
            /// <summary>
            /// Count of delivery-notice pushes for that bill, which the test asserts on.
            /// </summary>
            public int Pushes;
            public ErpUpLoadResult ErpUpload<T>(string FromId, int cloudTypeIndex, UploadLog uploadLog, T upLoadParam)
            {
                // Counted before returning, and only for delivery-notice calls on the tracked
                // bill.
                if (FromId == "SAL_DELIVERYNOTICE" && uploadLog.BillNo == No) Pushes++;
                if (FromId == "SAL_DELIVERYNOTICE")
                    return new ErpUpLoadResult { ResponseStr = "{\"Result\":{\"ResponseStatus\":{\"IsSuccess\":true,\"SuccessEntitys\":[{\"Id\":\"100\",\"EntryIds\":{\"FEntity\":[\"101\"]}}]}}}" };
                // Any other call for the tracked bill throws, making the save after the push fail;
                // calls for other bills get an unsuccessful response instead.
                if (uploadLog.BillNo == No) throw new InvalidOperationException("ERP 连接中断");
                return new ErpUpLoadResult { ResponseStr = "{\"Result\":{\"ResponseStatus\":{\"IsSuccess\":false}}}" };
            }
            public List<T> GetErpParamList<T>(string FromId, string criteria, T Model) => new List<T>();
            public void UpdateFailSysUploadTransLog(UploadLog uploadLog, int cloudTypeIndex, string errorMessage, string requestStr, bool isReUpload) { }
            public ErpUpLoadResult GetReceiveBillRes<T>(string FromId, string ResponseCode, T Model) => new ErpUpLoadResult();
            public double? SaveUploadInvTransactionsToInf(string BillNo) => null;
            public bool GetErpIsUpLoad() => true;
            public void FeiShuBatchSendMsgByOrg(List<string> orgList, string msg, string address) { }
            public string HttpSendOA(string ApiUrl, string no, byte[] content, string fileName) => null;
            public void WriteLogs(IEnumerable<ErpUploadModel> logs) { }
            public List<string> GetExistLogByBillIds(List<string> billNos, int cloudTypeIndex) => new List<string>();
            public bool GetExistLogByBillNo(string billNo, string operationType) => false;
            public void SaveLog(ErpInterfaceLogModel log) { }
        }

        [Fact]
        public void A_virtual_item_plan_pushed_once_is_not_pushed_again_after_its_save_failed()
        {
            // Extra tables for the catalog lookup and the item data read during the virtual-item
            // upload.
            PartTables.Migrate(typeof(Catalog), typeof(CatalogType), typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty),
                typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            var (item, wh) = ItemAndWarehouse();
            // Reuses a VIRTUAL_ITEM catalog type if one exists, otherwise builds one; an Id of 0
            // or less means it has not been saved yet.
            var type = RF.GetAll<CatalogType>().FirstOrDefault(p => p.Code == "VIRTUAL_ITEM") ?? new CatalogType { Code = "VIRTUAL_ITEM", Name = "虚拟物料" };
            if (type.Id <= 0) RF.Save(type);
            // A catalog entry with the item's code under that type marks this item as virtual.
            RF.Save(new Catalog { CatalogTypeId = type.Id, Code = item.Code, Name = item.Name });
            // Audited plan with an ERP status and a keyed ERP detail key.
            RF.Save(new ShippingNoticePlan { No = "NP" + _key, LineNo = 1, IsNoticePlan = true, ItemId = item.Id, WarehouseId = wh.Id, RequireQty = 1,
                State = DeliveryState.Aduited, ErpStatus = "审核", ErpDtlKey = "K" + _key });
            var erp = new PushThenFailingSave { No = "NP" + _key };
            // Registering the fake instance replaces the uploader for everything resolved after
            // this, including the controller below.
            AppRuntime.Service.Register<IErpUpload>(erp);
            try
            {
                var ctl = AppRuntime.Service.Resolve<ShippingNoticePlanController>();
                // Called twice with the same argument. Both calls fail because the save after the
                // push throws each time.
                Assert.ThrowsAny<Exception>(() => ctl.VirtualItemUploadErp("B1"));
                Assert.ThrowsAny<Exception>(() => ctl.VirtualItemUploadErp("B1"));
            }
            finally { AppRuntime.Service.Register<IErpUpload, CYVIVO.ERPInterface.K3.Controller.UpLoadController>(); }

            // One push across two calls: the second run must not push a plan already pushed.
            Assert.Equal(1, erp.Pushes);
        }
    }
}
