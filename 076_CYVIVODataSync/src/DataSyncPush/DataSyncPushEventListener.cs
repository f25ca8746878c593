/*
 * Subscribes to DataSyncPushEvent on the message-queue bus, but only when running as the schedule
 * server. Each message is passed to DataSyncPushHandleController after the sender's InvOrg is
 * restored. Acks are manual (AutoAck false), and SyncPushData acks every message it receives,
 * including ones whose processing threw, so failed messages are logged rather than redelivered.
 * Dispose cancels the token handed to the subscription.
 */
namespace CYVIVO.DataSync.DataSyncPush
{
    using CYVIVO.Event.MQueue;
    using CYVIVO.Modules;
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;

    public class DataSyncPushEventListener : IDisposable
    {
        /// <summary>
        /// Shared instance; Module starts it once all modules are initialized.
        /// </summary>
        public static DataSyncPushEventListener Instance { get; set; } = new DataSyncPushEventListener();

        public void Start()
        {
            try
            {
                if (IsOnScheduleServer())
                {
                    AppRuntime.MQueueEventBus.SubscribeAsync<DataSyncPushEvent>(p => SyncPushData(p),
                        cancelToken, new Event.MQueue.SubscribeOptions() { AutoAck = false });
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("启动推送数据同步监听失败。", ex);
            }
        }

        public bool IsOnScheduleServer()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            var entity = entryAssembly?.GetName().Name;
            // True if either the process name or the entry assembly name equals
            // CYVIVO.ScheduleServer. When there is no entry assembly, only the process-name test
            // can match.
            return Process.GetCurrentProcess().ProcessName == "CYVIVO.ScheduleServer" ||
                entity == "CYVIVO.ScheduleServer";
        }

        private void SyncPushData(SubscribeEventArgs<DataSyncPushEvent> args)
        {
            AppRuntime.Logger.Info("接收到推送数据同步消息。");
            // A message without a body is acked and skipped.
            if (args == null || args.Body == null)
            {
                if (args != null)
                    args.Ack = true;
                return;
            }
            try
            {
                var e = args.Body;
                // Sets the ambient InvOrg to the sender's value before resolving the controller,
                // so the handlers run in that business unit.
                AppRuntime.InvOrg = e.InvOrg;
                AppRuntime.Service.Resolve<DataSyncPushHandleController>().Execute(e);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("触发推送数据同步出现异常。" + ex.Message + "。消息类型：" + args?.Body.MsgType + "。消息内容：" + args?.Body.Message + "。 ");
            }
            //要写在最后，否则异常没有触发
            args.Ack = true;
        }

        private readonly CancellationTokenSource cancelToken = new CancellationTokenSource();
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                cancelToken.Cancel();
            }
        }
    }
}
