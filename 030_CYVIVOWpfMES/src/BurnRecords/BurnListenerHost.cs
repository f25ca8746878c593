/*
 * Keeps at most one process-wide burn-result listener and routes each burn report it receives into
 * processing and then UI notification. Ensure starts or replaces the ClientBurnListener under
 * SyncRoot, and Stop tears it down. CurrentPort and IsRunning read the same field under the same
 * lock. OnBurnComplete is the callback the listener is built with. It runs on the listener's
 * background task, hands the result to BurnResultProcessor, logs the returned text and raises
 * BurnResultNotifier.
 */
using System;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    public static class BurnListenerHost
    {
        /// <summary>
        /// Serializes every read and write of _listener, so Ensure, Stop and the status properties
        /// called from different threads see one consistent listener.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static ClientBurnListener _listener;

        public const int DefaultPort = 9999;

        /// <summary>
        /// Reports 0 while no listener exists.
        /// </summary>
        public static int CurrentPort
        {
            get
            {
                lock (SyncRoot)
                    return _listener == null ? 0 : _listener.Port;
            }
        }

        public static bool IsRunning
        {
            get
            {
                lock (SyncRoot)
                    return _listener != null;
            }
        }

        /// <summary>
        /// A port of zero or less falls back to DefaultPort, so Ensure(0) and Ensure(-5) both
        /// listen on 9999. Asking again for the port already in use returns true and changes
        /// nothing. A different port disposes the old listener before binding the new one. If
        /// creating or starting throws, for example because the port is taken, no listener is kept,
        /// false is returned and error holds the localized reason.
        /// </summary>
        public static bool Ensure(int port, out string error)
        {
            error = null;
            var effective = port > 0 ? port : DefaultPort;

            lock (SyncRoot)
            {
                if (_listener != null && _listener.Port == effective)
                    return true;

                try
                {
                    _listener?.Dispose();
                    _listener = new ClientBurnListener(effective, OnBurnComplete);
                    _listener.Start();
                    AppRuntime.Logger.Info($"烧录回传监听已启动，端口 {effective}");
                    return true;
                }
                catch (Exception ex)
                {
                    _listener = null;
                    error = "本机端口 [{0}] 监听失败：{1}".L10nFormat(effective, ex.Message);
                    AppRuntime.Logger.Error(error);
                    return false;
                }
            }
        }

        public static void Stop()
        {
            lock (SyncRoot)
            {
                if (_listener == null)
                    return;
                try
                {
                    _listener.Dispose();
                    AppRuntime.Logger.Info("烧录回传监听已停止");
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error("停止烧录回传监听失败：" + ex.Message);
                }
                finally
                {
                    _listener = null;
                }
            }
        }

        /// <summary>
        /// Runs once per burn-complete message on the listener's connection task, after the
        /// acknowledgement has been written. Exceptions are logged here so they never reach the
        /// listener.
        /// </summary>
        private static void OnBurnComplete(string sn, bool success, string failMessage)
        {
            try
            {
                // 烧写回传的处理（入库、报工、把结果反馈给界面）全部收口到
                // BurnResultProcessor，监听器只负责收包与回写响应；
                // 此处不持有 lock，业务逻辑在锁外执行。
                var msg = BurnResultProcessor.Process(sn, success, failMessage);
                AppRuntime.Logger.Info(msg);
                BurnResultNotifier.Notify(sn, msg);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"处理SN [{sn}] 烧写回传异常：" + ex.Message);
            }
        }
    }
}
