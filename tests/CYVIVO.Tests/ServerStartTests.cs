/*
 * Starts the real server against a freshly dropped database and checks what startup did: every
 * concrete migration type is recorded as run, every concrete module type is loaded, and requests
 * without a licence are refused. It also checks that listeners and event handlers that modules
 * wire up at startup are live. The shared "master" database setting is repointed before the build
 * and restored in the finally block, which is why the class joins the serial "DataTests"
 * collection. The second test calls the data portal server in-process to show which entry point
 * skips the licence check.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Modules;
using CYVIVO.Server;

namespace CYVIVO.Tests
{
    // 启动服务端会初始化所有模块（库存组织拦截等全局处理），与用库的测试不并行
    [Collection("DataTests")]
    public class ServerStartTests
    {
        [Fact]
        public async Task Server_on_a_fresh_database_runs_every_data_migration_initializes_every_module_and_refuses_requests_without_a_licence()
        {
            // The test database comes from the environment variable, with a local default when it
            // is unset.
            var testDb = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(testDb)) testDb = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            var fresh = new MySqlConnector.MySqlConnectionStringBuilder(testDb);
            // Appending "_start" gives a separate database, e.g. cyvivo_test becomes
            // cyvivo_test_start, so dropping it forces startup to create and migrate everything
            // from empty.
            fresh.Database += "_start";
            // The drop runs over the base connection because the target database may not exist
            // yet.
            using (var db = new DbAccesser(testDb, DbSetting.ProviderMySql))
                db.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + fresh.Database + "`");
            // This must precede Build so the app's master connection is the fresh database; the
            // finally block points it back at testDb.
            DbSetting.SetSetting("master", fresh.ConnectionString);
            // Port 0 lets the OS pick a free port; the real address is read back from app.Urls.
            var app = Program.Build(new[] { "--Server:Port=0" });
            await app.StartAsync();
            try
            {
                // Except(ran) is empty only if the full name of each concrete ManualDbMigration
                // subtype appears as a NAME row in the history table.
                var migrations = typeof(DomainModule).Assembly.GetTypes()
                    .Where(t => typeof(ManualDbMigration).IsAssignableFrom(t) && !t.IsAbstract).Select(t => t.FullName);
                using (var db = DbAccesserFactory.Create("master"))
                {
                    var ran = db.ExecuteDataTable("SELECT NAME FROM CYVIVO_DB_MIGRATION_HISTORY").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]);
                    Assert.Empty(migrations.Except(ran));
                }

                var moduleTypes = typeof(DomainModule).Assembly.GetTypes()
                    .Where(t => typeof(DomainModule).IsAssignableFrom(t) && !t.IsAbstract)
                    .Select(t => t.FullName).OrderBy(n => n);
                // Both sides are sorted, so registration order is ignored, while an extra, missing
                // or duplicated module still fails the comparison.
                Assert.Equal(moduleTypes, AppRuntime.App.Modules.Select(m => m.GetType().FullName).OrderBy(n => n));

                using var client = new HttpClient();
                // No licence has been registered at this point, so this call must come back
                // unsuccessful with the unauthorised message.
                var response = await client.PostAsync(app.Urls.First() + "/api",
                    new StringContent("{\"ApiType\":\"ItemController\",\"Method\":\"GetItems\",\"Parameters\":[]}", Encoding.UTF8, "application/json"));
                var body = JObject.Parse(await response.Content.ReadAsStringAsync());
                Assert.False((bool)body["Success"]);
                Assert.Contains("未授权", (string)body["Message"]);

                // 各模块编在同一程序集中：110 的工作流节点提供者只登记一次
                Assert.NotNull(AppRuntime.Service.Resolve<CYVIVO.WorkFlow.Core.ActivityEntity.ActivityEntityProviderFactory>()
                    .GetActivityEntityProvider(typeof(CYVIVO.WorkFlow.Activities.CustomForms.CustomFormViewModel).FullName));

                // 005 的机修评分规则启用排序：按视图属性排序的查询经排序拦截照常运行
                Assert.Empty(AppRuntime.Service.Resolve<CYVIVO.EMS.Repairs.RepairController>().GetRepairFixScoreRules());

                // 接口由程序中实现它的控制器提供，默认实现只在没有别的实现时顶上：073 经 046 的入库通知单取供应商批次（没有这一行时为空）
                Assert.Null(AppRuntime.Service.Resolve<CYVIVO.Core.Common.Controllers.CommonController>().GetSupplierProdData("none", "1"));

                // 053 的换箱明细：联表投影作为不指定实体类型的查询按列名读出
                Assert.Empty(AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.Packings.RePackingListController>().GetReItemList(-1));

                // 052 的复检模块随服务启动：超期复检报检到达它的监听（未配置复检的检验方式时拒绝）
                var recheck = Assert.ThrowsAny<Exception>(() => AppRuntime.EventBus.Publish(new CYVIVO.EventMessages.IqcRecheckBillEvent()));
                // The handler's exception may arrive wrapped, so the inner message is checked when
                // one exists.
                Assert.Contains("超期复检", (recheck.InnerException ?? recheck).Message);

                // 095 的烧录机监听随服务启动
                using var burner = new System.Net.Sockets.TcpClient("127.0.0.1", 9999);
                var stream = burner.GetStream();
                await stream.WriteAsync(Encoding.UTF8.GetBytes("{\"CMD\":\"TEST\"}\r\n"));
                var buffer = new byte[1024];
                Assert.Contains("测试成功", Encoding.UTF8.GetString(buffer, 0, await stream.ReadAsync(buffer)));

                // 095 的检验与工单消息监听随服务启动：完工产品成为待入库条码，工单消息发往边缘端
                var sn = "SN-" + Guid.NewGuid().ToString("N");
                var edge = new TaskCompletionSource<CYVIVO.MES.Edge.Models.EdgeMessage>();
                using var edgeCancel = new System.Threading.CancellationTokenSource();
                // Subscribing before publishing keeps the reply from being missed; the unique
                // serial number filters out unrelated edge traffic.
                await AppRuntime.MQueueEventBus.SubscribeAsync<CYVIVO.MES.Edge.Models.EdgeMessage>(m => { if (m.Body.Body.Contains(sn)) edge.TrySetResult(m.Body); }, edgeCancel);
                AppRuntime.EventBus.Publish(new CYVIVO.MES.WIP.WipFinishedEvent { WorkOrderId = -1, Sn = sn });
                AppRuntime.EventBus.Publish(new CYVIVO.Core.DispatchTasks.WorkOrderInfo { WorkOrderId = -1, WorkOrderNo = sn, MsgType = "1" });
                // WaitAsync throws after 20 seconds instead of hanging if no matching message
                // arrives.
                Assert.Equal("WipWoInfo", (await edge.Task.WaitAsync(TimeSpan.FromSeconds(20))).Name);
                // The barcode appears asynchronously, so this polls up to 100 times at 200 ms
                // (about 20 seconds) and stops early once it is found.
                for (var i = 0; i < 100 && AppRuntime.Service.Resolve<CYVIVO.ProductIntfc.ProductStorages.ProductStorageController>().GetToStoreBarcode(-1).All(p => p.Barcode != sn); i++) await Task.Delay(200);
                Assert.Contains(AppRuntime.Service.Resolve<CYVIVO.ProductIntfc.ProductStorages.ProductStorageController>().GetToStoreBarcode(-1), p => p.Barcode == sn);
            }
            finally
            {
                // Stopping the app and restoring the setting keeps later tests in the collection
                // on the base database.
                await app.StopAsync();
                DbSetting.SetSetting("master", testDb);
            }
        }

        [Fact]
        public void Licence_registration_calls_pass_the_licence_check_while_data_portal_calls_do_not()
        {
            // The server is called directly without HTTP; the context only needs the client IP
            // entry.
            var server = new DataPortalServer();
            var context = new System.Collections.Specialized.HybridDictionary { ["ClientIPAddress"] = "127.0.0.1" };

            var exempt = server.Invoke(new ApiRequest { ApiType = "LicenseController", Method = "GetServerInfo", Context = context });
            // Execute reports failure through Success and passes the exception back in Data, which
            // is why Data is cast below.
            var executed = server.Execute(new DataPortalRequest { ServiceName = "X", Method = "Y", Context = context });

            Assert.DoesNotContain("未授权", exempt.Message);
            Assert.False(executed.Success);
            Assert.Contains("未授权", ((System.Exception)executed.Data).Message);
        }
    }
}
