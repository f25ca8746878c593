/*
 * Runs jobs and controllers that call external servers against an in-process stub server, then
 * checks what the stub received and what the database holds afterwards. OutsideServer starts the
 * stub once per process on a system-assigned port and exposes its URL and services. It also runs
 * code under the published appsettings.json plus given settings, sets up log4net publishing once,
 * and polls conditions. The test class migrates its tables once, pins the principal and inventory
 * organisation for each test, and builds ERP, Feishu, portal, log, mail, app-push and print
 * scenarios. Where settings are needed, they are pointed at the stub URL inside WithSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Common.Schdules;
using CYVIVO.Common.Sender;
using CYVIVO.Configuration;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.Common.UploadTransactionRules;
using CYVIVO.ERPInterface.K3.Common.Upload.AsnUpLoad;
using CYVIVO.ERPInterface.K3.Connection;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.FeiShu.Trancefer.Category;
using CYVIVO.FeiShu.Trancefer.Job;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.LogData;
using CYVIVO.Print;
using CYVIVO.Security;
using CYVIVO.Senders;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using CYVIVO.ZalreFen.Job.Portal.Download.Units;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 外部服务器的替身（stubs/OutsideServers）：测试进程中启动一次（端口由系统分配），设置在测试期间指向它
    /// </summary>
    internal static class OutsideServer
    {
        /// <summary>门户替身的数据文件</summary>
        public static readonly string PortalData = Path.Combine(Path.GetTempPath(), "cyvivo-portal-" + Guid.NewGuid().ToString("N") + ".json");

        /// <summary>
        /// Being Lazy, the stub is built and started on first use of Url or Get and is then shared
        /// by every test. StartAsync is waited on synchronously so the URLs are bound before Value
        /// returns.
        /// </summary>
        private static readonly Lazy<WebApplication> App = new Lazy<WebApplication>(() =>
        {
            // Port 0 for both the web host and SMTP lets the system choose free ports. The tests
            // below authenticate with the ERP account, Feishu app, portal user and push
            // credentials given here. The portal stub reads its data from PortalData.
            var app = OutsideServers.Program.Build(new string[0], new Dictionary<string, string>
            {
                ["Port"] = "0", ["Smtp:Port"] = "0", ["Portal:DataFile"] = PortalData, ["Portal:Users:portal"] = "portal",
                ["Erp:AcctID"] = "cyvivo", ["Erp:UserName"] = "wms", ["Erp:Password"] = "wms", ["Erp:EntryNames:STK_InStock"] = "FInStockEntry",
                ["FeiShu:Apps:cli_cyvivo"] = "cyvivo", ["Logstash:Redis"] = "127.0.0.1:6379",
                ["AppPush:AppId"] = "cyvivo", ["AppPush:AppKey"] = "cyvivo", ["AppPush:MasterSecret"] = "cyvivo",
            });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        });

        /// <summary>替身的地址（以 / 结尾）</summary>
        public static string Url => App.Value.Urls.First().TrimEnd('/') + "/";

        /// <summary>
        /// Resolves a service from the stub's own container, which tests use to read what the stub
        /// received, such as mails, pushes and print tasks.
        /// </summary>
        public static T Get<T>() => App.Value.Services.GetRequiredService<T>();

        /// <summary>
        /// 在发布的 appsettings.json 加上给定设置下运行
        /// </summary>
        public static void WithSettings(IDictionary<string, string> settings, Action action)
        {
            // The previous config is kept so the finally can restore it even when the action
            // throws. The given settings are layered after the JSON file, so they override it.
            var previous = AppRuntime.Config;
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
                .AddInMemoryCollection(settings).Build());
            try { action(); }
            finally { AppRuntime.Config = previous; }
        }

        /// <summary>
        /// Being Lazy, the logger factory adapter is created only once per process. It is built
        /// inside WithSettings so that it sees publish mode and the log Redis host, and the config
        /// is restored right after.
        /// </summary>
        private static readonly Lazy<bool> Logging = new Lazy<bool>(() =>
        {
            // 与服务器启动相同，092 的 log4net 配置（在服务器上由 ServerApp 建立）；日志记录发布在 Redis 的频道上
            // （LogType=publish 与日志专用的 Redis：记录中的枚举为数值，033 按操作类型查审计日志）
            WithSettings(new Dictionary<string, string> { ["LogType"] = "publish", ["LogRedisConnectionStrings:Host"] = "127.0.0.1:6379" },
                () => new CYVIVO.Log.Log4NetLoggerFactoryAdapter());
            return true;
        });

        /// <summary>
        /// 日志写入经 log4net 发布到 Redis（替身的日志管道把它送入替身的 Elasticsearch）
        /// </summary>
        public static void StartLogging() => _ = Logging.Value;

        /// <summary>
        /// 等到条件成立（最多 15 秒）
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            // 150 tries, 100 ms apart, give about 15 seconds. One final check after the loop
            // decides the result.
            for (var i = 0; i < 150; i++)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }
    }

    /// <summary>
    /// 部件调用外部服务器的作业经替身运行：ERP 上传、飞书回传、门户下载、日志的写入与检索、预警邮件、APP 推送、打印任务
    /// </summary>
    [Collection("DataTests")]
    public class OutsideServersTests : IDisposable
    {
        /// <summary>
        /// The tables are migrated once for all tests of this class: the part tables plus every
        /// mapped type in the assembly of DomainModule, in the master database.
        /// </summary>
        private static readonly Lazy<bool> Tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Assembly == typeof(CYVIVO.Modules.DomainModule).Assembly));
            return true;
        });

        /// <summary>
        /// Eight hex characters of a new GUID keep codes, keys and table names unique to each test.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// This is captured by a field initialiser, so it holds the values from before the
        /// constructor replaces them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public OutsideServersTests()
        {
            // Forces the one-time migration before the test saves anything.
            _ = Tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        /// <summary>
        /// Restores the principal and inventory organisation for the next test in the collection.
        /// </summary>
        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>
        /// ERP settings that point at the stub's K3 path. Only the password varies, and any
        /// password other than wms, the one the stub was started with, makes the login fail.
        /// </summary>
        private static Dictionary<string, string> Erp(string password) => new Dictionary<string, string>
        {
            ["Erp:BaseUrl"] = OutsideServer.Url + "k3/", ["Erp:AcctID"] = "cyvivo", ["Erp:UserName"] = "wms", ["Erp:Password"] = password, ["Erp:Lcid"] = "2052",
        };

        /// <summary>
        /// ERP 中的收料通知单（ASN 由它下载而来），已审核；返回内码
        /// </summary>
        private string ErpReceiveNotice(string itemCode)
        {
            // Runs inside WithSettings so the save goes to the stub with the wms password. The
            // notice is submitted and audited automatically, and the Id under Result is returned.
            string id = null;
            OutsideServer.WithSettings(Erp("wms"), () => id = (string)JObject.Parse(InvokeHelper.ExecuteSave("PUR_ReceiveBill", JsonConvert.SerializeObject(new
            {
                IsAutoSubmitAndAudit = "true",
                Model = new { FDetailEntity = new[] { new { FMaterialId = new { FNumber = itemCode }, FActReceiveQty = 5 } } },
            })))["Result"]["Id"]);
            return id;
        }

        /// <summary>
        /// 按明细上传的收货完成的采购 ASN（送货行的来源为 ERP 收料通知单）及其入库交易，上传规则含该交易
        /// </summary>
        private (Asn Asn, InvTransaction Transaction) ReceivedAsn(string noticeId)
        {
            // Loads the ASN upload config, or starts a new one when none exists, and then forces
            // its first detail to upload by detail.
            var configs = AppRuntime.Service.Resolve<ConfigController>();
            var typeName = typeof(AsnUploapConfig).GetQualifiedName();
            var config = configs.Get(typeName, typeof(Asn).GetQualifiedName()) ?? new Config { TypeName = typeName, EntityType = typeof(Asn).GetQualifiedName() };
            // A new detail takes the default category and is attached only when it is new, so an
            // existing detail is updated in place and not duplicated.
            var detail = config.ConfigDetailList.FirstOrDefault() ?? new ConfigDetail { Category = DefaultCategory.Default.Id };
            if (detail.IsNew) config.ConfigDetailList.Add(detail);
            detail.Value = DomainJsonConvert.SerializeObject(new AsnUploapConfigConfigValue { AsnUploap = AsnUploapType.按明细 }, ConfigValueSerializerSettings.Settings);
            RF.Save(config);
            // The rule for purchase receipt with the ASN purchase-receipt transaction type is
            // added only when missing, so repeated runs keep a single row.
            if (!RF.Query<UploadTransactionRuleDtl>().Where(p => p.OrderType == OrderType.采购入库 && p.TransactionType == TransactionType.ASN采购入库).ToList().Any())
                RF.Save(new UploadTransactionRuleDtl { OrderType = OrderType.采购入库, TransactionType = TransactionType.ASN采购入库 });

            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "物料" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var asn = new Asn { No = "ASN" + _tag, OrderType = OrderType.采购入库 };
            // One completed ASN line of 5 expected and grounded units for the tagged item.
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", DeliveryLineNo = "1", Lot = "L" + _tag, ItemId = item.Id, ExpectQty = 5, GroundingQty = 5, AsnState = AsnState.完成, ItemPackQty = 1 });
            RF.Save(asn);
            // SourceKey holds the ERP notice id, which links the delivery line to the receive
            // notice held by the stub.
            RF.Save(new AsnDeliveryDetail { AsnId = asn.Id, LineNo = "1", ItemId = item.Id, ExpectQty = 5, SourceKey = noticeId });
            // The transaction points back at the ASN, its first detail and the same 5 units. Its
            // id is what the upload is given.
            var transaction = new InvTransaction
            {
                BillNo = asn.No, BillId = asn.Id, BillDtlId = asn.AsnDetailList[0].Id, OrderType = OrderType.采购入库,
                TransactionType = TransactionType.ASN采购入库, ItemId = item.Id, Qty = 5, TransactionDate = DateTime.Now,
            };
            RF.Save(transaction);
            return (asn, transaction);
        }

        [Fact]
        public void An_asn_receipt_is_pushed_to_the_erp_and_its_upload_row_is_processed_with_the_erp_voucher_number()
        {
            var notice = this.ErpReceiveNotice("M" + _tag);
            var (asn, transaction) = this.ReceivedAsn(notice);
            // The K3 common module is initialised directly, with no app, before the upload runs.
            new CYVIVO.ERPInterface.K3.Common.Module().Initialize(null);

            OutsideServer.WithSettings(Erp("wms"), () =>
            {
                // Uploads the one transaction in push-down mode. The queries after it also run
                // under these ERP settings.
                AppRuntime.Service.Resolve<AsnUpLoadController>().UploadSaveInvTransactionsToInf((int)ErpUploadType.下推, new List<double> { transaction.Id });

                // 下推得到的入库单按编号写回 ASN，上传行以它为 ERP 凭证号处理完毕
                var upload = RF.Query<UploadTransaction>().Where(p => p.BillNo == asn.No).ToList().Single();
                var saved = RF.GetById<Asn>(asn.Id);
                // The upload row is processed, and its voucher number equals the ERP number
                // written back to the ASN.
                Assert.Equal((ProcessState.Processed, saved.ErpNoAttr1), (upload.State, upload.VoucherNo));
                Assert.StartsWith("STK_InStock", upload.VoucherNo);
                // ERP 中的入库单：源自通知单的分录，随后的保存带上了实收数量
                var rows = JArray.Parse(InvokeHelper.ExecuteBillQuery(JsonConvert.SerializeObject(new
                {
                    FormId = "STK_InStock", FieldKeys = "FBillNo,FInStockEntry_Link_FSBillId,FRealQty", FilterString = "FID = '" + saved.ErpKey + "'",
                })));
                // The single in-stock row carries the voucher number, the link to the notice id
                // and the real quantity of 5.
                Assert.Equal(new JArray(upload.VoucherNo, notice, 5), rows.Single());
            });
        }

        [Fact]
        public void A_wrong_erp_password_is_refused_and_the_upload_row_fails_with_the_erp_message()
        {
            var (asn, transaction) = this.ReceivedAsn(this.ErpReceiveNotice("M" + _tag));
            new CYVIVO.ERPInterface.K3.Common.Module().Initialize(null);

            // 登录被拒时 ERP 不返回单据，上传方读应答时随之出错；失败已记在上传日志与上传行
            OutsideServer.WithSettings(Erp("wrong"), () => Record.Exception(() =>
                AppRuntime.Service.Resolve<AsnUpLoadController>().UploadSaveInvTransactionsToInf((int)ErpUploadType.下推, new List<double> { transaction.Id })));

            // There is exactly one upload log for the ASN, marked as failed, and its response
            // message is the stub's login error text.
            var log = RF.Query<SysUploadTransLog>().Where(p => p.BillNo == asn.No).ToList().Single();
            Assert.Equal((RequestState.Fail, "用户名或密码错误"), (log.RequestState, log.ResponseMessage));
            Assert.Equal(ProcessState.Failed, RF.Query<UploadTransaction>().Where(p => p.BillNo == asn.No).ToList().Single().State);
            // No ERP key is written back to the ASN when the push fails.
            Assert.Null(RF.GetById<Asn>(asn.Id).ErpKey);
        }

        [Fact]
        public void The_feishu_transfer_job_creates_the_view_rows_in_the_bitable_and_updates_them_in_place()
        {
            // The source view is a real table in the MES database. It is named with the tag and
            // dropped in finally.
            var table = "feishu_src_" + _tag;
            using (var db = DbAccesserFactory.Create("MES"))
            {
                db.ExecuteNonQuery("CREATE TABLE " + table + " (ID INT, NAME VARCHAR(50), UPDATE_DATE DATETIME)");
                db.ExecuteNonQuery("INSERT INTO " + table + " VALUES (7, 'A', DATE_ADD(NOW(), INTERVAL 1 DAY))");
            }
            try
            {
                var config = new SmomFeishuSyncConfig
                {
                    ConfigName = "回传" + _tag, ViewName = table, FeishuAppId = "cli_cyvivo", FeishuAppSecret = "cyvivo",
                    FeishuAppToken = "app" + _tag, FeishuTableId = "tbl" + _tag, SyncType = SyncTypeCategory.Scheduled, Status = StatusCategory.Enable,
                };
                RF.Save(config);
                // ID maps to the required numeric field id and NAME to the optional text field.
                // The assertions read records by these target names.
                RF.Save(new SmomFeishuFieldMapping { ConfigId = config.Id, SourceField = "ID", TargetField = "id", FieldType = FieldTypeCategory.Number, IsRequired = IsRequiredCategory.Yes });
                RF.Save(new SmomFeishuFieldMapping { ConfigId = config.Id, SourceField = "NAME", TargetField = "名称", FieldType = FieldTypeCategory.Text, IsRequired = IsRequiredCategory.No });
                var settings = new Dictionary<string, string> { ["FeiShu:BaseUrl"] = OutsideServer.Url + "feishu/open-apis/" };
                // A local helper that runs the job twice under identical settings and the same job
                // context.
                void Run() => OutsideServer.WithSettings(settings, () => new TransimitToFeiShuJob().Execute(new JobContext { Key = "feishu" + _tag, JobClass = typeof(TransimitToFeiShuJob).AssemblyQualifiedName, InvOrg = 1, IdentityId = 2 }));

                Run();
                var first = this.FeiShuRecords(config).Single();
                Assert.Equal(("7", "A"), ((string)first["fields"]["id"], (string)first["fields"]["名称"]));
                // The bind row stores the id of the created Feishu record, and the second run must
                // keep that same id.
                Assert.Equal((string)first["record_id"], RF.Query<SmomFeishuBind>().Where(p => p.SyncConfigId == config.Id).ToList().Single().RecordId);

                using (var db = DbAccesserFactory.Create("MES")) db.ExecuteNonQuery("UPDATE " + table + " SET NAME = 'B'");
                Run();
                var second = this.FeiShuRecords(config).Single();
                // There is still one record, with the same record id and the new name B, so the
                // row was updated in place.
                Assert.Equal(((string)first["record_id"], "B"), ((string)second["record_id"], (string)second["fields"]["名称"]));
            }
            finally
            {
                using (var db = DbAccesserFactory.Create("MES")) db.ExecuteNonQuery("DROP TABLE " + table);
            }
        }

        [Fact]
        public void Executing_a_feishu_sync_config_sends_its_view_rows_to_the_bitable()
        {
            var table = "feishu_exec_" + _tag;
            using (var db = DbAccesserFactory.Create("MES"))
            {
                db.ExecuteNonQuery("CREATE TABLE " + table + " (ID INT, NAME VARCHAR(50), UPDATE_DATE DATETIME)");
                db.ExecuteNonQuery("INSERT INTO " + table + " VALUES (8, 'C', DATE_ADD(NOW(), INTERVAL 1 DAY))");
            }
            try
            {
                var config = new SmomFeishuSyncConfig
                {
                    ConfigName = "执行" + _tag, ViewName = table, FeishuAppId = "cli_cyvivo", FeishuAppSecret = "cyvivo",
                    FeishuAppToken = "app" + _tag, FeishuTableId = "tbl" + _tag, SyncType = SyncTypeCategory.RealTime, Status = StatusCategory.Enable,
                };
                RF.Save(config);
                RF.Save(new SmomFeishuFieldMapping { ConfigId = config.Id, SourceField = "ID", TargetField = "id", FieldType = FieldTypeCategory.Number, IsRequired = IsRequiredCategory.Yes });
                RF.Save(new SmomFeishuFieldMapping { ConfigId = config.Id, SourceField = "NAME", TargetField = "名称", FieldType = FieldTypeCategory.Text, IsRequired = IsRequiredCategory.No });

                // The realtime config is executed directly through the controller instead of
                // through the scheduled job.
                OutsideServer.WithSettings(new Dictionary<string, string> { ["FeiShu:BaseUrl"] = OutsideServer.Url + "feishu/open-apis/" },
                    () => AppRuntime.Service.Resolve<SmomFeiShuController>().ExecuteSmomFeiShuData(config));

                var record = this.FeiShuRecords(config).Single();
                Assert.Equal(("8", "C"), ((string)record["fields"]["id"], (string)record["fields"]["名称"]));
            }
            finally
            {
                using (var db = DbAccesserFactory.Create("MES")) db.ExecuteNonQuery("DROP TABLE " + table);
            }
        }

        /// <summary>
        /// 替身中该配置的飞书表的记录（以配置的应用取令牌）
        /// </summary>
        private JArray FeiShuRecords(SmomFeishuSyncConfig config)
        {
            // Gets a tenant token with the config's app id and secret, then searches the config's
            // table with an empty body and returns the items under data.
            using var http = new System.Net.Http.HttpClient();
            var api = OutsideServer.Url + "feishu/open-apis/";
            // Blocking on Result keeps this helper synchronous.
            var token = (string)JObject.Parse(http.PostAsync(api + "auth/v3/tenant_access_token/internal", new System.Net.Http.StringContent(
                JsonConvert.SerializeObject(new { app_id = config.FeishuAppId, app_secret = config.FeishuAppSecret }), Encoding.UTF8, "application/json")).Result
                .Content.ReadAsStringAsync().Result)["tenant_access_token"];
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var answer = http.PostAsync(api + "bitable/v1/apps/" + config.FeishuAppToken + "/tables/" + config.FeishuTableId + "/records/search", new System.Net.Http.StringContent("{}", Encoding.UTF8, "application/json")).Result;
            return (JArray)JObject.Parse(answer.Content.ReadAsStringAsync().Result)["data"]["items"];
        }

        [Fact]
        public void The_portal_unit_job_logs_in_and_saves_the_units_the_portal_holds()
        {
            // Overwrites the portal stub's data file with one tagged unit that has precision 3.
            File.WriteAllText(OutsideServer.PortalData, JsonConvert.SerializeObject(new
            {
                Units = new[] { new { Code = "PU" + _tag, Name = "千克" + _tag, Type = 0, Precision = 3, UpdateDate = DateTime.Now } },
            }));
            // 082 的 ApiHelper 按 Json.NET 的全局默认设置序列化请求（服务器由 072 的模块设置）
            var defaults = JsonConvert.DefaultSettings;
            // The setting is process-wide, so the previous value is restored in finally.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            try
            {
                // Runs the job under a key that includes the password and joins the messages of
                // that key's job logs, which the assertions then match against.
                string Run(string password)
                {
                    var key = "portal" + password + _tag;
                    OutsideServer.WithSettings(new Dictionary<string, string> { ["ApiRequest:Uri"] = OutsideServer.Url + "portal/api", ["ApiRequest:UserName"] = "portal", ["ApiRequest:Password"] = password },
                        () => new PortalUnitJob().Execute(new JobContext { Key = key, JobClass = typeof(PortalUnitJob).AssemblyQualifiedName, InvOrg = 1, IdentityId = 2 }));
                    return string.Concat(RF.Query<JobLog>().Where(p => p.Key == key).ToList().Select(p => p.Message));
                }

                // With the wrong password, the job logs a login error naming the account and saves
                // no unit.
                Assert.Contains("登录异常，请检查账号【portal】与密码是否正确", Run("wrong"));
                Assert.Empty(RF.Query<Unit>().Where(p => p.Code == "PU" + _tag).ToList());

                // With the right password, exactly one unit is saved with the portal's name and
                // precision.
                Assert.Contains("执行成功1条", Run("portal"));
                var unit = RF.Query<Unit>().Where(p => p.Code == "PU" + _tag).ToList().Single();
                Assert.Equal(("千克" + _tag, 3), (unit.Name, unit.Precision));
            }
            finally { JsonConvert.DefaultSettings = defaults; }
        }

        [Fact]
        public void A_mobile_audit_log_is_written_through_the_log_pipeline_and_found_through_092()
        {
            // Searches go to the stub's Elasticsearch path.
            OutsideServer.WithSettings(new Dictionary<string, string> { ["Elasticsearch:Url"] = OutsideServer.Url + "es/" }, () =>
            {
                OutsideServer.StartLogging();
                AppRuntime.Service.Resolve<CYVIVO.Diagnostics.LogServices.LogServiceController>().AddMobileAuditItem(new CYVIVO.Diagnostics.LogServices.AuditItemDto
                {
                    Title = "扫码", Content = "扫码收货" + _tag, MainModuleName = "收货", CommandName = "扫码", Type = AuditLogType.Command, TraceId = _tag,
                });

                var logs = new CYVIVO.Log.LogService();
                var criteria = new AuditItemCriteria { TraceId = _tag, PageNumber = 1, PageSize = 10, OrderInfos = new List<OrderInfo>() };
                // Polls because the item reaches the search index through the pipeline and is not
                // indexed during the add call.
                Assert.True(OutsideServer.WaitFor(() => logs.GetAuditItemList(criteria).Total == 1));
                var found = logs.GetAuditItemList(criteria).Data.Single();
                // The stored user is the current identity's name and the source is Mobile, even
                // though the DTO sets neither field.
                Assert.Equal(("扫码收货" + _tag, AppRuntime.Identity.Name, LogSource.Mobile), (found.Content, found.User, found.LogSource));
                Assert.True(found.LogNum > 0);
            });
        }

        [Fact]
        public void An_alert_mail_reaches_the_mail_server_with_its_subject_and_body()
        {
            // The stub's SMTP server, whose port was chosen by the system at start.
            var mails = OutsideServer.Get<OutsideServers.MailServer>();
            var sender = new EmailSender { Config = new EmailSenderConfig() };
            // The config is initialised from the string form of another config that points at
            // loopback and the stub's port.
            sender.Config.Initialize(new EmailSenderConfig { Host = "127.0.0.1", Port = mails.Port, UserName = "预警中心", SendFrom = "alert@cyvivo.local", Password = "x" }.ToString());
            var param = new EmailSendParam { Subject = "库存预警" + _tag, Body = "物料 M1 低于安全库存<br/>" };
            param.SendTos.Add(new MailboxAddress("张三", "zhangsan@cyvivo.local"));

            sender.Send(param);

            // The mail is picked by its tagged subject because the stub's list of mails is shared
            // by all tests.
            var mail = mails.Mails.Single(m => m.Message.Subject == "库存预警" + _tag);
            // Checks the envelope sender and recipient, plus a display name that comes from
            // UserName.
            Assert.Equal(("alert@cyvivo.local", "zhangsan@cyvivo.local", "预警中心"), (mail.From, mail.To.Single(), mail.Message.From.Mailboxes.Single().Name));
            Assert.Contains("物料 M1 低于安全库存", mail.Message.HtmlBody);
        }

        [Fact]
        public void An_app_alert_is_pushed_to_the_receivers_devices_with_its_title_and_text_and_a_wrong_master_secret_fails_the_send()
        {
            // The Employee and UserDevice tables are migrated here for the receiver lookup.
            PartTables.Migrate(typeof(CYVIVO.Common.Employees.Employee), typeof(CYVIVO.Rbac.UserDevices.UserDevice));
            // A user id taken from the clock ticks, below 1000000000, ties the device row to this
            // run's employee.
            var userId = (double)(DateTime.Now.Ticks % 1000000000);
            var employee = new CYVIVO.Common.Employees.Employee { Code = "APP" + _tag, Name = "班长" + _tag, UserId = userId };
            RF.Save(employee);
            RF.Save(new CYVIVO.Rbac.UserDevices.UserDevice { DeviceId = "cid-" + _tag, UserId = userId, UserCode = "APP" + _tag });
            // The title carries the master secret, so the good send and the wrong send can be told
            // apart in the stub's list.
            Pusher Pusher(string masterSecret)
            {
                var pusher = new Pusher
                {
                    Name = "APP预警", MessageTemplate = new AppMsgTemplate { Title = "设备停机" + masterSecret + _tag, Text = "1 号线\"贴片机\"停机", AppMsgType = AppMsgType.web, Target = "alerts" }.ToString(),
                    PushPlug = new PushPlug { Name = "APP", DllName = typeof(AppMsgSender).Assembly.GetName().Name, PushClass = typeof(AppMsgSender).FullName,
                        Config = new AppMsgSenderConfig { Host = OutsideServer.Url + "push", AppID = "cyvivo", AppKey = "cyvivo", Mastersecret = masterSecret }.ToString() },
                };
                // The single receiver is the employee, and the device saved under the employee's
                // user id supplies the client id.
                pusher.ReceiverList.Add(new Receiver { ReceiverType = ReceiverType.Single, ReceiverId = employee.Id });
                return pusher;
            }
            // 072 按推送插件的程序集在应用的模块中找发送者
            var app = new RepositoryMapping.TestApp();
            // This app holds only the SPC module, and the previous app is restored in finally.
            app.Modules.Add(new CYVIVO.SPC.Module());
            var previousApp = AppRuntime.App;
            AppRuntime.App = app;
            try
            {
                AppRuntime.Service.Resolve<PushPlugController>().Send(Pusher("cyvivo"));
                // The wrong master secret makes Send throw a PlatformException whose inner message
                // is the stub's refusal.
                var error = Assert.Throws<PlatformException>(() => AppRuntime.Service.Resolve<PushPlugController>().Send(Pusher("wrong")));
                Assert.Contains("appId、appKey 或 masterSecret 错误", error.InnerException.Message);
            }
            finally { AppRuntime.App = previousApp; }

            var pushes = OutsideServer.Get<OutsideServers.AppPush>().Pushes;
            // The good push reaches the stub with the text, client id, message type and target
            // page from the template.
            var push = pushes.Single(p => p.Title == "设备停机cyvivo" + _tag);
            Assert.Equal(("1 号线\"贴片机\"停机", "cid-" + _tag, "web", "alerts"), (push.Text, push.ClientIds.Single(), (string)push.Content["MsgType"], (string)push.Content["TargetPage"]));
            // The failed send leaves no push in the stub.
            Assert.DoesNotContain(pushes, p => p.Title == "设备停机wrong" + _tag);
        }

        [Fact]
        public void A_new_print_task_is_sent_to_the_print_client_of_its_station()
        {
            // Address is the stub's print path. The Ip varies only with the tag length, so with
            // eight characters it becomes 10.0.0.8.
            var config = new PrintConfig { Name = "工位" + _tag, Ip = "10.0.0." + _tag.Length, PrintName = "P" + _tag, Address = OutsideServer.Url + "print", State = State.Enabled };
            RF.Save(config);
            var unit = new Unit { Code = "PT" + _tag, Name = "箱" + _tag, Precision = 0 };
            RF.Save(unit);

            AppRuntime.Service.Resolve<PrintController>().GeneratePrintTask(new TaskParameter
            {
                Name = "单位标签", DataType = typeof(Unit), Datas = new List<Entity> { unit }, Config = config,
                Template = new PrintTemplate { FileName = "unit.frx", FilePath = "Templates", EntityType = typeof(Unit).FullName, Type = "FastReport" },
            });

            // Exactly one task is saved for the tagged printer name.
            var task = RF.Query<PrintTask>().Where(p => p.PrintName == config.PrintName).ToList().Single();
            // The stub's print client received the task id, and the config is marked as having
            // last succeeded.
            Assert.Contains(task.Id.ToString(), OutsideServer.Get<OutsideServers.PrintClient>().Tasks);
            Assert.True(RF.GetById<PrintConfig>(config.Id).LastSucceed);
        }
    }
}
