using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Sockets;
using Newtonsoft.Json;
using CYVIVO.AppFrame;
using CYVIVO.Collections;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Util;
using CYVIVO.Domain;
using CYVIVO.Items.Items;
using CYVIVO.MES.BurnRecords;
using CYVIVO.MES.BurnRecords.Configs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.Tech.Stations;
using CYVIVO.Config;
using CYVIVO.Services;
using CYVIVO.Items;


namespace CYVIVO.Wpf.MES.BurnRecords
{
    [RootEntity]
    [Label("烧录报工")]
    [Serializable]
    public class BurnReportViewModel : ViewModel
    {
        private TcpClient _tcpClient;
        private NetworkStream _networkStream;
        private string _currentReqCode;
        private Dictionary<string, TaskCompletionSource<string>> _pendingRequests;
        private bool _isConnected;
        private CancellationTokenSource _cancellationTokenSource;
        private BurnMachineSetting _setting;

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BurnReportViewModel>.RegisterRefId(e => e.WorkOrderId);
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<BurnReportViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<BurnReportViewModel>.RegisterRefId(e => e.StationId);
        public static readonly RefEntityProperty<Station> StationProperty = P<BurnReportViewModel>.RegisterRef(e => e.Station, StationIdProperty);

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BurnReportViewModel>.Register(e => e.ItemCode);

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BurnReportViewModel>.Register(e => e.ItemName);

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<BurnReportViewModel>.Register(e => e.SpecificationModel);

        [Label("销售区域")]
        public static readonly Property<string> SaleAreaProperty = P<BurnReportViewModel>.Register(e => e.SaleArea);

        [Label("型号")]
        public static readonly Property<string> ModelProperty = P<BurnReportViewModel>.Register(e => e.Model);

        [Label("注册要求")]
        public static readonly Property<string> RegisterRequireProperty = P<BurnReportViewModel>.Register(e => e.RegisterRequire);

        [Label("锉套餐")]
        public static readonly Property<string> FilePackageProperty = P<BurnReportViewModel>.Register(e => e.FilePackage);

        [Label("SN")]
        public static readonly Property<string> SnProperty = P<BurnReportViewModel>.Register(e => e.Sn, new PropertyMetadata<string>
        {
            PropertyChangedCallBack = (o, e) => (o as BurnReportViewModel)?.OnSnChanged(e)
        });

        [Label("烧录机IP")]
        public static readonly Property<string> MachineIpProperty = P<BurnReportViewModel>.Register(e => e.MachineIp);

        [Label("烧录机端口")]
        public static readonly Property<int> MachinePortProperty = P<BurnReportViewModel>.Register(e => e.MachinePort);

        [Label("本机IP")]
        public static readonly Property<string> CallbackIpProperty = P<BurnReportViewModel>.Register(e => e.CallbackIp);

        [Label("本机端口")]
        public static readonly Property<int> CallbackPortProperty = P<BurnReportViewModel>.Register(e => e.CallbackPort);

        [Label("最近下发的SN")]
        public static readonly Property<string> BurningSnProperty = P<BurnReportViewModel>.Register(e => e.BurningSn);

        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<BurnReportViewModel>.Register(e => e.Tips);

        [Label("错误信息")]
        public static readonly Property<string> ErrorProperty = P<BurnReportViewModel>.Register(e => e.Error);

        public static readonly Property<bool> RequestFocusProperty = P<BurnReportViewModel>.Register(e => e.RequestFocus);

        public double? DispatchTaskId { get; set; }
        public double? ProcessId { get; set; }
        public double? ItemId { get; set; }

        public BurnReportViewModel()
        {
            _pendingRequests = new Dictionary<string, TaskCompletionSource<string>>();
            _isConnected = false;
            LoadMachineAddressFromCache();
            CallbackIp = LocalEndPointHelper.GetLocalIp();
            // 9999 is the fallback port shown before the result listener is running;
            // EnsureListener later replaces it with the real port.
            CallbackPort = BurnListenerHost.IsRunning ? BurnListenerHost.CurrentPort : 9999;
            // Static event subscription. It is removed only in Disconnect, so otherwise the
            // notifier keeps this view model alive.
            BurnResultNotifier.Processed += OnBurnResultProcessed;
        }

