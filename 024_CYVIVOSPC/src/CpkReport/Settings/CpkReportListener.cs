/*
 * Consumes CPK analysis requests from a message queue, on the server side only. Start subscribes
 * with manual acknowledgement. Each message is handed to the CPK report controller, and failures
 * are written as report log records instead of propagating. Every handled message is acknowledged,
 * whether it succeeded or failed. Dispose cancels the token given to the subscription.
 */
using System;
using System.Threading;
using CYVIVO;
using CYVIVO.Event.MQueue;
using CYVIVO.Log;

namespace CYVIVO.SPC.CpkReport.Settings
{
    public class CpkReportListener : IDisposable
    {
        /// <summary>
        /// Shared instance; it is settable, so it can be replaced.
        /// </summary>
        public static CpkReportListener Instance { get; set; } = new CpkReportListener();

        private readonly CancellationTokenSource cancelToken = new CancellationTokenSource();

        public void Start()
        {
            try
            {
                // On a client, Start does nothing.
                if (!AppRuntime.IsOnClient())
                {
                    AppRuntime.Logger.Info("启动CPK报表接收监听。");
                    AppRuntime.MQueueEventBus.SubscribeAsync<CpkReportQueueInfo>(p => SpcAnalysis(p), cancelToken,
                        new Event.MQueue.SubscribeOptions()
                        {
                            AutoAck = false
                        });
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("启动CPK报表接收监听失败。", ex);
            }
        }

        private void SpcAnalysis(SubscribeEventArgs<CpkReportQueueInfo> args)
        {
            AppRuntime.Logger.Info("接收到CPK分析请求。");
            // An empty message, or a null args, is recorded as a log entry; the message is
            // acknowledged only when args exists.
            if (args?.Body == null)
            {
                AppRuntime.Service.Resolve<CpkReportController>().WriteCpkReportRecord("CPK分析的消息为空消息");
                if (args != null)
                    args.Ack = true;
                return;
            }

            try
            {
                CpkReportQueueInfo m = args.Body;

                // The organization from the message, which may be null, is set on the runtime
                // before the analysis call.
                AppRuntime.InvOrg = m.InvOrg;
                AppRuntime.Service.Resolve<CpkReportController>().SpcAnalysisCpkReport(m);
            }
            catch (Exception e)
            {
                try
                {
                    // If writing the record itself fails, that error is only logged, so the method
                    // still goes on to acknowledge the message.
                    AppRuntime.Service.Resolve<CpkReportController>().WriteCpkReportRecord($"CPK分析处理出现异常。{e.Message}。Id：{args?.Body.CpkReportSettingId} ");
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error(ex);
                }
            }

            // Reached after success or after a handled failure, so the message is acknowledged in
            // both cases.
            args.Ack = true;
        }


        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels the token passed to SubscribeAsync; Dispose does nothing when disposing
                // is false.
                cancelToken.Cancel();
            }
        }

        #endregion
    }
}
