/*
 * Subscribes, on the server only, to AsnCollectedMessage on the message-queue bus and passes each
 * message body to CommonCollectServcie.Collected.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.Event.MQueue;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 监听按单收货后的消息，交给 CommonCollectServcie.Collected 处理
    /// </summary>
    public class AsnCollectedListener : ICollectedListener
    {
        private readonly CancellationTokenSource cancelToken = new CancellationTokenSource();

        public Task Start()
        {
            if (AppRuntime.IsOnClient()) return Task.CompletedTask;
            AppRuntime.Logger.Info("启动按单收货后消息监听。");
            return AppRuntime.MQueueEventBus.SubscribeAsync<AsnCollectedMessage>(p =>
            {
                if (p?.Body != null)
                {
                    AppRuntime.Service.Resolve<CommonCollectServcie>().Collected(p.Body);
                }
                // Set after processing and also when the body is null, so empty messages are
                // acknowledged without doing any work. An exception from Collected skips this
                // line.
                p.Ack = true;
            }, cancelToken);
        }
    }
}