        public double? WorkOrderId { get { return (double?)GetRefId(WorkOrderIdProperty); } set { SetRefId(WorkOrderIdProperty, value); } }
        public WorkOrder WorkOrder { get { return GetRefEntity<WorkOrder>(WorkOrderProperty); } set { SetRefEntity(WorkOrderProperty, value); } }

        public double? StationId { get { return (double?)GetRefNullableId(StationIdProperty); } set { SetRefNullableId(StationIdProperty, value); } }
        public Station Station { get { return GetRefEntity<Station>(StationProperty); } set { SetRefEntity(StationProperty, value); } }

        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }
        public string SpecificationModel { get { return GetProperty(SpecificationModelProperty); } set { SetProperty(SpecificationModelProperty, value); } }
        public string SaleArea { get { return GetProperty(SaleAreaProperty); } set { SetProperty(SaleAreaProperty, value); } }
        public string Model { get { return GetProperty(ModelProperty); } set { SetProperty(ModelProperty, value); } }
        public string RegisterRequire { get { return GetProperty(RegisterRequireProperty); } set { SetProperty(RegisterRequireProperty, value); } }
        public string FilePackage { get { return GetProperty(FilePackageProperty); } set { SetProperty(FilePackageProperty, value); } }

        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// Runs on every SN change, including the reset to empty after success, which the blank
        /// check ignores. async void: exceptions that escape here are not observed by any caller.
        /// </summary>
        private async void OnSnChanged(ManagedPropertyChangedEventArgs e)
        {
            var newSn = e.NewValue as string;
            if (string.IsNullOrWhiteSpace(newSn))
                return;

            if (!DispatchTaskId.HasValue)
            {
                SetErrorMessage("报工任务不存在，请检查");
                return;
            }

            try
            {
                // Task validation failures come as exceptions; the inner message is preferred
                // because it carries the specific reason.
                var task = RF.GetById<DispatchTask>(DispatchTaskId, new EagerLoadOptions().LoadWithViewProperty());
                AppRuntime.Service.Resolve<ReportController>().ValidateTask(task);
            }
            catch (System.Exception ex)
            {
                SetErrorMessage(ex.InnerException?.Message ?? ex.Message);
                return;
            }

            bool success = await SendBurnConfigAsync();

            if (success)
            {
                // Clearing the SN readies the field for the next scan; on failure the SN stays so
                // the operator can see it.
                Sn = string.Empty;
            }
        }

        public string MachineIp
        {
            get { return GetProperty(MachineIpProperty); }
            set { SetProperty(MachineIpProperty, value); }
        }

        public int MachinePort
        {
            get { return GetProperty(MachinePortProperty); }
            set { SetProperty(MachinePortProperty, value); }
        }

        public string CallbackIp
        {
            get { return GetProperty(CallbackIpProperty); }
            set { SetProperty(CallbackIpProperty, value); }
        }

        public int CallbackPort
        {
            get { return GetProperty(CallbackPortProperty); }
            set { SetProperty(CallbackPortProperty, value); }
        }

