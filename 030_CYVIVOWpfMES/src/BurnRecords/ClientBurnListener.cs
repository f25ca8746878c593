/*
 * Accepts TCP connections on one port and answers burn-complete messages. Start binds the listener
 * and runs AcceptLoop on the thread pool. Each accepted client gets its own HandleClient task,
 * which splits the UTF-8 stream into CRLF-terminated JSON lines and passes each line to
 * ProcessMessage. Only CMD BURN_COMPLETE is acted on: HandleBurnComplete writes an acknowledgement
 * line first and then calls the constructor's callback. Stop and Dispose cancel the shared token
 * and stop the TcpListener, which ends the accept loop.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    public class ClientBurnListener : IDisposable
    {
        private TcpListener _listener;
        /// <summary>
        /// Stop clears this before stopping the listener, so the accept exception that follows is
        /// not logged and the loop exits.
        /// </summary>
        private bool _isRunning = false;
        private CancellationTokenSource _cancellationTokenSource;
        private readonly int _port;
        private readonly Action<string, bool, string> _onBurnComplete;

        public int Port => _port;

        public ClientBurnListener(int port, Action<string, bool, string> onBurnComplete)
        {
            _port = port;
            _onBurnComplete = onBurnComplete ?? throw new ArgumentNullException(nameof(onBurnComplete));
        }

        public void Start()
        {
            // A second call to Start is ignored. TcpListener.Start throws when the port cannot be
            // bound, leaving _isRunning false, and BurnListenerHost catches that exception.
            if (_isRunning) return;

            // IPAddress.Any accepts connections on every local interface.
            _listener = new TcpListener(System.Net.IPAddress.Any, _port);
            _listener.Start();
            _isRunning = true;
            _cancellationTokenSource = new CancellationTokenSource();

            Task.Run(() => AcceptLoop(_cancellationTokenSource.Token));
        }

        public void Stop()
        {
            if (!_isRunning) return;
            _isRunning = false;
            _cancellationTokenSource?.Cancel();
            _listener?.Stop();
        }

        private async Task AcceptLoop(CancellationToken cancellationToken)
        {
            while (_isRunning && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Throws once Stop has stopped the listener, which is what releases a pending
                    // accept.
                    var client = await _listener.AcceptTcpClientAsync();
                    // Not awaited, so a slow client never holds up accepting the next connection.
                    _ = Task.Run(() => HandleClient(client, cancellationToken), cancellationToken);
                }
                catch (Exception ex)
                {
                    if (_isRunning)
                    {
                        Debug.WriteLine($"接受连接失败: {ex.Message}");
                    }
                }
            }
        }

        private async Task HandleClient(TcpClient client, CancellationToken cancellationToken)
        {
            NetworkStream stream = null;
            try
            {
                stream = client.GetStream();
                byte[] buffer = new byte[8192];
                StringBuilder messageBuilder = new StringBuilder();

                while (!cancellationToken.IsCancellationRequested && client.Connected)
                {
                    // A read of 0 bytes means the peer closed its side.
                    int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
                    if (bytesRead == 0)
                    {
                        break;
                    }

                    string chunk = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    messageBuilder.Append(chunk);

                    // Example: buffered text "{A}\r\n{B" splits into "{A}" and "{B". Only "{A}" is
                    // processed, and "{B" is kept for the next read. When the data ends with CRLF
                    // the last piece is empty, so nothing is carried over.
                    string[] messages = messageBuilder.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < messages.Length - 1; i++)
                    {
                        // Lines are awaited one after another, so a slow callback delays reading
                        // further lines on this connection.
                        if (!string.IsNullOrWhiteSpace(messages[i]))
                            await ProcessMessage(messages[i], stream);
                    }
                    messageBuilder.Clear();
                    messageBuilder.Append(messages[messages.Length - 1]);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"处理客户端失败: {ex.Message}");
            }
            finally
            {
                stream?.Close();
                client?.Close();
            }
        }

        /// <summary>
        /// Malformed JSON or a line that is not a JSON object is logged and dropped without a
        /// reply, and the connection stays open. Any CMD other than BURN_COMPLETE, compared
        /// case-insensitively, is ignored without a reply.
        /// </summary>
        private async Task ProcessMessage(string json, NetworkStream stream)
        {
            try
            {
                var msg = JsonConvert.DeserializeObject<JObject>(json);
                if (msg == null) return;

                var cmd = msg["CMD"]?.ToString();

                if (string.Equals(cmd, "BURN_COMPLETE", StringComparison.OrdinalIgnoreCase))
                {
                    await HandleBurnComplete(msg, stream);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"处理消息异常: {ex.Message}");
            }
        }

        private async Task HandleBurnComplete(JObject msg, NetworkStream stream)
        {
            var code = msg["CODE"]?.ToString();
            var message = msg["MESSAGE"]?.ToString();
            var data = msg["DATA"] as JObject;
            var sn = data?["SN"]?.ToString();

            // Only a CODE of exactly "0" counts as success, so a missing CODE is a failure.
            bool success = (code == "0");

            Debug.WriteLine($"收到烧写完成: SN={sn}, Success={success}");

            // The acknowledgement goes out before any processing, even when SN is missing. It
            // confirms only that the line arrived, not that anything was stored.
            await SendResponse(stream, "0", "已收到");

            if (!string.IsNullOrWhiteSpace(sn))
            {
                // A success passes an empty fail message. A failure passes MESSAGE, which may be
                // null.
                _onBurnComplete?.Invoke(sn, success, success ? string.Empty : message);
            }
        }

        /// <summary>
        /// Each reply is one JSON line with CODE, MESSAGE and a local-time TIMESTAMP, ended by CRLF
        /// like the incoming lines.
        /// </summary>
        private async Task SendResponse(NetworkStream stream, string code, string message)
        {
            var response = new
            {
                CODE = code,
                MESSAGE = message,
                TIMESTAMP = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };

            string json = JsonConvert.SerializeObject(response) + "\r\n";
            byte[] bytes = Encoding.UTF8.GetBytes(json);

            await stream.WriteAsync(bytes, 0, bytes.Length);
            await stream.FlushAsync();
        }

        public void Dispose()
        {
            Stop();
            _cancellationTokenSource?.Dispose();
        }
    }
}
