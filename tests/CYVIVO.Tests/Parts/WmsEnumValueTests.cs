/*
 * Checks that a put-away task built the way receiving builds it is accepted both by the handheld
 * put-away list and by the WCS pallet barcode request. Receive builds a warehouse and an aisle,
 * with a route from an inbound address to that aisle. It also builds a storage cell in the aisle
 * and a dock location, plus an item whose default location in that warehouse is the cell. It then
 * adds a lot and an ASN with one detail for the given pallet, and creates the task through
 * AsnService and TaskController. The WCS test registers SentToWcs before receiving, so the
 * instruct sent for the barcode request can be inspected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WCS;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.ProcessInstructs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 收货建的上架任务（046 的 AsnService 按 ASN 明细建任务，同收货时）：手持上架清单与 WCS 的托盘条码请求都认它
    /// </summary>
    [Collection("DataTests")]
    public class WmsEnumValueTests
    {
        /// <summary>
        /// Keeps every instruct passed to SendInstruct in Sent and ignores cancel requests, so the
        /// test can read exactly what the controller sent.
        /// </summary>
        private class SentToWcs : IWcsRequest
        {
            public readonly List<InstructData> Sent = new List<InstructData>();
            public void SendInstruct(InstructData data) => Sent.Add(data);
            public void SendCancelInstruct(CancelInstructData data) { }
        }

        public WmsEnumValueTests()
        {
            // Each type listed must have its table migrated before Receive saves into it.
            PartTables.Migrate(typeof(Asn), typeof(AsnDetail), typeof(TaskManagement), typeof(Lot), typeof(StorageLocation), typeof(Routeway), typeof(Route), typeof(ItemIOLimit), typeof(Pile),
                typeof(InstructOperate), typeof(TaskInstruct), typeof(WareHouseExt), typeof(CYVIVO.Inventory.TransactionProcessing.InvTransaction), typeof(AsnSchedule), typeof(AsnDeliveryDetail), typeof(CYVIVO.WMS.Shipment.ReplenishItem),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // IInstruct 等由 029 模块注册（未启动服务端时由测试初始化该模块）
            new CYVIVO.WCS.Module().Initialize(new RepositoryMapping.TestApp());
        }

        /// <summary>收货：ASN 明细已收到托盘 lpn，按收货的做法为它建上架任务（建议库位即物料在该仓的默认库位）</summary>
        internal static (Warehouse wh, StorageLocation cell, Asn asn, TaskManagement task) Receive(string tag, string lpn)
        {
            // Every code carries the caller's tag, so repeated runs in the same database create
            // separate warehouses and cells.
            var wh = new Warehouse { Code = "WH" + tag, Name = "立库" + tag };
            RF.Save(wh);
            var aisle = new Routeway { Code = "RW" + tag, Name = "RW" + tag, WarehouseId = wh.Id };
            RF.Save(aisle);
            // 立库库位：入库站台到它所在巷道有路径
            var cell = new StorageLocation { Code = "Cell" + tag, Name = "Cell" + tag, WarehouseId = wh.Id, RoutewayId = aisle.Id };
            // The route runs from the inbound address "IN"+tag to the aisle's code, the same start
            // address the barcode request uses later.
            RF.Save(new Route { Code = "RT" + tag, SrcAdd = "IN" + tag, DesAdd = aisle.Code, State = State.Enable });
            RF.Save(cell);
            var dock = new StorageLocation { Code = "R" + tag, Name = "R" + tag, WarehouseId = wh.Id };
            RF.Save(dock);
            var unit = new Unit { Code = tag, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = tag, Name = "草丝" + tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            // This limit makes the cell the item's default location in the new warehouse, and the
            // WCS test expects the instruct's destination to be this cell's code.
            RF.Save(new ItemIOLimit { ItemId = item.Id, WarehouseId = wh.Id, DefaultLocationId = cell.Id });
            var lot = new Lot { Code = "L" + tag, ItemId = item.Id };
            RF.Save(lot);
            var asn = new Asn { No = "ASN" + tag, WarehouseId = wh.Id, OrderType = OrderType.Asn, TransactionId = 1, AsnState = AsnState.Collect };
            // The detail is already collected, with 5 expected and 5 received on the given pallet,
            // received at the dock and planned for the cell.
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", ItemId = item.Id, Lot = lot.Code, Lpn = lpn, ExpectQty = 5, ActualQty = 5, ItemPackQty = 1, AsnState = AsnState.Collect,
                ReceiveStorageLocationId = dock.Id, PlanStorageLocationId = cell.Id });
            RF.Save(asn);
            var service = AppRuntime.Service.Resolve<AsnService>();
            // The task data comes from the AsnService method used in receiving, and it is passed
            // as a one-element list to CreateTask; Single takes the only task created.
            var tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(new List<TaskCollectData> { service.CreateAsnDetailTask(asn, asn.AsnDetailList[0], lot) });
            return (wh, cell, asn, tasks.Single());
        }

        [Fact]
        public void A_received_asns_putaway_task_is_in_the_handheld_putaway_list()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var (wh, _, asn, task) = Receive(tag, "P" + tag);

            // The handheld list is queried for the new warehouse with no further filters, page 1
            // of 20. The warehouse holds only this task, so Single must match it.
            var list = AppRuntime.Service.Resolve<ReceiptController>().GetGroundingTask(wh.Id, null, null, 1, 20);

            Assert.Equal(task.Id, list.Single().TaskId);
            Assert.Equal(asn.No, list.Single().AsnNo);
        }

        [Fact]
        public void A_wcs_barcode_request_for_a_received_pallet_sends_it_to_its_putaway_cell()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var lpn = "P" + tag;
            var wcs = new SentToWcs();
            // The recorder is registered before anything is sent, so the instruct from this test
            // ends up in wcs.Sent.
            AppRuntime.Service.Register<IWcsRequest>(wcs);
            var (wh, cell, asn, task) = Receive(tag, lpn);
            // The pile carries the pallet code, the ASN number and the inbound address, and the
            // request below scans from that same address.
            RF.Save(new Pile { Code = lpn, BillNo = asn.No, PileState = PileState.在库, CurLocation = "IN" + tag });

            // The barcode request for the pallet at the inbound address must move the put-away
            // task to Doing and send one instruct.
            AppRuntime.Service.Resolve<ProcessInstructController>().CreateInstruct(wh.Id, lpn, "IN" + tag);

            Assert.Equal(TaskState.Doing, RF.GetById<TaskManagement>(task.Id).State);
            var sent = wcs.Sent.Single().Instructs.Single();
            // Comparing tuples checks the barcode, start address and destination in one assertion;
            // the destination must be the cell chosen at receiving.
            Assert.Equal((lpn, "IN" + tag, cell.Code), (sent.Barcode, sent.Start_Addr, sent.Dest_Addr));
        }
    }
}
