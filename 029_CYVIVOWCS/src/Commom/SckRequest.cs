/*
 * Builds a message step by step and publishes it under a topic to the application's message-queue
 * event bus. Create starts a request, and SetBizData and SetBizCaller store the payload and the
 * caller's full type name in fields. Send then copies them into an SckMessage stamped with the
 * current local time, serializing the payload to JSON while ignoring reference loops.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CYVIVO.WCS
{
    /// <summary>
    /// 业务通知请求：把业务数据按主题发到消息队列（如 "WMS.WH.Task.Trigger" 通知任务已生成）
    /// </summary>
    public class SckRequest
    {
        private object _bizData;
        private string _bizCaller;

        /// <summary>新建请求</summary>
        public static SckRequest Create() => new SckRequest();

        /// <summary>业务数据（以 JSON 发送）</summary>
        public SckRequest SetBizData(object bizData)
        {
            _bizData = bizData;
            return this;
        }

        /// <summary>调用方（记其类型名）</summary>
        public SckRequest SetBizCaller(object caller)
        {
            // A null caller leaves BizCaller null instead of throwing.
            _bizCaller = caller?.GetType().FullName;
            return this;
        }

        /// <summary>按主题发送</summary>
        public Task Send(string topic)
        {
            // A null payload is sent as a null BizData rather than the JSON text null.
            return AppRuntime.MQueueEventBus.PublishAsync(new SckMessage
            {
                Topic = topic,
                BizCaller = _bizCaller,
                BizData = _bizData == null ? null : JsonConvert.SerializeObject(_bizData, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }),
                SendTime = DateTime.Now
            });
        }
    }

    /// <summary>
    /// 业务通知消息
    /// </summary>
    [Serializable]
    public class SckMessage
    {
        /// <summary>主题</summary>
        public string Topic { get; set; }

        /// <summary>调用方</summary>
        public string BizCaller { get; set; }

        /// <summary>业务数据（JSON）</summary>
        public string BizData { get; set; }

        /// <summary>发送时间</summary>
        public DateTime SendTime { get; set; }
    }
}
