/*
 * Tests serial import for shipping orders and the ERP upload parameters built from delivered
 * shipping orders. A static Lazy migrates every mapped table once, triggered by the first
 * constructor. A fake IErpUpload records each request, answers failure and returns preset rows for
 * ERP queries. UseErp registers that fake only while one action runs, then restores the K3 upload
 * controller. DeliveredOrder gives line n a quantity of n, so each upload entry can be traced back
 * to its line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.ImportHandles;
using Xunit;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的发运序列号导入与发运单上传ERP：已分配给其他发运单的序列号不导入；上传时没有ERP分录的单据跳过（不中断后面的单据），
    /// 新增行（无来源分录）不上传，同一ERP分录下各出货明细的分配都上传；物料没有库存资料时照常生成退料申请
    /// </summary>
    [Collection("DataTests")]
    public class ShippingImportTests
    {
        /// <summary>
        /// The factory runs once per process; later constructors only read the cached true.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ShippingImportTests()
        {
            // Reading Value forces the migration before any test body touches the tables.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        /// <summary>
        /// 记下发往ERP的请求，ERP回复失败（不再往下推进）；查询ERP时返回给定的行
        /// </summary>
        private class Erp : IErpUpload
        {
            /// <summary>
            /// Each request as (form id, upload log, parameter), in call order.
            /// </summary>
            public readonly List<Tuple<string, UploadLog, object>> Sent = new List<Tuple<string, UploadLog, object>>();
            /// <summary>
            /// Rows given back by GetErpParamList; only rows of the requested type are returned, an
            /// empty list if none was added.
            /// </summary>
            public readonly List<object> Rows = new List<object>();

            public ErpUpLoadResult ErpUpload<T>(string FromId, int cloudTypeIndex, UploadLog uploadLog, T upLoadParam)
            {
                Sent.Add(Tuple.Create(FromId, uploadLog, (object)upLoadParam));
                // Every upload is answered as failed, so the flow stops after sending and the test
                // sees just the request.
                return new ErpUpLoadResult { ResponseStr = "{\"Result\":{\"ResponseStatus\":{\"IsSuccess\":false}}}" };
            }
            public List<T> GetErpParamList<T>(string FromId, string criteria, T Model) => Rows.OfType<T>().ToList();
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

        /// <summary>
        /// 保存物料时其库存资料随之建立
        /// </summary>
        private Item NewItem()
        {
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        /// <summary>
        /// 已发货的发运单：每个来源分录（null 为新增行）一行明细，第 n 行明细一条数量为 n 的分配
        /// </summary>
        private ShippingOrder DeliveredOrder(string no, double itemId, SourceType sourceType, params string[] sourceKeys)
        {
            // The header's SourceKey is "FID-" plus the short number, while No has the key
            // appended.
            var so = new ShippingOrder { No = no + _key, SourceKey = "FID-" + no, SourceType = sourceType, OrderState = ShippingOrderState.Delivery };
            for (var i = 0; i < sourceKeys.Length; i++)
                so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = (i + 1).ToString(), ItemId = itemId, SourceKey = sourceKeys[i], OrderState = ShippingOrderState.Delivery, ExpectQty = i + 1, ShippingQty = i + 1 });
            // The first save gives the details Ids that the assigns below refer to; the second
            // save stores the assigns.
            RF.Save(so);
            foreach (var dtl in so.ShippingOrderDetailList)
                so.ShippingOrderAssignList.Add(new ShippingOrderAssign { ShippingOrderDetailId = dtl.Id, AssignId = so.No + "-" + dtl.LineNo, ItemId = itemId, AssignQty = dtl.ShippingQty, ShippingQty = dtl.ShippingQty, PickingQty = dtl.ShippingQty });
            RF.Save(so);
            // Reloaded so callers get the stored state with both lists.
            return RF.GetById<ShippingOrder>(so.Id);
        }

        /// <summary>
        /// Registers a fresh fake, runs the action with it and restores the K3 controller in
        /// finally even if the action throws; the fake is returned for inspection.
        /// </summary>
        private static Erp UseErp(Action<Erp> upload)
        {
            var erp = new Erp();
            AppRuntime.Service.Register<IErpUpload>(erp);
            try { upload(erp); }
            finally { AppRuntime.Service.Register<IErpUpload, CYVIVO.ERPInterface.K3.Controller.UpLoadController>(); }
            return erp;
        }

        [Fact]
        public void A_serial_already_allocated_to_another_shipping_order_is_refused_and_nothing_is_saved()
        {
            var item = NewItem();
            // Turns on serial numbers in the item's stock data.
            DB.Update<ItemStockData>().Set(p => p.IsSerialNumber, true).Where(p => p.ItemId == item.Id).Execute();
            var lot = new Lot { ItemId = item.Id, Code = "L" + _key };
            RF.Save(lot);
            var so = new ShippingOrder { No = "SN" + _key };
            var dtl = new ShippingOrderDetail { LineNo = "1", ItemId = item.Id, OrderState = ShippingOrderState.Assign, ExpectQty = 1 };
            so.ShippingOrderDetailList.Add(dtl);
            RF.Save(so);
            var assign = new ShippingOrderAssign { ShippingOrderId = so.Id, ShippingOrderDetailId = dtl.Id, ItemId = item.Id, LotId = lot.Id, IsConfirm = true, AssignQty = 1 };
            RF.Save(assign);
            // 分配Id即分配记录的Id
            assign.AssignId = assign.Id.ToString();
            // Saved again so the assign stores the id the import row will use.
            RF.Save(assign);
            var sn = "S" + _key;
            var label = new PackingLabelEx { No = sn, ItemId = item.Id, Qty = 1, Lot = lot.Code, IsSequence = true };
            RF.Save(label);
            // Serial in receipt state on a label of the item's lot.
            RF.Save(new PackingLabelSn { Sn = sn, PackingLabelId = label.Id, ItemId = item.Id, SNState = SNState.Receipt });
            // Links the serial to another order number, which is what makes the import refuse it.
            RF.Save(new PackingLabelAssign { PackageNo = sn, OrderNo = "OTHER" + _key });
            var table = new DataTable();
            table.Columns.Add("序列号");
            table.Columns.Add("分配ID");
            table.Columns.Add(ImportDataHandle.ParentId);
            // Serial, assign ID and the parent column holding the shipping order Id.
            table.Rows.Add(sn, assign.AssignId, so.Id.ToString());

            AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ShippingOrderSnImportHandle));

            // The refusal is written to the row's message column rather than thrown.
            Assert.Contains("序列号已经分配", table.Rows[0][ImportDataHandle.MessageColumnName].ToString());
            // No serial row may be stored for the order.
            Assert.Empty(DB.Query<ShippingOrderSn>().Where(p => p.ShippingOrderId == so.Id).ToList());
        }

        [Fact]
        public void Work_order_feed_upload_skips_orders_without_erp_lines_and_sends_every_assign_of_an_entry()
        {
            var item = NewItem();
            // newOnly has one line with no source entry; order has two lines on entry E1 plus one
            // new line.
            var newOnly = DeliveredOrder("WA", item.Id, SourceType.Interface, new string[] { null });
            var order = DeliveredOrder("WB", item.Id, SourceType.Interface, "E1", "E1", null);
            // The work order supplies the ERP work order number for the work-feed upload.
            order.WorkOrder = new CYVIVO.MES.WorkOrders.WorkOrder { ErpWorkOrderNo = "MO" + _key };

            var erp = UseErp(e =>
            {
                // One query row of the work-feed type for the ERP lookup to return.
                e.Rows.Add(new WorkFeedSODetailQueryParam());
                AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(new List<ShippingOrder> { newOnly, order }, OrderType.ProductionIssue, 0, SourceType.Interface);
            });

            // Only order is sent: newOnly is skipped and the batch still goes on to the next
            // order.
            var sent = Assert.Single(erp.Sent);
            Assert.Equal(order.No, sent.Item2.BillNo);
            var entries = ((UpLoadParam<WorkFeedSOFeedParam>)sent.Item3).Model.FEntity;
            Assert.Equal(("E1", 1m), (((WorkFeedSOFeedDetailParam)entries[0]).FEntryID, ((WorkFeedSOFeedDetailParam)entries[0]).FAPPQty));
            Assert.Equal(2m, Assert.IsType<WorkFeedSOCreateDetailParam>(entries.Skip(1).Single()).FAPPQty);
        }

        [Fact]
        public void Outsourcing_pick_upload_skips_orders_without_erp_lines_and_sends_every_assign_of_an_entry()
        {
            var item = NewItem();
            var newOnly = DeliveredOrder("PA", item.Id, SourceType.Erp, new string[] { null });
            var order = DeliveredOrder("PB", item.Id, SourceType.Erp, "E1", "E1", null);
            // Both orders get the outsourced-picking transaction, and the test expects the
            // SUB_PickMtrl form.
            newOnly.Transaction = order.Transaction = new Transaction { Name = "委外领料" };

            var erp = UseErp(e =>
            {
                e.Rows.Add(new PickMtrlQueryParam());
                // One query row of the pick type for the ERP lookup to return.
                AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(new List<ShippingOrder> { newOnly, order }, OrderType.WorkFeed, 0);
            });

            var sent = Assert.Single(erp.Sent);
            Assert.Equal(("SUB_PickMtrl", order.No), (sent.Item1, sent.Item2.BillNo));
            var entries = ((UpLoadParam<OutWorkFeedSOParam>)sent.Item3).Model.FEntity;
            // Same split as the work-feed case: E1 with 1, then a create entry with 2, and nothing
            // for the new line.
            Assert.Equal(("E1", 1m), (((OutWorkFeedSODetailParam)entries[0]).FEntryID, ((OutWorkFeedSODetailParam)entries[0]).FAppQty));
            Assert.Equal(2m, Assert.IsType<PickMtrlCreateParam>(entries.Skip(1).Single()).FAppQty);
        }

        [Fact]
        public void Supplier_return_push_skips_an_order_without_receive_notice_lines_and_sends_the_next()
        {
            var item = NewItem();
            var newOnly = DeliveredOrder("RA", item.Id, SourceType.Erp, new string[] { null });
            var order = DeliveredOrder("RB", item.Id, SourceType.Erp, "R1");

            // Supplier return pushed with the K3 cloud type; RA has no receive-notice line and is
            // skipped, while RB goes to PUR_ReceiveBill.
            var erp = UseErp(e => AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                .ShippingOrderUploadErp(new List<ShippingOrder> { newOnly, order }, OrderType.SupplierReturn, (int)SystemCloudType.K3));

            var sent = Assert.Single(erp.Sent);
            Assert.Equal(("PUR_ReceiveBill", order.No), (sent.Item1, sent.Item2.BillNo));
        }

        [Fact]
        public void A_return_request_is_built_for_an_item_without_stock_data()
        {
            var item = NewItem();
            // Removes the stock data that saving the item created.
            DB.Delete<ItemStockData>().Where(p => p.ItemId == item.Id).Execute();
            // One line on source entry M1 with one unit.
            var order = DeliveredOrder("MR", item.Id, SourceType.PC, "M1");

            // Builds the return-request parameter straight from the order and its assigns, with no
            // ERP fake involved.
            var param = AppRuntime.Service.Resolve<ShippingOrderUploadController>().CreatePurMrAppUpLoadParam(order, order.ShippingOrderAssignList.ToList());

            var entry = Assert.Single(param.Model.FEntity);
            // Quantity 1 from the single assign, and a null lot since the assign has none.
            Assert.Equal((1m, (Number)null), (entry.FMRAPPQTY, entry.FLot));
        }
    }
}
