/*
 * Four data tests each save their own rows, call one controller or job, and read back what was
 * stored. The rows are marked with a random eight-character tag. The tests cover the handheld
 * putaway list matched by a pallet-number prefix, a product-in request with no supplier turned
 * into a receipt, the stage log written when an IQC bill is submitted, and the wave and replenish
 * jobs run over rules that have no run setting. Each test migrates only the tables it uses before
 * it saves anything. The "DataTests" collection keeps xUnit from running these tests in parallel
 * with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Schdules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StageRecords;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 作业中的缺陷：带关键字的手持上架清单、MES 的产品入库收货请求、来料检验的阶段记录、波次与补货作业
    /// </summary>
    [Collection("DataTests")]
    public class ReceiptAndWaveJobFaultTests
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so each test gets its own tag, and codes such
        /// as "M" plus the tag don't clash with rows from other tests or earlier runs.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The unit is saved first so that its Id exists when the item's UnitId is set. Zero
        /// precision means whole quantities for this unit.
        /// </summary>
        private Item NewItem()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "物料" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        [Fact]
        public void The_handheld_putaway_list_finds_a_task_by_the_start_of_its_pallet_number()
        {
            // Only these tables are created for this test. Rows are saved only after the migration
            // has run.
            PartTables.Migrate(typeof(Asn), typeof(AsnDetail), typeof(TaskManagement), typeof(Lot), typeof(StorageLocation), typeof(Routeway), typeof(Route), typeof(ItemIOLimit),
                typeof(WareHouseExt), typeof(CYVIVO.Inventory.TransactionProcessing.InvTransaction), typeof(AsnSchedule), typeof(AsnDeliveryDetail), typeof(PackingLabelEx), typeof(CYVIVO.WMS.Shipment.ReplenishItem),
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // Receive saves a received pallet numbered "P" plus the full tag and returns its
            // warehouse and putaway task. Only wh.Id and task.Id are read here.
            var (wh, _, _, task) = WmsEnumValueTests.Receive(_tag, "P" + _tag);

            // 扫的不是标签（条件里的标签为空，其字段不参与）；关键字补 % 按前缀匹配托盘号
            var list = AppRuntime.Service.Resolve<ReceiptController>().GetGroundingTask(wh.Id, "P" + _tag.Substring(0, 6), null, 1, 20);

            // With tag "ab12cd34", the keyword is "Pab12cd", which matches the saved pallet
            // "Pab12cd34" only as a prefix. Single also asserts that no other task in that
            // warehouse matched.
            Assert.Equal(task.Id, list.Single().TaskId);
        }

        [Fact]
        public void A_mes_product_in_request_without_a_supplier_becomes_a_receipt()
        {
            PartTables.Migrate(typeof(Asn), typeof(WareHouseExt), typeof(StorageLocation), typeof(Function), typeof(Transaction), typeof(ItemPackageRule), typeof(ItemPackageRuleDetail),
                typeof(Lot), typeof(PackingLabelSn), typeof(PackingRelation), typeof(CYVIVO.WMS.Labels.PackingLabelLog), typeof(CYVIVO.Packages.ItemLabels.ItemLabel), typeof(ConfigDetail), typeof(NumberRule), typeof(NumberRuleDetail), typeof(NumberSegment), typeof(Sequence),
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // Besides the listed tables, every mapped entity whose namespace starts with
            // CYVIVO.WMS.Receipt is migrated on "master".
            CYVIVO.Data.DbMigration.DbMigrationRunner.MigrateTables("master", CYVIVO.Data.DbMigration.DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Namespace.StartsWith("CYVIVO.WMS.Receipt")));
            var item = NewItem();
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "成品仓" + _tag };
            RF.Save(warehouse);
            RF.Save(new StorageLocation { Code = "STAGE", Name = "暂存区", WarehouseId = warehouse.Id });
            var code = OrderType.ProductIn.ToString();
            // The Function coded "ProductIn" is reused if one already exists and created only when
            // absent, so repeated runs don't add a second function with that code.
            var function = RF.Query<Function>().Where(p => p.Code == code).FirstOrDefault() ?? new Function { Code = code, Name = "产品入库", State = State.Enable };
            RF.Save(function);
            // A default, enabled transaction is hung under that function for this run.
            RF.Save(new Transaction { FunctionId = function.Id, Code = "T" + _tag, Name = "产品入库", IsDefault = true, State = State.Enable });
            // The item gets a default package rule whose single detail is the master unit with
            // quantity 1.
            var rule = new ItemPackageRule { ItemId = item.Id, Code = "R" + _tag, Name = "默认", IsDefault = true };
            RF.Save(rule);
            RF.Save(new ItemPackageRuleDetail { ItemPackageRuleId = rule.Id, IsMasterUnit = true, Qty = 1 });
            // 095 的产品入库：车间发起，没有供应商
            var request = new RemoteAsnEvent { OrderType = (int)OrderType.ProductIn, DeliveryDate = DateTime.Now, WarehouseId = warehouse.Id, RequireNo = "IN" + _tag, ReceiveQty = 6 };
            // The one detail expects 6, which equals the request's ReceiveQty of 6.
            request.DetailList.Add(new RemoteAsnDTLEvent { ItemId = item.Id, ExpectQty = 6, SN = "SN" + _tag });

            // The test app with the WCS module is installed only when no app is set. Otherwise the
            // running app stays in place, and the finally block restores the earlier value, even a
            // null one.
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.WCS.Module());
            var previous = AppRuntime.App;
            if (previous == null) AppRuntime.App = app;
            try
            {
                // A number rule is created under a tagged code and name for this run.
                var numbers = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("ASN" + _tag, "ASN" + _tag, 4);
                // This fetches the AsnNoConfig for Asn, or builds a new config when none exists.
                var config = AppRuntime.Service.Resolve<ConfigController>().Get(typeof(AsnNoConfig).GetQualifiedName(), typeof(Asn).GetQualifiedName())
                    ?? new Config { TypeName = typeof(AsnNoConfig).GetQualifiedName(), EntityType = typeof(Asn).GetQualifiedName() };
                // The first existing detail is reused; a new default-category detail is added only
                // when the config had none.
                var detail = config.ConfigDetailList.FirstOrDefault() ?? new ConfigDetail { Category = DefaultCategory.Default.Id };
                if (detail.IsNew) config.ConfigDetailList.Add(detail);
                // The detail's value stores the new rule's Id as AsnNoRuleId, serialized with the
                // shared config settings.
                detail.Value = DomainJsonConvert.SerializeObject(new AsnNoConfigValue { AsnNoRuleId = numbers.Id }, ConfigValueSerializerSettings.Settings);
                RF.Save(config);

                // The single request is wrapped in a ProductToAsnEvent list.
                AppRuntime.Service.Resolve<AsnController>().CreateAsn(new ProductToAsnEvent { RemoteAsnEventList = new List<RemoteAsnEvent> { request } });
            }
            finally { AppRuntime.App = previous; }

            // ToList runs the query, and Single asserts that exactly one receipt carries the
            // tagged RequireNo.
            var asn = RF.Query<Asn>().Where(p => p.RequireNo == "IN" + _tag).ToList().Single();
            // A single tuple checks the order type and a null SupplierId together. The cast to
            // double? matches the nullable SupplierId.
            Assert.Equal((OrderType.ProductIn, (double?)null), (asn.OrderType, asn.SupplierId));
        }

        [Fact]
        public void A_submitted_iqc_bill_logs_its_sampling_stage_under_its_supplier()
        {
            PartTables.Migrate(typeof(IqcBill), typeof(IqcBillDetail), typeof(IqcValue), typeof(IqcBillBarcode), typeof(TransferRule), typeof(TransferRuleDetail), typeof(SamplingStep),
                typeof(CYVIVO.QMS.StageRecords.CurrentStageRecord), typeof(StageRecordLog), typeof(Supplier), typeof(SupplierRequire), typeof(CYVIVO.IQC.Reports.PrepareDataForIqcBillReport), typeof(IqcBillKeyInspItem), typeof(ConfigDetail), typeof(ItemCategoryRelation),
                typeof(CYVIVO.QMS.ItemInspCharacteristicses.ItemInspCharacteristics), typeof(CYVIVO.QMS.StdInspectionTimeSettings.StandardInspectionTime),
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            var item = NewItem();
            // This links the item to category 1 with the POQuality category type.
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = 1, Type = CYVIVO.Items.Items.CategoryType.POQuality });
            var supplier = new Supplier { Code = "S" + _tag, Name = "供应商" + _tag };
            RF.Save(supplier);
            // 加严检验：合格批次累计满额转回正常
            var rule = new TransferRule { Code = "TR" + _tag, Description = "加严转正常" + _tag };
            // tightened gets its Id only when the rule saves its detail list at the Save call, and
            // the bill detail below refers to that Id.
            var tightened = new TransferRuleDetail { IsBeginStage = true, Stringency = InspStringency.Stringency, StringencyTransfer = StringencyTransfer.StringencyToNormal, Quantity = 5, ReceivedBatch = 5 };
            rule.TransferRuleDetailList.Add(tightened);
            RF.Save(rule);
            // The fixed sampling step takes 5 samples and points at the transfer rule.
            var step = new SamplingStep { Code = "SS" + _tag, Description = "固定抽样" + _tag, SamplingMethod = SamplingMethod.Fixed, SampleQty = 5, TransferRuleId = rule.Id };
            RF.Save(step);
            // The bill is still inspecting, with a pass result, quantity 10 and the supplier set,
            // so submitting it has a supplier to record.
            var bill = new IqcBill { No = "IQ" + _tag, ItemId = item.Id, SupplierId = supplier.Id, Qty = 10, WarehouseId = 1, InspectionStatus = InspectionStatus.Inspecting, InspectionResult = InspectionResult.Pass };
            RF.Save(bill);
            // The one enabled detail carries the step, the rule, the begin-stage detail and
            // tightened stringency.
            RF.Save(new IqcBillDetail { IqcBillId = bill.Id, InspectItemName = "外观", IsEnable = true, InspectionResult = InspectionResult.Pass, SamplingStepId = step.Id,
                TransferRuleId = rule.Id, TransferRuleDtlId = tightened.Id, Stringency = InspStringency.Stringency });

            // The bill is reloaded by Id so the controller gets the stored bill, together with the
            // detail saved separately above.
            AppRuntime.Service.Resolve<IqcBillController>().Sumbit(RF.GetById<IqcBill>(bill.Id));

            // Exactly one stage log must exist for this bill. The tuple then asserts that the
            // supplier is filled and the customer is null.
            var log = RF.Query<StageRecordLog>().Where(p => p.BillId == bill.Id).ToList().Single();
            Assert.Equal(((double?)supplier.Id, (double?)null), (log.SupplierId, log.CustomerId));
        }

        [Fact]
        public void The_wave_and_replenish_jobs_pass_over_an_enabled_rule_that_has_no_run_setting()
        {
            // Only the job bookkeeping tables and the wave and replenish rule tables are migrated.
            PartTables.Migrate(typeof(JobConfig), typeof(JobLog), typeof(JobLocker), typeof(CYVIVO.WMS.Shipment.WaveRule), typeof(CYVIVO.WMS.Shipment.WaveRuleRunSetting),
                typeof(CYVIVO.WMS.Shipment.ReplenishRule), typeof(CYVIVO.WMS.Shipment.ReplenishRunSetting), typeof(CYVIVO.WMS.Shipment.ReplenishSetting));
            // 启用了、没有运行设置的规则（补货规则保存时写入的运行设置随后删掉）
            RF.Save(new CYVIVO.WMS.Shipment.WaveRule { Code = "WR" + _tag, Name = "波次" + _tag, Priority = 1 });
            var replenish = new CYVIVO.WMS.Shipment.ReplenishRule { Code = "RR" + _tag, Name = "补货" + _tag, Priority = 1 };
            replenish.SetProperty(CYVIVO.WMS.Shipment.ReplenishSettingExt.AttacReplenishSettingProperty, new CYVIVO.WMS.Shipment.ReplenishSetting { PickLocType = PickLocType.Dynamic, ReplenishBasis = ReplenishBasis.BaseOrder });
            RF.Save(replenish);
            // Single also checks that saving the rule wrote exactly one run setting.
            var runSetting = RF.Query<CYVIVO.WMS.Shipment.ReplenishRunSetting>().Where(p => p.ReplenishRuleId == replenish.Id).ToList().Single();
            // Marking the row Deleted and saving it removes the run setting, which leaves an
            // enabled replenish rule without one.
            runSetting.PersistenceStatus = PersistenceStatus.Deleted;
            RF.Save(runSetting);

            // Each job runs under a key made of its type name plus the tag. The job must then have
            // written exactly one JobLog under that key, and the log's State is returned.
            JobState Run(JobBase job)
            {
                var key = job.GetType().Name + _tag;
                // InvOrg 1 and IdentityId 2 are fixed values passed in the job context.
                job.Execute(new JobContext { Key = key, JobClass = job.GetType().AssemblyQualifiedName, InvOrg = 1, IdentityId = 2 });
                return RF.Query<JobLog>().Where(p => p.Key == key).ToList().Single().State;
            }

            // Tuple elements are evaluated left to right, so the wave job runs before the
            // replenish job, and both must log Success.
            Assert.Equal((JobState.Success, JobState.Success), (Run(new CYVIVO.WMS.Job.WaveRuleRunJob()), Run(new CYVIVO.WMS.Job.ReplenishRuleRunJob())));
        }
    }
}
