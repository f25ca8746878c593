/*
 * Abstract bridge between EventQueue and a message broker. Subscribe returns a disposable that
 * ends the subscription, and Publish sends one message. The built-in empty adapter accepts both
 * calls and does nothing.
 */
using System;

namespace CYVIVO.Common.Queues
{
    /// <summary>
    /// 数据队列适配器
    /// </summary>
    public abstract class EventQueueAdapter
    {
        /// <summary>
        /// 订阅一个类型，并注册对应的处理程序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        public abstract IDisposable Subscribe<T>(string topic, string tag, Action<T> handler, string group) where T : class;

        /// <summary>
        /// 发布一条消息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        public abstract void Publish<T>(string topic, string tag, T data) where T : class;
    }

    /// <summary>
    /// 空的事件队列
    /// </summary>
    class EmptyEventQueueAdapter : EventQueueAdapter
    {
        public override void Publish<T>(string topic, string tag, T data) { }

        /// <summary>
        /// Returns a disposable whose Dispose does nothing, so EventQueue can dispose released
        /// subscriptions the same way as real ones.
        /// </summary>
        public override IDisposable Subscribe<T>(string topic, string tag, Action<T> handler, string group)
        {
            return new EmptyDisposable();
        }

        class EmptyDisposable : IDisposable
        {
            public void Dispose() { }
        }
    }
}