        public string BurningSn
        {
            get { return GetProperty(BurningSnProperty); }
            set { SetProperty(BurningSnProperty, value); }
        }

        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }

        public bool RequestFocus
        {
            get { return GetProperty(RequestFocusProperty); }
            set { SetProperty(RequestFocusProperty, value); }
        }

        private void SetSuccessMessage(string message)
        {
            Error = null;
            Tips = message;
        }

        private void SetErrorMessage(string message)
        {
            Tips = null;
            Error = message;
        }

        public bool ValidateAddress()
        {
            if (string.IsNullOrWhiteSpace(MachineIp))
            {
                SetErrorMessage("请填写烧录机IP");
                return false;
            }
            if (MachinePort <= 0)
            {
                SetErrorMessage("请填写烧录机端口");
                return false;
            }
            if (string.IsNullOrWhiteSpace(CallbackIp))
            {
                SetErrorMessage("请填写本机IP，烧录机要凭它回传结果");
                return false;
            }
            if (CallbackPort <= 0)
            {
                SetErrorMessage("本机端口未就绪，监听可能未启动");
                return false;
            }
            return true;
        }

        private void LoadMachineAddressFromCache()
        {
            var address = BurnMachineLocalConfig.Load();
            if (address != null)
            {
                MachineIp = address.Ip;
                MachinePort = address.Port;
            }
        }

        private void SaveMachineAddressToCache()
        {
            if (!string.IsNullOrWhiteSpace(MachineIp) && MachinePort > 0)
            {
                BurnMachineLocalConfig.Save(MachineIp.Trim(), MachinePort);
            }
        }

        public async Task<bool> ConnectAsync()
        {
            // A cached flag only; a connection dropped by the peer is not detected here.
            if (_isConnected)
                return true;

            if (!ValidateAddress())
                return false;

            try
            {
                var resourceStation = Station != null ? ResourceStation.Find(Station) : null;
                // Settings are reread on each connect, then the IP and port typed on screen
                // override the configured ones.
                _setting = BurnMachineSettingReader.Read(GetType(), resourceStation);
                _setting.Ip = MachineIp.Trim();
                _setting.Port = MachinePort;

                _tcpClient = new TcpClient();
                _cancellationTokenSource = new CancellationTokenSource();

                await _tcpClient.ConnectAsync(_setting.Ip, _setting.Port);
                _networkStream = _tcpClient.GetStream();
                _isConnected = true;

                // Fire-and-forget receive loop; it runs until the token set here is cancelled or
                // the stream ends.
                Task.Run(() => ReceiveLoop(_cancellationTokenSource.Token));

                SetSuccessMessage($"已连接到烧录机 {_setting.Ip}:{_setting.Port}");
                return true;
            }
            catch (Exception ex)
            {
                SetErrorMessage($"连接烧录机失败：{ex.Message}");
                _isConnected = false;
                return false;
            }
        }

        private void CloseMachineConnection()
        {
            try
            {
                _cancellationTokenSource?.Cancel();
                _networkStream?.Close();
                _tcpClient?.Close();
            }
            catch
            {
            }
            finally
            {
                // Reset even if closing throws, so the next send reconnects.
                _isConnected = false;
            }
        }

        private bool IsMachineAddressChanged()
        {
            // Without a connected setting there is nothing to compare, so it reports no change.
            if (_setting is null) return false;
            // A blank IP or a port of zero or less is not treated as a change, because
            // ValidateAddress rejects them anyway.
            if (!string.IsNullOrWhiteSpace(MachineIp) && !string.Equals(MachineIp.Trim(), _setting.Ip, StringComparison.OrdinalIgnoreCase))
                return true;
            if (MachinePort > 0 && MachinePort != _setting.Port)
                return true;
            return false;
        }

        private bool EnsureListener()
        {
            // 9999 is the preferred port passed to the listener host; the port it actually bound
            // is then advertised to the machine.
            if (BurnListenerHost.Ensure(9999, out var error))
            {
                CallbackPort = BurnListenerHost.CurrentPort;
                return true;
            }

            SetErrorMessage(error);
            return false;
        }

        private void OnBurnResultProcessed(string sn, string message)
        {
            var app = System.Windows.Application.Current;
            if (app == null)
                return;

            // Success or failure is decided by keywords in the notifier's message text, so
            // changing that wording changes the colour shown here.
            var isError = message.Contains("失败") || message.Contains("未成功") || message.Contains("找不到") || message.Contains("异常");

            // The notifier may raise the event off the UI thread, so property updates are
            // marshalled to the dispatcher.
            app.Dispatcher.Invoke(() =>
            {
                if (isError) SetErrorMessage(message);
                else SetSuccessMessage(message);
            });
        }

        public void Disconnect()
        {
            try
            {
                CloseMachineConnection();
                BurnResultNotifier.Processed -= OnBurnResultProcessed;
                SetSuccessMessage("已断开连接");
            }
            catch
            {
            }
        }

        private async Task ReceiveLoop(CancellationToken cancellationToken)
        {
            var buffer = new byte[8192];
            var messageBuilder = new StringBuilder();

            try
            {
                while (!cancellationToken.IsCancellationRequested && _networkStream != null)
                {
                    int bytesRead = await _networkStream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
                    // Zero bytes means the machine closed the connection. The loop ends but
                    // _isConnected stays true, so later sends are attempted on the closed stream
                    // and fail there.
                    if (bytesRead == 0)
                    {
                        break;
                    }

                    string chunk = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    messageBuilder.Append(chunk);

                    // Bytes are decoded per read, so a multi-byte UTF-8 character split across two
                    // reads can be garbled; messages are framed by CRLF only after decoding.
                    string[] messages = messageBuilder.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);

                    // The last element is whatever follows the final CRLF, possibly a partial
                    // message, so it is never processed here. For "a\r\nb\r\nc" only "a" and "b"
                    // are handled and "c" is carried over.
                    for (int i = 0; i < messages.Length - 1; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(messages[i]))
                            ProcessResponse(messages[i]);
                    }

                    // Keeps only the unterminated tail, so the next read completes it. A peer that
                    // never sends CRLF makes this buffer grow without bound.
                    messageBuilder.Clear();
                    messageBuilder.Append(messages[messages.Length - 1]);
                }
            }
            catch (Exception ex)
            {
                // Cancellation from CloseMachineConnection surfaces as an exception, and it is not
                // shown as an error.
                if (!cancellationToken.IsCancellationRequested)
                {
                    ClientRuntime.MainThread.InvokeIfRequired(() =>
                    {
                        SetErrorMessage($"接收数据异常：{ex.Message}");
                    });
                }
            }
        }

        private void ProcessResponse(string json)
        {
            try
            {
                var response = JsonConvert.DeserializeObject<BurnMachineResponse>(json);

                if (response == null)
                    return;

                if (string.IsNullOrWhiteSpace(response.ReqCode))
                    return;

                TaskCompletionSource<string> tcs;
                // The pending map is shared between the receive loop thread and the UI-side
                // sender, so every access takes this lock.
                lock (_pendingRequests)
                {
                    if (_pendingRequests.TryGetValue(response.ReqCode, out tcs))
                    {
                        _pendingRequests.Remove(response.ReqCode);
                    }
                }

                // A reply whose REQ_CODE is unknown, for example one arriving after its request
                // timed out, is dropped without notice.
                if (tcs != null)
                {
                    tcs.SetResult(json);
                }
            }
            catch (Exception ex)
            {
                ClientRuntime.MainThread.InvokeIfRequired(() =>
                {
                    SetErrorMessage($"解析响应失败：{ex.Message}");
                });
            }
        }

        private async Task<BurnMachineResponse> SendRequestAsync(string cmd, object data)
        {
            if (!_isConnected)
            {
                if (!await ConnectAsync())
                    return new BurnMachineResponse { Code = "1", Message = "未连接到烧录机" };
            }

            // The request code is a millisecond timestamp plus a random number in 1000–9998, e.g.
            // "20240101120000123" + "4821". It only has to be unique among requests that are in
            // flight at once.
            var reqCode = DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(1000, 9999);

            var request = new BurnMachineRequest
            {
                CMD = cmd,
                REQ_CODE = reqCode,
                TIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                DATA = data
            };

            var json = JsonConvert.SerializeObject(request);
            var bytes = Encoding.UTF8.GetBytes(json + "\r\n");

            // The request is registered before writing so that a reply that arrives quickly is not
            // missed.
            var tcs = new TaskCompletionSource<string>();
            lock (_pendingRequests)
            {
                _pendingRequests[reqCode] = tcs;
            }

            try
            {
                await _networkStream.WriteAsync(bytes, 0, bytes.Length);
                await _networkStream.FlushAsync();

                // The timeout comes from the machine setting read in ConnectAsync, so _setting
                // must be set before any send.
                var timeoutTask = Task.Delay(TimeSpan.FromSeconds(_setting.TimeoutSeconds));
                var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);

                // On timeout the entry is removed, so a late reply finds no waiter.
                if (completedTask == timeoutTask)
                {
                    lock (_pendingRequests)
                    {
                        _pendingRequests.Remove(reqCode);
                    }
                    return new BurnMachineResponse { Code = "1", Message = "应答超时" };
                }

                var responseJson = await tcs.Task;
                return JsonConvert.DeserializeObject<BurnMachineResponse>(responseJson);
            }
            catch (Exception ex)
            {
                lock (_pendingRequests)
                {
                    _pendingRequests.Remove(reqCode);
                }
                return new BurnMachineResponse { Code = "1", Message = $"发送失败：{ex.Message}" };
            }
        }

        private bool IsSnPending(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn))
                return false;
            return AppRuntime.Service.Resolve<BurnRecordController>().IsSnPending(sn);
        }

        public async Task<bool> TestConnectionAsync()
        {
            if (!ValidateAddress())
                return false;

            SetSuccessMessage("正在测试通讯...");

            // Drops a connection to an old address so the test reaches the address now on screen.
            if (_isConnected && IsMachineAddressChanged())
                CloseMachineConnection();

            var response = await SendRequestAsync("TEST", new { });

            if (response.Code == "0")
            {
                SetSuccessMessage("连接成功");
                // The address is cached only after a successful TEST reply.
                SaveMachineAddressToCache();
                return true;
            }
            SetErrorMessage($"连接失败：{response.Message}");
            return false;
        }

        public async Task<bool> SendBurnConfigAsync()
        {
            var sn = Sn;
            if (string.IsNullOrWhiteSpace(sn))
            {
                SetErrorMessage("请输入SN");
                return false;
            }

            if (!ValidateAddress())
                return false;

            if (WorkOrder is null || WorkOrder.Product is null)
            {
                SetErrorMessage("工单或物料信息不完整");
                return false;
            }

            // Checks run in this order: not already sent and waiting, then not already burned,
            // both before any network traffic.
            if (IsSnPending(sn))
            {
                SetErrorMessage("SN [{0}] 已下发过，正在等待烧写结果，不能重复下发".L10nFormat(sn));
                return false;
            }

            if (IsSnBurned(sn))
            {
                SetErrorMessage("SN [{0}] 已有烧录记录，不能重复烧录".L10nFormat(sn));
                return false;
            }

            SetSuccessMessage("正在下发配置...");

            var item = GetExtendItem();
            if (item is null)
            {
                SetErrorMessage("取不到工单对应的物料资料");
                return false;
            }

            var invalidField = GetInvalidConfigField(item);
            if (invalidField != null)
            {
                SetErrorMessage("{0}为空，无法下发烧录配置".L10nFormat(invalidField));
                return false;
            }

            // Only the FKG brand is restricted, and it must use the single allowed model; every
            // other brand passes.
            if (!IsModelMatchBrand(item.Brand, Model))
            {
                SetErrorMessage("品牌 [FKG] 的型号必须是 [{0}]，当前为 [{1}]，无法下发".L10nFormat(FkgAllowedModel, Model));
                return false;
            }

            if (_isConnected && IsMachineAddressChanged())
                CloseMachineConnection();

            if (!_isConnected)
            {
                if (!await ConnectAsync())
                {
                    SetErrorMessage("未连接到烧录机，无法下发配置");
                    return false;
                }
            }

            // The machine sends results back to LOCAL_IP:LOCAL_PORT, so the listener must be
            // running before the config is sent.
            if (!EnsureListener())
                return false;

            var data = new
            {
                SN = sn,
                BRAND = item.Brand ?? string.Empty,
                MODEL = Model ?? string.Empty,
                AREA = GetSaleAreaCode(item.SaleArea),
                REQUIRE = GetRegisterRequireCode(RegisterRequire),
                PACKAGE = GetFilePackageCode(FilePackage),
                ITEM_CODE = item.Code ?? string.Empty,
                ORD_CODE = WorkOrder.No ?? string.Empty,
                LOCAL_IP = CallbackIp.Trim(),
                LOCAL_PORT = CallbackPort.ToString(System.Globalization.CultureInfo.InvariantCulture)
            };

            var response = await SendRequestAsync("BURN_CONFIG", data);

            if (response.Code == "0")
            {
                _currentReqCode = response.ReqCode;
                BurningSn = sn;
                // Saved only after the machine accepts. If saving throws, the exception escapes
                // from the async void handler, because the config has already been sent.
                CachePendingRecord(sn, item);
                SetSuccessMessage("SN [{0}] 配置已下发，等待烧录机回传结果，可继续扫码".L10nFormat(sn));
                return true;
            }
            SetErrorMessage("配置下发失败：{0}".L10nFormat(response.Message));
            return false;
        }

        private bool IsSnBurned(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn))
                return false;
            return AppRuntime.Service.Resolve<BurnRecordController>().IsSnBurned(sn);
        }

        private string GetInvalidConfigField(Item item)
        {
            if (string.IsNullOrWhiteSpace(item.Brand)) return "品牌".L10N();
            if (string.IsNullOrWhiteSpace(Model)) return "型号".L10N();
            // Sale area is checked on the item, not on the SaleArea display text.
            if (item.SaleArea.HasValue == false) return "销售区域".L10N();
            if (string.IsNullOrWhiteSpace(RegisterRequire)) return "注册要求".L10N();
            if (string.IsNullOrWhiteSpace(FilePackage)) return "锉套餐".L10N();
            return null;
        }

        private bool IsModelMatchBrand(string brand, string model)
        {
            if (!string.Equals(brand?.Trim(), FkgBrand, StringComparison.OrdinalIgnoreCase))
                return true;
            return string.Equals(model?.Trim(), FkgAllowedModel, StringComparison.OrdinalIgnoreCase);
        }

        private string GetSaleAreaCode(SaleAreaType? saleArea)
        {
            if (!saleArea.HasValue)
                return string.Empty;
            return saleArea.Value == SaleAreaType.Domestic ? "0" : "1";
        }

        private string GetRegisterRequireCode(string registerRequire)
        {
            if (string.IsNullOrWhiteSpace(registerRequire))
                return string.Empty;
            // Any non-blank value other than SGP, such as REC, maps to "0".
            return string.Equals(registerRequire.Trim(), "SGP", StringComparison.OrdinalIgnoreCase) ? "1" : "0";
        }

        private string GetFilePackageCode(string filePackage)
        {
            if (string.IsNullOrWhiteSpace(filePackage))
                return string.Empty;

            var trimmed = filePackage.Trim();
            if (string.Equals(trimmed, "SGP", StringComparison.OrdinalIgnoreCase)) return "1";
            if (string.Equals(trimmed, FkgBrand, StringComparison.OrdinalIgnoreCase)) return "2";
            return "0";
        }

        private const string FkgAllowedModel = "Rooter X4000";
        private const string FkgBrand = "FKG";
        private const int PendingTimeoutMinutes = 30;

        public string CheckTimeoutPendings()
        {
            try
            {
                var timeoutPendings = AppRuntime.Service.Resolve<BurnRecordController>()
                    .GetTimeoutPendings(WorkOrderId.GetValueOrDefault(), StationId, PendingTimeoutMinutes);

                if (timeoutPendings == null || timeoutPendings.Count == 0)
                    return null;

                // The message lists at most 10 SNs; the suffix gives the total when there are
                // more.
                var snList = string.Join("、", timeoutPendings.Cast<BurnPendingRecord>().Select(p => p.Sn).Take(10));
                var suffix = timeoutPendings.Count > 10 ? " 等 {0} 个".L10nFormat(timeoutPendings.Count) : string.Empty;

                return "以下SN下发超过 {0} 分钟仍未收到烧写结果：{1}{2}，请确认烧录机状态并人工补报工".L10nFormat(PendingTimeoutMinutes, snList, suffix);
            }
            catch (Exception ex)
            {
                // Failure only logs and returns null, so the caller sees it the same way as "no
                // overdue units".
                AppRuntime.Logger.Error($"检查超时待烧录记录失败：{ex.Message}");
                return null;
            }
        }

        public void LoadWorkOrderInfo()
        {
            var item = GetExtendItem();
            if (item is null)
            {
                // FilePackage is not cleared in this branch, so a value from a previous work order
                // stays on screen.
                ItemCode = string.Empty;
                ItemName = string.Empty;
                SpecificationModel = string.Empty;
                SaleArea = string.Empty;
                Model = string.Empty;
                RegisterRequire = string.Empty;
            }
            else
            {
                ItemCode = item.Code;
                ItemName = item.Name;
                SpecificationModel = item.SpecificationModel;
                SaleArea = item.SaleArea.HasValue ? (item.SaleArea.Value == SaleAreaType.Domestic ? "国内" : "国外") : string.Empty;
                Model = GetUdiModel(item);
                RegisterRequire = GetRegisterRequire(item.SpecificationModel);
                FilePackage = GetFilePackageFromWorkOrder(WorkOrder);
            }
        }

        private Item GetExtendItem()
        {
            var itemId = WorkOrder?.Product;
            if (itemId is null)
                return null;
            return Domain.RF.GetById<Item>(itemId.Id, null);
        }

        private string GetUdiModel(Item item)
        {
            // The UDI model from the model's registration info wins over the item's own UDI model.
            if (item.Model?.RegisterInfo != null && !string.IsNullOrWhiteSpace(item.Model.RegisterInfo.UdiModel))
                return item.Model.RegisterInfo.UdiModel;
            return item.UdiModel ?? string.Empty;
        }

        private string GetRegisterRequire(string specificationModel)
        {
            // Defaults to REC; a spec containing SGP or FDA in any case, e.g. "X-fda-2", gives
            // SGP.
            if (string.IsNullOrWhiteSpace(specificationModel))
                return "REC";

            var upper = specificationModel.ToUpper();
            if (upper.Contains("SGP") || upper.Contains("FDA"))
                return "SGP";
            return "REC";
        }

        private string GetFilePackageFromWorkOrder(WorkOrder workOrder)
        {
            if (workOrder is null)
                return string.Empty;

            // The package is the last one used for this work order, taken from earlier burn
            // records.
            return AppRuntime.Service.Resolve<BurnRecordController>().GetLastFilePackage(workOrder.Id.ConvertTo<double>());
        }

        private void CachePendingRecord(string sn, Item item)
        {
            try
            {
                AppRuntime.Logger.Info($"开始保存待烧录记录：SN={sn}, WorkOrderId={WorkOrderId}, ItemId={item?.Id}");
                var record = new BurnPendingRecord
                {
                    Sn = sn,
                    WorkOrderId = WorkOrderId,
                    StationId = StationId,
                    ItemId = item.Id.ConvertTo<double>(),
                    DispatchTaskId = DispatchTaskId,
                    ProcessId = ProcessId,
                    OperatorById = AppRuntime.IdentityId,
                    Brand = item.Brand,
                    ResourceId = WorkOrder?.ResourceId,
                    Model = Model,
                    SaleArea = item.SaleArea,
                    RegisterRequire = RegisterRequire,
                    FilePackage = FilePackage,
                    ConfigSentTime = DateTime.Now,
                };
                RepositoryFactory.Save(record);
                AppRuntime.Logger.Info($"待烧录记录已保存：SN={sn}, Id={record.Id}");
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"保存待烧录记录失败：SN={sn}, 错误={ex.Message}", ex);
                // Rethrown after logging so the caller does not report a pending record that was
                // never saved.
                throw;
            }
        }
    }
}
