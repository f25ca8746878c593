using System;

namespace CYVIVO.Common.Queues
{
    /// <summary>
    /// 需要确认送达的事件对象：发送后未收到确认时按时重发
    /// </summary>
    public interface IRetryEventObject
    {
        /// <summary>
        /// 事件的唯一标识
        /// </summary>
        string Guid { get; set; }

        /// <summary>
        /// 发送所用事件队列的名称
        /// </summary>
        string EventQueueName { get; set; }

        /// <summary>
        /// 发布的主题
        /// </summary>
        string Topic { get; set; }

        /// <summary>
        /// 第一次发送的时间
        /// </summary>
        DateTime FirstSendTime { get; set; }

        /// <summary>
        /// 最近一次发送的时间
        /// </summary>
        DateTime LastSendTime { get; set; }

        /// <summary>
        /// 发送方机器名
        /// </summary>
        string SendMachineFlag { get; set; }

        /// <summary>
        /// 是否已收到确认（不再重发）
        /// </summary>
        bool IsFinish { get; set; }

        /// <summary>
        /// 已重发次数
        /// </summary>
        int RetryCount { get; set; }
    }
}
