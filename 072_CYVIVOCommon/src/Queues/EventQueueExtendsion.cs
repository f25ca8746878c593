/*
 * Adds retried delivery to EventQueue. PublishEventObject stamps each message with a new Guid, its
 * topic, send times and host name, and records it in a dictionary persisted to a local file. It
 * also subscribes once per queue to a host-specific tag; a message there marks the matching Guid
 * finished. One timer republishes unfinished entries and prunes finished or exhausted ones, and
 * another writes the dictionary to the file. The static constructor reloads the file so pending
 * entries survive a restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CYVIVO.Logging;
using CYVIVO.JDynamics;
using System.IO;
using System.Net;

namespace CYVIVO.Common.Queues
{
    public static class EventQueueExtendsion
    {
        static string FileName = "EventMessages.data";
        const string RECEIVED_TOPIC = "RECEIVED_TOPIC_EVENT_{0}";
        /// <summary>
        /// The relative file name resolves against the process's current directory.
        /// </summary>
        static Stream FStream = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        static BinaryFormatter Formatter = new BinaryFormatter();
        static Dictionary<string, IRetryEventObject> Dict = null;
        static Timer SerializerTimer;
        static Timer CleanupTimer;
        static readonly object locker = new object();

        /// <summary>
        /// Holds one queue per topic prefix. It records whether the acknowledgment tag was
        /// subscribed and gives the cleanup timer a queue to republish on, creating one for topics
        /// reloaded from the file.
        /// </summary>
        static Dictionary<string, EventQueue> Queues = new Dictionary<string, EventQueue>();

        static readonly object ReceivedObject = new object();

        static EventQueueExtendsion()
        {
            if (FStream.Length != 0)
                Dict = (Dictionary<string, IRetryEventObject>)Formatter.Deserialize(FStream);
            else
                Dict = new Dictionary<string, IRetryEventObject>();

            // Rewound after loading so each periodic snapshot is written from the start of the
            // file.
            FStream.Position = 0;

            //序列化计时器，2秒后开始，间隔2分钟。
            SerializerTimer = new Timer((s) =>
            {
                lock (locker)
                {
                    Formatter.Serialize(FStream, s);
                    FStream.Position = 0;
                }
            }, Dict, 2000, 120000);



            //超时检查计时器，0.5秒后开始，间隔5分钟
            CleanupTimer = new Timer((s) =>
            {
                var time = DateTime.Now;

                lock (locker)
                {
                    foreach (var kv in Dict)
                    {
                        // Example: an entry last sent at 10:00 is resent on the first tick at or
                        // after 10:03, with RetryCount raised. If counts start at zero, the fifth
                        // resend brings it to 5, and the removal pass of that same tick drops it.
                        if ((time - kv.Value.LastSendTime).TotalMinutes >= 3 && !kv.Value.IsFinish)
                        {
                            kv.Value.LastSendTime = DateTime.Now;
                            kv.Value.RetryCount++;

                            EventQueue queue = null;

                            if (!Queues.TryGetValue(kv.Value.EventQueueName, out queue))
                            {
                                queue = new EventQueue(kv.Value.EventQueueName);
                                Queues.Add(kv.Value.EventQueueName, queue);
                            }

                            queue.Publish(kv.Value);
                        }
                    }
                }

                lock (locker)
                {
                    //清理掉已完成和超出最大重试次数的
                    foreach (var kv in Dict.Where(f => f.Value.RetryCount >= 5 || f.Value.IsFinish).ToList())
                    {
                        Dict.Remove(kv.Key);
                    }
                }

            }, Dict, 500, 300000);
        }

        public static void PublishEventObject<T>(this EventQueue queue, T data) where T : class, IRetryEventObject
        {
            try
            {
                lock (locker)
                {
                    data.Guid = System.Guid.NewGuid().ToString();
                    data.EventQueueName = queue.Topic;
                    data.Topic = queue.Topic + typeof(T).Name;
                    data.FirstSendTime = DateTime.Now;
                    data.LastSendTime = data.FirstSendTime;
                    data.SendMachineFlag = Dns.GetHostName();

                    Dict.Add(data.Guid, data);
                }


                if (!Queues.ContainsKey(data.EventQueueName))
                {
                    Queues.Add(data.EventQueueName, queue);

                    // ReceivedObject is a static field, so this weakly held owner never dies and
                    // the acknowledgment subscription is never pruned as dead.
                    queue.Subscribe(ReceivedObject, RECEIVED_TOPIC.FormatArgs(Dns.GetHostName()), (j) =>
                    {
                        try
                        {
                            string guid = ((dynamic)j).Guid;

                            if (Dict.ContainsKey(guid))
                            {
                                Dict[guid].IsFinish = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Logger.Error(ex);
                        }
                    });
                }

                queue.Publish(data);
            }
            catch (Exception ex)
            {
                // A failed publish marks the message finished, so if it was already recorded it is
                // not retried and the next cleanup tick removes it.
                data.IsFinish = true;
                LogManager.Logger.Error(ex);
            }
        }
    }
}
