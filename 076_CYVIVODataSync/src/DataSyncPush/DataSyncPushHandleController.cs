/*
 * Dispatches a received push event to every handler registered for its message type. On first use
 * it scans all module assemblies for concrete, non-generic subclasses of DataSyncPushHandlerBase.
 * It creates one instance of each and maps the handled message type's full name both to a handler
 * list and to the type itself. Execute deserializes the JSON body once into that type and runs the
 * handlers in list order. Any exception is logged and swallowed, so the listener still acks the
 * message.
 */
namespace CYVIVO.DataSync.DataSyncPush
{
    using Newtonsoft.Json;
    using CYVIVO.Domain;
    using CYVIVO.Modules;
    using CYVIVO.Reflection;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DataSyncPushHandleController : DomainController
    {
        /// <summary>
        /// Guards the lazy build of both maps, which is triggered only while _dicHandler is null.
        /// </summary>
        private object _locker = new object();

        private Dictionary<string, List<DataSyncPushHandlerBase>> _dicHandler { get; set; }

        private Dictionary<string, Type> _dicMsgType { get; set; }

        public virtual void Execute(DataSyncPushEvent e)
        {

            try
            {
                var handlers = GetHandler(e);
                if (handlers.IsNotEmpty())
                {
                    // This lookup finds a type for any MsgType that has handlers, because
                    // InitDicHandler adds every handler key to _dicMsgType as well.
                    var msg = JsonConvert.DeserializeObject(e.Message, _dicMsgType[e.MsgType]) as DataSyncMsgBase;
                    foreach (var h in handlers)
                    {
                        // If one handler throws, the remaining handlers in the list are skipped
                        // for this message.
                        h.Execute(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("数据同步处理-推送方式处理执行时，出现异常。", ex);
            }
        }

        private List<DataSyncPushHandlerBase> GetHandler(DataSyncPushEvent e)
        {
            lock (_locker)
            {
                if (_dicHandler == null)
                    InitDicHandler();

                // An unregistered message type is logged as a warning and yields null.
                if (_dicHandler.ContainsKey(e.MsgType))
                {
                    return _dicHandler[e.MsgType];
                }
                else
                {
                    AppRuntime.Logger.Warn("未找到{0}对应的数据同步处理器".L10nFormat(e.MsgType));
                    return null;
                }
            }
        }

        private void InitDicHandler()
        {
            _dicHandler = new Dictionary<string, List<DataSyncPushHandlerBase>>();
            _dicMsgType = new Dictionary<string, Type>();
            foreach (var module in AppRuntime.GetAllModules())
            {
                var types = module.Assembly.WithTypesHandler(AppRuntime.PlatformErrorHandler);
                foreach (var t in types)
                {
                    // Example: FooHandler : DataSyncPushHandler<FooMsg> is registered under
                    // FooMsg's full name. A second handler for FooMsg joins the same list, in
                    // module and type scan order.
                    if (typeof(DataSyncPushHandlerBase).IsAssignableFrom(t) &&
                        !t.IsAbstract && !t.IsGenericType)
                    {
                        //获取处理器对应的同步消息类型
                        var msgType = t.GetGenericType(typeof(DataSyncPushHandler<>))
                            .GetGenericArguments()?.FirstOrDefault();
                        // Handler types that yield no message type here are skipped.
                        if (msgType == null)
                            continue;
                        // Each handler type needs a public parameterless constructor so
                        // Activator.CreateInstance can build it.
                        if (Activator.CreateInstance(t) is DataSyncPushHandlerBase h && msgType.FullName != null)
                        {
                            if (_dicHandler.ContainsKey(msgType.FullName))
                            {
                                var l = _dicHandler[msgType.FullName];
                                l.Add(h);
                            }
                            else
                                _dicHandler.Add(msgType.FullName, new List<DataSyncPushHandlerBase>() { h });
                            if (!_dicMsgType.ContainsKey(msgType.FullName))
                                _dicMsgType.Add(msgType.FullName, msgType);
                        }
                    }
                }
            }
        }
    }
}
