/*
 * Base for the stack-trace listeners. Subclasses call CreateLog on the event's thread and set the
 * context id there. They then hand the rest to RunAsync, which fills in elapsed time, category and
 * content and calls Save from a thread-pool task. The serializer settings are built once in the
 * static constructor and shared by every listener.
 */
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.LogData;
using CYVIVO.Logging;
using CYVIVO.Utils;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace CYVIVO.Diagnostics.StackTrace
{
    /// <summary>
    /// 堆栈追踪监听器
    /// </summary>
    public abstract class StackTraceListerner : EventTraceListener
    {
        /// <summary>
        /// Members holding default values are left out of the JSON, and no $id or $ref markers are
        /// written.
        /// </summary>
        private static DomainJsonSerializerSettings _jsonSerializerSettings;
        static StackTraceListerner()
        {
            _jsonSerializerSettings = new DomainJsonSerializerSettings();
            _jsonSerializerSettings.ReferenceListHandling = ReferenceListHandling.KeepFirstReferenced;
            _jsonSerializerSettings.PreserveReferencesHandling = PreserveReferencesHandling.None;
            _jsonSerializerSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
            _jsonSerializerSettings.ReadOnlyPropertyHandling = IgnorePropertyHandling.Remove;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj, _jsonSerializerSettings);
        }

        /// <summary>
        /// 异步执行
        /// </summary>
        /// <param name="action"></param>
        protected void RunAsync(Action action)
        {
            // The caller does not wait for this task, so records from different events can be
            // saved in any order. An exception from the action is logged instead of reaching the
            // caller.
            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    LogManager.Logger.Error(ex);
                }
            });
        }

        /// <summary>
        /// 创建日志对象，栈层等关键参数已赋值
        /// </summary>
        /// <returns></returns>
        protected LogStack CreateLog()
        {
            // Stack key, index and level are read from EventTrace at the moment of the call, which
            // is why subclasses call this before RunAsync. Ip combines this machine's address with
            // the client address from ClientContext.
            var log = new LogStack
            {
                StackKey = EventTrace.StackKey,
                LogTime = DateTime.Now,
                StackIndex = EventTrace.StackIndex,
                StackLevel = EventTrace.StackLevel,
                Ip = "Logger:" + Utils.Util.GetIP() + ",Client:" + DistributionContext.ClientContext["ClientIPAddress"],
                LogBy = AppRuntime.Identity.Name,
                InvOrg = AppRuntime.InvOrg?.ToString()
            };
            return log;
        }

        /// <summary>
        /// 同步保存堆栈日志
        /// </summary>
        /// <param name="log"></param>
        protected void Save(LogStack log)
        {
            // This write is synchronous; the listeners call it inside RunAsync so the traced
            // operation is not held up.
            CYVIVO.Diagnostics.LogServiceFactory.LogService.Add(log);
        }
    }
}
