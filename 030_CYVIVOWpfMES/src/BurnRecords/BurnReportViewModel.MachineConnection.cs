/*
 * Keeps a TCP connection to a burn machine and exchanges JSON requests and replies with it, each
 * message ending in CRLF. SendRequestAsync connects on demand, records a TaskCompletionSource
 * under a new request code, writes the request and waits for a reply or a timeout. A background
 * ReceiveLoop splits the incoming text into lines, and ProcessResponse completes the waiting entry
 * whose code matches. Both threads share _pendingRequests under a lock, along with the
 * _isConnected flag and the stream, and CloseMachineConnection stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Sockets;
using Newtonsoft.Json;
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
using CYVIVO.Services;
using CYVIVO.Items;


namespace CYVIVO.Wpf.MES.BurnRecords
{
    public partial class BurnReportViewModel : ViewModel
    {
        private TcpClient _tcpClient;
        private NetworkStream _networkStream;
        private string _currentReqCode;
        /// <summary>
        /// Waiting requests keyed by request code. SendRequestAsync adds an entry, and the entry is
        /// removed when a reply arrives, a timeout expires or the send fails, so each code is
        /// completed at most once.
        /// </summary>
        private Dictionary<string, TaskCompletionSource<string>> _pendingRequests;
        /// <summary>
        /// Set only after a successful connect; cleared by a close, end of stream or a read error,
        /// which makes the next send reconnect.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// A new source is created on each connect, and cancelling it ends that connection's
        /// receive loop.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Uses the running listener's port as the callback port, otherwise 9999; the notifier
        /// subscription made here is removed in Disconnect.
        /// </summary>
        public BurnReportViewModel()
        {
            _pendingRequests = new Dictionary<string, TaskCompletionSource<string>>();
            _isConnected = false;
            LoadMachineAddressFromCache();
            CallbackIp = LocalEndPointHelper.GetLocalIp();
            CallbackPort = BurnListenerHost.IsRunning ? BurnListenerHost.CurrentPort : 9999;
            BurnResultNotifier.Processed += OnBurnResultProcessed;
        }

        /// <summary>
        /// Returns true at once if connected. Station settings are read first, then the entered IP
        /// and port replace theirs, so the address typed in wins; any failure becomes an error
        /// message and a false result.
        /// </summary>
        public async Task<bool> ConnectAsync()
        {
            if (_isConnected)
                return true;

            if (!ValidateAddress())
                return false;

            try
            {
                var resourceStation = Station != null ? ResourceStation.Find(Station) : null;
                _setting = BurnMachineSettingReader.Read(GetType(), resourceStation);
                _setting.Ip = MachineIp.Trim();
                _setting.Port = MachinePort;

                _tcpClient = new TcpClient();
                _cancellationTokenSource = new CancellationTokenSource();

                await _tcpClient.ConnectAsync(_setting.Ip, _setting.Port);
                _networkStream = _tcpClient.GetStream();
                _isConnected = true;

                // Runs without being awaited; the token is read now, so cancelling this source
                // stops this loop only.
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
                // Cancelling before closing lets ReceiveLoop treat the resulting exception as a
                // shutdown rather than an error.
                _cancellationTokenSource?.Cancel();
                _networkStream?.Close();
                _tcpClient?.Close();
            }
            catch
            {
            }
            finally
            {
                _isConnected = false;
            }
        }

        /// <summary>
        /// Compares the entered address with the one last connected to. A blank IP or a port of
        /// zero or less counts as unchanged: with a stored port of 5000, a MachinePort of 0 gives
        /// false and 5001 gives true.
        /// </summary>
        private bool IsMachineAddressChanged()
        {
            if (_setting is null) return false;
            if (!string.IsNullOrWhiteSpace(MachineIp) && !string.Equals(MachineIp.Trim(), _setting.Ip, StringComparison.OrdinalIgnoreCase))
                return true;
            if (MachinePort > 0 && MachinePort != _setting.Port)
                return true;
            return false;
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
                    // Zero bytes means the machine closed the connection. The loop ends and
                    // _isConnected is cleared, so the next send reconnects.
                    if (bytesRead == 0)
                    {
                        _isConnected = false;
                        break;
                    }

                    string chunk = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    messageBuilder.Append(chunk);

                    // Only complete lines are handled, and the last piece is kept for the next
                    // read: "A\r\nB\r\nC" handles A and B and keeps "C". Text ending in CRLF
                    // leaves an empty last piece, which empties the builder. A CRLF split across
                    // two reads still matches, because the whole buffered text is split again each
                    // time.
                    string[] messages = messageBuilder.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);

                    for (int i = 0; i < messages.Length - 1; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(messages[i]))
                            ProcessResponse(messages[i]);
                    }

                    messageBuilder.Clear();
                    messageBuilder.Append(messages[messages.Length - 1]);
                }
            }
            catch (Exception ex)
            {
                // Cancellation from CloseMachineConnection surfaces as an exception, and it is not
                // shown as an error. Any other read failure leaves the stream dead, so the next
                // send reconnects.
                if (!cancellationToken.IsCancellationRequested)
                {
                    _isConnected = false;
                    ClientRuntime.MainThread.InvokeIfRequired(() =>
                    {
                        SetErrorMessage($"接收数据异常：{ex.Message}");
                    });
                }
            }
        }

        /// <summary>
        /// A reply without a ReqCode, or whose code has no waiting entry (for example after a
        /// timeout), is dropped. The entry is removed inside the lock and completed outside it.
        /// </summary>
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
                lock (_pendingRequests)
                {
                    if (_pendingRequests.TryGetValue(response.ReqCode, out tcs))
                    {
                        _pendingRequests.Remove(response.ReqCode);
                    }
                }

                if (tcs != null)
                {
                    tcs.SetResult(json);
                }
            }
            catch (Exception ex)
            {
                // This runs on the receive thread, so the error message is passed to the UI
                // thread.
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

            // The code is a millisecond timestamp followed by a number from 1000 to 9998, since
            // the upper bound of Next is exclusive.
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

            var tcs = new TaskCompletionSource<string>();
            // Registered before the write, so a reply that arrives quickly still finds its entry.
            lock (_pendingRequests)
            {
                _pendingRequests[reqCode] = tcs;
            }

            try
            {
                await _networkStream.WriteAsync(bytes, 0, bytes.Length);
                await _networkStream.FlushAsync();

                // The timeout comes from the settings read at connect time, and whichever task
                // finishes first decides the outcome.
                var timeoutTask = Task.Delay(TimeSpan.FromSeconds(_setting.TimeoutSeconds));
                var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);

                if (completedTask == timeoutTask)
                {
                    lock (_pendingRequests)
                    {
                        // Removing the entry means a late reply is dropped by ProcessResponse.
                        _pendingRequests.Remove(reqCode);
                    }
                    return new BurnMachineResponse { Code = "1", Message = "应答超时" };
                }

                // The task has already completed, so this only fetches the raw JSON, which is then
                // parsed again into the response type.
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

    }
}
