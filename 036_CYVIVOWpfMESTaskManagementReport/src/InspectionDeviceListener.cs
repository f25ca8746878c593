/*
 * Turns serial output from an inspection instrument into parsed readings in two stages.
 * InspectionDeviceListener opens one configured port and buffers incoming text under a lock. It
 * raises FrameReceived once per line, or once per burst when a 200 ms pause follows data with no
 * line break. InspectionDeviceMessageParser.Parse then splits a frame into a device type, a
 * declared count and decimal values. Start must come before any frames, and Stop or Dispose
 * releases the port and timer. FrameReceived can fire on the serial event thread or on the timer
 * thread, so handlers cannot assume the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Timers;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.Wpf.MES.TaskManagement.Reports;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    #region 报文解析

    /// <summary>
    /// 检测仪器报文解析器（纯数据转换，脱离视图模型，单元测试只需喂一个字符串）
    /// 拆分失败、数值非法时抛 ValidationException（而非原生异常）。
    /// </summary>
    public static class InspectionDeviceMessageParser
    {
        /// <summary>
        /// 解析一帧报文：按英文分号拆分为 类型;数量;值;值;...
        /// </summary>
        /// <param name="frame">原始报文</param>
        public static InspectionDeviceMessage Parse(string frame)
        {
            // A null frame becomes empty and yields one segment, which fails the three-segment
            // check. For example "TEMP; 2; 25.4; 1e-3" gives the trimmed segments TEMP, 2, 25.4
            // and 1e-3.
            var segments = (frame ?? String.Empty).Split(';').Select(p => p.Trim()).ToList();
            if (segments.Count < 3)
                throw new ValidationException("检测仪器报文格式不正确，至少需要[设备类型];[数据项数量];[检测值]三段，收到：{0}".L10nFormat(frame));

            int declaredCount;
            // Only a positive integer passes, so "0" or "2.0" is rejected. The count is stored as
            // given and is not compared with the number of values found.
            if (!Int32.TryParse(segments[1], out declaredCount) || declaredCount <= 0)
                throw new ValidationException("检测仪器报文的数据项数量[{0}]不是有效的正整数，收到：{1}".L10nFormat(segments[1], frame));

            var values = new List<decimal>();
            for (int i = 2; i < segments.Count; i++)
            {
                decimal value;
                // Invariant culture with NumberStyles.Float accepts a point decimal, a sign and an
                // exponent, but not thousands separators. So "1e-3" becomes 0.001 and "1,5" fails.
                // A trailing semicolon leaves an empty last segment, which also fails. Values are
                // numbered from 1 in the message, so segment index 2 is reported as value 1.
                if (!Decimal.TryParse(segments[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    throw new ValidationException("检测仪器报文的第{0}个检测值[{1}]不是有效数值，收到：{2}".L10nFormat(i - 1, segments[i], frame));
                values.Add(value);
            }

            return new InspectionDeviceMessage
            {
                DeviceType = segments[0],
                DeclaredCount = declaredCount,
                Values = values
            };
        }
    }

    #endregion

    #region 串口监听

    /// <summary>
    /// 检测仪器串口监听器（通用，脱离任何业务）
    /// 采用 ReadExisting + 带锁缓冲，并且只监听配置中的那一个串口。
    /// 一条报文按 \r\n 或 \n 结尾的 UART 帧收到；某些设备不发行尾换行，因此额外用一个空闲计时器兜底：
    /// 收到最后一个字节后约 200ms 仍没有新数据，就当作一帧结束。
    /// </summary>
    public class InspectionDeviceListener : IDisposable
    {
        /// <summary>收到数据后多久没有新数据即视为一帧结束(毫秒)，兜底无结尾换行的设备</summary>
        private const int FrameIdleMilliseconds = 200;

        private SerialPort _serialPort;
        private Timer _idleTimer;
        private readonly object _locker = new object();
        private readonly StringBuilder _buffer = new StringBuilder();

        /// <summary>收到一帧数据完整的报文</summary>
        public event EventHandler<InspectionDeviceFrameEventArgs> FrameReceived;

        /// <summary>正在监听中</summary>
        public bool IsListening
        {
            get { return _serialPort != null && _serialPort.IsOpen; }
        }

        /// <summary>开始监听。按给定配置打开串口，打开失败时异常抛给调用方</summary>
        public void Start(InspectionSerialPortSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            // Restarting with new settings first tears down any open port, timer and buffered
            // text.
            this.Stop();

            _idleTimer = new Timer(FrameIdleMilliseconds);
            // One-shot: it fires once per idle gap, and each received chunk re-arms it.
            _idleTimer.AutoReset = false;
            _idleTimer.Elapsed += IdleTimer_Elapsed;

            // The casts rely on SerialParity, SerialStopBits and SerialHandshake having the same
            // numeric values as the System.IO.Ports enums.
            _serialPort = new SerialPort(settings.PortName, settings.BaudRate,
                (Parity)settings.Parity, settings.DataBits, (StopBits)settings.StopBits);
            _serialPort.Handshake = (Handshake)settings.Handshake;
            _serialPort.DataReceived += Serial_DataReceived;
            // An exception from Open reaches the caller, and IsListening then stays false.
            _serialPort.Open();
        }

        /// <summary>停止监听但保留对象以便复用</summary>
        public void Stop()
        {
            if (_serialPort != null)
            {
                // Unsubscribing before closing stops further chunks from reaching the buffer.
                _serialPort.DataReceived -= Serial_DataReceived;
                try
                {
                    if (_serialPort.IsOpen)
                        _serialPort.Close();
                }
                catch (Exception)
                {
                    // 关闭时不能抛错
                }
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

            // Cleared under the lock because a data or timer callback may still be running.
            lock (_locker)
            {
                _buffer.Clear();
            }
        }

        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread, not on the UI thread.
        /// </summary>
        private void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string chunk;
            try
            {
                chunk = (sender as SerialPort).ReadExisting();
            }
            catch (Exception)
            {
                // 关闭之后读已经关闭的串口会抛错
                return;
            }

            var frames = new List<string>();
            lock (_locker)
            {
                _buffer.Append(chunk);

                // 有换行符结尾的帧：在结束位置切开取出整帧，余下的留作下一帧的开头
                string text = _buffer.ToString();
                // Frames end at the last CR or LF. For example, a buffer holding "A;1;5\r\nB;1;"
                // yields the pieces "A;1;5" and "" and keeps "B;1;". The empty piece left by the
                // CR LF pair is dropped in RaiseFrame.
                int lastBreak = text.LastIndexOfAny(new char[] { '\r', '\n' });
                if (lastBreak >= 0)
                {
                    frames.AddRange(text.Substring(0, lastBreak).Split(new char[] { '\r', '\n' }));
                    _buffer.Clear();
                    _buffer.Append(text.Substring(lastBreak + 1));
                }
            }

            // 无论有没有换行符结尾，收到数据就重启空闲计时器，
            // 没有结尾换行的残留数据在约200ms空闲之后收尾
            Timer idle = _idleTimer;
            // The timer is copied to a local because Stop may null the field or dispose the timer
            // meanwhile. It restarts on every chunk, so text with no line break is only handed
            // over after 200 ms of silence.
            if (idle != null)
            {
                try
                {
                    idle.Stop();
                    idle.Start();
                }
                catch (ObjectDisposedException)
                {
                    // 监听已停止，计时器已释放
                }
            }

            // Raised outside the lock so handlers do not block other callbacks that need the
            // buffer.
            foreach (string frame in frames)
                this.RaiseFrame(frame);
        }

        /// <summary>空闲超时，把缓冲区尾部没有换行符的残留数据当作一帧交出</summary>
        private void IdleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string leftover;
            lock (_locker)
            {
                // Hands over everything buffered. After a frame that ended in a line break this is
                // empty, and RaiseFrame drops it.
                leftover = _buffer.ToString();
                _buffer.Clear();
            }
            this.RaiseFrame(leftover);
        }

        private void RaiseFrame(string frame)
        {
            // 去掉可能残留的结尾字符(换行/回车/空白/空字符)，只留纯数据段
            frame = (frame ?? String.Empty).Trim('\0', '\r', '\n', ' ', '\t');
            // Frames made only of whitespace, CR, LF or null characters are never raised.
            if (frame.IsNullOrEmpty())
                return;

            // Copied to a local so an unsubscribe on another thread between the check and the call
            // cannot leave it null.
            var handler = this.FrameReceived;
            if (handler != null)
                handler(this, new InspectionDeviceFrameEventArgs(frame));
        }
    }

    #endregion
}
