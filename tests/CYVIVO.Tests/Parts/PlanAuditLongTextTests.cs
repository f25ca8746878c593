/*
 * Runs three end-to-end flows on a migrated database, with a fixed logged-in user and inventory
 * organisation 1. Saved plan tasks must come back from the simulation for the same resource and
 * time window. Three kinds of change to one unit must reach the audit trail through the entity log
 * and the OutsideServer endpoints. A six-row Feishu sync must bind every row and log the full
 * response. Migration and entity-log start-up run once per process through Lazy values; the user
 * and organisation are set for each test and restored on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Simulations.PlanManageViewModels;
using CYVIVO.APS.Simulations.PlanTasks;
using CYVIVO.Common.Schdules;
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.FeiShu.Trancefer.Category;
using CYVIVO.FeiShu.Trancefer.Job;
using CYVIVO.FeiShu.Trancefer.Log;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.Items;
using CYVIVO.LogData;
using CYVIVO.MED.Core.AuditTrails;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 新用户在新库上经部件的控制器做的事：计划员保存的计划任务进入 APS 模拟；实体的新增、修改与按条件修改在审计追踪中各是其操作；
    /// 飞书同步的长应答记入接口日志
    /// </summary>
    [Collection("DataTests")]
    public class PlanAuditLongTextTests : IDisposable
    {
        /// <summary>
        /// Migrating with no roots only sets the "master" connection, and the second call builds
        /// every mapped entity table; as a static Lazy, it runs once for the whole class.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>079 的模块按设置 Log.EnableEntityLog 登记实体提交的日志并启动其写入（在服务器上由启动时的模块初始化做）</summary>
        private static readonly Lazy<bool> _entityLog = new Lazy<bool>(() =>
        {
            // The module is initialised inside WithSettings, with entity logging switched on.
            OutsideServer.WithSettings(new Dictionary<string, string> { ["Log.EnableEntityLog"] = "true" }, () => new CYVIVO.Diagnostics.Module().Initialize(new RepositoryMapping.TestApp()));
            return true;
        });

        /// <summary>
        /// This random key serves as code, trace id and table suffix, so runs against the same
        /// database don't collide.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initialisers run before the constructor body overwrites both values, so Dispose
        /// can put back the caller's principal and organisation.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public PlanAuditLongTextTests()
        {
            // Reading the value forces the one-time migration before any test body runs.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        [Fact]
        public void Plan_tasks_saved_by_the_planner_are_seen_by_the_simulation()
        {
            var unit = new Unit { Code = _key, Name = "个" };
            RF.Save(unit);
            var item = new Item { Code = _key, Name = "草坪", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var type = new ProcessTechType { Code = _key, Name = "簇绒" };
            RF.Save(type);
            var tech = new ProcessTech { Code = _key, Name = "簇绒", ProcessTechTypeId = type.Id };
            RF.Save(tech);
            var order = new ProductOrder { Code = _key, Qty = 10, Priority = 1, ItemId = item.Id, RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);
            var step = new ProcessTechOrder { Code = "PT" + _key, Qty = 10, ProductOrderId = order.Id, ProcessTechId = tech.Id, ProcessTechItemId = item.Id, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(step);
            var line = new WipResource { Code = "R" + _key, Name = "一号线", Qty = 1, ResourceState = ResourceState.Enabled, ProcessTechTypeId = type.Id };
            RF.Save(line);
            // The task starts 30 days ahead at 08:00 and lasts four hours, so the query window
            // from one day before to one day after contains it.
            var start = DateTime.Today.AddDays(30).AddHours(8);
            var model = new PlanManageViewModel { PlanNo = "PN" + _key, ProductOrderId = order.Id, ProductOrderQty = 10, ProcessTechOrderId = step.Id, ProcessTechOrderQty = 10,
                ResourceId = line.Id, StartTime = start, EndTime = start.AddHours(4), UnArrageQty = 10, PlanAmount = 10 };

            // Saving should create a plan task with one detail for the process-tech order; the
            // test finds that detail by its ProcessTechTaskId.
            AppRuntime.Service.Resolve<PlanManageViewModelController>().SaveTasks(new EntityList<PlanManageViewModel> { model });

            var tasks = AppRuntime.Service.Resolve<SimulationController>().GetTaskPlan(start.AddDays(-1), start.AddDays(1), new List<double> { line.Id });

            var saved = RF.Query<PlanTaskDetail>().Where(d => d.ProcessTechTaskId == step.Id).ToList().Single();
            var task = Assert.Single(tasks);
            // The simulation's task and detail ids must equal the stored PlanTaskId and detail id,
            // tying what the simulation shows to what was saved.
            Assert.Equal(saved.PlanTaskId, task.ID);
            Assert.Equal(line.Code, task.ResourceCode);
            var detail = Assert.Single(task.Details);
            Assert.Equal(saved.Id, detail.ID);
            Assert.Equal(10d, detail.PlanAmount);
            Assert.Equal(order.Code, detail.ProductOrderCode);
            Assert.Equal(tech.Code, detail.ProcessTechCode);
        }

        [Fact]
        public void An_entity_added_changed_and_changed_by_condition_is_an_add_a_modify_and_a_batch_modify_in_the_audit_trail()
        {
            // Logging is started first, and the Lazy initialises the entity-log module at most
            // once per process.
            OutsideServer.StartLogging();
            _ = _entityLog.Value;
            var unit = new Unit { Code = "U" + _key, Name = "个" };
            // Changes made while the trace id is set carry this key, which the log and trail
            // queries below filter on; it is cleared afterwards so later work is not tagged.
            LogContext.TraceId = _key;
            RF.Save(unit);
            unit.Name = "只";
            RF.Save(unit);
            // This condition-based update does not go through the loaded entity, and the trail
            // must record it as a batch modify.
            DB.Update<Unit>().Set(p => p.Name, "枚").Where(p => p.Id == unit.Id).Execute();
            LogContext.TraceId = null;

            OutsideServer.WithSettings(new Dictionary<string, string> { ["Elasticsearch:Url"] = OutsideServer.Url + "es/" }, () =>
            {
                // 实体日志经 log4net 与日志管道进入替身的 Elasticsearch；审计日志在它之后写入（管道已在收）
                var entities = new EntityLogCriteria { TraceId = _key, PageNumber = 1, PageSize = 10, OrderInfos = new List<OrderInfo>() };
                // The test polls until all three entity logs can be found before adding the audit
                // item.
                Assert.True(OutsideServer.WaitFor(() => LogServiceFactory.LogService.GetEntityLogList(entities).Total == 3));
                // The audit item shares the trace id, which the trail job uses to group it with
                // the three entity logs.
                LogServiceFactory.LogService.Add(new AuditItem { Content = "保存单位" + _key, User = "张三", MainModuleName = "单位", CommandName = "保存", TraceId = _key, Type = AuditLogType.Command, LogTime = DateTime.Now });
                var items = new AuditItemCriteria { TraceId = _key, PageNumber = 1, PageSize = 10, OrderInfos = new List<OrderInfo>() };
                Assert.True(OutsideServer.WaitFor(() => LogServiceFactory.LogService.GetAuditItemList(items).Total == 1));
                // The trail job runs while the Elasticsearch URL is set, so it reads the same
                // store the logs were written to.
                AppRuntime.Service.Resolve<AuditTrailController>().JobSetAuditTrail();
            });

            var trail = RF.Query<AuditTrail>().Where(p => p.TraceId == _key).ToList().Single();
            var view = RF.Query<AuditTrailModuleView>().Where(p => p.AuditTrailId == trail.Id).ToList().Single();
            var changes = RF.Query<DetailInModuleView>().Where(p => p.AuditTrailModuleViewId == view.Id).ToList();
            // Ordering by enum value makes the comparison independent of the order in which
            // details were stored.
            Assert.Equal(new[] { OperationType.Add, OperationType.Modify, OperationType.BatchModify }, changes.Select(c => c.OperationType).OrderBy(t => t));
        }

        [Fact]
        public void The_long_answer_of_a_six_row_feishu_sync_is_logged_and_the_rows_stay_bound()
        {
            // 接口日志表照新库上建出的样子重建（旧库中的列可能是此前的类型）
            using (var db = DbAccesserFactory.Create(RF.Find<SmomFeishuApiLog>().DbSetting)) db.ExecuteNonQuery("DROP TABLE IF EXISTS SMOM_FEISHU_API_LOG");
            // The table is recreated under the database setting that the entity is mapped to,
            // which need not be "master".
            DbMigrationRunner.MigrateTables(DbMigrationRunner.GetDbSettingName(typeof(SmomFeishuApiLog)), new[] { typeof(SmomFeishuApiLog) });
            // Six rows go into a uniquely named table on the MES connection; that name becomes the
            // sync config's view.
            var table = "feishu_six_" + _key;
            using (var db = DbAccesserFactory.Create("MES"))
            {
                db.ExecuteNonQuery("CREATE TABLE " + table + " (ID INT, NAME VARCHAR(50), UPDATE_DATE DATETIME)");
                // Row i gets ID i, a name ending in i, and an UPDATE_DATE one day ahead.
                for (var i = 1; i <= 6; i++) db.ExecuteNonQuery("INSERT INTO " + table + " VALUES (" + i + ", '草坪" + i + "', DATE_ADD(NOW(), INTERVAL 1 DAY))");
            }
            // The finally block drops the scratch table even when an assertion fails.
            try
            {
                var config = new SmomFeishuSyncConfig
                {
                    ConfigName = "回传" + _key, ViewName = table, FeishuAppId = "cli_cyvivo", FeishuAppSecret = "cyvivo",
                    FeishuAppToken = "app" + _key, FeishuTableId = "tbl" + _key, SyncType = SyncTypeCategory.Scheduled, Status = StatusCategory.Enable,
                };
                RF.Save(config);
                RF.Save(new SmomFeishuFieldMapping { ConfigId = config.Id, SourceField = "ID", TargetField = "id", FieldType = FieldTypeCategory.Number, IsRequired = IsRequiredCategory.Yes });
                RF.Save(new SmomFeishuFieldMapping { ConfigId = config.Id, SourceField = "NAME", TargetField = "名称", FieldType = FieldTypeCategory.Text, IsRequired = IsRequiredCategory.No });

                // The Feishu base URL points at OutsideServer for this run only; IdentityId 2
                // matches the logged-in user's id.
                OutsideServer.WithSettings(new Dictionary<string, string> { ["FeiShu:BaseUrl"] = OutsideServer.Url + "feishu/open-apis/" },
                    () => new TransimitToFeiShuJob().Execute(new JobContext { Key = "feishu" + _key, JobClass = typeof(TransimitToFeiShuJob).AssemblyQualifiedName, InvOrg = 1, IdentityId = 2 }));

                // One bind per source row shows that all six rows were recorded as synced.
                Assert.Equal(6, RF.Query<SmomFeishuBind>().Where(p => p.SyncConfigId == config.Id).Count());
                // Exactly one add-log must exist for this config, and its stored response body
                // must still parse as JSON holding all six records.
                var log = RF.Query<SmomFeishuApiLog>().Where(p => p.InterfaceType == config.ConfigName && p.OperaStatus == OperationStatusCategory.Add).ToList().Single();
                Assert.Equal(6, ((JArray)JObject.Parse(log.ResponseBody)["data"]["records"]).Count);
            }
            finally
            {
                using (var db = DbAccesserFactory.Create("MES")) db.ExecuteNonQuery("DROP TABLE " + table);
            }
        }
    }
}

