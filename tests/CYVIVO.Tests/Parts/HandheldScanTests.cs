/*
 * Calls the handheld endpoints for counting, AGV calls, disk receipt and tally, QR receipt and
 * wave picking through InvocationRunner. Each call names an API type and a method, and carries an
 * encrypted ticket. Every group checks one successful job and one refusal message. Route import
 * goes through ImportDataHandle instead. The last test sends an expired ticket to each listed
 * endpoint.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using App.DataPortal.Invocation;
using CYVIVO.Common.ImportHelper;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Security;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Devices.ImportHandles;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.QrCodeParseRules;
using PurchaseOrder = CYVIVO.PO.PurchaseOrders.PurchaseOrder;
using PurchaseOrderDetail = CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail;
using CYVIVO.WMS;
using CYVIVO.Common.Configs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 手持端的扫描接口（027 盘点、029 呼叫AGV与路径导入、046 码盘收货/理货与二维码收货、053 波次播种与拣货），
    /// 经数据门户按API名称调用（许可证审核之后的部分），每组一个作业与一个代码检查的错误
    /// </summary>
    [Collection("DataTests")]
    public class HandheldScanTests
    {
        /// <summary>
        /// The random key is built into every code, so runs sharing the database do not collide.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public HandheldScanTests()
        {
            // These are the tables the endpoints under test read or write, including config
            // details and the purchase orders used by the QR test.
            PartTables.Migrate(typeof(Pile), typeof(PileDetail), typeof(TaskManagement), typeof(TaskOperator), typeof(ActualOperator), typeof(LotLpnOnhand),
                typeof(Route), typeof(Station), typeof(StationGroup), typeof(Routeway), typeof(StorageLocation),
                typeof(WavePlan), typeof(WaveShippingOrder), typeof(ShippingOrder), typeof(ShippingOrderDetail), typeof(WavePlanAssign), typeof(CYVIVO.WMS.Common.WareHouseExt),
                typeof(WavePlanDetail), typeof(PackingLabelEx), typeof(PackingLabelSn), typeof(StorageArea), typeof(Lot), typeof(ItemStockData),
                typeof(TaskGroup), typeof(StockCount), typeof(StockCountDetail), typeof(StockCountRange), typeof(QrCodeParseRule), typeof(QrCodeParseRuleDetail),
                typeof(PurchaseOrder), typeof(PurchaseOrderDetail), typeof(ConfigDetail));
        }

        /// <summary>
        /// Each argument is wrapped in order as one ApiMethodParameter, so the caller must pass
        /// exactly the endpoint's parameters in their declared order. The context carries the
        /// loopback client address and the ticket.
        /// </summary>
        private static ApiResponse Call(string apiType, string method, params object[] args)
        {
            // The ticket is UTF-8 text made of an ISO 8601 round-trip time one hour ahead,
            // followed by comma-separated fields, encrypted by SecurityManager. The last test
            // builds the same text with a time one hour in the past.
            var ticket = SecurityManager.Encrypt(Encoding.UTF8.GetBytes(DateTime.Now.AddHours(1).ToString("o") + ",7,8,tester"));
            return InvocationRunner.InvokeWithTimeout(new ApiRequest
            {
                ApiType = apiType,
                Method = method,
                Parameters = args.Select(a => new ApiMethodParameter { Value = a }).ToArray(),
                Context = new HybridDictionary { ["ClientIPAddress"] = "127.0.0.1", ["Ticket"] = ticket }
            });
        }

        /// <summary>
        /// Saves a warehouse whose code and name carry the key. Most tests start from one.
        /// </summary>
        private Warehouse NewWarehouse()
        {
            var wh = new Warehouse { Code = "WH-" + _key, Name = "仓库" + _key };
            RF.Save(wh);
            return wh;
        }

        [Fact]
        public void Agv_call_lists_a_created_pile_and_refuses_a_pile_with_open_tasks()
        {
            var wh = NewWarehouse();
            // The pile is in use, holds items in the Created state, and has one detail of 7 in
            // this warehouse.
            var pile = new Pile { Code = "P-" + _key, PileState = PileState.InUse, ItemState = ItemState.Created };
            RF.Save(pile);
            RF.Save(new PileDetail { PileId = pile.Id, ItemId = 1, Qty = 7, WarehouseId = wh.Id, ItemState = ItemState.Created });

            // The scan takes the warehouse id and the pile code, and must return the Created state
            // and one onhand row of 7.
            var listed = Call("CallAgvController", "ScanPile", wh.Id, pile.Code);
            Assert.True(listed.Success, listed.Message);
            var data = (CYVIVO.WCS.Interfaces.datas.WcsCallAgvData)listed.Result;
            Assert.Equal((int)ItemState.Created, data.State);
            Assert.Equal(7, data.OnhandDatas.Single().Qty);

            // An Executing carry task whose SuggestFromLpn is the pile code makes the same scan
            // fail with the open-task message.
            RF.Save(new TaskManagement { No = "T-" + _key, OperationType = OperationType.Carry, State = TaskState.Executing, SuggestFromLpn = pile.Code, ItemId = 1, Qty = 7 });
            var refused = Call("CallAgvController", "ScanPile", wh.Id, pile.Code);
            Assert.False(refused.Success);
            Assert.Contains("此垛存在完工和关闭以外状态的任务", refused.Message);
        }

        [Fact]
        public void Route_import_saves_routes_between_known_addresses_and_refuses_a_route_to_its_own_start()
        {
            var wh = NewWarehouse();
            RF.Save(new Station { Code = "SA-" + _key, Name = "A", WarehouseId = wh.Id });
            RF.Save(new Station { Code = "SB-" + _key, Name = "B", WarehouseId = wh.Id });
            // Builds a sheet with the seven route-import columns in a fixed order. Each row array
            // must list its values in that same order.
            DataTable Sheet(params string[][] rows)
            {
                var table = new DataTable();
                foreach (var name in new[] { "路径编码", "起始仓库", "起始地址", "终点仓库", "终点地址", "接驳站台", "备注" }) table.Columns.Add(name);
                foreach (var row in rows) table.Rows.Add(row);
                return table;
            }
            DataRow[] failed = null;

            // One row runs from SA to SB in the same warehouse with an empty transfer station. The
            // callback stores the failed rows in failed.
            var message = new ImportDataHandle().ImportProcess(Sheet(new[] { "R-" + _key, wh.Code, "SA-" + _key, wh.Code, "SB-" + _key, "", "导入" }),
                typeof(RouteImportHandle), (ok, bad) => failed = bad);
            Assert.Contains("导入完成", message);
            Assert.Empty(failed);
            var route = AppRuntime.Service.Resolve<RouteController>().GetRouteByCode("R-" + _key);
            // The saved route keeps both addresses and is Enabled.
            Assert.Equal(("SA-" + _key, "SB-" + _key, State.Enabled), (route.SrcAdd, route.DesAdd, route.State));

            // The second sheet uses SA as both start and end address. The callback overwrites
            // failed with that one bad row.
            new ImportDataHandle().ImportProcess(Sheet(new[] { "R2-" + _key, wh.Code, "SA-" + _key, wh.Code, "SA-" + _key, "", "" }),
                typeof(RouteImportHandle), (ok, bad) => failed = bad);
            // The error is read from the failed row's message column, and no R2 route may exist
            // afterwards.
            Assert.Contains("起始地址跟终点地址不能一样", failed.Single()[ImportDataHandle.MessageColumnName].ToString());
            Assert.Null(AppRuntime.Service.Resolve<RouteController>().GetRouteByCode("R2-" + _key));
        }

        [Fact]
        public void Disk_collection_recognises_a_location_and_refuses_one_closed_to_manual_putaway()
        {
            var wh = NewWarehouse();
            // 允许人工上架是库区的设置
            var manual = new StorageArea { Code = "A1-" + _key, Name = "A1", WarehouseId = wh.Id, IsAllowManualGrounding = true };
            var auto = new StorageArea { Code = "A2-" + _key, Name = "A2", WarehouseId = wh.Id, IsAllowManualGrounding = false };
            RF.Save(manual);
            RF.Save(auto);
            // L1 sits in the area that allows manual putaway and is marked temporary. L2 sits in
            // the area that does not allow it.
            RF.Save(new StorageLocation { Code = "L1-" + _key, Name = "L1", WarehouseId = wh.Id, AreaId = manual.Id, IsTemporary = true });
            RF.Save(new StorageLocation { Code = "L2-" + _key, Name = "L2", WarehouseId = wh.Id, AreaId = auto.Id });

            var scanned = Call("ReceiptController", "GetAutoScanFieldForPile", "L1-" + _key, wh.Id);
            Assert.True(scanned.Success, scanned.Message);
            var data = (DiskScanCollectData)scanned.Result;
            // Scanning L1 must give Type 0 and carry the location's temporary flag.
            Assert.Equal(0, data.Type);
            Assert.True(data.IsTempLoc);

            var refused = Call("ReceiptController", "GetAutoScanFieldForPile", "L2-" + _key, wh.Id);
            Assert.False(refused.Success);
            // L2's area forbids manual putaway, so the same scan must be refused with that
            // message.
            Assert.Contains("库位不允许人工上架", refused.Message);
        }

        [Fact]
        public void Disk_tally_before_receipt_puts_the_scanned_labels_on_a_new_pile_and_refuses_a_full_pile()
        {
            var wh = NewWarehouse();
            // Saves a packing label of quantity 4 under the key's lot. Both callers pass false for
            // scrapped.
            PackingLabelEx Label(string no, bool scrapped)
            {
                var label = new PackingLabelEx { No = no, ItemId = 1, Qty = 4, Lot = "L-" + _key, IsScrapped = scrapped };
                RF.Save(label);
                return label;
            }
            // Builds a tally submission for one LPN with a single scanned number whose serial list
            // holds just that number.
            DiskSubmmitBase Submit(string lpn, string no) => new DiskSubmmitBase { WarehouseId = wh.Id, Lpn = lpn, LpnModel = "M",
                ScanSns = new List<SnData> { new SnData { ScanSn = no, SnList = new List<SnDataBase> { new SnDataBase { Sn = no } } } } };
            Label("A-" + _key, false);
            Label("B-" + _key, false);

            // Tallying label A onto the unknown LPN P must create pile P in the Created state. Its
            // one detail must be A with quantity 4 in the Qualified state.
            var tallied = Call("ReceiptController", "DiskTallySubmmit", Submit("P-" + _key, "A-" + _key));
            Assert.True(tallied.Success, tallied.Message);
            var pile = AppRuntime.Service.Resolve<PileController>().GetPile("P-" + _key);
            Assert.Equal(ItemState.Created, pile.ItemState);
            var detail = AppRuntime.Service.Resolve<PileController>().GetPileDetailsByPileId(pile.Id).Single();
            Assert.Equal(("A-" + _key, 4m, ItemState.Qualified), (detail.Sn, detail.Qty, detail.ItemState));

            // 已装满的垛不再闲置，不能再码盘
            var refused = Call("ReceiptController", "DiskTallySubmmit", Submit("P-" + _key, "B-" + _key));
            // The second submission to the same LPN, with label B, must fail with the not-idle
            // message.
            Assert.False(refused.Success);
            Assert.Contains("LPN不是闲置状态", refused.Message);
        }

        [Fact]
        public void Qr_collection_reads_the_order_line_from_the_code_and_refuses_more_than_is_undelivered()
        {
            // The rule splits a code on '|' and maps the purchase order number, line number and
            // delivery quantity to field indexes 1, 2 and 3.
            var rule = new QrCodeParseRule { Code = "Q-" + _key, Name = "采购", Separator = "|", IsEnabled = true };
            rule.QrCodeParseRuleDetailList.Add(new QrCodeParseRuleDetail { ParseField = ParseField.PONO, FieldIndex = 1 });
            rule.QrCodeParseRuleDetailList.Add(new QrCodeParseRuleDetail { ParseField = ParseField.POLineNo, FieldIndex = 2 });
            rule.QrCodeParseRuleDetailList.Add(new QrCodeParseRuleDetail { ParseField = ParseField.DeliveryQty, FieldIndex = 3 });
            RF.Save(rule);
            var po = new PurchaseOrder { No = "PO-" + _key, State = CYVIVO.PO.PurchaseOrders.State.ConfirmedReceiving };
            RF.Save(po);
            // The line orders 8 with 5 still undelivered, which sets the limit the second scan
            // exceeds.
            var line = new PurchaseOrderDetail { PurchaseOrderId = po.Id, LineNo = "10", ItemId = 1, Quantity = 8, UnDeliveredQty = 5, PurchaseUnit = "个" };
            RF.Save(line);
            // The finally disables the rule even when an assertion fails, so the rule does not
            // stay enabled in the database after this test.
            try
            {
                var scanned = Call("ReceiptController", "QrCodeCollectScan", "PO-" + _key + "|010|3");
                Assert.True(scanned.Success, scanned.Message);
                var data = (QrCodeReceiptData)scanned.Result;
                Assert.Equal(("PO-" + _key, "10", 3m, 5m, line.Id), (data.PoNo, data.LineNo, data.DeliveryQty, data.UnDeliveredQty, data.PoDtlId));

                // A delivery of 6 is more than the 5 undelivered, so the scan is refused.
                var refused = Call("ReceiptController", "QrCodeCollectScan", "PO-" + _key + "|10|6");
                Assert.False(refused.Success);
                Assert.Contains("本次送货数量6不能大于", refused.Message);
            }
            finally { rule.IsEnabled = false; RF.Save(rule); }
        }

        [Fact]
        public void Wave_sowing_lists_the_orders_of_a_wave_and_picking_lists_its_tasks_but_refuses_a_finished_task()
        {
            var wh = NewWarehouse();
            var so = new ShippingOrder { No = "SO-" + _key, ShippingWareHouseId = wh.Id };
            // The shipping order has two lines, with 3 and 4 expected, for a total of 7.
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = 1, ExpectQty = 3 });
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "2", ItemId = 2, ExpectQty = 4 });
            RF.Save(so);
            var wave = new WavePlan { Code = "WV-" + _key, WarehouseId = wh.Id, WaveState = WaveState.Audited };
            wave.WaveShippingOrderList.Add(new WaveShippingOrder { ShippingOrderId = so.Id, GridNum = 2 });
            wave.WavePlanDetailList.Add(new WavePlanDetail { LineNo = "7", ItemId = 1, Qty = 3, ItemExtProp = "E" });
            RF.Save(wave);

            var sow = Call("WaveController", "GetOrderDetailByWaveSow", wave.Id);
            Assert.True(sow.Success, sow.Message);
            var bind = ((List<BindData>)sow.Result).Single();
            // The single bind row must give ItemQty 2 (two lines), Qty 7 (3 + 4), GridNo 2 from
            // the wave's order link, and the wave code.
            Assert.Equal((so.No, 2, 7m, 2, wave.Code), (bind.ShippingOrderNo, bind.ItemQty, bind.Qty, bind.GridNo, bind.WavePlanCode));

            // This released picking task points to the wave and to its only detail line, whose
            // line number 7 and extended property E the picking row must show.
            var task = new TaskManagement { No = "T-" + _key, OperationType = OperationType.Picking, State = TaskState.Released, BillId = wave.Id, BillNo = wave.Code,
                BillDtlId = wave.WavePlanDetailList.Single().Id, FromWarehouseId = wh.Id, ItemId = 1, Qty = 3, SuggestFromLpn = "*" };
            RF.Save(task);
            // The arguments are passed by position: warehouse id, wave code, null, today's date as
            // yyyy-MM-dd, then 1, 1 and 20.
            var picking = Call("WaveController", "GetWavePickingTaskDatas", wh.Id, wave.Code, null, DateTime.Now.ToString("yyyy-MM-dd"), 1, 1, 20);
            Assert.True(picking.Success, picking.Message);
            var row = ((List<WavePickingTaskData>)picking.Result).Single();
            Assert.Equal((task.Id, wave.Code, "7", "E", 3m, "*"), (row.TaskId, row.WaveNo, row.BillDtlNo, row.ItemExtPropName, row.CommandQty.Value, row.FromLpn));

            // Once the task is Finished, the task check must refuse it with the state message.
            task.State = TaskState.Finished;
            RF.Save(task);
            var refused = Call("WaveController", "CheckTaskAndGetOnhands", task.Id);
            Assert.False(refused.Success);
            Assert.Contains("任务状态不是释放、执行中或指定", refused.Message);
        }

        [Fact]
        public void Count_by_scan_finds_the_task_of_a_label_at_its_location_and_refuses_an_empty_scan()
        {
            var wh = NewWarehouse();
            var area = new StorageArea { Code = "A-" + _key, Name = "A", WarehouseId = wh.Id };
            RF.Save(area);
            var loc = new StorageLocation { Code = "L-" + _key, Name = "L", WarehouseId = wh.Id, AreaId = area.Id };
            RF.Save(loc);
            var lot = new Lot { ItemId = 1, Code = "LOT-" + _key };
            RF.Save(lot);
            // 扫描的标签取其初始标签（RootId 指向的、自身 RootId 为 0 的标签）的序列号位置
            var initial = new PackingLabelEx { No = "I-" + _key, ItemId = 1, Qty = 6, Lot = lot.Code };
            RF.Save(initial);
            var label = new PackingLabelEx { No = "R-" + _key, ItemId = 1, Qty = 6, Lot = lot.Code, RootId = initial.Id };
            RF.Save(label);
            // The serial-number row puts the initial label's number at location loc. That is the
            // location the scanned label must resolve to.
            RF.Save(new PackingLabelSn { Sn = initial.No, PackingLabelId = initial.Id, ItemId = 1, WarehouseId = wh.Id, StorageLocationId = loc.Id, Lpn = "*" });
            var bill = new StockCount { No = "PD-" + _key, State = CountState.Audit, TransactionDate = DateTime.Now };
            bill.StockCountDetailList.Add(new StockCountDetail { LineNo = "1", WarehouseId = wh.Id, ItemId = 1, Qty = 6 });
            RF.Save(bill);
            // The group counts by location, and both tasks below belong to it.
            var group = new TaskGroup { No = "G-" + _key, BillId = bill.Id, BillNo = bill.No, WarehouseId = wh.Id, CountDimension = CountDimension.Location };
            RF.Save(group);
            // Saves a released storage-count task for the given location. Every other field is the
            // same for both calls.
            TaskManagement Task(double locId)
            {
                var t = new TaskManagement { No = "T" + locId + "-" + _key, OperationType = OperationType.StorageCount, State = TaskState.Released, BillId = bill.Id, BillNo = bill.No,
                    BillDtlId = bill.StockCountDetailList.Single().Id, TaskGroupId = group.Id, FromWarehouseId = wh.Id, FromAreaId = area.Id, SuggestFromLocId = locId,
                    SuggestFromLpn = "*", SuggestLotId = lot.Id, ItemId = 1, Qty = 6 };
                RF.Save(t);
                return t;
            }
            var other = new StorageLocation { Code = "L0-" + _key, Name = "L0", WarehouseId = wh.Id, AreaId = area.Id };
            RF.Save(other);
            // A decoy task at L0 is saved first. The lookup must pick the task by the label's
            // location, not by which task was saved first.
            Task(other.Id);
            var task = Task(loc.Id);

            // The label R is scanned, and the result must be the task at loc with loc's code and
            // the lot code.
            var found = Call("InvCountController", "GetCountTaskDataByScanNo", wh.Id, group.Id, label.No, false);
            Assert.True(found.Success, found.Message);
            var data = (CountTaskData)found.Result;
            Assert.Equal((task.Id, loc.Code, lot.Code), (data.TaskId, data.FromLocCode, data.Lot));

            // An empty scan number must be refused with the empty-label message.
            var refused = Call("InvCountController", "GetCountTaskDataByScanNo", wh.Id, group.Id, "", false);
            Assert.False(refused.Success);
            Assert.Contains("扫描标签不能为空", refused.Message);
        }

        [Fact]
        public void Every_handheld_endpoint_is_found_by_its_api_name_before_the_ticket_is_checked()
        {
            // Each entry gives an endpoint and its parameter count. The request sends that many
            // blank parameters, so only name and arity have to match.
            var endpoints = new (string type, string method, int args)[]
            {
                ("InvCountController", "GetCountTaskDataByScanNo", 4), ("InvCountController", "SubmitCountTaskData", 1),
                ("InvCountController", "GetReelIdTaskGroupDatas", 5), ("InvCountController", "ScanCountReelId", 1),
                ("CallAgvController", "ScanPile", 2), ("CallAgvController", "GetFromAddressList", 5), ("CallAgvController", "CheckSourceLoc", 1),
                ("CallAgvController", "GetToAddressList", 5), ("CallAgvController", "SubmmitData", 1),
                ("ReceiptController", "ConfirmItems", 4), ("ReceiptController", "GetAsnOnShelvesLocation", 4), ("ReceiptController", "GetDiskNotCollectList", 5),
                ("ReceiptController", "DiskCollectScanSn", 2), ("ReceiptController", "DiskCollectSubmmit", 1), ("ReceiptController", "CollectCallAgv", 1),
                ("ReceiptController", "GetAutoScanFieldForPile", 2), ("ReceiptController", "ScanDiskCollectSubmmit", 1), ("ReceiptController", "CheckIsLabel", 1),
                ("ReceiptController", "DiskTallyScanSnFirst", 2), ("ReceiptController", "DiskTallyScanSn", 3), ("ReceiptController", "DiskTallySubmmit", 1),
                ("ReceiptController", "RemoveDiskByScan", 3), ("ReceiptController", "QrCodeCollectScan", 1), ("ReceiptController", "QrCodeCollectSubmmit", 1),
                ("WaveController", "GetOrderDetailByWaveSow", 1), ("WaveController", "AssignSowStation", 1), ("WaveController", "GetWavePickingTaskDatas", 7),
                ("WaveController", "CheckTaskAndGetOnhands", 1), ("WaveController", "GetLotLpnOnhandDatas", 1), ("WaveController", "GetStandardPickWave", 6),
                ("WaveController", "ScanRecognition", 3), ("WaveController", "CheckTaskHasSn", 1),
            };
            // The same ticket text, but with a time one hour in the past.
            var expired = SecurityManager.Encrypt(Encoding.UTF8.GetBytes(DateTime.Now.AddHours(-1).ToString("o") + ",7,8,tester"));
            foreach (var (type, method, args) in endpoints)
            {
                var response = InvocationRunner.InvokeWithTimeout(new ApiRequest
                {
                    ApiType = type,
                    Method = method,
                    Parameters = Enumerable.Range(0, args).Select(i => new ApiMethodParameter()).ToArray(),
                    Context = new HybridDictionary { ["ClientIPAddress"] = "127.0.0.1", ["Ticket"] = expired }
                });
                // 方法按名称找到后才审核票据：过期票据被拒绝，而不是找不到方法
                Assert.False(response.Success);
                // The failure message names the endpoint, so a failing entry can be found in the
                // loop.
                Assert.True(response.Message.Contains("Ticket无效"), type + "." + method + ": " + response.Message);
            }
        }
    }
}
