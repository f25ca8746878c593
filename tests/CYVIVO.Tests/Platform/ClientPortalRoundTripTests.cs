/*
 * Runs desktop-client calls through a real HTTP data portal to a server hosted in the test
 * process. InProcessDataPortalServer loads a second copy of this test assembly into its own load
 * context, seeds a user with a password, and maps a POST endpoint. That endpoint unzips,
 * deserializes, executes and rezips each request inside the copy. ClientPortalRoundTripTests
 * shares that server through a collection fixture with parallel runs turned off. It turns this
 * process into a remote client and swaps the data portal client, clearing client repositories and
 * database settings and restoring them in Dispose. The tests cover login, loading, saving,
 * deleting, child lists, argument types and the type names in answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using App.DataPortal.Invocation;
using Castle.DynamicProxy;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Xunit;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Schdules;
using CYVIVO.Configuration;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Rbac.Security;
using CYVIVO.Rbac.Security.Authenticates;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Serialization;
using CYVIVO.WorkBenchCommon.Workbench.KPI;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 进程内的服务器：部件库在另一个加载上下文中再载入一份（它自己的运行时、仓库与服务，在服务端），
    /// /DataPortal 像服务器的一样读请求、写应答，执行许可证审核之后的部分（DataPortalInvoker）；库中有一个能登录的用户
    /// </summary>
    public sealed class InProcessDataPortalServer : IDisposable
    {
        /// <summary>
        /// Started at the end of the constructor and stopped in Dispose.
        /// </summary>
        private readonly WebApplication _app;

        /// <summary>
        /// One suffix is shared by the seeded employee and user codes and the password, so the
        /// tests can rebuild the login and find this run's rows.
        /// </summary>
        public string Key { get; } = Guid.NewGuid().ToString("N").Substring(0, 8);

        public string Url { get; }

        public InProcessDataPortalServer()
        {
            // The seed rows are written from the client-side copy, before the server copy exists,
            // on the database that both copies use.
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            var employee = new Employee { Code = "E" + this.Key, Name = "客户端用户" };
            RF.Save(employee);
            var user = new User { Code = "U" + this.Key, EmployeeId = employee.Id };
            RF.Save(user);
            var users = AppRuntime.Service.Resolve<UserController>();
            // SaveRawPwd is given this row directly, so the seed relies on saving a User having
            // created its security row.
            var security = DB.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            users.SaveRawPwd(security, "pw" + this.Key);
            users.UpdateChangePwdNextTime(security.Id, false);

            // Loads this assembly again by path into ServerLoadContext and takes the same class
            // from that copy. Prepare and Answer therefore run against the copy's static state,
            // not the client's.
            var server = new ServerLoadContext().LoadFromAssemblyPath(typeof(InProcessDataPortalServer).Assembly.Location).GetType(typeof(InProcessDataPortalServer).FullName);
            server.GetMethod(nameof(Prepare)).Invoke(null, null);
            // Answer is bound as a plain Func<string,string>, so the HTTP handler never touches
            // the server copy's types, which are distinct from the client's types of the same
            // name.
            var answer = server.GetMethod(nameof(Answer)).CreateDelegate<Func<string, string>>();
            _app = WebApplication.Create();
            // Port 0 asks the system for a free port. The URL is read only after StartAsync, when
            // it carries the port that was actually bound.
            _app.Urls.Add("http://127.0.0.1:0");
            // The whole request body is read as one string, passed to Answer, and the returned
            // string is written as the response.
            _app.MapPost("/DataPortal", async context => await context.Response.WriteAsync(answer(await new StreamReader(context.Request.Body).ReadToEndAsync())));
            _app.StartAsync().Wait();
            this.Url = _app.Urls.First() + "/DataPortal";
        }

        /// <summary>服务器一侧的启动（在服务器的加载上下文中）：测试库，103 的本地账号密码验证</summary>
        public static void Prepare()
        {
            PartTables.Migrate();
            AuthenticateManager.Current.RegisterProvider<NativeProvider>();
        }

        /// <summary>服务器一侧的 /DataPortal（在服务器的加载上下文中）：解出请求，执行，压缩应答（服务器程序自己的 Unzip/Zip）</summary>
        public static string Answer(string body)
        {
            // 类型名中框架泛型的参数（如 List<IManagedProperty>）由框架程序集解析：在服务器的加载上下文中解析，如同在服务器进程中
            using var serverContext = AssemblyLoadContext.GetLoadContext(typeof(InProcessDataPortalServer).Assembly).EnterContextualReflection();
            // The body is a JSON string. It is unzipped to bytes by the server program's own Unzip
            // and then deserialized into a DataPortalRequest.
            var request = (DataPortalRequest)((byte[])Unzip.Invoke(null, new object[] { JsonConvert.DeserializeObject<string>(body) })).Deserialize();
            // The result of ExecuteWithTimeout is serialized, zipped by the same program's Zip,
            // and returned as the response text.
            return (string)Zip.Invoke(null, new object[] { DataPortalInvoker.ExecuteWithTimeout(request).Serialize() });
        }

        /// <summary>
        /// Looked up by name as non-public static methods of the server program. Each load context
        /// initializes its own copy of these fields.
        /// </summary>
        private static readonly MethodInfo Unzip = typeof(CYVIVO.Server.Program).GetMethod("Unzip", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly MethodInfo Zip = typeof(CYVIVO.Server.Program).GetMethod("Zip", BindingFlags.NonPublic | BindingFlags.Static);

        public void Dispose() => _app.StopAsync().Wait();

        private sealed class ServerLoadContext : AssemblyLoadContext
        {
            /// <summary>
            /// Resolves the copy's dependencies from the output directory, so project assemblies
            /// load again in isolation. Returning null for anything not found there hands the
            /// request back to the default context.
            /// </summary>
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) ? this.LoadFromAssemblyPath(path) : null;
            }
        }
    }

    // 测试把本进程设为客户端，与其它测试不并行
    [CollectionDefinition("ClientPortal", DisableParallelization = true)]
    public class ClientPortalCollection : ICollectionFixture<InProcessDataPortalServer> { }

    /// <summary>
    /// 桌面客户端经数据门户到服务器再回来：本进程像 128 的 App 那样设为客户端（运行时在客户端，DataPortal:Url 指向进程内的服务器），
    /// 控制器与仓库是数据门户的代理，调用从客户端许可证审核之后开始（DataPortalClient 的远程执行）
    /// </summary>
    [Collection("ClientPortal")]
    public class ClientPortalRoundTripTests : IDisposable
    {
        private readonly InProcessDataPortalServer _server;
        /// <summary>
        /// Captured before the constructor replaces the configuration, so Dispose can restore it.
        /// </summary>
        private readonly AppConfig _config = AppRuntime.Config;

        public ClientPortalRoundTripTests(InProcessDataPortalServer server)
        {
            _server = server;
            AppRuntime.Location.IsUI = true;
            AppRuntime.Location.DataPortalMode = DataPortalMode.Remote;
            // The configuration holds only DataPortal:Url, pointing at the fixture's endpoint.
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["DataPortal:Url"] = server.Url }).Build());
            // Registering this instance replaces the default client, so proxied calls go straight
            // to remote execution.
            AppRuntime.Service.Register<IDataPortalClient>(new PastLicenceCheckClient());
            // Cleared so that repositories built earlier in local mode are not reused as client
            // repositories.
            Repositories.Clear();
            DbSettings.Clear();
        }

        public void Dispose()
        {
            // Dispose reverses each setup step. It returns to local mode, restores the saved
            // configuration, registers the default DataPortalClient again, and clears the client
            // repositories.
            AppRuntime.Location.IsUI = false;
            AppRuntime.Location.DataPortalMode = DataPortalMode.Local;
            AppRuntime.Config = _config;
            AppRuntime.Service.Register<IDataPortalClient, DataPortalClient>();
            Repositories.Clear();
            // The database settings are written back key by key from the snapshot taken at
            // construction.
            foreach (DictionaryEntry setting in _dbSettings) DbSettings[setting.Key] = setting.Value;
        }

        // 客户端的仓库（数据门户的代理）与服务端的不同，客户端没有数据库：进出客户端时清空，出来时连接设置还原
        private static IDictionary Repositories => (IDictionary)typeof(RepositoryFactory).GetField("_repositories", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        private static IDictionary DbSettings => (IDictionary)typeof(DbSetting).GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        /// <summary>
        /// As a field initializer, this snapshot is taken before the constructor body clears the
        /// settings.
        /// </summary>
        private readonly Hashtable _dbSettings = new Hashtable(DbSettings);

        /// <summary>客户端的数据门户，从许可证审核之后开始：代理的调用交给 DataPortalClient 的远程执行</summary>
        private sealed class PastLicenceCheckClient : DataPortalClient, IDataPortalClient
        {
            /// <summary>
            /// The delegate is bound once to the base class's private RemoteExecute.
            /// </summary>
            private static readonly Action<DataPortalClient, IInvocation> RemoteExecute = typeof(DataPortalClient)
                .GetMethod("RemoteExecute", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate<Action<DataPortalClient, IInvocation>>();

            /// <summary>
            /// Because this class re-implements IDataPortalClient explicitly, calls through the
            /// interface go straight to RemoteExecute and skip the base class's own Execute.
            /// </summary>
            void IDataPortalClient.Execute(IInvocation invocation) => RemoteExecute(this, invocation);
        }

        private static LoginUser Login(string userCode, string password)
            => AppRuntime.Service.Resolve<AuthenticationController>().Login(userCode, password, new LoginInfo { SystemType = "WPF" });

        [Fact]
        public void A_user_logs_in_before_the_client_has_an_identity()
        {
            // No principal is set before this call, so the login has to succeed without any
            // identity.
            var user = Login("U" + _server.Key, "pw" + _server.Key);

            Assert.Equal("客户端用户", user.Name);
        }

        [Fact]
        public void A_wrong_password_is_refused_with_the_servers_message()
        {
            var refused = Assert.Throws<AuthenticationException>(() => Login("U" + _server.Key, "wrong"));

            // The message is the one produced on the server, carried back to the client as the
            // same exception type.
            Assert.Equal("账号[U" + _server.Key + "]不存在或密码错误", refused.Message);
        }

        [Fact]
        public void A_list_view_loads_its_rows_from_the_server()
        {
            // GetAll goes through the proxy. Rows must come back marked Unchanged, as loaded rows,
            // not as new ones.
            var employees = RepositoryFactory.Find(typeof(Employee)).GetAll();

            Assert.Contains(employees.Cast<Employee>(), p => p.Code == "E" + _server.Key && p.PersistenceStatus == PersistenceStatus.Unchanged);
        }

        [Fact]
        public void A_new_row_saved_on_the_client_gets_the_id_the_server_gave_it_and_editing_it_updates_that_row()
        {
            var employee = new Employee { Code = "N" + _server.Key, Name = "新员工" };

            // The first save inserts the row and fills employee.Id with the id the server
            // assigned. The second save updates that same row, so reading by id returns the new
            // name.
            RF.Save(employee);
            employee.Name = "改了名";
            RF.Save(employee);

            Assert.Equal("改了名", RF.GetById<Employee>(employee.Id).Name);
        }

        [Fact]
        public void Rows_removed_on_the_client_from_a_list_or_from_an_aggregates_child_list_are_deleted_by_the_save()
        {
            var kept = new QuotaTargetSetting { Code = "K" + _server.Key, Name = "留下" };
            kept.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = 2024, Month = 1, Target = 90 });
            kept.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = 2024, Month = 2, Target = 95 });
            var removed = new QuotaTargetSetting { Code = "R" + _server.Key, Name = "删掉" };
            RF.Save(kept);
            RF.Save(removed);

            var list = RepositoryFactory.Find(typeof(QuotaTargetSetting)).GetByIdList(kept.Id, removed.Id);
            // Removing a row from a loaded list and saving the list deletes that row on the
            // server.
            list.Remove(list.Cast<QuotaTargetSetting>().Single(p => p.Id == removed.Id));
            RepositoryFactory.Save(list);
            // The object kept still holds the details from its original save. Removing one of them
            // and saving the parent deletes that child.
            var removedDetail = kept.QuotaTargetDetailList[0];
            kept.QuotaTargetDetailList.Remove(removedDetail);
            RF.Save(kept);

            // Asking for both ids now returns only the id of the setting that was kept.
            Assert.Equal(new[] { kept.Id }, RepositoryFactory.Find(typeof(QuotaTargetSetting)).GetByIdList(kept.Id, removed.Id).Cast<QuotaTargetSetting>().Select(p => p.Id));
            var keptDetail = kept.QuotaTargetDetailList.Single();
            Assert.Equal(new[] { keptDetail.Id }, RepositoryFactory.Find(typeof(QuotaTargetDetail)).GetByIdList(removedDetail.Id, keptDetail.Id).Cast<QuotaTargetDetail>().Select(d => d.Id));
        }

        private QuotaTargetSetting SavedQuota(string prefix, string name = "指标")
        {
            var setting = new QuotaTargetSetting { Code = prefix + _server.Key, Name = name };
            // The details use the current year. The saved object is returned so callers have the
            // server-assigned ids of the parent and both children.
            setting.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = DateTime.Now.Year, Month = 1, Target = 90 });
            setting.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = DateTime.Now.Year, Month = 2, Target = 95 });
            RF.Save(setting);
            return setting;
        }

        [Fact]
        public void Arguments_reach_the_server_and_results_the_client_in_their_own_types()
        {
            // 名称的样子像日期：仍是字符串
            var setting = SavedQuota("I", "2024-01-05T00:00:00");
            var jobs = AppRuntime.Service.Resolve<JobLockerController>();

            // Month 2 selects the second detail, whose target is 95.
            var february = AppRuntime.Service.Resolve<QuotaTargetSettingController>().GetQuotaMonthTargetSetting(setting.Code, setting.Name, 2);
            jobs.Lock(typeof(QuotaTargetSetting), 7, 30);

            Assert.Equal(95, february.Target);
            Assert.True(jobs.GetLocker(typeof(QuotaTargetSetting), 7).UnLockTime > DateTime.Now);
            // The check is "at least two" because rows left by other tests may also exist.
            Assert.True(RepositoryFactory.Find(typeof(QuotaTargetDetail)).CountAll() >= 2);
        }

        [Fact]
        public void A_child_list_comes_with_its_parent_when_asked_for_and_from_the_server_when_first_read()
        {
            var setting = SavedQuota("L");

            // Eager loading brings the detail list along with the parent. The lazily loaded parent
            // leaves the list unloaded until it is first read, at which point the list is fetched
            // from the server.
            var eager = RF.GetById<QuotaTargetSetting>(setting.Id, new EagerLoadOptions().LoadWith(QuotaTargetSetting.QuotaTargetDetailListProperty));
            var lazy = RF.GetById<QuotaTargetSetting>(setting.Id);

            Assert.True(eager.IsListLoaded(QuotaTargetSetting.QuotaTargetDetailListProperty));
            Assert.Equal(new[] { 90d, 95d }, eager.QuotaTargetDetailList.Select(d => d.Target).OrderBy(t => t));
            Assert.False(lazy.IsListLoaded(QuotaTargetSetting.QuotaTargetDetailListProperty));
            Assert.Equal(new[] { 90d, 95d }, lazy.QuotaTargetDetailList.Select(d => d.Target).OrderBy(t => t));
        }

        [Fact]
        public void Saving_an_edited_parent_leaves_its_unchanged_children_unchanged()
        {
            var setting = SavedQuota("U");
            var loaded = RF.GetById<QuotaTargetSetting>(setting.Id, new EagerLoadOptions().LoadWith(QuotaTargetSetting.QuotaTargetDetailListProperty));
            // ToList copies the details before the save, so their UpdateDate values are the ones
            // from before the save.
            var details = loaded.QuotaTargetDetailList.ToList();

            loaded.Name = "改了名";
            RF.Save(loaded);

            var saved = RepositoryFactory.Find(typeof(QuotaTargetDetail)).GetByIdList(details.Select(d => d.Id).Cast<object>().ToArray()).Cast<QuotaTargetDetail>();
            // Equal update dates show that unchanged children were not rewritten when only the
            // parent changed.
            Assert.Equal(details.Select(d => d.UpdateDate).OrderBy(t => t), saved.Select(d => d.UpdateDate).OrderBy(t => t));
        }

        [Fact]
        public void Deleting_a_parent_whose_children_the_client_never_read_deletes_them_too()
        {
            var setting = SavedQuota("D");
            // The ids are taken from the saved object, because the parent reloaded below never
            // reads its details.
            var details = setting.QuotaTargetDetailList.Select(d => d.Id).Cast<object>().ToArray();

            // The parent is reloaded without its details, so its children can only be deleted on
            // the server side.
            RF.Delete(RF.GetById<QuotaTargetSetting>(setting.Id));

            Assert.Empty(RepositoryFactory.Find(typeof(QuotaTargetDetail)).GetByIdList(details));
        }

        [Fact]
        public void The_servers_answer_names_framework_types_by_the_assemblies_a_net48_client_loads()
        {
            // The answer is read as UTF-8 text. The type names in it must use the mscorlib and
            // System assembly names rather than the names of the running runtime.
            var answer = Encoding.UTF8.GetString(new DataPortalResponse { Success = true, Data = new List<double?>() }.Serialize());

            Assert.Contains("\"System.Collections.Generic.List`1[[System.Nullable`1[[System.Double, mscorlib]], mscorlib]], mscorlib\"", answer);
            Assert.Contains("\"System.Collections.Specialized.HybridDictionary, System\"", answer);
            Assert.Contains("\"System.TimeSpan, mscorlib\"", Encoding.UTF8.GetString(new DataPortalResponse { Success = true, Data = TimeSpan.Zero }.Serialize()));
        }

        [Fact]
        public void The_mes_module_starts_no_server_listener_on_the_client()
        {
            // 烧录机的端口被占着（或已由本进程中启动过的服务器占着）：客户端再去监听它就会失败
            var burnPort = new TcpListener(IPAddress.Any, 9999);
            // A SocketException is swallowed because the port may already be held, which still
            // gives the occupied port the test needs.
            try { burnPort.Start(); } catch (SocketException) { }
            try
            {
                // Calls the private startup handler with a null sender. The test passes only if
                // the call throws nothing, since reflection would surface a failed listen as an
                // exception.
                typeof(CYVIVO.MES.Module).GetMethod("App_StartupCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new CYVIVO.MES.Module(), new object[] { null, EventArgs.Empty });
            }
            finally
            {
                // Stop is called even when Start failed above.
                burnPort.Stop();
            }
        }
    }
}
