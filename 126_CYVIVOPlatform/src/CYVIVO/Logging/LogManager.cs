/*
 * Hands out name- or type-keyed logs through a replaceable adapter. Until one is set, Adapter
 * lazily creates a RuntimeLoggerFactoryAdapter. Its RuntimeLog instances prefix messages with
 * their name in brackets and forward them to AppRuntime.Logger. LogManager also carries the
 * LogRequesting event, which request log listeners raise through OnLogRequesting before a request
 * log is written, so handlers can alter it.
 */
using System;

namespace CYVIVO.Logging
{
    /// <summary>
    /// 按名称取得的日志
    /// </summary>
    public interface ILog
    {
        bool IsDebugEnabled { get; }

        bool IsInfoEnabled { get; }

        void Debug(object message, Exception exception = null);

        void Info(object message, Exception exception = null);

        void Warn(object message, Exception exception = null);

        void Error(object message, Exception exception = null);

        void Fatal(object message, Exception exception = null);
    }

    /// <summary>
    /// 创建日志的适配器（可换成其它日志库）
    /// </summary>
    public interface ILoggerFactoryAdapter
    {
        ILog GetLogger(string key);

        ILog GetLogger(Type type);
    }

    /// <summary>
    /// 日志管理：按名称或类型取得日志；默认写到 <see cref="AppRuntime.Logger"/>
    /// </summary>
    public static class LogManager
    {
        private static ILoggerFactoryAdapter _adapter;

        /// <summary>
        /// 日志适配器
        /// </summary>
        public static ILoggerFactoryAdapter Adapter
        {
            // Created on first read when none was set; assigning null makes the next read create a
            // fresh default adapter.
            get => _adapter ??= new RuntimeLoggerFactoryAdapter();
            set => _adapter = value;
        }

        /// <summary>
        /// 默认日志
        /// </summary>
        public static ILog Logger => Adapter.GetLogger(string.Empty);

        /// <summary>
        /// A null key becomes the empty name, which RuntimeLog writes without a prefix.
        /// </summary>
        public static ILog GetLogger(string key) => Adapter.GetLogger(key ?? string.Empty);

        public static ILog GetLogger(Type type) => Adapter.GetLogger(type);

        /// <summary>
        /// 请求日志写入之前发生，处理方法可以修改日志（例如屏蔽密码）
        /// </summary>
        public static event Action<RequestLog> LogRequesting;

        /// <summary>
        /// Handlers run on the caller's thread in subscription order; with none subscribed nothing
        /// happens.
        /// </summary>
        internal static void OnLogRequesting(RequestLog log) => LogRequesting?.Invoke(log);
    }

    /// <summary>
    /// 写到 <see cref="AppRuntime.Logger"/> 的日志适配器
    /// </summary>
    public class RuntimeLoggerFactoryAdapter : ILoggerFactoryAdapter
    {
        /// <summary>
        /// A new log object is created on every call; nothing is cached.
        /// </summary>
        public ILog GetLogger(string key) => new RuntimeLog(key);

        /// <summary>
        /// A null type gives a null name, which RuntimeLog turns into an empty one.
        /// </summary>
        public ILog GetLogger(Type type) => new RuntimeLog(type?.FullName);
    }

    /// <summary>
    /// 带名称、写到 <see cref="AppRuntime.Logger"/> 的日志
    /// </summary>
    public class RuntimeLog : ILog
    {
        public RuntimeLog(string name)
        {
            this.Name = name ?? string.Empty;
        }

        public string Name { get; }

        /// <summary>
        /// Both flags are always true, so callers that guard on them always build their messages.
        /// </summary>
        public bool IsDebugEnabled => true;

        public bool IsInfoEnabled => true;

        public void Debug(object message, Exception exception = null) => AppRuntime.Logger.Debug(Text(message, exception));

        public void Info(object message, Exception exception = null) => AppRuntime.Logger.Info(Text(message, exception));

        public void Warn(object message, Exception exception = null) => AppRuntime.Logger.Warn(Text(message, exception));

        /// <summary>
        /// The exception is passed separately instead of being folded into the text. When none is
        /// given but the message is itself an Exception, that object is used, so Error(ex) logs
        /// ex's detail text along with ex.
        /// </summary>
        public void Error(object message, Exception exception = null)
            => AppRuntime.Logger.Error(Text(message, null), exception ?? message as Exception);

        /// <summary>
        /// Written at error level, with [FATAL] placed before the name prefix.
        /// </summary>
        public void Fatal(object message, Exception exception = null)
            => AppRuntime.Logger.Error("[FATAL] " + Text(message, null), exception ?? message as Exception);

        private string Text(object message, Exception exception)
        {
            // An Exception message is expanded with GetExceptionDetail, anything else uses
            // ToString, and null stays null.
            var text = message is Exception exc ? exc.GetExceptionDetail() : message?.ToString();
            if (exception != null) text += Environment.NewLine + exception;
            // For example, the name Orders and the message saved give "[Orders] saved"; an empty
            // name adds no prefix.
            return this.Name.Length == 0 ? text : "[" + this.Name + "] " + text;
        }
    }
}
