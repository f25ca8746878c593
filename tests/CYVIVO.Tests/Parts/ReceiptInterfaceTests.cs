/*
 * Data tests for receipt interfaces in ReceiptController, the ASN serial-number import and the ERP
 * upload in AsnServiceUploadController. All tables are migrated once per process through a lazy
 * value. Each instance gets a random key for codes and a random warehouse Id, so its queries find
 * only its own rows. Helpers build a two-line notice, run a serial import through
 * ImportController, or upload a pair of notices to the recording Erp subclass. Each test then
 * reads back stored rows or the requests that subclass captured.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Core.SynchronousUploadConfigs;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.ImportHandles;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Receipt.Receipt.Service;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 046 的收货接口：标准收货与按单收货按明细行列出可收数量；退料入库按物料批次汇总各行数量；
    /// 上架任务列表容许没有物料的任务；ASN 序列号导入的重复序列号提示与已有标签按各自的行更新
    /// </summary>
    [Collection("DataTests")]
    public class ReceiptInterfaceTests
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a delegate runs the migration only on first access and is
        /// thread-safe by default, so parallel instances migrate just once.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            // PartTables.Migrate is called with no types here, and then every mapped entity type
            // is migrated on "master".
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Next excludes its upper bound, so the Id falls in 100000..999998. No Warehouse row is
        /// saved for it; it only scopes the rows these tests write and query.
        /// </summary>
        private readonly double _warehouseId = new Random().Next(100000, 999999);

        public ReceiptInterfaceTests()
        {
            _ = _tables.Value;
            // A principal is set before any controller is resolved or called in the tests.
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        private Item NewItem()
        {
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        /// <summary>
        /// 一张通知单，两行同物料同批次：10（已收 actual1）与 5
        /// </summary>
        private Asn NewAsn(OrderType orderType, double itemId, decimal? actual1 = null)
        {
            var asn = new Asn { No = "RI" + _key, OrderType = orderType, WarehouseId = _warehouseId, IsRelease = true, AsnState = AsnState.Audit };
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", ItemId = itemId, Lot = "L" + _key, ExpectQty = 10, ActualQty = actual1, ItemPackQty = 1, AsnState = AsnState.Audit });
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "2", ItemId = itemId, Lot = "L" + _key, ExpectQty = 5, ItemPackQty = 1, AsnState = AsnState.Audit });
            RF.Save(asn);
            return asn;
        }

        [Fact]
        public void Two_open_lines_of_one_item_and_lot_are_offered_as_two_rows_with_their_own_quantities()
        {
            var item = NewItem();
            var asn = NewAsn(OrderType.ASN, item.Id);
            // The Ids are ordered by LineNo, so lines[0] is line "1" (expects 10) and lines[1] is
            // line "2" (expects 5).
            var lines = asn.AsnDetailList.OrderBy(p => p.LineNo).Select(p => p.Id).ToArray();
            var ctl = AppRuntime.Service.Resolve<ReceiptController>();

            // Sorting by quantity fixes the order (5, then 10). Each row must keep its own detail
            // Id, not one merged row of 15.
            var standard = ctl.GetStandardCollectDetailDatas(asn.No).OrderBy(p => p.CanRecQty).ToList();
            Assert.Equal(new[] { (lines[1], 5m), (lines[0], 10m) }, standard.Select(p => (p.AsnDetailId.Value, p.CanRecQty)).ToArray());

            // The by-order list is checked the same way, using BillDtlId and UnReceiveQty.
            var byOrder = ctl.GetCollectDetailDataList(_warehouseId, asn.No).OrderBy(p => p.UnReceiveQty).ToList();
            Assert.Equal(new[] { (lines[1], 5m), (lines[0], 10m) }, byOrder.Select(p => (p.BillDtlId, p.UnReceiveQty)).ToArray());
        }

        [Fact]
        public void A_return_notice_lists_the_summed_quantities_of_its_lines_of_one_item_and_lot()
        {
            var item = NewItem();
            var asn = NewAsn(OrderType.ReturnMaterialASN, item.Id, 4);
            // Each line gets one serial record whose Qty equals the line's expected quantity.
            foreach (var line in asn.AsnDetailList)
                RF.Save(new AsnSn { AsnId = asn.Id, AsnDetailId = line.Id, ItemId = item.Id, LineNo = line.LineNo, SN = "S" + line.LineNo + _key, Qty = line.ExpectQty });

            var row = Assert.Single(AppRuntime.Service.Resolve<ReceiptController>().GetReturnMaterialDtlList(_warehouseId, asn.No));
            Assert.Equal((15m, 4m, 11m), (row.ExpectQty, row.ReceiveQty, row.UnReceiveQty));
        }

        [Fact]
        public void The_putaway_task_list_also_shows_a_task_without_an_item()
        {
            // T1 has an item, while T2 has none. Both are pending putaway tasks from this
            // warehouse.
            RF.Save(new TaskManagement { No = "T1" + _key, OperationType = OperationType.Putaway, State = TaskState.Pending, FromWarehouseId = _warehouseId, ItemId = 1, Qty = 3, BillNo = "B1" + _key });
            RF.Save(new TaskManagement { No = "T2" + _key, OperationType = OperationType.Putaway, State = TaskState.Pending, FromWarehouseId = _warehouseId, Qty = 2, BillNo = "B2" + _key });

            var tasks = AppRuntime.Service.Resolve<ReceiptController>().GetGroundingTask(_warehouseId, null, null, 1, 20);

            // The task numbers are sorted so the comparison does not depend on the list's order.
            Assert.Equal(new[] { "T1" + _key, "T2" + _key }, tasks.Select(p => p.TaskNo).OrderBy(p => p).ToArray());
        }

        /// <summary>
        /// 序列号管理物料的两行通知单（包装规则的序列层级为 unit），按行号、序列号导入
        /// </summary>
        private (Asn asn, DataTable result) ImportSns(Action<Item, PackingUnit> seed, params string[][] lineAndSn)
        {
            var item = NewItem();
            // 保存物料时已写入它的库存资料
            var stock = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(item.Id);
            // Turning on IsSerialNumber marks the item as serial-managed for the import.
            stock.IsSerialNumber = true;
            RF.Save(stock);
            var unit = new PackingUnit { Code = "P" + _key, Name = "P" + _key };
            RF.Save(unit);
            var rule = new ItemPackageRule { Code = "R" + _key, Name = "R" + _key, IsDefault = true, ItemId = item.Id };
            // The only package level is the master unit, flagged IsSequence, with quantity 1 per
            // label.
            rule.ItemPackageRuleDetailList.Add(new ItemPackageRuleDetail { PackageUnitId = unit.Id, Qty = 1, LevelQty = 1, IsMasterUnit = true, IsSequence = true });
            RF.Save(rule);
            var asn = new Asn { No = "SN" + _key, OrderType = OrderType.ASN, WarehouseId = _warehouseId };
            foreach (var lineNo in new[] { "1", "2" })
                asn.AsnDetailList.Add(new AsnDetail { LineNo = lineNo, ItemId = item.Id, Lot = "L" + _key, ExpectQty = 5, ItemPackQty = 1, AsnState = AsnState.Audit, ItemPackageRuleId = rule.Id });
            RF.Save(asn);
            // seed runs after the item, the unit and the notice are saved, so the labels it
            // creates can refer to them.
            seed(item, unit);

            var table = new DataTable();
            // ImportDataHandle.ParentId is the column that carries the notice's Id to the handler.
            foreach (var name in new[] { "行号", "上级条码", "序列号", "物料编码", "数量", "LPN", ImportDataHandle.ParentId }) table.Columns.Add(name, typeof(string));
            // Each row holds a line number, a blank parent barcode, the serial, the item code,
            // quantity "1", a blank LPN and the notice Id.
            foreach (var row in lineAndSn) table.Rows.Add(row[0], "", row[1], item.Code, "1", "", asn.Id.ToString());
            // The handler returns the processed table, in which messages are written to its
            // message column.
            var result = AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ImportAsnSnHandle));
            return (asn, result);
        }

        [Fact]
        public void Importing_one_new_serial_number_on_two_rows_reports_the_duplicate()
        {
            var sn = "D" + _key;
            var (_, result) = ImportSns((item, unit) => { }, new[] { "1", sn }, new[] { "2", sn });

            Assert.Contains("序列号不能重复", result.Rows[0][ImportDataHandle.MessageColumnName].ToString());
        }

        [Fact]
        public void Importing_existing_labels_on_two_lines_points_each_label_to_its_own_line()
        {
            var labels = new List<PackingLabelEx>();
            var (asn, _) = ImportSns((item, unit) =>
            {
                foreach (var no in new[] { "A" + _key, "B" + _key })
                {
                    // The existing labels share the notice's lot and use the package unit as their
                    // packing type.
                    var label = new PackingLabelEx { No = no, ItemId = item.Id, Qty = 1, Lot = "L" + _key, PackingTypeId = unit.Id, PackageNo = "" };
                    RF.Save(label);
                    labels.Add(label);
                }
            }, new[] { "1", "A" + _key }, new[] { "2", "B" + _key });

            var lines = RF.GetById<Asn>(asn.Id).AsnDetailList.ToDictionary(p => p.LineNo, p => p.Id);
            Assert.Equal(lines["1"], RF.GetById<PackingLabelEx>(labels[0].Id).SourceId);
            Assert.Equal(lines["2"], RF.GetById<PackingLabelEx>(labels[1].Id).SourceId);
        }

        [Fact]
        public void A_sales_return_entry_of_two_lines_carries_the_serials_of_both_lines()
        {
            var item = NewItem();
            var stock = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(item.Id);
            // Turning on IsSnManage marks the item as SN-managed, so the entry carries serial
            // sub-entries.
            stock.IsSnManage = true;
            RF.Save(stock);
            var asn = new Asn { No = "SR" + _key, OrderType = OrderType.SaleReturn, WarehouseId = _warehouseId };
            foreach (var lineNo in new[] { "1", "2" })
                asn.AsnDetailList.Add(new AsnDetail { LineNo = lineNo, ItemId = item.Id, Lot = "L" + _key, ExpectQty = 1, ActualQty = 1, ItemPackQty = 1, SourceKey = "7" });
            RF.Save(asn);
            var lines = asn.AsnDetailList.ToList();
            // Each line has one serial, keyed by the line's detail Id.
            var sns = lines.ToDictionary(p => p.Id, p => new List<AsnSn> { new AsnSn { AsnDetailId = p.Id, SN = "S" + p.LineNo + _key } });

            var save = AppRuntime.Service.Resolve<AsnServiceUploadController>().CreateReturnStockAsnSaveParam(asn, lines, sns).Model;

            // The two lines must fold into one entry with quantity 1 + 1 = 2 and both lines'
            // serials.
            var entry = Assert.Single(save.FEntity);
            Assert.Equal((2m, 2), (entry.FQty, entry.FSerialSubEntity.Count));
        }

        /// <summary>
        /// 记下发往ERP的请求，ERP回复失败（不再往下推进）
        /// </summary>
        private class Erp : CYVIVO.ERPInterface.K3.Controller.UpLoadController
        {
            /// <summary>
            /// Sent keeps every upload parameter in call order, so tests can check both the types
            /// and the order.
            /// </summary>
            public readonly List<object> Sent = new List<object>();

            public override ErpUpLoadResult ErpUpload<T>(string FromId, int cloudTypeIndex, UploadLog uploadLog, T upLoadParam)
            {
                Sent.Add(upLoadParam);
                // The reply's ResponseStatus has IsSuccess false and one error message.
                return new ErpUpLoadResult { ResponseStr = "{\"Result\":{\"ResponseStatus\":{\"IsSuccess\":false,\"Errors\":[{\"Message\":\"no\"}]}}}" };
            }
        }

        /// <summary>
        /// 一张本系统来源与一张ERP来源的通知单（各一行已上架）一起上传ERP
        /// </summary>
        private void UploadWithAnErpNotice(Erp erp, OrderType orderType, AsnSource own)
        {
            var item = NewItem();
            var transaction = new Transaction { Code = "T" + _key, Name = "T" + _key };
            RF.Save(transaction);
            var erpWarehouse = new ErpWarehouse { Code = "E" + _key, Name = "E" + _key };
            RF.Save(erpWarehouse);
            // The first notice has the given source. The second is ERP-sourced, with ErpKey "K"
            // plus the key and SourceKey "1". Both are reloaded from the store after saving.
            var asns = new[] { own, AsnSource.ErpWay }.Select(source =>
            {
                var fromErp = source == AsnSource.ErpWay;
                var asn = new Asn { No = "UP" + source + _key, OrderType = orderType, AsnSource = source, TransactionId = transaction.Id, WarehouseId = _warehouseId, ErpKey = fromErp ? "K" + _key : null };
                asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", ItemId = item.Id, Lot = "L" + _key, ExpectQty = 1, ActualQty = 1, ItemPackQty = 1, AsnState = AsnState.Grounding, ToErpWarehouseId = erpWarehouse.Id, SourceKey = fromErp ? "1" : null });
                RF.Save(asn);
                return RF.GetById<Asn>(asn.Id);
            }).ToList();
            // The recording Erp instance becomes the IErpUpload that the upload controller
            // resolves.
            AppRuntime.Service.Register<IErpUpload>(erp);
            AppRuntime.Location.IsTest = true;
            // The mock returns an upload-enabled value only for SynchronousUploadConfig and null
            // for every other config.
            ConfigService.Mock = c => c is SynchronousUploadConfig ? new IsUpLoadlConfigValue { IsUpLoad = true } : null;
            try { AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(asns, orderType, 0); }
            finally
            {
                // The finally block clears the mock, resets the test flag and re-registers the K3
                // controller type, even when the upload throws. Later tests then resolve the usual
                // IErpUpload.
                ConfigService.Mock = null;
                AppRuntime.Location.IsTest = false;
                AppRuntime.Service.Register<IErpUpload, CYVIVO.ERPInterface.K3.Controller.UpLoadController>();
            }
        }

        [Fact]
        public void An_other_inbound_upload_saves_only_the_erp_sourced_notice_back_to_the_erp()
        {
            var erp = new Erp();
            // The Internal notice comes first, so the expected order is a create parameter and
            // then a save parameter.
            UploadWithAnErpNotice(erp, OrderType.OtherInBound, AsnSource.Internal);

            // 内部单在ERP新建一次，ERP来源单保存回ERP一次
            Assert.Equal(new[] { typeof(UpLoadParam<MisAsnCreateParam>), typeof(UpLoadParam<MisAsnSaveParam>) }, erp.Sent.Select(p => p.GetType()).ToArray());
        }

        [Fact]
        public void A_refused_finished_goods_push_deletes_no_bill_of_an_erp_sourced_notice()
        {
            var erp = new Erp();
            // MakeOrder with a MesWay notice must raise a ValidationException. Exactly one
            // DeleteParam must have been sent, and its Ids must not include the ERP notice's "K"
            // key.
            Assert.Throws<ValidationException>(() => UploadWithAnErpNotice(erp, OrderType.MakeOrder, AsnSource.MesWay));

            // 生产入库下推被拒：只清理本系统来源单据的ERP单，不删ERP来源单据的单
            Assert.DoesNotContain("K" + _key, Assert.Single(erp.Sent.OfType<DeleteParam>()).Ids);
        }
    }
}
