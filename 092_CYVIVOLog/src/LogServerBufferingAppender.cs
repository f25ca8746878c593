/*
 * A buffering log4net appender that passes each flushed batch of events to its attached child
 * appenders. It also flushes itself on a timer. The first AddAppender starts a long-running loop
 * that waits five seconds and then calls Flush every BufferTime milliseconds, so events are
 * delivered even when the buffer never fills. Access to the attached-appender set locks on the
 * appender instance.
 */
using log4net.Util;
using log4net.Layout;
using log4net.Appender;
using log4net.Core;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Sockets;

namespace CYVIVO.Log
{
    public class LogServerBufferingAppender : BufferingAppenderSkeleton, IAppenderAttachable
    {
        /// <summary>
        /// 日志定时推送间隔，单位 Millisecond
        /// </summary>
        public int BufferTime { get; set; } = 1000;

        /// <summary>
        /// Created by AddAppender when null. Null means no children are attached.
        /// </summary>
        private AppenderAttachedImpl m_appenderAttachedImpl;


        protected override void OnClose()
        {
            lock (this)
            {
                // The base close runs first, so any flush it performs still reaches the children
                // before they are removed.
                base.OnClose();
                // Remove all the attached appenders
                if (m_appenderAttachedImpl != null)
                {
                    m_appenderAttachedImpl.RemoveAllAppenders();
                }
            }
        }
        protected override void SendBuffer(LoggingEvent[] events)
        {
            // Pass the logging events on the the attached appenders
            if (m_appenderAttachedImpl != null)
            {
                // With no children attached, the batch is dropped.
                m_appenderAttachedImpl.AppendLoopOnAppenders(events);
            }
        }

        #region IAppenderAttachable

        virtual public void AddAppender(IAppender newAppender)
        {
            if (newAppender == null)
            {
                throw new ArgumentNullException("newAppender");
            }

            lock (this)
            {
                if(m_appenderAttachedImpl == null)
                {
                    // A loop starts each time this field goes from null to a new instance.
                    // LongRunning asks for a dedicated thread, because PutLog blocks in
                    // Thread.Sleep and never returns.
                    Task.Factory.StartNew(() => { this.PutLog(); }, TaskCreationOptions.LongRunning);
                    m_appenderAttachedImpl = new AppenderAttachedImpl();
                }
              

                m_appenderAttachedImpl.AddAppender(newAppender);
            }
        }

        virtual public AppenderCollection Appenders
        {
            get
            {
                lock (this)
                {
                    if (m_appenderAttachedImpl == null)
                    {
                        return AppenderCollection.EmptyCollection;
                    }
                    else
                    {
                        return m_appenderAttachedImpl.Appenders;
                    }
                }
            }
        }

        public void PutLog()
        {
            // An initial delay before the first timed flush.
            Thread.Sleep(5000);

            while (true)
            {
                try
                {
                    // Flush sends whatever is buffered, even a partial buffer. Exceptions are
                    // logged so the loop keeps running.
                    this.Flush();
                }
                catch (Exception ex)
                {
                    LogLog.Error(typeof(Log4NetLogger), $"日志定时任务异常:" + ex.Message);
                }
                finally
                {
                    // BufferTime is read on every pass, so a change takes effect at the next
                    // sleep.
                    Thread.Sleep(BufferTime);
                }
            }
        }
        virtual public IAppender GetAppender(string name)
        {
            lock (this)
            {
                // A null name or no attached children returns null instead of throwing.
                if (m_appenderAttachedImpl == null || name == null)
                {
                    return null;
                }

                return m_appenderAttachedImpl.GetAppender(name);
            }
        }

        virtual public void RemoveAllAppenders()
        {
            lock (this)
            {
              if (m_appenderAttachedImpl != null)
              {
                m_appenderAttachedImpl.RemoveAllAppenders();
                // After this reset, the next AddAppender creates a new set and starts another
                // flush loop.
                m_appenderAttachedImpl = null;
              }
            }
        }

        virtual public IAppender RemoveAppender(IAppender appender)
        {
            lock (this)
            {
                // A null appender or an empty set returns null.
                if (appender != null && m_appenderAttachedImpl != null)
                {
                    return m_appenderAttachedImpl.RemoveAppender(appender);
                }
            }
            return null;
        }

        virtual public IAppender RemoveAppender(string name)
        {
            lock (this)
            {
                if (name != null && m_appenderAttachedImpl != null)
                {
                    return m_appenderAttachedImpl.RemoveAppender(name);
                }
            }
            return null;
        }

        #endregion
    }
}
