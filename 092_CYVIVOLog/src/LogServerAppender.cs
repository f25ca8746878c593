/*
 * A log4net appender that turns each logging event into a LogInfo record and sends it to Redis
 * under the key "logstash-" plus the logger name. ActivateOptions reads the source IP,
 * environment, delivery mode and the dedicated-Redis switch into fields. Append then passes single
 * events or batches to PutLogAsync. If the dedicated log Redis is enabled, LogType "publish"
 * publishes JSON text, and any other LogType pushes onto a list. Otherwise the default RedisHelper
 * list is used. Delivery errors go to log4net's internal LogLog and are not rethrown.
 */
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using log4net.Util;
using CYVIVO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace CYVIVO.Log
{
    public class LogServerAppender : AppenderSkeleton
    {
    

        /// <summary>
        /// An optional fixed source label. When it is null, records use the private IP resolved in
        /// ActivateOptions.
        /// </summary>
        public string Source { get; set; }
       

        #region Override implementation of AppenderSkeleton

        /// <summary>
        /// The SOURCE_IP environment variable overrides the detected local address. Only when it is
        /// unset is the snowflake helper's local IP looked up.
        /// </summary>
        private string _localMachinePrivateIp;


        private string _logEnv; 
        private string _logType;
        /// <summary>
        /// Stays false if AppRuntime.Config is null or activation throws first. In that case every
        /// event goes to the default RedisHelper list.
        /// </summary>
        private bool _isEnableLogRedis;

        public override void ActivateOptions()
        {
            base.ActivateOptions();
            try
            {

                _localMachinePrivateIp =Environment.GetEnvironmentVariable("SOURCE_IP")?? CYVIVO.Snowflakes.SnowflakeExtension.Snowflake.GetLocalIPAddress().ToString();

                if (AppRuntime.Config != null)
                {
                    _logEnv = Environment.GetEnvironmentVariable("LOG_ENV") ?? AppRuntime.Config.Get<string>("LogEnv", null);

                    // Defaults to "list". Only the exact value "publish" selects pub/sub.
                    _logType = AppRuntime.Config.Get<string>("LogType", "list");
                    // Set by a Contains("Host") check on the same section the factory adapter
                    // reads to initialize the LogRedisHelper client.
                    _isEnableLogRedis = AppRuntime.Config.GetSection("LogRedisConnectionStrings").Contains("Host");
                }
                LogLog.Warn(typeof(Log4NetLogger), $"ELK 初始化完成");
            }
            catch (Exception ex)
            {
                // Activation errors are logged and swallowed. The appender keeps whatever fields
                // were assigned before the exception.
                LogLog.Error(typeof(Log4NetLogger), $"ELK 初始化异常：" + ex.Message);
            }

        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            // PutLogAsync contains no await, so it runs to completion on this thread and catches
            // its own exceptions.
            PutLogAsync(loggingEvent);
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            PutLogAsync(loggingEvents);
        }
        #endregion Override implementation of AppenderSkeleton

        /// <summary>
        ///异步单次发送
        /// </summary>
        /// <param name="loggingEvent"></param>
        /// <returns></returns>
        public async Task PutLogAsync(LoggingEvent loggingEvent)
        {
            try
            {
                if (_isEnableLogRedis)
                {
                  if (_logType == "publish")
                    {
                        // Publish mode sends JSON text, while list mode passes the LogInfo object
                        // itself to RPush.
                        RedisHelper<LogRedisHelper>.PublishNoneMessageId($"logstash-{loggingEvent.LoggerName}", System.Text.Json.JsonSerializer.Serialize<LogInfo>(this.ConvertToLogItem(loggingEvent)));
                    }
                    else
                    {
                        RedisHelper<LogRedisHelper>.RPush($"logstash-{loggingEvent.LoggerName}", this.ConvertToLogItem(loggingEvent));
                    }
                }
                else
                {
                    // Without the dedicated client, only list pushes are made, through the default
                    // helper. LogType is ignored on this path.
                    RedisHelper<RedisHelper>.RPush($"logstash-{loggingEvent.LoggerName}", this.ConvertToLogItem(loggingEvent));
                }
            }
            catch (Exception ex)
            {
                LogLog.Error(typeof(Log4NetLogger), $"推送日志到ELK异常:{ex.Message}");

            }
        }

        /// <summary>
        /// 异步批量发送
        /// </summary>
        /// <param name="loggingEvents"></param>
        /// <returns></returns>
        public async Task PutLogAsync(LoggingEvent[] loggingEvents)
        {
            try
            {
                //分组后批量发送
                var loggerNameList = loggingEvents.GroupBy(l => l.LoggerName).ToList();

                foreach (var item in loggerNameList)
                {
                    if (_isEnableLogRedis)
                    {
                        if (_logType == "publish")
                        {
                            // Publishing goes event by event, with one message per record.
                            foreach (var loggingEvent in item)
                            {
                                RedisHelper<LogRedisHelper>.PublishNoneMessageId($"logstash-{item.Key}", System.Text.Json.JsonSerializer.Serialize<LogInfo>(this.ConvertToLogItem(loggingEvent)));
                            }
                        }
                        else
                        {
                            // List mode pushes a whole group in a single RPush call.
                            RedisHelper<LogRedisHelper>.RPush($"logstash-{item.Key}", this.ConvertToLogItems(item.ToArray()).ToArray());
                        }
                    }
                    else
                    {
                        RedisHelper.RPush($"logstash-{item.Key}", this.ConvertToLogItems(item.ToArray()).ToArray());
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception ends the loop, so groups after the failing one in this batch are
                // not sent.
                LogLog.Error(typeof(Log4NetLogger), $"推送日志到ELK异常:{ex.Message}");

            }
        }

        /// <summary>
        /// 将日志转换为ES日志结构
        /// </summary>
        /// <param name="loggingEvent"></param>
        /// <returns></returns>
        private LogInfo ConvertToLogItem(LoggingEvent loggingEvent)
        {
            var item = new LogInfo();
            item.LogId = CYVIVO.Snowflakes.SnowflakeHelper.NextIdString();
            item.LogNum = CYVIVO.Snowflakes.SnowflakeHelper.NextId();
            // Topic is the logger name up to the first underscore: "Order_Api" gives "Order". A
            // name with no underscore is used whole.
            item.Topic = loggingEvent.LoggerName.Split('_')[0];
            item.Env = _logEnv;
            item.Source = Source ?? _localMachinePrivateIp;
            item.LogTime = loggingEvent.TimeStamp;
            item.ThreadName = loggingEvent.ThreadName;

            // The message content goes into this dictionary, and LogInfo keeps a reference to it.
            Dictionary<string, object> Contents = new Dictionary<string, object>();
            item.Contents = Contents;

            //数据装载
            if (loggingEvent.MessageObject is string && !string.IsNullOrEmpty(loggingEvent.MessageObject.ToString()))
            {
                //普通日志信息添加
                Contents.Add("Level", loggingEvent.Level.ToString());
                Contents.Add("Message", loggingEvent.MessageObject.ToString());
            }
            else if (loggingEvent.MessageObject != null)
            {
                // Non-string objects, and an empty string, are flattened. An empty string adds
                // only its Length, since the Chars indexer is skipped. Level is recorded only for
                // non-empty strings and Exception objects.
                FlattenMessageObject(loggingEvent.MessageObject, Contents);
            }
            if (loggingEvent.ExceptionObject != null)
            {
                // Dictionary.Add throws on an existing key. That exception is caught in
                // PutLogAsync, so the event is not delivered.
                Contents.Add("Exception", loggingEvent.ExceptionObject.ToString());
                Contents.Add("ExceptionMessage", loggingEvent.ExceptionObject.Message);
                Contents.Add("ExceptionType", loggingEvent.ExceptionObject.GetType().FullName);
            }
            return item;
        }

        /// <summary>
        /// 将日志转换为ES日志结构
        /// </summary>
        /// <param name="loggingEvents"></param>
        /// <returns></returns>
        public List<LogInfo> ConvertToLogItems(LoggingEvent[] loggingEvents)
        {
            List<LogInfo> list = new List<LogInfo>();
            foreach (var item in loggingEvents)
            {
                // Records keep the order of the input array.
                list.Add(this.ConvertToLogItem(item));
            }
            return list;
        }

        /// <summary>
        /// 将消息类信息扁平化
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="item"></param>
        /// <param name="prefix"></param>
        private void FlattenMessageObject(object obj, Dictionary<string, object> item, string prefix="")
        {
            // An Exception message gets the fixed Level "ERROR" and a generic message. Its
            // properties are not reflected.
            if (obj is Exception ex)
            {
                item.Add("Level", "ERROR");
                item.Add("Message", "发生错误");
                item.Add("Exception", ex.ToString());
                item.Add("ExceptionMessage", ex.Message);
                item.Add("ExceptionType", ex.GetType().FullName);
            }
            else
            {
                var type = obj.GetType();
                var propertiyInfos = type.GetProperties();
                foreach (var prop in propertiyInfos)
                {
                    // Properties named like LogInfo's own id, number and time fields are left out
                    // of Contents.
                    if (prop.Name == "LogId" || prop.Name == "LogTime" || prop.Name == "LogNum") continue;
                    // Indexers are skipped because GetValue without index arguments throws for
                    // them.
                    if (prop.GetIndexParameters().Length > 0) continue;

                    var propValue = prop.GetValue(obj);
                    if (propValue != null)
                    {
                        // Values are stored as the original objects, one level deep. Null
                        // properties are omitted.
                        item.Add(prop.Name, propValue);
                    }
                }
            }
        }
    }
}
