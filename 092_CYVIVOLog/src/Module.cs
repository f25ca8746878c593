/*
 * Collects request logs from a static concurrent queue on a single long-running background task,
 * started when the module initializes. The task waits five seconds, then empties the queue about
 * once a second. Each entry goes to LogApi or LogOther by its request type, becomes a
 * DataPortalLog and is written through LogService.LoggerRequest. An exception during a pass is
 * logged, and any entries still queued wait for the next pass.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using CYVIVO.LogData;
using CYVIVO.Caches;
using CYVIVO.Logging;

namespace CYVIVO.Log
{
    public class Module : CYVIVO.Modules.DomainModule
    {
        public override void Initialize(IApp app)
        {            
            // Each call to Start launches another consumer that drains the same queue.
            RequestLogListerner.Start();
        }
    }

    class RequestLogListerner : LogListerner
    {
        static RequestLogListerner Default = new RequestLogListerner();

        /// <summary>
        /// Configuration is read once, on first access to Options, with a new RequestLogOptions
        /// passed as the default.
        /// </summary>
        static Lazy<RequestLogOptions> _options = new Lazy<RequestLogOptions>(() =>
        {
            return AppRuntime.Config.Get<RequestLogOptions>("RequestLogOptions", new RequestLogOptions());
        });

        internal static RequestLogOptions Options => _options.Value;

        /// <summary>
        /// RequestLogStopwatch instances fill this queue through AddLog, and the PutLog task
        /// empties it.
        /// </summary>
        static ConcurrentQueue<RequestLog> queues = new ConcurrentQueue<RequestLog>();

        internal static void Start()
        {
            Task.Factory.StartNew(() => PutLog(), TaskCreationOptions.LongRunning);
        }

        internal static void AddLog(RequestLog log)
        {
            queues.Enqueue(log);
        }

        static void PutLog()
        {
            // Entries added during this initial delay stay queued until the first pass.
            System.Threading.Thread.Sleep(5000);
            // The loop has no exit, so this thread runs for the life of the process.
            while (true)
            {
                try
                {
                    ConsumeQueue();
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error("请求日志写入失败", ex);
                }
                finally
                { 
                    // The sleep is in finally, so the pause happens after a failed pass as well as
                    // a successful one.
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }

        static void ConsumeQueue()
        {
            // Dequeuing continues until the queue is empty, so entries added during a pass are
            // handled in that same pass.
            while (queues.TryDequeue(out RequestLog log))
            {
                // Any request type other than ApiRequest is routed to LogOther.
                if(log.RequestType== RequestType.ApiRequest)
                    LogApi(log);
                else
                    LogOther(log);
            }
        }
        
        static void LogApi(RequestLog queue)
        {
            Default.OnLogRequesting(queue);
            var logItem = new DataPortalLog
            {
                Ip = queue.Ip,
                ApiName = queue.RequestType.ToLabel(),
                ApiType = queue.ApiRequest.ApiType,
                Method = queue.ApiRequest.Method,
                InvOrg = queue.ApiRequest.Context["InvOrgId"]?.ToString(),
                UserId = queue.ApiRequest.Context["User"]?.ToString(),
                User= queue.User,
                Request = Serialize(queue.ApiRequest.Parameters),
                Response = Serialize(queue.ApiResponse),
                IsSuccess = queue.IsSuccess.ToString(),
                LogTime= queue.StartTime,
                ExecutionTime= queue.ExecutionTime,
                Error=queue.Exception?.InnerException?.ToString()
            };
            LogService.LoggerRequest.Info(logItem);
        }

        static void LogOther(RequestLog queue)
        {
            Default.OnLogRequesting(queue);
            // The indexers below throw KeyNotFoundException when route, s, m, i or u is missing.
            // That entry is lost, and the exception ends the current pass.
            var actionRoute = queue.Query.ToDictionary(p => p.Key, p => p.Value.ToString());

            var logItem = new DataPortalLog
            {
                ServiceName = actionRoute["route"],
                ApiType = actionRoute["s"],
                Method = actionRoute["m"],
                InvOrg = actionRoute["i"],
                UserId = actionRoute["u"],
                Ip = queue.Ip,
                User= queue.User,
                ApiName=queue.RequestType.ToLabel(),
                Request =Serialize(queue.DataPortalRequest),
                Response = Serialize(queue.DataPortalResponse),
                IsSuccess = queue.IsSuccess.ToString(),
                LogTime=queue.StartTime,
                ExecutionTime = queue.ExecutionTime,
                Error = queue.Exception?.InnerException?.ToString()
            };

            LogService.LoggerRequest.Info(logItem);
        }

        static string Serialize(object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
