/*
 * Integration tests that run services under a test app built from server modules and a
 * configuration made of the published appsettings.json plus overrides, then check the rows those
 * services leave in the database. A shared Lazy migrates the tables once per process. Each
 * instance pins a fixed principal and inventory organisation in the constructor and restores the
 * previous pair in Dispose. The scenarios cover a realtime-inventory sync feeding an MRP run,
 * module configs declared by parts, dispatch tasks looked up for a work order, a proof task
 * grabbed with the caching module loaded, and an audit-trail job reading logs from the stub log
 * server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.APS.Kitting.RealtimeInventorys;
using CYVIVO.APS.Kitting.StockPlans;
using CYVIVO.APS.Simulations.ReportViewModels;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Common.Schdules;
using CYVIVO.Configuration;
using CYVIVO.Core.DispatchTasks;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.LogData;
using CYVIVO.MED.Core.AuditTrails;
using CYVIVO.MED.Job.AuditTrails;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Proofs;
using CYVIVO.MES.TaskManagement.Proofs.Controllers;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.Warehouses;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 部件编在一个程序集中时的连接：按程序集找部件（MRP 的收集点、模块配置）、接口的实现（派工任务单、实时库存）、
    /// 设置文件中的 Redis 与作业读取的设置
    /// </summary>
    [Collection("DataTests")]
    public class OneAssemblyJoinsTests : IDisposable
    {
        /// <summary>
        /// Being Lazy, the migration runs once for every test of this class. Besides the part
        /// tables, it migrates into the master database every mapped entity type from the assembly
        /// of DomainModule.
        /// </summary>
        private static readonly Lazy<bool> Tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Assembly == typeof(CYVIVO.Modules.DomainModule).Assembly));
            return true;
        });

        /// <summary>
        /// Eight hex characters of a new GUID are appended to codes so the rows a test saves do not
        /// collide with rows left by earlier runs.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures the principal and
        /// inventory organisation before the constructor overwrites them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public OneAssemblyJoinsTests()
        {
            // Reading Value forces the one-time migration before any test saves rows.
            _ = Tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        /// <summary>
        /// Restores both ambient values so the next test in the DataTests collection starts from
        /// the state it found.
        /// </summary>
        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>在服务端的模块与给定设置下运行（设置为发布的 appsettings.json 加上 overrides）</summary>
        private static void WithServerModules(Action action, IDictionary<string, string> overrides = null, params Modules.DomainModule[] modules)
        {
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.MES.Module());
            // Extra modules are initialised against the app before being added, while the MES
            // module is added without that call.
            foreach (var module in modules) { module.Initialize(app); app.Modules.Add(module); }
            // The app and the config are both ambient. This tuple keeps the previous pair so the
            // finally can restore them even if the action throws.
            var previous = (AppRuntime.App, AppRuntime.Config);
            AppRuntime.App = app;
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
                .AddInMemoryCollection(overrides ?? new Dictionary<string, string>()).Build());
            try
            {
                // InitializeAll runs inside the try, so a failure there still restores the
                // previous app and config.
                app.InitializeAll();
                action();
            }
            finally { (AppRuntime.App, AppRuntime.Config) = previous; }
        }

        private Item NewItem()
        {
            // The unit is saved first because the item refers to it through UnitId. Both codes
            // carry the tag.
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "物料" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        [Fact]
        public void The_realtime_inventory_sync_takes_the_warehouse_onhand_and_an_mrp_run_allocates_the_min_stock_demand_from_it()
        {
            var item = NewItem();
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "原料仓" + _tag };
            RF.Save(warehouse);
            RF.Save(new LotLpnOnhand { ItemId = item.Id, WarehouseId = warehouse.Id, Qty = 30, AvailableQty = 30 });
            RF.Save(new StockPlan { ItemId = item.Id, MinStock = 10, SafeStock = 20 });
            var project = new MrpAssignProject { Code = "P" + _tag, Name = "方案" + _tag };
            // One step with execute number 1 takes its demand from stock plans and its supply from
            // realtime inventory, which are the two sources set up above.
            project.MrpAssignProjectDetailList.Add(new MrpAssignProjectDetail { ExecuteNo = 1, DemandRange = "库存计划", SupplyRange = "实时库存" });
            RF.Save(project);

            // This is assigned inside the lambda, and the returned report id filters the demand
            // rows afterwards.
            double reportId = 0;
            WithServerModules(() =>
            {
                // The sync must run before the MRP execution so that the realtime inventory
                // already holds the 30 units of onhand.
                AppRuntime.Service.Resolve<RealtimeInventoryService>().SyncRealtimeInventory();
                reportId = AppRuntime.Service.Resolve<MrpAssignReportService>().MrpAssignExecute(project.Id, DateTime.Today.AddDays(30), false);
            });

            var inventory = RF.Query<RealtimeInventory>().Where(p => p.ItemId == item.Id).ToList().Single();
            // Expects one inventory row of type Inv with the 30 available units from the onhand,
            // in the saved warehouse.
            Assert.Equal((RealtimeInventoryType.Inv, 30m, warehouse.Id), (inventory.RealtimeInventoryType, inventory.AvailableQty, inventory.WarehouseId.Value));
            var demand = RF.Query<MrpAssignDemandDetail>().Where(p => p.MrpAssignReportId == reportId && p.ItemId == item.Id).ToList().Single();
            // With MinStock 10 and 30 units available, the demand is 10 and all 10 units are
            // kitted.
            Assert.Equal((10m, 10m), (demand.DemandQty, demand.KittingQty));
        }

        [Fact]
        public void The_module_config_list_holds_the_configs_the_parts_declare()
        {
            // The static dictionary is shared across tests. It is emptied here so the list read
            // below depends only on the modules set up for this call.
            ModuleConfigRepository.DicModuleConfigList = new Dictionary<EntityList<ModuleConfig>, int?>();
            EntityList configs = null;
            WithServerModules(() => configs = RF.Find<ModuleConfig>().GetAll(null, null));

            // The IQC bill Andon config must appear, bound to the qualified type name of IqcBill.
            Assert.Contains(configs.Cast<ModuleConfig>(), c => c.Config is CYVIVO.Andon.Andons.Configs.IqcBillAndonConfig
                && c.EntityType == typeof(CYVIVO.IQC.IqcBills.IqcBill).GetQualifiedName());
        }

        [Fact]
        public void A_simulation_time_range_loads_and_the_release_checks_get_the_dispatch_tasks_of_a_work_order()
        {
            // Work order 42 is a fixed id. The merged status is what the lookup below must report
            // back as an int.
            var task = new DispatchTask { No = "D" + _tag, WorkOrderId = 42, MergedStatus = MergedStatus.Merged };
            RF.Save(task);
            var criteria = new PlanOutPutDailyCriteria { PlanDate = new DateRange { BeginValue = DateTime.Today, EndValue = DateTime.Today.AddDays(2) } };

            // Only the time-range load runs under the server modules. The work-order lookup after
            // it runs under whatever app is current.
            WithServerModules(() => Assert.NotNull(AppRuntime.Service.Resolve<PlanOutPutDailyController>().GetPlanOutPutTable(criteria)));

            var infos = AppRuntime.Service.Resolve<IWorkOrderTask>().WorkOrderTask(new[] { new WorkOrderInfo { WorkOrderId = 42 } });
            Assert.Contains(infos, i => i.No == task.No && i.WorkOrderId == 42 && i.MergedStatus == (int)MergedStatus.Merged);
        }

        [Fact]
        public void A_proof_task_is_grabbed_under_the_redis_lock_of_the_configured_redis()
        {
            var task = new ProofTask { No = "PF" + _tag, Status = ProofTaskStatus.Issued, ItemName = "样品", Applicant = "张三", ApplicantQty = 1, IssueTime = DateTime.Now };
            RF.Save(task);
            // The memory and distributed caches are captured before the caching module is
            // initialised. The finally puts them back so later tests do not keep the caches that
            // module installs.
            var cache = new CacheService();
            var (memory, distributed) = (cache.MemoryCache, cache.DistributedCache);
            try
            {
                // Passing the caching module means it is initialised and added alongside MES. The
                // null argument keeps the published settings without overrides.
                WithServerModules(() => AppRuntime.Service.Resolve<ProofController>().GrabOrder(task.Id), null, new CYVIVO.Caches.Module());
            }
            finally { cache.SetCache(memory, distributed); }

            var grabbed = RF.Query<ProofTask>().Where(p => p.Id == task.Id).ToList().Single();
            // Grabbing moves the task from Issued to Executing and records the current identity as
            // the grabbing employee.
            Assert.Equal((ProofTaskStatus.Executing, (double?)AppRuntime.IdentityId), (grabbed.Status, grabbed.SnatchOrderEmpId));
        }

        [Fact]
        public void The_audit_trail_job_copies_the_audit_log_of_the_configured_environment()
        {
            // 审计日志经 log4net 与日志管道进入替身的 Elasticsearch（stubs/OutsideServers），作业从那里按环境查出
            WithServerModules(() =>
            {
                OutsideServer.StartLogging();
                LogServiceFactory.LogService.Add(new AuditItem
                {
                    Content = "保存物料" + _tag, User = "张三", MainModuleName = "物料", CommandName = "保存", TraceId = _tag, Type = AuditLogType.Command, LogTime = DateTime.Now,
                });
                var criteria = new AuditItemCriteria { TraceId = _tag, PageNumber = 1, PageSize = 10, OrderInfos = new List<OrderInfo>() };
                // Polls until the item is searchable, because it reaches Elasticsearch through the
                // log pipeline rather than on the Add call. A job run before that point would find
                // nothing to copy.
                Assert.True(OutsideServer.WaitFor(() => new CYVIVO.Log.LogService().GetAuditItemList(criteria).Total == 1));

                // The job context carries inventory organisation 1 and identity 2, which match the
                // principal set in the constructor.
                new AuditTrailRunJob().Execute(new JobContext { Key = "audit" + _tag, JobClass = typeof(AuditTrailRunJob).AssemblyQualifiedName, InvOrg = 1, IdentityId = 2 });
            }, new Dictionary<string, string> { ["Elasticsearch:Url"] = OutsideServer.Url + "es/" });

            var trail = RF.Query<AuditTrail>().Where(p => p.TraceId == _tag).ToList().Single();
            // The trail copies the content, user and module name of the audit item into its
            // Content, Operater and ModuleLabel fields.
            Assert.Equal(("保存物料" + _tag, "张三", "物料"), (trail.Content, trail.Operater, trail.ModuleLabel));
        }
    }
}
