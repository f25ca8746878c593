/*
 * Runs a TCP server that burn machines connect to and send newline-delimited JSON commands,
 * answering each with a JSON line. BurnMachineListener accepts connections in a background loop
 * and gives each one a ClientHandler, which reads the socket, splits the text on CRLF and
 * dispatches each message by its CMD. For BURN_COMPLETE the handler authenticates the user in the
 * message, finds the pending burn record by SN, saves a burn record and triggers an automatic task
 * report. The accept loop, each handler's cleanup and Stop all share the _clients list under a
 * lock on that list. Start creates the token source that Stop cancels.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Context;
using CYVIVO.Domain;
using CYVIVO.Logging;

namespace CYVIVO.MES.BurnRecords
{
    /// <summary>
    /// 烧录机 TCP 监听服务
    /// </summary>
    public class BurnMachineListener
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BurnMachineListener));
        private TcpListener _listener;
        private readonly int _port;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Live connection handlers. The accept loop adds to this list, a handler removes itself
        /// when it ends, and Stop clears it, always while holding a lock on the list itself.
        /// </summary>
        private readonly List<ClientHandler> _clients = new List<ClientHandler>();

        public BurnMachineListener(int port = 9999)
        {
            _port = port;
        }

        public void Start()
        {
            try
            {
                // IPAddress.Any binds the port on every local interface.
                _listener = new TcpListener(IPAddress.Any, _port);
                _listener.Start();
                _cancellationTokenSource = new CancellationTokenSource();

                Log.Info($"烧录机监听服务已启动，端口：{_port}");

                // The accept loop runs in the background, so Start returns as soon as the socket
                // is listening. Only errors from binding or listening reach the catch below and
                // get rethrown.
                Task.Run(() => AcceptClientsAsync(_cancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                Log.Error($"烧录机监听服务启动失败：{ex.Message}", ex);
                throw;
            }
        }

        public void Stop()
        {
            try
            {
                // Cancelling before stopping the listener means that when the pending accept
                // fails, the loop sees the cancellation, skips logging the error and exits.
                _cancellationTokenSource?.Cancel();
                _listener?.Stop();

                lock (_clients)
                {
                    // Disconnect closes each socket, which ends that handler's read loop. The
                    // handler's own call to RemoveClient waits on this lock and afterwards finds
                    // the list already cleared.
                    foreach (var client in _clients)
                    {
                        client.Disconnect();
                    }

                    _clients.Clear();
                }

                Log.Info("烧录机监听服务已停止");
            }
            catch (Exception ex)
            {
                Log.Error($"烧录机监听服务停止失败：{ex.Message}", ex);
            }
        }

        private async Task AcceptClientsAsync(CancellationToken cancellationToken)
        {
            // AcceptTcpClientAsync takes no token, so a waiting accept ends only when the listener
            // is stopped. The check here then sees the cancelled token and ends the loop.
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    TcpClient tcpClient = await _listener.AcceptTcpClientAsync();

                    // The handler is added to the list before it starts reading, so Stop can reach
                    // it even if it has not yet received any data.
                    ClientHandler handler = new ClientHandler(tcpClient, this);

                    lock (_clients)
                    {
                        _clients.Add(handler);
                    }

                    handler.Start();
                }
                catch (Exception ex)
                {
                    // A failed accept after cancellation is the expected result of Stop and is not
                    // logged. Any other failure is logged, and the loop keeps accepting.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        Log.Error($"接受客户端连接失败：{ex.Message}", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Called from a handler's finally block when its connection ends. Removing a handler that
        /// Stop has already cleared does nothing.
        /// </summary>
        internal void RemoveClient(ClientHandler handler)
        {
            lock (_clients)
            {
                _clients.Remove(handler);
            }
        }

        #region ClientHandler 类

        /// <summary>
        /// One instance per connection. It owns the TcpClient and its stream, and it calls back to
        /// the owner to deregister when its connection closes.
        /// </summary>
        internal class ClientHandler
        {
            private readonly TcpClient _client;
            private readonly NetworkStream _stream;
            private readonly BurnMachineListener _owner;
            /// <summary>
            /// Set by Start and cleared by Disconnect. The read loop checks it only between reads,
            /// so clearing it alone does not interrupt a read in progress; closing the stream does
            /// that.
            /// </summary>
            private bool _isRunning;

            public ClientHandler(TcpClient client, BurnMachineListener owner)
            {
                _client = client;
                _stream = client.GetStream();
                _owner = owner;
            }

            public void Start()
            {
                _isRunning = true;
                Log.Info($"烧录机客户端已连接：{_client.Client.RemoteEndPoint}");
                Task.Run(() => HandleClientAsync());
            }

            public void Disconnect()
            {
                _isRunning = false;
                _stream?.Close();
                _client?.Close();
            }

            private async Task HandleClientAsync()
            {
                // Each read takes up to 8192 bytes. Text that is not yet terminated carries over
                // in messageBuilder until the next read completes it.
                byte[] buffer = new byte[8192];
                StringBuilder messageBuilder = new StringBuilder();

                try
                {
                    while (_isRunning && _client.Connected)
                    {
                        int bytesRead = await _stream.ReadAsync(buffer, 0, buffer.Length);

                        if (bytesRead == 0) break;

                        string chunk = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                        messageBuilder.Append(chunk);

                        // Example: if the builder holds "A\r\nB\r\nC", the split gives
                        // ["A","B","C"]. A and B are processed and "C" is kept as the start of the
                        // next message. If the text ends in "\r\n", the last element is "" and the
                        // builder is left empty.
                        string[] messages = messageBuilder.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);

                        for (int i = 0; i < messages.Length - 1; i++)
                        {
                            if (string.IsNullOrWhiteSpace(messages[i])) continue;

                            // Messages are awaited one at a time, so replies go out in the same
                            // order as the requests on this connection.
                            await ProcessMessageAsync(messages[i]);
                        }

                        messageBuilder.Clear();
                        messageBuilder.Append(messages[messages.Length - 1]);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"处理烧录机客户端消息失败：{ex.Message}", ex);
                }
                finally
                {
                    // This runs on end of stream, on a read error or after Disconnect. The remote
                    // endpoint is logged before Disconnect closes the socket.
                    Log.Info($"烧录机客户端已断开：{_client.Client.RemoteEndPoint}");
                    Disconnect();
                    _owner.RemoveClient(this);
                }
            }

            private async Task ProcessMessageAsync(string json)
            {
                // The raw line is logged only after any PASSWORD value has been masked.
                Log.Debug($"收到烧录机消息：{MaskPassword(json)}");

                try
                {
                    // Invalid JSON throws and is logged by the catch below with no reply sent. A
                    // literal JSON null gives null here and also goes unanswered.
                    BurnMachineMessage message = JsonConvert.DeserializeObject<BurnMachineMessage>(json);
                    if (message == null) return;

                    // CMD is matched without regard to case. A missing CMD goes to the default
                    // branch and gets code "1". Replies use "0" for success and "1" for failure.
                    switch (message.CMD?.ToUpper())
                    {
                        case "TEST":
                            await SendResponseAsync(message.REQ_CODE, "0", "测试成功");
                            break;

                        case "BURN_CONFIG":
                            await SendResponseAsync(message.REQ_CODE, "0", "配置已接收");
                            break;

                        case "BURN_COMPLETE":
                            await HandleBurnCompleteAsync(message);
                            break;

                        default:
                            await SendResponseAsync(message.REQ_CODE, "1", "未知命令：" + message.CMD);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"处理烧录机消息异常：{ex.Message}", ex);
                }
            }

            /// <summary>
            /// Example: {"password" : "abc"} becomes {"password" : "***"}. The key is matched in
            /// any case, and only string values in double quotes are masked.
            /// </summary>
            private static string MaskPassword(string json)
            {
                if (string.IsNullOrEmpty(json)) return json;
                return Regex.Replace(json, "(\"PASSWORD\"\\s*:\\s*\")[^\"]*(\")", "$1***$2", RegexOptions.IgnoreCase);
            }

            private async Task HandleBurnCompleteAsync(BurnMachineMessage message)
            {
                // These defaults hold unless a branch below changes them. The early-return paths
                // send their own reply and skip the final send.
                string resultCode = "0";
                string resultMessage = "已接收";

                try
                {
                    // Json.NET stores a nested JSON object in an object-typed property as a
                    // JObject. Any other shape of DATA gives null here, which then fails the SN
                    // check.
                    JObject data = message.DATA as JObject;
                    string sn = data?["SN"]?.ToString();
                    string userName = data?["USER_NAME"]?.ToString();
                    string password = data?["PASSWORD"]?.ToString();

                    if (string.IsNullOrWhiteSpace(sn))
                    {
                        Log.Warn("烧录完成上报缺少 SN");
                        await SendResponseAsync(message.REQ_CODE, "1", "上报缺少 SN");
                        return;
                    }

                    // On success, ValidateUser also sets the application's current principal and
                    // InvOrg, and both stay set for the rest of this handling.
                    if (!ValidateUser(userName, password))
                    {
                        Log.Warn("烧录完成上报鉴权失败：USER_NAME=" + userName);
                        await SendResponseAsync(message.REQ_CODE, "1", "用户名或密码错误");
                        return;
                    }

                    Log.Info($"收到烧写完成上报：SN={sn}, CODE={message.CODE}");

                    // 从待烧录表查取工单和物料信息
                    var pendingRepo = RepositoryFactory.Concrete<BurnPendingRecordRepository>();
                    var criteria = new CommonQueryCriteria();
                    criteria.Add(new PropertyMatch(BurnPendingRecord.SnProperty, sn));
                    // The first pending record whose SN matches is used. An unknown SN is answered
                    // with code "1" and nothing is saved.
                    var pendingEntity = pendingRepo.GetFirstBy(criteria);
                    if (pendingEntity == null)
                    {
                        Log.Warn($"未找到待烧录记录：SN={sn}");
                        await SendResponseAsync(message.REQ_CODE, "1", "未找到待烧录记录：" + sn);
                        return;
                    }

                    var pending = pendingEntity as BurnPendingRecord;
                    if (pending == null)
                    {
                        Log.Warn($"待烧录记录类型转换失败：SN={sn}");
                        await SendResponseAsync(message.REQ_CODE, "1", "待烧录记录异常：" + sn);
                        return;
                    }

                    // Only CODE "0" from the machine counts as success. Any other value, including
                    // a missing one, takes the failure branch, which saves no BurnRecord.
                    if (message.CODE == "0")
                    {
                        // 烧录成功，保存烧录记录
                        var record = new BurnRecord
                        {
                            Sn = pending.Sn,
                            WorkOrderId = pending.WorkOrderId,
                            ItemId = pending.ItemId,
                            StationId = pending.StationId,
                            Brand = pending.Brand,
                            Model = pending.Model,
                            SaleArea = pending.SaleArea,
                            RegisterRequire = pending.RegisterRequire,
                            FilePackage = pending.FilePackage,
                            OperateTime = DateTime.Now
                        };
                        // The burn record is saved before the task report runs. If the report
                        // fails, the record stays saved and the pending record is marked as not
                        // reported.
                        RepositoryFactory.Save(record);

                        Log.Info($"SN [{sn}] 烧录记录已保存");

                        // 自动报工
                        bool reportSuccess = TaskReportOne(pending);

                        // 标记已上报
                        pending.IsReported = reportSuccess;
                        // TaskReportOne has already saved the pending record after a successful
                        // report. This save writes the flag again in either outcome.
                        RepositoryFactory.Save(pending);

                        resultMessage = "烧录记录已保存";
                    }
                    else
                    {
                        Log.Warn($"SN [{sn}] 烧写失败：{message.MESSAGE}");

                        pending.IsReported = false;
                        RepositoryFactory.Save(pending);

                        resultMessage = "已记录烧写失败";
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"处理烧写完成上报失败：{ex.Message}", ex);
                    resultCode = "1";
                    // The exception message goes back to the machine with code "1" in the single
                    // reply below.
                    resultMessage = "服务端处理异常：" + ex.Message;
                }

                // A failed reply is logged here so it does not escape into the message loop.
                try
                {
                    await SendResponseAsync(message.REQ_CODE, resultCode, resultMessage);
                }
                catch (Exception ex)
                {
                    Log.Error($"回复烧写完成确认失败：{ex.Message}", ex);
                }
            }

            /// <summary>
            /// 自动报工：从待烧录记录中读取任务单信息，调用 IBurnTaskReport.ReportOne
            /// </summary>
            private bool TaskReportOne(BurnPendingRecord pending)
            {
                // With no dispatch task ID, returns false without calling the report service. A
                // null WorkOrderId or ItemId is passed to ReportOne as 0. Any exception, including
                // one from resolving the service, also gives false.
                string sn = pending.Sn;

                if (!pending.DispatchTaskId.HasValue)
                {
                    Log.Warn($"SN [{sn}] 缺少任务单，跳过自动报工");
                    return false;
                }

                try
                {
                    // The report service is resolved from the application container each time a
                    // report is made.
                    var taskReport = AppRuntime.Service.Resolve<IBurnTaskReport>();

                    bool success = taskReport.ReportOne(
                        pending.DispatchTaskId.Value,  // 任务单 ID
                        pending.ProcessId,               // 工序 ID
                        pending.StationId,               // 工位 ID
                        pending.WorkOrderId ?? 0,        // 工单 ID
                        pending.ItemId ?? 0,             // 产品 ID
                        pending.OperatorById,            // 操作员 ID
                        sn);                             // SN

                    if (success)
                    {
                        // 报工成功后标记已上报
                        pending.IsReported = true;
                        RepositoryFactory.Save(pending);
                    }
					else
                    AppRuntime.Logger.Error($"烧录报工失败：工单ID：{pending.WorkOrderId},条码：{sn}");

                    return success;
                }
                catch (Exception ex)
                {
                    Log.Error($"SN [{sn}] 自动报工异常：{ex.Message}", ex);
                    return false;
                }
            }

            private bool ValidateUser(string userName, string password)
            {
                // A blank user name or password is rejected without calling the authenticator.
                if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(password))
                {
                    Log.Warn("鉴权参数为空");
                    return false;
                }

                try
                {
                    // Authentication failure is expected to show up as an exception, which the
                    // catch turns into false. On success, the principal uses EmployeeId or 0 when
                    // it is missing.
                    var userEntity = CYVIVO.Security.Authentications.AuthenticateManager.Current.Authenticate(userName, password);
                    CYVIVO.Context.AppContext.CurrentPrincipal = new CYVIVO.Util.Auth.OutputPrincipal(
                        userEntity.Name,
                        userEntity.EmployeeId ?? 0,
                        userEntity.Id);
                    AppRuntime.InvOrg = userEntity.CurInvOrg;
                    Log.Info($"用户 {userName} 鉴权成功，InvOrg={userEntity.CurInvOrg}");
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Warn($"用户 {userName} 鉴权失败：{ex.Message}");
                    return false;
                }
            }

            private async Task SendResponseAsync(string reqCode, string code, string message)
            {
                // REQ_CODE echoes the request's code so the machine can match the reply to its
                // request. TIMESTAMP is local server time.
                var response = new
                {
                    CODE = code,
                    MESSAGE = message,
                    REQ_CODE = reqCode,
                    TIMESTAMP = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };

                // The CRLF terminator is the same framing this handler expects on incoming
                // messages.
                string json = JsonConvert.SerializeObject(response) + "\r\n";
                byte[] bytes = Encoding.UTF8.GetBytes(json);

                await _stream.WriteAsync(bytes, 0, bytes.Length);
                // Flushing after each write sends every reply as soon as it is written.
                await _stream.FlushAsync();

                Log.Debug($"已发送响应：{json.TrimEnd()}");
            }
        }

        #endregion

        #region 内部模型类

        /// <summary>
        /// Json.NET maps the JSON keys to these properties. DATA is typed as object, so a nested
        /// object arrives as a JObject.
        /// </summary>
        private class BurnMachineMessage
        {
            public string CMD { get; set; }
            public string REQ_CODE { get; set; }
            public string CODE { get; set; }
            public string MESSAGE { get; set; }
            public object DATA { get; set; }
        }

        #endregion
    }
}
