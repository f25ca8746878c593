/*
 * Drives interface implementations through the controllers that call them; each test saves the
 * items, work orders, labels, warehouses and configs it needs, then asserts what the call wrote
 * back. The constructor prepares shared tables and sets a principal and inventory org, and Dispose
 * restores the values captured before it. NewWorkOrder fixes plan and order quantity at 10,
 * factory at 11 and workshop at 12, and later assertions rely on these numbers. Tests that make
 * numbered documents run inside WithApp after SaveConfig points the document's number config at a
 * fresh rule. Tests that reach WMS swap the ProductToAsnEvent listener for a list that captures
 * the receipt requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Processs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.LES.Commons;
using CYVIVO.LES.PrepareItems;
using CYVIVO.LES.StockOrders;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using CYVIVO.OQC.ShippingInspBills;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ProductIntfc.Configs;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Events;
using CYVIVO.WMS.Shipment.Kittings;
using CYVIVO.Warehouses;
using Xunit;
using MesWorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;
using WorkOrderRoutingProcess = CYVIVO.MES.WorkOrders.WorkOrderRoutingProcess;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 部件经容器取用、先前没有实现的接口：成品检验结果回写（039 成品报检）、条码入库与成品入库回写（成品入库控制器）、
    /// 工单查询（095 工单控制器），各经调用它的控制器走一遍作业
    /// </summary>
    [Collection("DataTests")]
    public class InterfaceImplementationsTests : IDisposable
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this pair holds the principal and
        /// inventory org from before the constructor replaces them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public InterfaceImplementationsTests()
        {
            // These are the tables every test here touches. Tests that need more tables call
            // PartTables.Migrate again at their start.
            PartTables.Migrate(typeof(MesWorkOrder), typeof(WorkOrderBom), typeof(WorkOrderRoutingProcess), typeof(CYVIVO.MES.WorkOrders.WorkOrderBomPropertyValue),
                typeof(ItemLabel), typeof(PackingLabelEx), typeof(ToStorageBarcode), typeof(ToStorageBarcodeDetail), typeof(InStorageBill), typeof(InStorageBarcodeDetail),
                typeof(ConfigDetail), typeof(NumberRule), typeof(NumberRuleDetail), typeof(NumberSegment), typeof(Sequence),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        /// <summary>
        /// Tuple assignment puts back both values captured in _previous.
        /// </summary>
        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        private Item NewItem()
        {
            // The unit is saved first because the item refers to it by UnitId. The tagged code and
            // name keep both records unique per test.
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "物料" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        private MesWorkOrder NewWorkOrder(double productId, WorkOrderState state = WorkOrderState.Produce, string suffix = "", double? resourceId = null)
        {
            // 工单由接口用户同步进来，不触发提交后的排产更新（095 的工单提交事件）
            var user = AppRuntime.Principal;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            // Both quantities are 10, and the factory and workshop ids are 11 and 12; the kitting
            // and stock order tests assert these numbers back. The suffix lets one test save two
            // orders with distinct numbers.
            var wo = new MesWorkOrder { No = "WO" + _tag + suffix, ProductId = productId, State = state, PlanQty = 10, OrderQty = 10, FactoryId = 11, WorkShopId = 12, ResourceId = resourceId, IsNotTriggerSumbit = true };
            // The finally block restores the caller's principal even if the save throws.
            try { RF.Save(wo); }
            finally { AppRuntime.Principal = user; }
            return wo;
        }

        /// <summary>模块配置（已有的改写其值）</summary>
        private static void SaveConfig<TConfig>(Type entityType, ConfigValue value)
        {
            // Looks the config up by the qualified names of the config type and the entity type,
            // and builds a new config with the same names when none is found.
            var config = AppRuntime.Service.Resolve<ConfigController>().Get(typeof(TConfig).GetQualifiedName(), entityType.GetQualifiedName())
                ?? new Config { TypeName = typeof(TConfig).GetQualifiedName(), EntityType = entityType.GetQualifiedName() };
            // The first existing detail is reused. A new detail goes in the default category and
            // is added to the list only when it is new, so a rerun rewrites the value instead of
            // adding a second detail.
            var detail = config.ConfigDetailList.FirstOrDefault() ?? new ConfigDetail { Category = DefaultCategory.Default.Id };
            if (detail.IsNew) config.ConfigDetailList.Add(detail);
            // The value is stored as JSON written with the config serializer settings.
            detail.Value = DomainJsonConvert.SerializeObject(value, ConfigValueSerializerSettings.Settings);
            RF.Save(config);
        }

        /// <summary>在应用下运行（编码段算法按应用模块的程序集查找）</summary>
        private static void WithApp(Action job)
        {
            var app = new RepositoryMapping.TestApp();
            // The WCS module is the only module added to the test app.
            app.Modules.Add(new CYVIVO.WCS.Module());
            var previous = AppRuntime.App;
            // The test app is installed only when no app is set; otherwise the job runs under the
            // current app. Either way, the previous value is put back afterwards.
            if (previous == null) AppRuntime.App = app;
            try { job(); }
            finally { AppRuntime.App = previous; }
        }

        /// <summary>单号规则：前缀加流水号</summary>
        private NumberRule Numbers(string prefix) => AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule(prefix + _tag, prefix + _tag, 4);

        /// <summary>备料单号规则</summary>
        private void WithStockOrderNumbers(Action job) => WithApp(() =>
        {
            // Points the stock order number config at a rule prefixed SO plus the tag, then runs
            // the job; all of this happens inside WithApp.
            SaveConfig<NoConfig>(typeof(StockOrder), new NoConfigValue { NumberRuleId = Numbers("SO").Id });
            job();
        });

        [Fact]
        public void A_shipping_inspection_writes_its_result_to_the_inspected_labels_and_its_failed_list_audit_the_handle_scheme()
        {
            PartTables.Migrate(typeof(ShippingInspBill), typeof(ShippingInspBillDetail), typeof(ShippingBillBarcode), typeof(FailedListAudit));
            var barcode = "SN" + _tag;
            // The label starts as passed, so a Fail read back later can only have come from the
            // bill.
            RF.Save(new ItemLabel { Label = barcode, Qty = 1, InspectionResult = InspectionResult.Pass });
            var bill = new ShippingInspBill { No = "OQC" + _tag, InspLogId = 1, InspectDateEnd = DateTime.Now, InspectionResult = InspectionResult.Fail };
            // The bill is saved through SaveIngoreValidations rather than RF.Save. The barcode row
            // saved next links the label to this bill.
            RepositoryFactory.SaveIngoreValidations(bill);
            RF.Save(new ShippingBillBarcode { BillId = bill.Id, Barcode = barcode });
            var bills = AppRuntime.Service.Resolve<ShippingInspBillController>();

            // Submitting the inspection copies the bill's Fail result onto the linked label and
            // leaves the handle scheme null.
            bills.BillInspSumitted(bill, new EntityList<ShippingInspBill>());
            var label = RF.Query<ItemLabel>().Where(p => p.Label == barcode).FirstOrDefault();
            Assert.Equal((InspectionResult.Fail, (ZENNOTIAProcessMode?)null), (label.InspectionResult, label.HandleScheme));

            // 不合格审核为报废：审核完成时条码记下处理方案
            bill.FailedListAudit = new FailedListAudit { ProcessMode = ProcessMode.Scrap };
            // The audit's ProcessMode.Scrap arrives on the label as ZENNOTIAProcessMode.Scrap,
            // while the Fail result stays.
            bills.AuditResultSumitted(bill, new EntityList<ShippingInspBill>());
            label = RF.Query<ItemLabel>().Where(p => p.Label == barcode).FirstOrDefault();
            Assert.Equal((InspectionResult.Fail, (ZENNOTIAProcessMode?)ZENNOTIAProcessMode.Scrap), (label.InspectionResult, label.HandleScheme));
        }

        [Fact]
        public void A_label_of_the_last_routing_process_waits_for_storage_and_one_of_an_earlier_process_does_not()
        {
            var item = NewItem();
            var wo = NewWorkOrder(item.Id);
            // Process 2 has the higher Index, so it is the last step of this order's routing.
            RF.Save(new WorkOrderRoutingProcess { WorkOrderId = wo.Id, ProcessId = 1, Index = 1 });
            RF.Save(new WorkOrderRoutingProcess { WorkOrderId = wo.Id, ProcessId = 2, Index = 2 });
            var notes = AppRuntime.Service.Resolve<AdhesiveBackNoteController>();

            // Label A sits at process 1 with quantity 3. Label B sits at process 2 with quantity 5
            // and a parent label.
            notes.ProductStorage(wo.Id, new ItemLabel { Label = "A" + _tag, Qty = 3, ProcessId = 1, ItemId = item.Id });
            notes.ProductStorage(wo.Id, new ItemLabel { Label = "B" + _tag, Qty = 5, ProcessId = 2, ItemId = item.Id, ParentLabel = "P" + _tag });

            var waiting = AppRuntime.Service.Resolve<ProductStorageController>().GetToStoreBarcode(wo.Id);
            // Only B comes back, with its quantity of 5; A, at the earlier process, is not waiting
            // for storage.
            Assert.Equal(("B" + _tag, 5m), (waiting.Single().Barcode, waiting.Single().Qty));
        }

        [Fact]
        public void The_in_production_supply_of_kitting_lies_in_the_configured_work_order_warehouse()
        {
            PartTables.Migrate(typeof(Asn), typeof(AsnDetail), typeof(AsnSn), typeof(CYVIVO.MES.WorkOrders.WorkOrderPropertyValue), typeof(WareHouseExt));
            var item = NewItem();
            // A released order with plan quantity 10. The available quantity asserted below is the
            // same 10.
            NewWorkOrder(item.Id, WorkOrderState.Release);
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "成品仓" + _tag };
            RF.Save(warehouse);
            // Names this warehouse as the configured warehouse for product storage.
            SaveConfig<ProductStorageConfig>(typeof(InStorageBill), new ProductStorageConfigValue { WarehouseId = warehouse.Id });
            var kitting = AppRuntime.Service.Resolve<KittingController>();

            var supply = kitting.GetReceiptAnalysOnhandDatas(new List<double> { item.Id }, new List<double> { warehouse.Id }, null).Single();
            Assert.Equal((10m, warehouse.Id), (supply.AvailableQty, supply.WarehouseId));
            // Asking for warehouse id plus one returns no rows, so the supply is tied to the
            // configured warehouse.
            Assert.Empty(kitting.GetReceiptAnalysOnhandDatas(new List<double> { item.Id }, new List<double> { warehouse.Id + 1 }, null));
        }

        [Fact]
        public void A_label_shipped_by_a_stock_order_is_split_only_after_it_is_received()
        {
            PartTables.Migrate(typeof(StockOrderSn), typeof(PackingLabelSn), typeof(CYVIVO.Inventory.Piles.PileDetail));
            var item = NewItem();
            var no = "L" + _tag;
            // The packing label and the stock order serial share the same number, and GetSplitData
            // is called with that number.
            RF.Save(new PackingLabelEx { No = no, ItemId = item.Id, Qty = 4, Lot = "LOT" + _tag, ItemPackageRuleId = 1, PackingTypeId = 1 });
            var sn = new StockOrderSn { Sn = no, ItemId = item.Id, ShipQty = 4, State = ReceiveState.Open };
            RF.Save(sn);
            var labels = AppRuntime.Service.Resolve<IFPackingLabelController>();

            // While the serial is Open, the split is refused with this validation message.
            Assert.Equal("请先接收物料，再拆分标签", Assert.Throws<ValidationException>(() => labels.GetSplitData(no)).Message);
            sn.State = ReceiveState.Received;
            RF.Save(sn);
            // After the state is saved as Received, the same call returns the label's data.
            Assert.Equal(no, labels.GetSplitData(no).No);
        }

        [Fact]
        public void Labels_moved_to_another_work_order_go_on_a_received_stock_order_of_its_line_with_its_bom_demand()
        {
            PartTables.Migrate(typeof(StockOrder), typeof(StockOrderDetail), typeof(StockOrderSn), typeof(PrepareItemPush));
            var item = NewItem();
            // The line's workshop is 13 while the work order's is 12. The assertion expects 12, so
            // the new stock order takes its workshop from the order, not from the line.
            var line = new WipResource { Code = "L" + _tag, Name = "产线" + _tag, WorkShopId = 13 };
            RF.Save(line);
            var target = NewWorkOrder(item.Id, WorkOrderState.Release, resourceId: line.Id);
            // The BOM demand of 8 and the ERP key K plus the tag are expected on the moved detail
            // as WoTotalQty and ErpKey.
            RF.Save(new WorkOrderBom { WorkOrderId = target.Id, ItemId = item.Id, RequireQty = 8, ErpKey = "K" + _tag });
            RF.Save(new PrepareItemPush { ItemId = item.Id, IsManualReception = false });
            var source = new StockOrder { No = "S" + _tag, DemandMode = DemandMode.WoSurplusQty, StockType = PrepareItemType.Push, StockState = StockState.Received };
            RF.Save(source);
            // Detail quantity 5 matches the two serials' quantities of 2 and 3, and it is the Qty
            // asserted on the new order.
            var dtl = new StockOrderDetail { StockOrderId = source.Id, ItemId = item.Id, Qty = 5, LineNo = "1" };
            RF.Save(dtl);
            var sns = new EntityList<StockOrderSn>();
            sns.Add(new StockOrderSn { StockOrderId = source.Id, StockOrderDetailId = dtl.Id, ItemId = item.Id, Sn = "A" + _tag, ShipQty = 2, ReturnQty = 2 });
            sns.Add(new StockOrderSn { StockOrderId = source.Id, StockOrderDetailId = dtl.Id, ItemId = item.Id, Sn = "B" + _tag, ShipQty = 3, ReturnQty = 3 });

            // Assigned inside the lambda, since CreateStockOrder runs within
            // WithStockOrderNumbers.
            StockOrder moved = null;
            WithStockOrderNumbers(() => moved = AppRuntime.Service.Resolve<CYVIVO.LES.Interfaces.StockOrderController>()
                .CreateStockOrder(new CYVIVO.LES.Interfaces.Datas.MoveSnData { TargetWoId = target.Id }, new EntityList<StockOrderDetail> { dtl }, sns));

            var order = RF.GetById<StockOrder>(moved.Id);
            // The new order carries the target order's id, the line id, workshop 12, factory 11
            // and the Received state.
            Assert.Equal((target.Id, line.Id, 12d, 11d, StockState.Received), (order.WorkOrderId, order.ResourceId.Value, order.WorkShopId.Value, order.FactoryId.Value, order.StockState));
            var line1 = order.StockOrderDetailList.Single();
            Assert.Equal((5m, 8m, "K" + _tag), (line1.Qty, line1.WoTotalQty, line1.ErpKey));
        }

        [Fact]
        public void The_process_pull_prepares_the_open_bom_demand_of_the_producing_work_orders_only()
        {
            PartTables.Migrate(typeof(StockOrder), typeof(StockOrderDetail), typeof(Transaction));
            var item = NewItem();
            var producing = NewWorkOrder(item.Id, WorkOrderState.Produce, "P");
            var released = NewWorkOrder(item.Id, WorkOrderState.Release, "R");
            // Each order needs 8 with 3 already deducted, leaving 5 open. The ERP key uses the
            // order number, which differs between the two orders by suffix.
            foreach (var wo in new[] { producing, released })
                RF.Save(new WorkOrderBom { WorkOrderId = wo.Id, ItemId = item.Id, RequireQty = 8, DeductedQty = 3, ErpKey = "K" + wo.No });
            // The SCLLD01_SYS transaction is saved only when it is missing, so reruns don't add a
            // second row with that code.
            if (AppRuntime.Service.Resolve<TransactionController>().GetTransactionByCode("SCLLD01_SYS") == null)
                RF.Save(new Transaction { Code = "SCLLD01_SYS", Name = "生产领料" });

            WithStockOrderNumbers(() =>
            {
                // LES 取两张工单的备料信息（不限生产中），按工序拉料备料
                var infos = AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.WorkOrders.IWorkOrderQuery>()
                    .GetWoInfoForLes(null, null, new List<double> { producing.Id, released.Id }, null, false);
                AppRuntime.Service.Resolve<CYVIVO.LES.Interfaces.StockOrderController>().CreateStockOrderByProcessPull(infos);
            });

            var orders = RF.Query<StockOrder>().Where(p => p.WorkOrderId == producing.Id || p.WorkOrderId == released.Id).ToList();
            // Both orders were passed in, yet only the producing one gets a stock order.
            Assert.Equal(producing.Id, orders.Single().WorkOrderId);
            // Qty 5 is the open demand of 8 minus 3, and WoTotalQty is the full 8.
            Assert.Equal((5m, 8m), (orders.Single().StockOrderDetailList.Single().Qty, orders.Single().StockOrderDetailList.Single().WoTotalQty));
        }

        [Fact]
        public void A_product_put_away_goes_on_an_in_storage_bill_that_the_receipt_request_to_wms_names()
        {
            PartTables.Migrate(typeof(CYVIVO.MES.SilkWorkOrders.SilkWorkOrder), typeof(CYVIVO.MES.WorkOrders._Routing_.SapWorkOrdersRouting), typeof(CYVIVO.MES.WorkOrders.WorkOrderPackageRuleDetail),
                typeof(CYVIVO.MES.WorkOrders.WorkOrderPropertyValue), typeof(CYVIVO.MES.ProductionNotes.ProductLots.ProductLot));
            var item = NewItem();
            var process = new Process { Code = "P" + _tag, Name = "工序" + _tag };
            RF.Save(process);
            var wo = NewWorkOrder(item.Id);
            // Quantity 6 is the figure asserted later as the order's in-storage quantity.
            var label = new ItemLabel { Label = "SN" + _tag, ItemId = item.Id, Qty = 6, WorkOrderId = wo.Id, ProcessId = process.Id };
            RF.Save(label);
            // 发给 WMS 的收货通知在此截下（WMS 一侧由下一个测试经 046 建收货单）
            var requests = new List<RemoteAsnEvent>();
            // The registered RemoteAsnEventListener is taken off ProductToAsnEvent and a list is
            // subscribed instead, so receipt requests raised by the put-away collect here. The
            // finally block removes the list's subscription.
            AppRuntime.EventBus.Unsubscribe<ProductToAsnEvent>(RemoteAsnEventListener.Instance);
            AppRuntime.EventBus.Subscribe<ProductToAsnEvent>(requests, e => requests.AddRange(e.RemoteAsnEventList));
            try
            {
                // Puts the label away for the order into warehouse 7, location 70.
                AppRuntime.Service.Resolve<CYVIVO.MES.SilkWorkOrders.SilkWorkOrderController>().PmaterialProductIn(new CYVIVO.MES.SilkWorkOrders.SilkWOProdNote { WorkOrderId = wo.Id },
                    RF.GetById<ItemLabel>(label.Id), new CYVIVO.EventMessages.PQC.Models.PMaterialInspModel { InWarehouseId = 7, InLocationId = 70 });
            }
            finally { AppRuntime.EventBus.Unsubscribe<ProductToAsnEvent>(requests); }

            var bill = RF.Query<InStorageBill>().Where(p => p.WorkOrderNo == wo.No).ToList().Single();
            var request = requests.Single();
            // The single request names the in-storage bill by id and number, and carries the label
            // as its only serial.
            Assert.Equal((bill.Id, bill.No, "SN" + _tag), (request.RequireId.Value, request.RequireNo, request.DetailList.Single().SN));
            Assert.Equal(bill.Id, AppRuntime.Service.Resolve<ProductStorageController>().GetToStoreBarcode(wo.Id, true).Single().InStorageBillId);
            // The order's in-storage quantity rises to the label's 6.
            Assert.Equal(6m, RF.GetById<MesWorkOrder>(wo.Id).InStorageQty);
            // 已入库的条码不再上架
            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<CYVIVO.EventMessages.Inspection.IToStorageBarcode>().ToStorageIn(wo.Id, label.Label));
        }

        [Fact]
        public void A_receipt_that_wms_makes_for_a_mes_request_is_written_back_to_its_in_storage_bill()
        {
            PartTables.Migrate(typeof(WareHouseExt), typeof(StorageLocation), typeof(Function), typeof(Transaction),
                typeof(ItemPackageRule), typeof(ItemPackageRuleDetail), typeof(Lot), typeof(PackingLabelSn), typeof(PackingRelation), typeof(CYVIVO.WMS.Labels.PackingLabelLog));
            // Migrates into master every mapped entity type whose namespace starts with
            // CYVIVO.WMS.Receipt.
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Namespace.StartsWith("CYVIVO.WMS.Receipt")));
            var item = NewItem();
            // This is the in-storage bill that the request will name through RequireId and
            // RequireNo.
            var bill = new InStorageBill { No = "IN" + _tag, WorkOrderNo = "WO" + _tag };
            RF.Save(bill);
            // WMS：收货仓库及其暂存库位、工单收货的单据小类、物料的默认包装规则、收货单号规则
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "成品仓" + _tag };
            RF.Save(warehouse);
            RF.Save(new StorageLocation { Code = "STAGE", Name = "暂存区", WarehouseId = warehouse.Id });
            var code = OrderType.GeneralWorkOrder.ToString();
            // Reuses a function whose code is the GeneralWorkOrder order type name, and creates it
            // only if absent.
            var function = RF.Query<Function>().Where(p => p.Code == code).FirstOrDefault() ?? new Function { Code = code, Name = "工单收货", State = State.Enable };
            RF.Save(function);
            RF.Save(new Transaction { FunctionId = function.Id, Code = "T" + _tag, Name = "工单收货", IsDefault = true, State = State.Enable });
            var rule = new ItemPackageRule { ItemId = item.Id, Code = "R" + _tag, Name = "默认", IsDefault = true };
            RF.Save(rule);
            // The default package rule has one master-unit detail of quantity 1.
            RF.Save(new ItemPackageRuleDetail { ItemPackageRuleId = rule.Id, IsMasterUnit = true, Qty = 1 });
            // RequireId and RequireNo point at the bill. One detail asks for 6 of the item under
            // serial SN plus the tag.
            var request = new RemoteAsnEvent { OrderType = (int)OrderType.GeneralWorkOrder, DeliveryDate = DateTime.Now, WarehouseId = warehouse.Id, RequireId = bill.Id, RequireNo = bill.No, ReceiveQty = 6 };
            request.DetailList.Add(new RemoteAsnDTLEvent { ItemId = item.Id, ExpectQty = 6, SN = "SN" + _tag });

            WithApp(() =>
            {
                // The ASN number config is saved inside WithApp before CreateAsn runs, using a
                // rule prefixed ASN plus the tag.
                SaveConfig<AsnNoConfig>(typeof(Asn), new AsnNoConfigValue { AsnNoRuleId = Numbers("ASN").Id });
                AppRuntime.Service.Resolve<AsnController>().CreateAsn(new ProductToAsnEvent { RemoteAsnEventList = new List<RemoteAsnEvent> { request } });
            });

            var asn = RF.Query<Asn>().Where(p => p.RequireId == bill.Id).ToList().Single();
            // The receipt created for the bill is found by RequireId, and its number must appear
            // as the bill's AsnNo.
            Assert.Equal(asn.No, RF.GetById<InStorageBill>(bill.Id).AsnNo);
        }

        [Fact]
        public void A_passed_glue_patrol_inspection_puts_the_labels_of_its_roll_on_a_bill_with_their_result_and_asks_wms_for_a_receipt_in_the_glue_warehouse()
        {
            PartTables.Migrate(typeof(CYVIVO.PQC.PatrolInspBills.Glue.GluePatrolInsp), typeof(CYVIVO.PQC.PatrolInspBills.Glue.GluePatrolInspDetail), typeof(CYVIVO.MES.ProductionVolumes.ProductionVolume),
                typeof(CYVIVO.MES.ProductionNotes.ProductionNote), typeof(CYVIVO.LES.LinesideWarehouses.GlueWarehouse), typeof(StorageLocation), typeof(Transaction), typeof(Lot),
                typeof(CYVIVO.Inventory.Strategy.AssignRule), typeof(CYVIVO.Inventory.Strategy.TurnOverRule), typeof(ItemIOLimit),
                typeof(CYVIVO.WMS.INV.Allocate.FinInAllocate), typeof(CYVIVO.WMS.INV.Allocate.RequirementFinIn));
            var item = NewItem();
            var wo = NewWorkOrder(item.Id);
            var note = new CYVIVO.MES.ProductionNotes.ProductionNote { No = "PN" + _tag, MachineId = 1, ProcessId = 1 };
            // The note, the volume, and later the inspection and its detail are all saved through
            // SaveIngoreValidations.
            RepositoryFactory.SaveIngoreValidations(note);
            var volume = new CYVIVO.MES.ProductionVolumes.ProductionVolume { GrassVolumeType = CYVIVO.Items.Items.Enums.GrassVolumeType.New };
            RepositoryFactory.SaveIngoreValidations(volume);
            // 背胶工序线边仓（合格的新草卷入此仓此库位，再调拨到成品仓）
            var lineside = new Warehouse { Code = "G" + _tag, Name = "背胶线边仓" + _tag };
            RF.Save(lineside);
            var target = new Warehouse { Code = "F" + _tag, Name = "成品仓" + _tag };
            RF.Save(target);
            var location = new StorageLocation { Code = "G" + _tag, Name = "线边库位", WarehouseId = lineside.Id };
            RF.Save(location);
            RF.Save(new StorageLocation { Code = "PICKTO", Name = "拣货库位", WarehouseId = lineside.Id });
            // Reuses a glue warehouse for new rolls with a passed result and glue business, or
            // builds one with those values when none is returned.
            var glue = AppRuntime.Service.Resolve<CYVIVO.LES.LinesideWarehouses.GlueWarehouseController>().GetGlueWarehouse(CYVIVO.Items.Items.Enums.GrassVolumeType.New, InspectionResult.Pass,
                CYVIVO.LES.LinesideWarehouses.Enums.BusinessType.Glue, null) ?? new CYVIVO.LES.LinesideWarehouses.GlueWarehouse { GrassVolumeType = CYVIVO.Items.Items.Enums.GrassVolumeType.New,
                InspectionResult = InspectionResult.Pass, BusinessType = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType.Glue };
            (glue.WarehouseId, glue.StorageLocationId, glue.AllocateWarehouseId) = (lineside.Id, location.Id, target.Id);
            // The lineside warehouse, its location and the target warehouse are set before saving,
            // whichever branch supplied the record.
            RF.Save(glue);
            var parent = "P" + _tag;
            foreach (var no in new[] { "A" + _tag, "B" + _tag })
            {
                // Each label has quantity 3 and belongs to the work order under the shared parent
                // label.
                RF.Save(new ItemLabel { Label = no, ItemId = item.Id, Qty = 3, WorkOrderId = wo.Id, ParentLabel = parent });
                // WMS 按收货通知建收货单时写入的标签
                RF.Save(new PackingLabelEx { No = no, ItemId = item.Id, Qty = 3, Lot = "LOT" + _tag });
            }
            // 成品入库调拨：直接调拨的单据小类、线边仓的分配与周转规则
            if (AppRuntime.Service.Resolve<TransactionController>().GetTransactionByCode("直接调拨") == null)
                RF.Save(new Transaction { Code = "直接调拨", Name = "直接调拨", State = State.Enable });
            // The assign and turnover rules are saved on the lineside warehouse.
            RF.Save(new CYVIVO.Inventory.Strategy.AssignRule { Code = "A" + _tag, Name = "分配", State = State.Enable, WarehouseId = lineside.Id });
            RF.Save(new CYVIVO.Inventory.Strategy.TurnOverRule { Code = "T" + _tag, Name = "周转", State = State.Enable, WarehouseId = lineside.Id });
            var insp = new CYVIVO.PQC.PatrolInspBills.Glue.GluePatrolInsp { No = "GP" + _tag, ProductionNoteId = note.Id };
            RepositoryFactory.SaveIngoreValidations(insp);
            // LabelNo lists both labels separated by a comma, ParentLabel names their parent, and
            // the result is Pass.
            var detail = new CYVIVO.PQC.PatrolInspBills.Glue.GluePatrolInspDetail { GluePatrolInspId = insp.Id, VolumeId = volume.Id, VolumeNoSortie = "V" + _tag,
                ParentLabel = parent, LabelNo = "A" + _tag + ",B" + _tag, InspectionResult = InspectionResult.Pass, WorkShopId = 12, WorkGroupId = 1 };
            RepositoryFactory.SaveIngoreValidations(detail);
            var requests = new List<RemoteAsnEvent>();
            AppRuntime.EventBus.Unsubscribe<ProductToAsnEvent>(RemoteAsnEventListener.Instance);
            AppRuntime.EventBus.Subscribe<ProductToAsnEvent>(requests, e => requests.AddRange(e.RemoteAsnEventList));
            try
            {
                WithApp(() =>
                {
                    SaveConfig<CYVIVO.WMS.INV.Allocate.Configs.InventoryAllocateNoConfig>(typeof(CYVIVO.WMS.INV.Allocate.FinInAllocate),
                        new CYVIVO.WMS.INV.Allocate.Configs.InventoryAllocateNoConfigValue { InvAllocateNoRuleId = Numbers("FA").Id });
                    // Submitting runs inside WithApp after the FinInAllocate number config points
                    // at a rule prefixed FA plus the tag.
                    AppRuntime.Service.Resolve<CYVIVO.PQC.PatrolInspBills.Glue.GluePatrolInspController>().SubmitDetail(detail);
                });
            }
            finally { AppRuntime.EventBus.Unsubscribe<ProductToAsnEvent>(requests); }

            var bill = RF.Query<InStorageBill>().Where(p => p.WorkOrderNo == wo.No).ToList().Single();
            // Both labels end up on the order's single in-storage bill.
            Assert.Equal(new[] { bill.Id, bill.Id }, AppRuntime.Service.Resolve<ProductStorageController>().GetToStoreBarcode(wo.Id, true).Select(p => p.InStorageBillId.Value));
            var labels = new List<string> { "A" + _tag, "B" + _tag };
            // Each barcode detail keeps the Pass result from the inspection.
            Assert.Equal(new[] { InspectionResult.Pass, InspectionResult.Pass }, RF.Query<InStorageBarcodeDetail>().Where(p => labels.Contains(p.Barcode)).ToList().Select(p => p.InspectionResult));
            var request = requests.Single();
            // There is one request, naming the lineside warehouse, its location and the bill.
            Assert.Equal((lineside.Id, location.Id, bill.Id), (request.WarehouseId.Value, request.StorageLocationId.Value, request.RequireId.Value));
            // The sorted serials equal the list in A then B order.
            Assert.Equal(labels, request.DetailList.Select(p => p.SN).OrderBy(p => p));
            // Every requested serial names the parent label as its package number.
            Assert.All(request.DetailList, p => Assert.Equal(parent, p.PackageNo));
        }
    }
}
