/*
 * Reads text from a serial port, cuts it into frames and raises FrameReceived once for each frame
 * that is not blank after trimming. Data arrives on the port's event thread and is appended to a
 * shared buffer under a lock. Complete lines are split off at the last CR or LF, and the remainder
 * stays buffered. A one-shot 200 ms timer is restarted on every arrival, so the remainder is
 * flushed as a frame once the port goes quiet. Start calls Stop first, so calling it again
 * replaces the port and the timer. Handlers run on port or timer threads, not on the UI thread.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Timers;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 串口接收事件参数
    /// </summary>
    public class InspectionDeviceFrameEventArgs : EventArgs
    {
        public InspectionDeviceFrameEventArgs(string frame)
        {
            Frame = frame;
        }

        /// <summary>接收到的一帧报文</summary>
        public string Frame { get; private set; }
    }

    /// <summary>
    /// 检测仪器报文监听器，基于串口接收仪器透传的单条报文，解析并触发 FrameReceived 事件
    /// </summary>
    public class InspectionDeviceListener : IDisposable
    {
        /// <summary>
        /// 串口无新数据时，判定当前缓冲为一帧报文的定时间隔（毫秒）
        /// </summary>
        private const int FrameIdleMilliseconds = 200;

        /// <summary>
        /// Guards _buffer, which the data-received thread, the timer thread and Stop all touch.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Holds text received but not yet emitted, which is the part after the last CR or LF.
        /// </summary>
        private readonly StringBuilder _buffer = new StringBuilder();

        private SerialPort _serialPort;
        /// <summary>
        /// One-shot timer that is restarted on each arrival, so it fires only after 200 ms with no
        /// new data.
        /// </summary>
        private Timer _idleTimer;

        /// <summary>
        /// 成功接收到一帧报文时触发
        /// </summary>
        public event EventHandler<InspectionDeviceFrameEventArgs> FrameReceived;

        /// <summary>
        /// 监听状态
        /// </summary>
        public bool IsListening
        {
            get { return _serialPort != null && _serialPort.IsOpen; }
        }

        /// <summary>
        /// 按串口设置开始监听
        /// </summary>
        public void Start(InspectionSerialPortSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            // Releases any previous port and timer and clears the buffer, so Start can be called
            // repeatedly.
            Stop();

            // With AutoReset off, the timer fires once per quiet period instead of every 200 ms.
            _idleTimer = new Timer(FrameIdleMilliseconds) { AutoReset = false };
            _idleTimer.Elapsed += IdleTimer_Elapsed;

            // The casts rely on the settings' numeric values matching the System.IO.Ports enum
            // values.
            _serialPort = new SerialPort(
                settings.PortName,
                settings.BaudRate,
                (Parity)settings.Parity,
                settings.DataBits,
                (StopBits)settings.StopBits)
            {
                Handshake = (Handshake)settings.Handshake
            };

            _serialPort.DataReceived += Serial_DataReceived;
            // If Open throws, the port and timer are already in the fields, so a later Stop or
            // Dispose still releases them.
            _serialPort.Open();
        }

        /// <summary>
        /// 停止监听
        /// </summary>
        public void Stop()
        {
            if (_serialPort != null)
            {
                _serialPort.DataReceived -= Serial_DataReceived;
                // Close errors are swallowed so that disposal and timer cleanup still run.
                try
                {
                    if (_serialPort.IsOpen)
                        _serialPort.Close();
                }
                catch (Exception) { }
                _serialPort.Dispose();
                _serialPort = null;
            }

            if (_idleTimer != null)
            {
                _idleTimer.Elapsed -= IdleTimer_Elapsed;
                _idleTimer.Stop();
                _idleTimer.Dispose();
                _idleTimer = null;
            }

            // The lock is needed because a data or timer callback may still be running when Stop
            // is called.
            lock (_locker)
            {
                _buffer.Clear();
            }
        }

        /// <summary>
        /// 释放资源：停止监听并关闭串口
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        private void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string raw;
            try
            {
                // If the read fails, for example because the port was closed during Stop, this
                // chunk is dropped.
                raw = ((SerialPort)sender).ReadExisting();
            }
            catch (Exception)
            {
                return;
            }

            // 报文帧：以换行/回车为结束标志时立即切分，兜底时由定时器按空闲时间切分
            var frames = new System.Collections.Generic.List<string>();
            lock (_locker)
            {
                _buffer.Append(raw);
                var text = _buffer.ToString();
                // For example, the buffer "A;1;2\r\nB;1;" has its last terminator at index 6.
                // Splitting "A;1;2\r" yields "A;1;2" and "", and RaiseFrame drops the empty piece.
                // "B;1;" stays in the buffer.
                var lastTerminator = text.LastIndexOfAny(new[] { '\r', '\n' });
                if (lastTerminator >= 0)
                {
                    // 有结束符，按结束符切分，剩余部分留在缓冲继续累积
                    frames.AddRange(text.Substring(0, lastTerminator).Split(new[] { '\r', '\n' }));
                    _buffer.Clear();
                    _buffer.Append(text.Substring(lastTerminator + 1));
                }
            }

            // 有新数据时重置空闲计时，数据停顿后按剩余缓冲兜底
            var timer = _idleTimer;
            if (timer != null)
            {
                // Stopping and then starting the timer restarts the 200 ms countdown.
                timer.Stop();
                timer.Start();
            }

            // Events are raised outside the lock so a slow handler does not block further
            // reception.
            foreach (var frame in frames)
                RaiseFrame(frame);
        }

        private void IdleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string pending;
            lock (_locker)
            {
                // The buffer may be empty here when the last data ended with a terminator.
                // RaiseFrame then raises nothing.
                pending = _buffer.ToString();
                _buffer.Clear();
            }
            RaiseFrame(pending);
        }

        private void RaiseFrame(string frame)
        {
            // Strips NUL, CR, LF, spaces and tabs from both ends. A null frame is treated as
            // empty.
            frame = (frame ?? string.Empty).Trim('\0', '\r', '\n', ' ', '\t');
            if (frame.IsNullOrEmpty())
                return;

            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot cause a null call.
            EventHandler<InspectionDeviceFrameEventArgs> handler = FrameReceived;
            if (handler != null)
                handler(this, new InspectionDeviceFrameEventArgs(frame));
        }
    }
}
