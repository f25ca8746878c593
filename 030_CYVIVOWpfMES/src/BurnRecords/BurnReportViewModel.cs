/*
 * Runs burn reporting for one dispatch task. Scanning an SN into Sn first checks the dispatch
 * task. SendBurnConfigAsync then checks the address, duplicates and item data, makes sure the
 * result listener is running, and sends a BURN_CONFIG request over a new TCP connection. On
 * success it saves a pending record. Before sending, BeginWaitResult sets up a completion source
 * keyed by SN, which OnBurnResultProcessed completes when a matching result arrives.
 * ShowWaitingDialog blocks in a modal window until that result or a timeout, and EndWaitResult
 * then clears the wait. LoadWorkOrderInfo fills the displayed item fields from the work order, and
 * those same fields go into the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.MES.BurnRecords.Configs;
using CYVIVO.Wpf.Controls.WaitProgress;
using CYVIVO.MES.BurnRecords;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech.Stations;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    [Serializable, RootEntity]
    [Label("烧录报工")]
    public partial class BurnReportViewModel : ViewModel
    {
        /// <summary>
        /// Checked only when the item's brand equals FkgBrand, compared trimmed and
        /// case-insensitive; see IsModelMatchBrand.
        /// </summary>
        private const string FkgAllowedModel = "Rooter X4000";
        private const string FkgBrand = "FKG";
        /// <summary>
        /// Minimum age passed to GetTimeoutPendings, and also the number shown in the reminder text
        /// built by CheckTimeoutPendings.
        /// </summary>
        private const int PendingTimeoutMinutes = 30;

        /// <summary>
        /// 调度任务ID（从报工功能带入，用于真正的报工提交）
        /// </summary>
        public double? DispatchTaskId { get; set; }

        /// <summary>
        /// 工序ID（从报工功能带入）
        /// </summary>
        public double? ProcessId { get; set; }

        /// <summary>
        /// 物料ID（从报工功能带入）
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// Filled by LoadSetting at the start of every SendOnceAsync call, with its Ip and Port
        /// overwritten by the entered machine address; null until the first send.
        /// </summary>
        private BurnMachineSetting _setting;

        #region 属性

        /// <summary>
        /// WorkOrderProperty is registered against this id property, pairing the stored id with the
        /// WorkOrder entity below.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BurnReportViewModel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);

        /// <summary>
        /// 工单ID
        /// </summary>
        public double? WorkOrderId
        {
            // A null id reaches CheckTimeoutPendings as 0 through GetValueOrDefault, and reaches
            // the pending record unchanged.
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<BurnReportViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<BurnReportViewModel>.RegisterRefId(e => e.StationId, ReferenceType.Normal);

        /// <summary>
        /// 工位ID
        /// </summary>
        public double? StationId
        {
            // Unlike WorkOrderId this uses the nullable ref-id accessors; a null StationId is
            // passed as is to GetTimeoutPendings and to the pending record, and makes LoadSetting
            // read settings without a resource station.
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty = P<BurnReportViewModel>.RegisterRef(e => e.Station, StationIdProperty);

        /// <summary>
        /// 工位
        /// </summary>
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BurnReportViewModel>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BurnReportViewModel>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<BurnReportViewModel>.Register(e => e.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// Display label only: LoadWorkOrderInfo writes a text here, while the request's LANGUAGE
        /// code is taken from the reloaded item's SaleArea.
        /// </summary>
        [Label("销售区域")]
        public static readonly Property<string> SaleAreaProperty = P<BurnReportViewModel>.Register(e => e.SaleArea);

        /// <summary>
        /// 销售区域
        /// </summary>
        public string SaleArea
        {
            get { return GetProperty(SaleAreaProperty); }
            set { SetProperty(SaleAreaProperty, value); }
        }

        /// <summary>
        /// Filled by GetUdiModel; this is the value sent as MODEL and the one checked by
        /// GetInvalidConfigField and IsModelMatchBrand.
        /// </summary>
        [Label("型号")]
        public static readonly Property<string> ModelProperty = P<BurnReportViewModel>.Register(e => e.Model);

        /// <summary>
        /// 型号
        /// </summary>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// Whatever this holds at send time is what GetRegisterRequireCode encodes and what the
        /// pending record stores.
        /// </summary>
        [Label("注册要求")]
        public static readonly Property<string> RegisterRequireProperty = P<BurnReportViewModel>.Register(e => e.RegisterRequire);

        /// <summary>
        /// 注册要求
        /// </summary>
        public string RegisterRequire
        {
            get { return GetProperty(RegisterRequireProperty); }
            set { SetProperty(RegisterRequireProperty, value); }
        }

        /// <summary>
        /// Filled from the work order's last recorded package; an empty value blocks sending in
        /// GetInvalidConfigField.
        /// </summary>
        [Label("锉套餐")]
        public static readonly Property<string> FilePackageProperty = P<BurnReportViewModel>.Register(e => e.FilePackage);

        /// <summary>
        /// 锉套餐
        /// </summary>
        public string FilePackage
        {
            get { return GetProperty(FilePackageProperty); }
            set { SetProperty(FilePackageProperty, value); }
        }

        /// <summary>
        /// The change callback starts the scan flow in OnSnChanged, so assigning Sn from code
        /// triggers it too.
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SnProperty = P<BurnReportViewModel>.Register(e => e.Sn, new PropertyMetadata<string>
        {
            PropertyChangedCallBack = (o, args) => (o as BurnReportViewModel).OnSnChanged(args)
        });

        /// <summary>
        /// SN（扫码后自动校验报工任务并下发烧录配置）
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// Runs as async void from a property-change callback, so every failure is reported through
        /// SetErrorMessage rather than thrown. An empty value returns at once, which also covers
        /// the reset to empty after a successful send.
        /// </summary>
        private async void OnSnChanged(ManagedPropertyChangedEventArgs e)
        {
            var newSn = e.NewValue as string;
            if (string.IsNullOrWhiteSpace(newSn)) return;
            // The dispatch task id must already be set by the caller before any scan is accepted.
            if (!DispatchTaskId.HasValue)
            {
                SetErrorMessage("报工任务不存在，请检查");
                return;
            }

            try
            {
                // The task is reloaded on every scan; ValidateTask throws when the task may not be
                // reported, and the inner exception's message is shown in preference to the outer
                // one.
                var task = RF.GetById<DispatchTask>(DispatchTaskId, new EagerLoadOptions().LoadWithViewProperty());
                AppRuntime.Service.Resolve<ReportController>().ValidateTask(task);
            }
            catch (Exception ex)
            {
                SetErrorMessage(ex.InnerException?.Message ?? ex.Message);
                return;
            }

            // Sn is cleared only on success, so after a failure the scanned value stays in place.
            var success = await SendBurnConfigAsync();
            if (success)
            {
                Sn = string.Empty;
            }
        }

        [Label("烧录机IP")]
        public static readonly Property<string> MachineIpProperty = P<BurnReportViewModel>.Register(e => e.MachineIp);

        /// <summary>
        /// 烧录机IP
        /// </summary>
        public string MachineIp
        {
            get { return GetProperty(MachineIpProperty); }
            set { SetProperty(MachineIpProperty, value); }
        }

        [Label("烧录机端口")]
        public static readonly Property<int> MachinePortProperty = P<BurnReportViewModel>.Register(e => e.MachinePort);

        /// <summary>
        /// 烧录机端口
        /// </summary>
        public int MachinePort
        {
            // 0 means not entered; ValidateAddress rejects any value of 0 or less.
            get { return GetProperty(MachinePortProperty); }
            set { SetProperty(MachinePortProperty, value); }
        }

        [Label("本机IP")]
        public static readonly Property<string> CallbackIpProperty = P<BurnReportViewModel>.Register(e => e.CallbackIp);

        /// <summary>
        /// 本机IP（烧录机回传结果的地址）
        /// </summary>
        public string CallbackIp
        {
            // Entered rather than detected; it is sent trimmed as CALLBACK_IP.
            get { return GetProperty(CallbackIpProperty); }
            set { SetProperty(CallbackIpProperty, value); }
        }

        [Label("本机端口")]
        public static readonly Property<int> CallbackPortProperty = P<BurnReportViewModel>.Register(e => e.CallbackPort);

        /// <summary>
        /// 本机端口（烧录机回传结果的端口）
        /// </summary>
        public int CallbackPort
        {
            // Overwritten by EnsureListener with the port the listener actually bound, so it
            // reflects that port after every successful EnsureListener call.
            get { return GetProperty(CallbackPortProperty); }
            set { SetProperty(CallbackPortProperty, value); }
        }

        [Label("最近下发的SN")]
        public static readonly Property<string> BurningSnProperty = P<BurnReportViewModel>.Register(e => e.BurningSn);

        /// <summary>
        /// 最近下发的SN
        /// </summary>
        public string BurningSn
        {
            // Set only after a BURN_CONFIG request is acknowledged with code "0", even if saving
            // the pending record then fails.
            get { return GetProperty(BurningSnProperty); }
            set { SetProperty(BurningSnProperty, value); }
        }

        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<BurnReportViewModel>.Register(e => e.Tips);

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        [Label("错误信息")]
        public static readonly Property<string> ErrorProperty = P<BurnReportViewModel>.Register(e => e.Error);

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }

        public static readonly Property<bool> RequestFocusProperty = P<BurnReportViewModel>.Register(e => e.RequestFocus);

        /// <summary>
        /// 请求焦点
        /// </summary>
        public bool RequestFocus
        {
            get { return GetProperty(RequestFocusProperty); }
            set { SetProperty(RequestFocusProperty, value); }
        }

        #endregion

        /// <summary>
        /// Each helper clears the other field before writing, so these two never leave Tips and
        /// Error set together.
        /// </summary>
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

        /// <summary>
        /// 校验烧录机地址与本机回传地址
        /// </summary>
        public bool ValidateAddress()
        {
            // Checks run in a fixed order and stop at the first failure, so only one message is
            // shown at a time.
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
            // CallbackPort is written by EnsureListener, so a value of 0 here usually means the
            // listener has not reported a bound port.
            if (CallbackPort <= 0)
            {
                SetErrorMessage("本机端口未就绪，监听可能未启动");
                return false;
            }
            return true;
        }

        private void LoadMachineAddressFromCache()
        {
            // When nothing is cached, the current IP and port are left untouched.
            var address = BurnMachineLocalConfig.Load();
            if (address != null)
            {
                MachineIp = address.Ip;
                MachinePort = address.Port;
            }
        }

        private void SaveMachineAddressToCache()
        {
            // Saves only a non-blank IP together with a positive port; the IP is trimmed before
            // saving.
            if (!string.IsNullOrWhiteSpace(MachineIp) && MachinePort > 0)
            {
                BurnMachineLocalConfig.Save(MachineIp.Trim(), MachinePort);
            }
        }

        private void LoadSetting()
        {
            // Settings are read per view-model type and, when a station is set, its resource
            // station. The entered IP and port then replace whatever the setting held. MachineIp
            // must be non-null here, which ValidateAddress guarantees on both shown callers.
            var resourceStation = Station != null ? ResourceStation.Find(Station) : null;
            _setting = BurnMachineSettingReader.Read(GetType(), resourceStation);
            _setting.Ip = MachineIp.Trim();
            _setting.Port = MachinePort;
        }

        /// <summary>
        /// 确保回传监听已启动，并以实际绑定的端口回写本机端口
        /// </summary>
        private bool EnsureListener()
        {
            // The port that ends up in use is read back from CurrentPort rather than assumed, and
            // that value is what the request sends as CALLBACK_PORT.
            if (BurnListenerHost.Ensure(9999, out var error))
            {
                CallbackPort = BurnListenerHost.CurrentPort;
                return true;
            }
            SetErrorMessage(error);
            return false;
        }

        /// <summary>
        /// 正在等待烧写结果的SN及其结果
        /// </summary>
        private string _waitingSn;
        /// <summary>
        /// The SN and its completion source are always set or cleared together under _waitLock, so
        /// OnBurnResultProcessed never sees a new SN paired with an old task.
        /// </summary>
        private TaskCompletionSource<string> _waitingResult;
        private readonly object _waitLock = new object();

        /// <summary>
        /// Only a result whose SN matches the current wait, ignoring case, completes it;
        /// TrySetResult makes a second result for the same SN harmless. Results for other SNs still
        /// update the message line.
        /// </summary>
        private void OnBurnResultProcessed(string sn, string message)
        {
            lock (_waitLock)
            {
                if (_waitingResult != null && string.Equals(_waitingSn, sn, StringComparison.OrdinalIgnoreCase))
                {
                    _waitingResult.TrySetResult(message);
                }
            }

            var app = Application.Current;
            // Without a WPF application the wait is still completed, but no message is shown.
            if (app == null) return;
            // The message is classified by keywords (失败, 未成功, 找不到, 异常); anything else is shown as
            // a success. For example, a text containing 失败 goes to Error.
            var isError = message.Contains("失败") || message.Contains("未成功") || message.Contains("找不到") || message.Contains("异常");
            // Invoke marshals the property updates onto the UI thread, because this handler may be
            // entered from another thread.
            app.Dispatcher.Invoke(() => { if (isError) SetErrorMessage(message); else SetSuccessMessage(message); });
        }

        private Task<string> BeginWaitResult(string sn)
        {
            lock (_waitLock)
            {
                _waitingSn = sn;
                // RunContinuationsAsynchronously stops TrySetResult, which is called while holding
                // the lock, from running the dialog-closing continuation inline on that thread. A
                // new call replaces any previous wait.
                _waitingResult = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                return _waitingResult.Task;
            }
        }

        private void EndWaitResult()
        {
            lock (_waitLock)
            {
                // After clearing, a late result for the SN completes nothing but is still shown
                // through the message setters.
                _waitingSn = null;
                _waitingResult = null;
            }
        }

        /// <summary>
        /// 在逻辑树中递归查找指定类型的子控件
        /// </summary>
        private static T FindLogicalChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Depth-first search in pre-order; the first match wins, and children that are not
            // DependencyObjects, such as plain string content, are skipped.
            if (parent == null) return null;
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (!(child is DependencyObject dep)) continue;
                if (dep is T hit) return hit;
                var found = FindLogicalChild<T>(dep);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// 下发配置后等待烧录机回传烧写结果的弹窗
        /// - 收到结果或超时即关闭
        /// - 超时仍未收到结果时给出提示
        /// </summary>
        private void ShowWaitingDialog(string sn, Task<string> resultTask)
        {
            // Falls back to 10 minutes when no setting is loaded or its value is 0 or less.
            var timeoutMinutes = _setting != null && _setting.BurnResultWaitMinutes > 0 ? _setting.BurnResultWaitMinutes : 10;

            // A borderless, topmost, fixed-size window; the text is a localized template with the
            // SN inserted.
            var win = new WaitDialog
            {
                Width = 520,
                Height = 140,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.White,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true,
                ShowInTaskbar = false,
                Text = string.Format(StringExtension.L10N("SN [{0}] 烧写中，请在烧录机上完成操作..."), sn),
                SizeToContent = SizeToContent.Manual,
                ResizeMode = ResizeMode.NoResize
            };

            // 进度条改为滚动样式并撑满宽度
            var progressBar = FindLogicalChild<ProgressBarEdit>(win);
            // Both controls are looked up in the dialog's logical tree; if either is absent, that
            // part of the layout is simply left as it is.
            if (progressBar != null)
            {
                progressBar.StyleSettings = new ProgressBarMarqueeStyleSettings();
                // NaN clears the fixed width so that the Stretch alignment can take effect.
                progressBar.Width = double.NaN;
                progressBar.Height = 20;
                progressBar.HorizontalAlignment = HorizontalAlignment.Stretch;
                progressBar.VerticalAlignment = VerticalAlignment.Center;
                progressBar.Margin = new Thickness(20, 10, 20, 10);
            }

            // 文字自动换行
            var textBlock = FindLogicalChild<TextBlock>(win);
            if (textBlock != null)
            {
                textBlock.TextWrapping = TextWrapping.Wrap;
                textBlock.TextTrimming = TextTrimming.None;
                textBlock.Margin = new Thickness(20, 10, 20, 0);
            }

            // The timeout starts before the dialog opens. Whichever of result and timeout finishes
            // first closes the window through its dispatcher. If the result was already complete,
            // the queued close runs once ShowDialog's message loop starts, and IsVisible skips a
            // window that is already closed.
            var timeoutTask = Task.Delay(TimeSpan.FromMinutes(timeoutMinutes));
            Task.WhenAny(resultTask, timeoutTask).ContinueWith(_ =>
                win.Dispatcher.BeginInvoke(new Action(() => { if (win.IsVisible) win.Close(); })),
                TaskScheduler.Default);
            // Modal: this call does not return until the window is closed by the continuation
            // above.
            win.ShowDialog();

            // An incomplete result task after closing means the timeout won; the message tells the
            // operator that scanning is open again, and the caller's EndWaitResult then clears the
            // wait.
            if (!resultTask.IsCompleted)
            {
                SetErrorMessage(string.Format(StringExtension.L10N("SN [{0}] 等待烧写结果超过 {1} 分钟，已放开扫码；结果稍后到达仍会自动入库报工"), sn, timeoutMinutes));
            }
        }

        /// <summary>
        /// 发送一条请求并等待应答（单次连接收发，防重由上层保证）
        /// </summary>
        private async Task<BurnMachineResponse> SendOnceAsync(string cmd, object data)
        {
            // 每次发送前重新读取配置
            LoadSetting();

            // REQ_CODE is 17 digits of local time to the millisecond followed by a random number
            // from 1000 to 9998 (the upper bound of Next is exclusive), so it is 21 characters
            // long.
            var request = new BurnMachineRequest
            {
                CMD = cmd,
                REQ_CODE = DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(1000, 9999),
                TIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                DATA = data
            };
            // 报文末尾带 \r\n 换行符
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request) + "\r\n");

            // The same timeout, default 10 seconds when the setting is 0 or less, applies
            // separately to connecting and to reading, so one send can take up to twice that long.
            var timeoutSeconds = _setting.TimeoutSeconds > 0 ? _setting.TimeoutSeconds : 10;
            // A new connection for each request, disposed on every return path by the using block.
            using (var client = new TcpClient())
            {
                try
                {
                    var connectTask = client.ConnectAsync(_setting.Ip, _setting.Port);
                    // On timeout the pending connect is abandoned and the client is disposed when
                    // the using block exits.
                    if (await Task.WhenAny(connectTask, Task.Delay(TimeSpan.FromSeconds(timeoutSeconds))) != connectTask)
                        return new BurnMachineResponse { Code = "1", Message = "连接烧录机超时" };
                    // Awaited again so that a failed connect surfaces as an exception, which the
                    // catch below turns into a failure response.
                    await connectTask;

                    var stream = client.GetStream();
                    await stream.WriteAsync(bytes, 0, bytes.Length);
                    await stream.FlushAsync();

                    var readTask = ReadOneMessageAsync(stream);
                    if (await Task.WhenAny(readTask, Task.Delay(TimeSpan.FromSeconds(timeoutSeconds))) != readTask)
                        return new BurnMachineResponse { Code = "1", Message = "应答超时" };
                    var json = await readTask;

                    // An empty reply means the peer closed the connection before sending anything.
                    if (string.IsNullOrWhiteSpace(json))
                        return new BurnMachineResponse { Code = "1", Message = "烧录机未应答就断开了连接" };

                    // 反序列化为空时按失败处理
                    return JsonConvert.DeserializeObject<BurnMachineResponse>(json)
                           ?? new BurnMachineResponse { Code = "1", Message = "应答报文无法解析" };
                }
                catch (Exception ex)
                {
                    // Network and JSON failures inside the try become Code "1" with a message;
                    // callers test only Code == "0".
                    return new BurnMachineResponse { Code = "1", Message = "通讯失败：" + ex.Message };
                }
            }
        }

        /// <summary>
        /// 读取一条（以换行符结尾的）应答报文
        /// </summary>
        private static async Task<string> ReadOneMessageAsync(NetworkStream stream)
        {
            // Accumulates decoded chunks until the first CRLF and returns the text before it,
            // discarding anything after it. On end of stream it returns everything read so far,
            // trimmed.
            var buffer = new byte[8192];
            var builder = new StringBuilder();
            while (true)
            {
                var bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                    return builder.ToString().Trim();

                builder.Append(Encoding.UTF8.GetString(buffer, 0, bytesRead));
                var text = builder.ToString();
                // Example: reads of {"Code": and then "0"}\r\n leave no CRLF after the first read;
                // after the second read the CRLF is found and {"Code":"0"} is returned.
                var newLineIndex = text.IndexOf("\r\n", StringComparison.Ordinal);
                if (newLineIndex >= 0)
                    return text.Substring(0, newLineIndex);
            }
        }

        /// <summary>
        /// 当前SN是否已下发过且仍在等待烧写结果；
        /// 扫码触发前先校验，避免同一SN反复下发
        /// </summary>
        private bool IsSnPending(string sn)
        {
            // A blank SN is never reported as pending; otherwise the answer comes from the burn
            // record controller.
            if (string.IsNullOrWhiteSpace(sn)) return false;
            return AppRuntime.Service.Resolve<BurnRecordController>().IsSnPending(sn);
        }

        /// <summary>
        /// 测试通讯
        /// </summary>
        public async Task<bool> TestConnectionAsync()
        {
            // TEST carries an empty object as data; the machine address is cached only after a
            // code "0" reply.
            if (!ValidateAddress()) return false;
            SetSuccessMessage("正在测试通讯...");

            var response = await SendOnceAsync("TEST", new { });
            if (response.Code == "0")
            {
                SetSuccessMessage("连接成功");
                SaveMachineAddressToCache();
                return true;
            }
            SetErrorMessage("连接失败：" + response.Message);
            return false;
        }

        /// <summary>
        /// 下发烧录配置（扫码触发）
        /// - 下发成功后缓存待烧录记录，并等待烧录机回传烧写结果
        /// - 下发失败时不缓存记录
        /// </summary>
        public async Task<bool> SendBurnConfigAsync()
        {
            // The SN is captured once at the start, so later changes to Sn do not affect this
            // send.
            var sn = Sn;
            if (string.IsNullOrWhiteSpace(sn))
            {
                SetErrorMessage("请输入SN");
                return false;
            }
            if (!ValidateAddress()) return false;
            // The guards run from cheapest to most expensive: local fields first, then controller
            // lookups, then the reloaded item.
            if (WorkOrder == null || WorkOrder.Product == null)
            {
                SetErrorMessage("工单或物料信息不完整");
                return false;
            }

            // 防重复下发：本SN若已下发过且还在等烧写结果，直接拦截
            if (IsSnPending(sn))
            {
                SetErrorMessage(string.Format(StringExtension.L10N("SN [{0}] 已下发过，正在等待烧写结果，不能重复下发"), sn));
                return false;
            }
            // Checked after the pending check, so an SN with a finished record is refused as well.
            if (IsSnBurned(sn))
            {
                SetErrorMessage(string.Format(StringExtension.L10N("SN [{0}] 已有烧录记录，不能重复烧录"), sn));
                return false;
            }

            SetSuccessMessage("正在下发配置...");
            // The item is reloaded by product id instead of using WorkOrder.Product directly, so
            // brand, code and sale area come from the stored item.
            var item = GetExtendItem();
            if (item == null)
            {
                SetErrorMessage("取不到工单对应的物料资料");
                return false;
            }

            // Returns the first blank field, checked in order: brand, model, sale area, register
            // requirement, file package.
            var invalidField = GetInvalidConfigField(item);
            if (invalidField != null)
            {
                SetErrorMessage(string.Format(StringExtension.L10N("{0}为空，无法下发烧录配置"), invalidField));
                return false;
            }

            if (!IsModelMatchBrand(item.Brand, Model))
            {
                SetErrorMessage(string.Format(StringExtension.L10N("品牌 [FKG] 的型号必须是 [{0}]，当前为 [{1}]，无法下发"), FkgAllowedModel, Model));
                return false;
            }

            // 下发前先开好监听，监听实际绑定的端口回写界面，烧录机按此端口回传
            if (!EnsureListener()) return false;

            // Codes are produced by the helpers below; for example, sale area EN, register
            // requirement REC and file package SGP are sent as "0", "0" and "1". CALLBACK_PORT is
            // formatted with the invariant culture.
            var data = new
            {
                SN = sn,
                BRAND = item.Brand ?? string.Empty,
                MODEL = Model ?? string.Empty,
                LANGUAGE = GetSaleAreaCode(item.SaleArea),
                REGISTER_REQUIRE = GetRegisterRequireCode(RegisterRequire),
                FILE_PACKAGE = GetFilePackageCode(FilePackage),
                ITEM_CODE = item.Code ?? string.Empty,
                WO_CODE = WorkOrder.No ?? string.Empty,
                CALLBACK_IP = CallbackIp.Trim(),
                CALLBACK_PORT = CallbackPort.ToString(System.Globalization.CultureInfo.InvariantCulture)
            };

            // 下发前先挂好等待：烧录结果可能在发送返回前就到达，不能漏掉
            var resultTask = BeginWaitResult(sn);

            var response = await SendOnceAsync("BURN_CONFIG", data);
            if (response.Code == "0")
            {
                // 下发成功：缓存待烧录记录
                BurningSn = sn;
                try
                {
                    // If the save fails, the wait is ended and false is returned without showing
                    // the dialog, even though the machine already accepted the config.
                    CachePendingRecord(sn, item);
                }
                catch (Exception ex)
                {
                    EndWaitResult();
                    SetErrorMessage(string.Format(StringExtension.L10N("待烧录记录保存失败：{0}"), ex.Message));
                    return false;
                }
                SetSuccessMessage(string.Format(StringExtension.L10N("SN [{0}] 配置已下发，等待烧录机回传结果"), sn));

                // 模态等待烧录结果（完成/超时自动关闭）
                try
                {
                    // The finally block ends the wait whether the dialog closed on the result, on
                    // timeout, or by an exception.
                    ShowWaitingDialog(sn, resultTask);
                }
                finally
                {
                    EndWaitResult();
                }
                return true;
            }

            // A rejected or failed send also clears the wait, so a stray result for this SN no
            // longer completes anything.
            EndWaitResult();
            SetErrorMessage(string.Format(StringExtension.L10N("配置下发失败：{0}"), response.Message));
            return false;
        }

        /// <summary>
        /// SN是否已有烧录记录
        /// </summary>
        private bool IsSnBurned(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn)) return false;
            return AppRuntime.Service.Resolve<BurnRecordController>().IsSnBurned(sn);
        }

        /// <summary>
        /// 取第一个为空的下发字段名（任一为空都不能下发）
        /// </summary>
        private string GetInvalidConfigField(Item item)
        {
            // Brand and sale area are read from the item, while the other three come from this
            // view model's current fields.
            if (string.IsNullOrWhiteSpace(item.Brand)) return StringExtension.L10N("品牌");
            if (string.IsNullOrWhiteSpace(Model)) return StringExtension.L10N("型号");
            if (!item.SaleArea.HasValue) return StringExtension.L10N("销售区域");
            if (string.IsNullOrWhiteSpace(RegisterRequire)) return StringExtension.L10N("注册要求");
            if (string.IsNullOrWhiteSpace(FilePackage)) return StringExtension.L10N("锉套餐");
            return null;
        }

        /// <summary>
        /// 品牌为 FKG 时，型号必须是 Rooter X4000；其他品牌不校验
        /// </summary>
        private bool IsModelMatchBrand(string brand, string model)
        {
            // Any other brand passes, including a null brand. For a matching brand, the model must
            // equal FkgAllowedModel, trimmed and ignoring case; a null model fails.
            if (!string.Equals(brand?.Trim(), FkgBrand, StringComparison.OrdinalIgnoreCase)) return true;
            return string.Equals(model?.Trim(), FkgAllowedModel, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 销售区域编码：EN=0，其他=1
        /// </summary>
        private string GetSaleAreaCode(CYVIVO.Items.Items.SaleAreaType? saleArea)
        {
            if (!saleArea.HasValue) return string.Empty;
            // Every value other than EN maps to "1"; null maps to an empty string, though
            // GetInvalidConfigField rejects a missing sale area before this is reached.
            return saleArea.Value == CYVIVO.Items.Items.SaleAreaType.EN ? "0" : "1";
        }

        /// <summary>
        /// 注册要求编码：SGP=1，其他=0
        /// </summary>
        private string GetRegisterRequireCode(string registerRequire)
        {
            if (string.IsNullOrWhiteSpace(registerRequire)) return string.Empty;
            // Trimmed and compared ignoring case, so " sgp " gives "1" and "REC" gives "0".
            return string.Equals(registerRequire.Trim(), "SGP", StringComparison.OrdinalIgnoreCase) ? "1" : "0";
        }

        /// <summary>
        /// 锉套餐编码：SGP=1，FKG=2，其他=0
        /// </summary>
        private string GetFilePackageCode(string filePackage)
        {
            if (string.IsNullOrWhiteSpace(filePackage)) return string.Empty;

            // Trimmed first; for example, " sgp" gives "1", and any value not listed gives "0".
            var value = filePackage.Trim();
            if (string.Equals(value, "SGP", StringComparison.OrdinalIgnoreCase)) return "1";
            if (string.Equals(value, "FKG", StringComparison.OrdinalIgnoreCase)) return "2";
            return "0";
        }

        /// <summary>
        /// 检查下发超时仍未回传的SN并提示（返回提示文本；无则返回空）
        /// </summary>
        public string CheckTimeoutPendings()
        {
            try
            {
                // A null WorkOrderId is sent as 0. Any failure is logged and treated as nothing to
                // report.
                var pendings = AppRuntime.Service.Resolve<BurnRecordController>().GetTimeoutPendings(WorkOrderId.GetValueOrDefault(), StationId, PendingTimeoutMinutes);
                if (pendings == null || pendings.Count == 0) return null;

                // At most 10 SNs are listed, joined with 、. When there are more, the total is
                // appended; for example, 12 pending records give 10 SNs and then " 等 12 个".
                var snList = string.Join("、", pendings.Cast<BurnPendingRecord>().Select(p => p.Sn).Take(10));
                var more = pendings.Count > 10 ? string.Format(StringExtension.L10N(" 等 {0} 个"), pendings.Count) : string.Empty;
                return string.Format(StringExtension.L10N("以下SN下发超过 {0} 分钟仍未收到烧写结果：{1}{2}，请确认烧录机状态并人工补报工"), PendingTimeoutMinutes, snList, more);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("检查超时待烧录记录失败：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 加载工单对应的物料扩展属性（显示品牌、型号、销售区域、注册要求）
        /// </summary>
        public void LoadWorkOrderInfo()
        {
            // With no item, the display fields are blanked but FilePackage keeps its previous
            // value.
            var item = GetExtendItem();
            if (item == null)
            {
                ItemCode = string.Empty;
                ItemName = string.Empty;
                SpecificationModel = string.Empty;
                SaleArea = string.Empty;
                Model = string.Empty;
                RegisterRequire = string.Empty;
                return;
            }

            ItemCode = item.Code;
            ItemName = item.Name;
            SpecificationModel = item.SpecificationModel;
            // The label is 国内 for EN and 国外 for any other value; the label is text only and is
            // never sent.
            SaleArea = item.SaleArea.HasValue ? (item.SaleArea.Value == CYVIVO.Items.Items.SaleAreaType.EN ? "国内" : "国外") : string.Empty;
            Model = GetUdiModel(item);
            RegisterRequire = GetRegisterRequire(item.SpecificationModel);
            FilePackage = GetFilePackageFromWorkOrder(WorkOrder);
        }

        /// <summary>
        /// 工单物料：按工单产品重新加载完整的物料资料
        /// </summary>
        private Item GetExtendItem()
        {
            var product = WorkOrder?.Product;
            if (product == null) return null;
            // A fresh load by id, so the result reflects the stored item rather than whatever was
            // loaded along with the work order.
            return CYVIVO.Domain.RF.GetById<Item>(product.Id);
        }

        /// <summary>
        /// 型号：优先取型号注册信息中的UDI型号，取不到时取物料的UDI型号
        /// </summary>
        private string GetUdiModel(Item item)
        {
            // The registration info's UDI model is used only when it is non-blank; otherwise the
            // item's own UDI model is used, and null becomes an empty string.
            if (item.Model?.RegisterInfo != null && !string.IsNullOrWhiteSpace(item.Model.RegisterInfo.UdiModel))
            {
                return item.Model.RegisterInfo.UdiModel;
            }
            return item.UdiModel ?? string.Empty;
        }

        /// <summary>
        /// 注册要求：规格型号含 SGP 或 FDA → SGP，其他为 REC
        /// </summary>
        private string GetRegisterRequire(string specificationModel)
        {
            // A blank specification defaults to REC. For example, "abc-fda-01" becomes
            // "ABC-FDA-01", contains FDA, and gives "SGP".
            if (string.IsNullOrWhiteSpace(specificationModel)) return "REC";

            var code = specificationModel.ToUpper();
            if (code.Contains("SGP") || code.Contains("FDA")) return "SGP";
            return "REC";
        }

        /// <summary>
        /// 锉套餐：取工单最近一次烧录的套餐
        /// </summary>
        private string GetFilePackageFromWorkOrder(WorkOrder workOrder)
        {
            if (workOrder == null) return string.Empty;
            // The work order id is converted to double to match the controller's signature.
            return AppRuntime.Service.Resolve<BurnRecordController>().GetLastFilePackage(workOrder.Id.ConvertTo<double>());
        }

        /// <summary>
        /// 缓存已下发未回传的待烧录记录
        /// </summary>
        private void CachePendingRecord(string sn, Item item)
        {
            try
            {
                // After logging, any save failure is rethrown so that SendBurnConfigAsync can end
                // the wait and report the error.
                AppRuntime.Logger.Info($"开始保存待烧录记录：SN={sn}, WorkOrderId={WorkOrderId}, ItemId={item?.Id}");

                // Captures the dispatch task, process, operator identity and the displayed model,
                // register requirement and package values as they were when the config was sent.
                var record = new BurnPendingRecord
                {
                    Sn = sn,
                    WorkOrderId = WorkOrderId,
                    StationId = StationId,
                    ItemId = item.Id.ConvertTo<double>(),
                    DispatchTaskId = DispatchTaskId,
                    ProcessId = ProcessId,
                    OperatorById = (double?)AppRuntime.IdentityId,
                    Brand = item.Brand,
                    ResourceId = WorkOrder?.ResourceId,
                    Model = Model,
                    SaleArea = item.SaleArea,
                    RegisterRequire = RegisterRequire,
                    FilePackage = FilePackage,
                    ConfigSentTime = DateTime.Now
                };

                RepositoryFactory.Save(record);
                AppRuntime.Logger.Info($"待烧录记录已保存：SN={sn}, Id={record.Id}");
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"保存待烧录记录失败：SN={sn}, 错误={ex.Message}", ex);
                throw;
            }
        }
    }
}
