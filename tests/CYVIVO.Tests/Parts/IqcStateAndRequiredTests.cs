/*
 * Runs end-to-end quality scenarios across WMS, QMS and MES on a fully migrated database. Each
 * test's records carry a random 8-character key, so repeated runs do not collide. A receipt helper
 * saves master data, number rules and configs, and restarts the listeners linking receiving and
 * incoming inspection. It then audits, releases and collects an ASN and submits its line,
 * returning the IQC bill that QMS created; Judge then opens, judges and submits that bill. One
 * test follows a pass straight back to the ASN line; another follows a fail through a published
 * unqualified-audit flow whose handler's decision reaches the line. Further tests cover pass-rate
 * dates, the key-item counter and a PDA feed scan, and global AppRuntime state that is replaced is
 * restored in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.AspNetCore.WorkFlow.Extensions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.Reports;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.QMS.WorkFlow.Activities.FinishAudit;
using CYVIVO.QMS.WorkFlow.Activities.InitAudit;
using CYVIVO.QMS.WorkFlow.Activities.ProcessingOpinion;
using CYVIVO.QMS.WorkFlow.AuditFailedList;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.Warehouses;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using Elsa;
using Elsa.Models;
using Elsa.Services;
using Newtonsoft.Json;
using Xunit;
using Employee = CYVIVO.Resources.Employees.Employee;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 新用户在新库上的两件作业：收货明细报检、QMS 的来料检验单判定后结果回到 WMS（已报检与已质检是两个状态）；
    /// PDA 上料采集保存待审核（还没有审核人）的投料记录
    /// </summary>
    [Collection("DataTests")]
    public class IqcStateAndRequiredTests
    {
        /// <summary>
        /// Lazy runs the full migration at most once per process, whichever test reaches it first.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own key and its own codes.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public IqcStateAndRequiredTests()
        {
            // Every test passes through here, so the tables exist before any save.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        private static T Saved<T>(T entity) where T : CYVIVO.Domain.Entity
        {
            RF.Save(entity);
            return entity;
        }

        /// <summary>
        /// Loads the config for the config type and entity type, or creates one, then writes the
        /// value as JSON into its first detail. A default-category detail is made only when the
        /// config has none. Calling this again therefore overwrites the earlier value instead of
        /// adding a second detail.
        /// </summary>
        private static void SaveConfig<TConfig>(Type entityType, ConfigValue value)
        {
            var config = AppRuntime.Service.Resolve<ConfigController>().Get(typeof(TConfig).GetQualifiedName(), entityType.GetQualifiedName())
                ?? new Config { TypeName = typeof(TConfig).GetQualifiedName(), EntityType = entityType.GetQualifiedName() };
            var detail = config.ConfigDetailList.FirstOrDefault() ?? new ConfigDetail { Category = DefaultCategory.Default.Id };
            if (detail.IsNew) config.ConfigDetailList.Add(detail);
            detail.Value = DomainJsonConvert.SerializeObject(value, ConfigValueSerializerSettings.Settings);
            RF.Save(config);
        }

        /// <summary>在应用下运行（编码段算法按应用模块的程序集查找）</summary>
        private static void WithApp(Action job)
        {
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.WCS.Module());
            var previous = AppRuntime.App;
            // The test app is installed only when no app is set. finally always puts back whatever
            // was there before, including null.
            if (previous == null) AppRuntime.App = app;
            try { job(); }
            finally { AppRuntime.App = previous; }
        }

        /// <summary>
        /// 收到暂存库位、需检验的一行收货明细，经 046 报检传到 QMS（服务启动时接上的两个监听），返回 QMS 生成的来料检验单
        /// </summary>
        private AsnDetail ReceiveAndSubmitForInspection(out IqcBill bill)
        {
            var unit = Saved(new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 });
            var item = Saved(new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial });
            // Links the item to a category as a POQuality relation.
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = 1, Type = CategoryType.POQuality });
            var warehouse = Saved(new Warehouse { Code = "W" + _key, Name = "W" + _key });
            var area = Saved(new StorageArea { Code = "A" + _key, Name = "A" + _key, WarehouseId = warehouse.Id, IsAllowManualGrounding = true });
            // The receiving location is marked temporary. The shelf is the putaway location that
            // the ASN line names as its second location.
            var dock = Saved(new StorageLocation { Code = "R" + _key, Name = "R" + _key, WarehouseId = warehouse.Id, AreaId = area.Id, IsTemporary = true });
            var shelf = Saved(new StorageLocation { Code = "S" + _key, Name = "S" + _key, WarehouseId = warehouse.Id, AreaId = area.Id });
            var supplier = Saved(new CYVIVO.CSM.Suppliers.Supplier { Code = "V" + _key, Name = "V" + _key });
            // Reuses the ASN function when one exists and creates it otherwise, so reruns on the
            // same database do not add another.
            var function = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetFunctionByType(OrderType.ASN)
                ?? Saved(new CYVIVO.Inventory.Transactions.Function { Code = OrderType.ASN.ToString(), Name = OrderType.ASN.ToString() });
            var transaction = Saved(new CYVIVO.Inventory.Transactions.Transaction { FunctionId = function.Id, Code = "T" + _key, Name = "T" + _key });
            // QMS 的正常检验方式、来料检验单号规则；WMS 报检传 QMS
            if (AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModes() == null)
                Saved(new InspectionMode { Code = "N" + _key, Name = InspectionItemController.NormalInspectionModeName });
            var numbers = AppRuntime.Service.Resolve<NumberRuleExtController>();
            // Each number rule is named and prefixed with the test key, so rules from different
            // runs stay distinct.
            SaveConfig<AsnIqcNoConfig>(typeof(AsnIqcInspection), new AsnIqcNoConfigValue { AsnIqcNoRuleId = numbers.CreateFormNoNumberRule("AI" + _key, "AI" + _key, 4).Id });
            SaveConfig<NoConfig>(typeof(IqcBill), new NoConfigValue { NumberRuleId = numbers.CreateFormNoNumberRule("IQ" + _key, "IQ" + _key, 4).Id });
            SaveConfig<AsnIqcQmsConfig>(typeof(AsnIqcInspection), new AsnIqcQmsConfigValue { AsnIqcQmsRule = true });
            // Each listener is unsubscribed before Start, so calling this helper again in one
            // process leaves it registered once rather than twice.
            AppRuntime.EventBus.Unsubscribe<ReceiveGoodsEvent>(CYVIVO.IQC.IqcEvents.IqcBillEventListener.Instance);
            CYVIVO.IQC.IqcEvents.IqcBillEventListener.Instance.Start();
            AppRuntime.EventBus.Unsubscribe<IqcBillEvent>(CYVIVO.WMS.Receipt.Events.AsnIqcEventListener.Instance);
            CYVIVO.WMS.Receipt.Events.AsnIqcEventListener.Instance.Start();

            var asn = new Asn { No = "ASN" + _key, OrderType = OrderType.ASN, WarehouseId = warehouse.Id, TransactionId = transaction.Id, SupplierId = supplier.Id };
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", ItemId = item.Id, Lot = "L" + _key, ExpectQty = 10, ActualQty = 10, ItemPackQty = 1, IsNeedIqc = true,
                ReceiveStorageLocationId = dock.Id, GroudingStorageLocationId = shelf.Id, Lpn = "*" });
            RF.Save(asn);
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            asnService.AuditAsn(new List<double> { asn.Id });
            // Release is called only when the audit did not already release the ASN.
            if (!RF.GetById<Asn>(asn.Id).IsRelease) asnService.ReleaseAsn(new List<double> { asn.Id }, 1, DateTime.Now);
            AppRuntime.Service.Resolve<AsnController>().CollectAsn(new List<double> { asn.Id }, false);
            var detail = RF.GetById<Asn>(asn.Id).AsnDetailList.Single();
            // Confirms that collection moved the line to Collect before it is submitted for
            // inspection.
            Assert.Equal(AsnState.Collect, detail.AsnState);

            AppRuntime.Service.Resolve<AsnIqcInspectionController>().InspectionAsnDetail(new List<double> { detail.Id });
            // The bill is looked up by ASN detail Id, and Single requires that exactly one IQC
            // bill was created for the line.
            bill = RF.Query<IqcBill>().Where(p => p.AsnDetailId == detail.Id).ToList().Single();
            // 检验项目（物料检验标准带出的一项定性项目）
            RF.Save(new IqcBillDetail { IqcBillId = bill.Id, InspectItemName = "外观", CheckTag = CheckTag.Qualitative });
            return detail;
        }

        /// <summary>检验员在 QMS 待检列表里打开检验单（开始检验），判定检验项目后提交（单据结果由项目结果得出）</summary>
        private static void Judge(IqcBill bill, InspectionResult result)
        {
            // Finds the pending bill by its number, and SaveIqcBill returns the editable info that
            // is then judged. Every detail gets the same result as the bill.
            var iqc = AppRuntime.Service.Resolve<IqcBillController>();
            var info = iqc.SaveIqcBill(iqc.GetIqcBillInfos(new InspBillQueryInfo { Keyword = bill.No }).InspBillList.Single());
            info.InspectionResult = result;
            info.DetailList.ForEach(p => p.InspectionResult = result);
            // 不合格的项目记下缺陷
            if (result == InspectionResult.Fail)
                info.DetailList.ForEach(p => p.DefectIdList = new List<double> { Saved(new CYVIVO.Defects.Defect { Code = "D" + bill.No, Description = "划伤" }).Id });
            iqc.SumbitIqcBill(info);
        }

        /// <summary>
        /// Reads the WMS inspection record of one ASN line; Single requires exactly one.
        /// </summary>
        private static AsnIqcInspection IqcOf(AsnDetail detail)
            => AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetAsnIqcInspections(new List<double> { detail.Id }).Single();

        [Fact]
        public void An_asn_line_submitted_for_inspection_gets_the_pass_of_its_iqc_bill_and_is_not_judged_twice() => WithApp(() =>
        {
            var detail = ReceiveAndSubmitForInspection(out var bill);
            // Right after submission the record is only submitted (BeSubmmited), not yet
            // inspected.
            Assert.Equal(QuaInspectionState.BeSubmmited, IqcOf(detail).QuaInspectionState);

            Judge(bill, InspectionResult.Pass);

            var judged = IqcOf(detail);
            Assert.Equal(QuaInspectionState.QuaInspection, judged.QuaInspectionState);
            // On a pass, all 10 received units count as qualified.
            Assert.Equal(10m, judged.QualifiedQty);
            var line = RF.GetById<AsnDetail>(detail.Id);
            Assert.Equal(QuaInspectionState.QuaInspection, line.QuaInspectionState);
            Assert.Equal(InspectionResult.Pass, line.InspectionResult);
            Assert.Equal(10m, line.QualifiedQty);

            // A second QuaInspection on a record that is already inspected must be refused with
            // the message "IQC bill already inspected, cannot inspect again".
            var again = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<AsnIqcInspectionController>().QuaInspection(judged));
            Assert.Equal("IQC检验单已质检,不能再质检!", again.Message);
        });

        /// <summary>
        /// 启用 101 的不合格审核流程（单据信息 → 处理人给出处理意见 → 回写单据），引擎与各模块（含 037 的不合格 PDCA 报告）的服务按服务端的做法登记
        /// </summary>
        private Employee PublishUnqualifiedAuditFlow()
        {
            // Unlike WithApp, this replaces the app outright. The calling test restores the
            // previous app in its finally.
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.AspNetCore.WorkFlow.Module());
            AppRuntime.App = app;
            AppRuntime.Service.AddElsa(elsa => elsa.AddActivitiesFromCyvivoModule());
            new CYVIVO.WorkFlow.Module().Initialize(app);
            new CYVIVO.QMS.WorkFlow.Module().Initialize(app);
            new CYVIVO.PDCA.Module().Initialize(app);
            // Both events are unsubscribed before Start, so the listener is not left registered
            // twice.
            AppRuntime.EventBus.Unsubscribe<ProcessingOpinionDoneEvent>(CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance);
            AppRuntime.EventBus.Unsubscribe<FinishAuditDoneEvent>(CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance);
            CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance.Start();
            var numbers = AppRuntime.Service.Resolve<NumberRuleExtController>();
            SaveConfig<NoConfig>(typeof(FlowDefinition), new NoConfigValue { NumberRuleId = numbers.CreateFormNoNumberRule("WF" + _key, "WF" + _key, 4).Id });
            SaveConfig<NoConfig>(typeof(CYVIVO.PDCA.Report.Improvement), new NoConfigValue { NumberRuleId = numbers.CreateFormNoNumberRule("PD" + _key, "PD" + _key, 4).Id });
            var handler = Saved(new Employee { Code = "H" + _key, Name = "审理人" + _key });

            // Builds an activity property whose value is given as a literal expression.
            ActivityDefinitionProperty Literal(string name, string value) => new ActivityDefinitionProperty { Name = name, Expressions = { ["Literal"] = value } };
            var publisher = AppRuntime.Service.Resolve<IWorkflowPublisher>();
            var definition = publisher.New();
            // The flow is init for IQC bills, then the opinion step assigned to the handler as a
            // person, then finish. Each step is linked to the next on the Done outcome.
            definition.Activities.Add(new ActivityDefinition { Id = "init", Type = nameof(InitAudit), Properties = { Literal("billInspType", nameof(CYVIVO.Core.Inspections.InspectionType.IQC)) } });
            definition.Activities.Add(new ActivityDefinition { Id = "opinion", Type = nameof(ProcessingOpinion), DisplayName = "处理意见",
                Properties = { Literal("handler", JsonConvert.SerializeObject(new[] { new OrganizationalUnit { Id = handler.Id, DataType = OrganizationalUnitType.Person } })) } });
            definition.Activities.Add(new ActivityDefinition { Id = "finish", Type = nameof(FinishAudit) });
            definition.Connections.Add(new ConnectionDefinition("init", "opinion", Elsa.OutcomeNames.Done));
            definition.Connections.Add(new ConnectionDefinition("opinion", "finish", Elsa.OutcomeNames.Done));
            // Cancels every active definition in the QMS bill-audit category, so the definition
            // saved below is the only active one there.
            foreach (var old in RF.Query<FlowDefinition>().Where(p => p.CategoryName == QmsBillAuditCategory.CategoryName && !p.IsCancel).ToList())
            {
                old.IsCancel = true;
                RF.Save(old);
            }
            RF.Save(new FlowDefinition { Name = "WF" + _key, DefinitionId = definition.DefinitionId, CategoryName = QmsBillAuditCategory.CategoryName, State = State.Enable,
                CategoryConfig = new QmsBillAuditConfig { InspectionType = CYVIVO.Core.Inspections.InspectionType.IQC }.ToConfigJson() });
            // Publishing is awaited synchronously, so the flow is ready before any bill fails.
            publisher.PublishAsync(definition).Wait();
            return handler;
        }

        [Fact]
        public void The_fail_of_an_iqc_bill_reaches_the_asn_line_with_the_decision_of_its_unqualified_audit()
        {
            // Both are changed below, by the flow setup and by the handler login, and are put back
            // in finally.
            var previous = AppRuntime.App;
            var principal = AppRuntime.Principal;
            try
            {
                var handler = PublishUnqualifiedAuditFlow();
                var detail = ReceiveAndSubmitForInspection(out var bill);
                // 审理人有单据所在仓库的权限
                RF.Save(new WarehouseEmployee { WarehouseId = bill.WarehouseId.Value, EmployeeId = handler.Id });
                Judge(bill, InspectionResult.Fail);
                // 不合格：结果等审核，WMS 仍是已报检
                Assert.Equal(QuaInspectionState.BeSubmmited, IqcOf(detail).QuaInspectionState);

                // The failed bill holds its audit record's id. The flow instance is found with
                // that id as its source, and the instance's single opinion task must belong to the
                // handler.
                var auditId = RF.GetById<IqcBill>(bill.Id).FailedListAuditId.Value;
                var instance = RF.Query<FlowInstance>().Where(p => p.SourceId == auditId.ToString()).ToList().Single();
                var task = RF.Query<FlowTask>().Where(p => p.FlowInstanceId == instance.Id && p.ActivityId == "opinion").ToList().Single();
                Assert.Equal(handler.Id, task.HandlerId);
                // 审理人登录后提交处理方式
                AppRuntime.Principal = new DataPortalPrincipal(handler.Id, handler.Id, handler.Name);
                // Receipt is submitted as the process mode, with the memo "concession acceptance".
                AppRuntime.Service.Resolve<FailedAuditApiController>().ProcessModeSubmit(new ProcessModeDto { TaskId = task.Id, ProcessMode = ProcessMode.Receipt, Memo = "让步接收" });

                // The submission completes the flow and sends the decision to the WMS record: all
                // 10 units become unqualified, the line keeps Fail, and both the record and the
                // line carry Receipt.
                Assert.Equal(WorkFlowStatus.Complete, RF.GetById<FlowInstance>(instance.Id).WorkFlowStatus);
                var judged = IqcOf(detail);
                Assert.Equal(QuaInspectionState.QuaInspection, judged.QuaInspectionState);
                Assert.Equal(ProcessMode.Receipt, judged.QuaInspectionProcess);
                Assert.Equal(10m, judged.UnQualifiedQty);
                var line = RF.GetById<AsnDetail>(detail.Id);
                Assert.Equal(QuaInspectionState.QuaInspection, line.QuaInspectionState);
                Assert.Equal(InspectionResult.Fail, line.InspectionResult);
                Assert.Equal(ProcessMode.Receipt, line.QuaInspectionProcess);
            }
            finally { AppRuntime.App = previous; AppRuntime.Principal = principal; }
        }

        [Fact]
        public void Iqc_pass_rate_analysis_keeps_to_the_chosen_day_and_dates_a_year_by_its_months()
        {
            // Saves one report row whose fail count is total minus pass.
            void Row(int year, int month, int day, int pass, int total)
                => RF.Save(new PrepareDataForIqcBillReport { Year = year, Month = month, Day = day, InspectionDate = new DateTime(year, month, day), PassQty = pass, FailQty = total - pass, TotalQty = total });
            // The rates are 9/10 = 0.9 on 1991-03-05, 1/10 on 1991-03-06 and 4/5 on 1992-11-02.
            Row(1991, 3, 5, 9, 10);
            Row(1991, 3, 6, 1, 10);
            Row(1992, 11, 2, 4, 5);
            var iqc = AppRuntime.Service.Resolve<IqcBillController>();

            // 按日同比：只取所选那一天
            var day = Assert.Single(iqc.GetInspBillRateCompareInfo(new InspBillRateDateType { Type = AnalysisTimeType.Day, Year = 1991, Month = 3, Day = 5 }).RateComplareList);
            // Only March 5 comes back, with its rate of 0.9 compared to three decimal places.
            Assert.Equal(new DateTime(1991, 3, 5), day.Date);
            Assert.Equal(0.9, day.Rate, 3);

            // 按年的合格率趋势，界面上还留着先前选的月份：点仍按月
            var month = Assert.Single(iqc.GetInspBillRate(new InspBillRateDateType { Type = AnalysisTimeType.Year, Year = 1992, Month = 2 }).RateInfoList);
            // The single 1992 point is dated the first of November, the month of its row, and the
            // February passed in is ignored.
            Assert.Equal(new DateTime(1992, 11, 1), month.AdmittedDate);
        }

        [Fact]
        public void A_key_inspection_item_failing_again_keeps_its_one_record_and_saves_the_count()
        {
            var unit = Saved(new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 });
            var item = Saved(new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial });
            // An existing record for this item, mode 1 and inspection item 7 has a count of 2.
            RF.Save(new IqcBillKeyInspItem { ItemId = item.Id, InspectionModeId = 1, InspectionItemId = 7, CumulativeQty = 2 });
            var bill = new IqcBill { ItemId = item.Id, InspectionModeId = 1 };
            // The unsaved bill fails inspection item 7 again.
            bill.DetailList.Add(new IqcBillDetail { StandardInspectItemId = 7, InspectionResult = InspectionResult.Fail });

            AppRuntime.Service.Resolve<IqcBillController>().KeyInspItemWarning(bill);

            // The item still has exactly one record, and after the warning its stored count is 1.
            var record = Assert.Single(RF.Query<IqcBillKeyInspItem>().Where(p => p.ItemId == item.Id).ToList());
            Assert.Equal(1, record.CumulativeQty);
        }

        [Fact]
        public void A_pda_feed_scan_saves_its_feed_record_waiting_for_review_without_a_reviewer()
        {
            // 物料（质量类别的投料规则只校验）、工单 BOM、工序与通知单（上料放行）、线边的物料标签
            var unit = Saved(new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 });
            var item = Saved(new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial, MrpPerson = "A01" });
            var category = Saved(new ItemCategory { Code = "C" + _key, Name = "C" + _key });
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = category.Id, Type = CategoryType.QualityType });
            // The feed rule on the item's quality category is only-check.
            RF.Save(new CYVIVO.MES.ItemCateFeedRules.ItemCateFeedRule { SmallCategoryId = category.Id, AcqMethod = CYVIVO.MES.ItemCateFeedRules.AcqMethodEnum.OnlyCheck });
            var workOrder = Saved(new CYVIVO.MES.WorkOrders.WorkOrder { No = "WO" + _key, OrderQty = 10, PlanQty = 10, PlanBeginDate = DateTime.Today, PlanEndDate = DateTime.Today });
            RF.Save(new CYVIVO.MES.WorkOrders.WorkOrderBom { WorkOrderId = workOrder.Id, ItemId = item.Id, RequireQty = 8 });
            var process = Saved(new CYVIVO.Core.Processs.Process { Code = "P" + _key, Name = "工序" + _key, PrimaryName = CYVIVO.Core.Processs.Enums.ProcessNameEnum.Other });
            // LoadingRelTag is set on the note.
            var note = Saved(new CYVIVO.MES.ProductionNotes.ProductionNote { No = "PN" + _key, ProcessId = process.Id, LoadingRelTag = true });
            var silkNote = Saved(new CYVIVO.MES.SilkWorkOrders.SilkWOProdNote { ProductionNoteId = note.Id, WorkOrderId = workOrder.Id });
            // The label holds 3 of the item in lot LOT plus the key, so scanning it should feed
            // those 3.
            RF.Save(new CYVIVO.Packages.ItemLabels.ItemLabel { Label = "L" + _key, ItemId = item.Id, Qty = 3, Lot = "LOT" + _key });

            // Scans the label against the silk work-order note. The single returned entry must
            // carry the label's 3.
            var fed = AppRuntime.Service.Resolve<CYVIVO.MES.LoadingCollections.PdaCollectionController>().CollectionProdNoteLabel("L" + _key, silkNote.Id, 1, 0);

            Assert.Equal(3m, Assert.Single(fed).Qty);
            var record = RF.Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == note.Id && p.ComponentId == item.Id).ToList().Single();
            // The record waits for checking and has no checker set.
            Assert.Equal(CheckStateEnum.WaitCheck, record.CheckState);
            Assert.Null(record.ChecktorId);
            Assert.Equal(3m, record.FeedQty);
        }
    }
}
