using System;

namespace CYVIVO.MES.Edge.Models
{
    /// <summary>
    /// 发往边缘端的消息（经消息队列）；处理失败的记为边缘消息异常
    /// </summary>
    [Serializable]
    public class EdgeMessage
    {
        /// <summary>
        /// 消息Id
        /// </summary>
        public string MsgId { get; set; }

        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 消息体（JSON）
        /// </summary>
        public string Body { get; set; }
    }
}
