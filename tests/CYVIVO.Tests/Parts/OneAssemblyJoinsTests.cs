using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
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
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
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
        private static readonly Lazy<bool> Tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Assembly == typeof(CYVIVO.Modules.DomainModule).Assembly));
            return true;
        });

        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public OneAssemblyJoinsTests()
        {
            _ = Tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>在服务端的模块与给定设置下运行（设置为发布的 appsettings.json 加上 overrides）</summary>
        private static void WithServerModules(Action action, IDictionary<string, string> overrides = null, params Modules.DomainModule[] modules)
        {
            var app = new Plat6.P6App();
            app.Modules.Add(new CYVIVO.MES.Module());
            foreach (var module in modules) { module.Initialize(app); app.Modules.Add(module); }
            var previous = (AppRuntime.App, AppRuntime.Config);
            AppRuntime.App = app;
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
                .AddInMemoryCollection(overrides ?? new Dictionary<string, string>()).Build());
            try
            {
                app.InitializeAll();
                action();
            }
            finally { (AppRuntime.App, AppRuntime.Config) = previous; }
        }

        private Item NewItem()
        {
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
            project.MrpAssignProjectDetailList.Add(new MrpAssignProjectDetail { ExecuteNo = 1, DemandRange = "库存计划", SupplyRange = "实时库存" });
            RF.Save(project);

            double reportId = 0;
            WithServerModules(() =>
            {
                AppRuntime.Service.Resolve<RealtimeInventoryService>().SyncRealtimeInventory();
                reportId = AppRuntime.Service.Resolve<MrpAssignReportService>().MrpAssignExecute(project.Id, DateTime.Today.AddDays(30), false);
            });

            var inventory = RF.Query<RealtimeInventory>().Where(p => p.ItemId == item.Id).ToList().Single();
            Assert.Equal((RealtimeInventoryType.Inv, 30m, warehouse.Id), (inventory.RealtimeInventoryType, inventory.AvailableQty, inventory.WarehouseId.Value));
            var demand = RF.Query<MrpAssignDemandDetail>().Where(p => p.MrpAssignReportId == reportId && p.ItemId == item.Id).ToList().Single();
            Assert.Equal((10m, 10m), (demand.DemandQty, demand.KittingQty));
        }

        [Fact]
        public void The_module_config_list_holds_the_configs_the_parts_declare()
        {
            ModuleConfigRepository.DicModuleConfigList = new Dictionary<EntityList<ModuleConfig>, int?>();
            EntityList configs = null;
            WithServerModules(() => configs = RF.Find<ModuleConfig>().GetAll(null, null));

            Assert.Contains(configs.Cast<ModuleConfig>(), c => c.Config is CYVIVO.Andon.Andons.Configs.IqcBillAndonConfig
                && c.EntityType == typeof(CYVIVO.IQC.IqcBills.IqcBill).GetQualifiedName());
        }

        [Fact]
        public void A_simulation_time_range_loads_and_the_release_checks_get_the_dispatch_tasks_of_a_work_order()
        {
            var task = new DispatchTask { No = "D" + _tag, WorkOrderId = 42, MergedStatus = MergedStatus.Merged };
            RF.Save(task);
            var criteria = new PlanOutPutDailyCriteria { PlanDate = new DateRange { BeginValue = DateTime.Today, EndValue = DateTime.Today.AddDays(2) } };

            WithServerModules(() => Assert.NotNull(AppRuntime.Service.Resolve<PlanOutPutDailyController>().GetPlanOutPutTable(criteria)));

            var infos = AppRuntime.Service.Resolve<IWorkOrderTask>().WorkOrderTask(new[] { new WorkOrderInfo { WorkOrderId = 42 } });
            Assert.Contains(infos, i => i.No == task.No && i.WorkOrderId == 42 && i.MergedStatus == (int)MergedStatus.Merged);
        }

        [Fact]
        public void A_proof_task_is_grabbed_under_the_redis_lock_of_the_configured_redis()
        {
            var task = new ProofTask { No = "PF" + _tag, Status = ProofTaskStatus.Issued, ItemName = "样品", Applicant = "张三", ApplicantQty = 1, IssueTime = DateTime.Now };
            RF.Save(task);
            var cache = new CacheService();
            var (memory, distributed) = (cache.MemoryCache, cache.DistributedCache);
            try
            {
                WithServerModules(() => AppRuntime.Service.Resolve<ProofController>().GrabOrder(task.Id), null, new CYVIVO.Caches.Module());
            }
            finally { cache.SetCache(memory, distributed); }

            var grabbed = RF.Query<ProofTask>().Where(p => p.Id == task.Id).ToList().Single();
            Assert.Equal((ProofTaskStatus.Executing, (double?)AppRuntime.IdentityId), (grabbed.Status, grabbed.SnatchOrderEmpId));
        }

        [Fact]
        public void The_audit_trail_job_copies_the_audit_log_of_the_configured_environment()
        {
            var logNum = RF.Query<AuditTrail>().ToList().Select(p => p.LogId).DefaultIfEmpty(0).Max() + 1;
            using var elasticsearch = new FakeElasticsearch(new JObject
            {
                ["LogNum"] = logNum, ["Content"] = "保存物料" + _tag, ["User"] = "张三", ["MainModuleName"] = "物料",
                ["CommandName"] = "保存", ["Env.keyword"] = "cyvivo", ["TraceId"] = _tag, ["Type"] = 1, ["LogTime"] = "2024-05-06T07:08:09",
            });

            WithServerModules(() => new AuditTrailRunJob().Execute(new JobContext { Key = "audit" + _tag, JobClass = typeof(AuditTrailRunJob).AssemblyQualifiedName, InvOrg = 1, IdentityId = 2 }),
                new Dictionary<string, string> { ["Elasticsearch:Url"] = elasticsearch.Url });

            var trail = RF.Query<AuditTrail>().Where(p => p.LogId == logNum).ToList().Single();
            Assert.Equal(("保存物料" + _tag, "cyvivo"), (trail.Content, elasticsearch.Env));
        }

        /// <summary>
        /// 测试用的 Elasticsearch：审计日志索引按请求的 logNum 下限返回给定的记录，其他索引为空
        /// </summary>
        private sealed class FakeElasticsearch : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly JObject _auditItem;

            public FakeElasticsearch(JObject auditItem)
            {
                _auditItem = auditItem;
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                this.Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                _listener.Prefixes.Add(this.Url);
                _listener.Start();
                Task.Run(this.Serve);
            }

            public string Url { get; }

            /// <summary>审计日志查询所带的环境</summary>
            public string Env { get; private set; }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); } catch { return; }
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    JObject answer;
                    if (context.Request.Url.AbsolutePath == "/")
                        answer = new JObject { ["version"] = new JObject { ["number"] = "7.17.0", ["build_flavor"] = "default" }, ["tagline"] = "You Know, for Search" };
                    else
                    {
                        var hits = new JArray();
                        if (WebUtility.UrlDecode(context.Request.Url.AbsolutePath).Contains("audit"))
                        {
                            var query = JObject.Parse(body);
                            this.Env = query.Descendants().OfType<JProperty>().Where(p => p.Name == "Env.keyword").Select(p => p.Value is JObject o ? (string)o["query"] : (string)p.Value).FirstOrDefault();
                            var from = query.Descendants().OfType<JProperty>().Where(p => p.Name == "LogNum").Select(p => (long)p.Value["gte"]).First();
                            if ((long)_auditItem["LogNum"] >= from)
                                hits.Add(new JObject { ["_index"] = "logstash-audit", ["_id"] = "1", ["_score"] = 1, ["_source"] = _auditItem });
                        }
                        answer = new JObject
                        {
                            ["took"] = 1, ["timed_out"] = false,
                            ["_shards"] = new JObject { ["total"] = 1, ["successful"] = 1, ["skipped"] = 0, ["failed"] = 0 },
                            ["hits"] = new JObject { ["total"] = new JObject { ["value"] = hits.Count, ["relation"] = "eq" }, ["hits"] = hits },
                        };
                    }
                    var bytes = Encoding.UTF8.GetBytes(answer.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.Headers["X-elastic-product"] = "Elasticsearch";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            public void Dispose() => _listener.Close();
        }
    }
}
