/*
 * Wraps a sync message in a DataSyncPushEvent and publishes it on the message-queue bus. The event
 * holds the message type's full name, the message as JSON and the current InvOrg. On the receiving
 * side, DataSyncPushHandleController uses MsgType both to find handlers and to deserialize
 * Message.
 */
namespace CYVIVO.DataSync.DataSyncPush
{
    using Newtonsoft.Json;
    using CYVIVO.Domain;
    using System;

    public class DataSyncPushController : DomainController
    {
        /// <summary>
        /// 发送数据同步消息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="msg"></param>
        public virtual void SendDataSyncPushMsg<T>(T msg) where T : DataSyncMsgBase, new()
        {
            try
            {
                // MsgType must be the type's FullName, because the receiver's handler map is keyed
                // by that name.
                var dataSyncPushEvent = new DataSyncPushEvent()
                {
                    MsgType = typeof(T).FullName,
                    Message = JsonConvert.SerializeObject(msg),
                    InvOrg = AppRuntime.InvOrg
                };
                AppRuntime.Logger.Info("DataSyncPushEvent Before 发布消息:" + JsonConvert.SerializeObject(dataSyncPushEvent));
                
                AppRuntime.MQueueEventBus.PublishAsync(dataSyncPushEvent);
                AppRuntime.Logger.Info("DataSyncPushEvent After 发布消息:" + JsonConvert.SerializeObject(dataSyncPushEvent));
            }
            catch (Exception ex)
            {
                // Logs the failure and then rethrows it, so the caller still sees it.
                AppRuntime.Logger.Error("发送数据同步消息出现异常。".L10N(), ex);
                throw ex;
            }
        }
    }

    /// <summary>
    /// Queue payload. InvOrg carries the sender's business-unit context so the listener can restore
    /// it before handling.
    /// </summary>
    [Serializable]
    public class DataSyncPushEvent
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public string MsgType { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 上下文-业务单元
        /// </summary>
        public int? InvOrg { get; set; }
    }
}
