/*
 * Turns repository events into entity log records without blocking the caller. The three event
 * handlers read the trace id, user, organisation and signature details on the thread that raises
 * the event. They wrap these, with the entity, entity list or SQL, in an EntityLogQueue entry and
 * push it onto a shared concurrent queue. Start launches a long-running task that drains the queue
 * about once a second and writes each record through LogServiceFactory.LogService. Handlers may
 * fire before Start, and their entries wait in the queue until the worker begins.
 */
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.LogData;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 监听实体路志记录监听器
    /// </summary>
    internal static class EntityLogListerner
    {
        /// <summary>
        /// Filled by the event handlers from any thread; ConsumeQueue is the only code that
        /// dequeues from it.
        /// </summary>
        private static ConcurrentQueue<EntityLogQueue> queues = new ConcurrentQueue<EntityLogQueue>();

        /// <summary>
        /// 启动异步后台线程进行日志记录
        /// </summary>
        internal static void Start()
        {
            // LongRunning hints to the scheduler that this endless loop should get its own thread
            // instead of holding a thread-pool worker.
            Task.Factory.StartNew(() =>
            {
                PutLog();
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// 日志记录
        /// </summary>
        private static void PutLog()
        {
            //睡眠5秒钟等待初始化完成
            Thread.Sleep(5000);
            // Each pass drains whatever is queued, then sleeps a second in finally, whether the
            // drain ended normally or by exception. An entry whose write threw has already been
            // dequeued and is not retried; the remaining entries are handled on the next pass.
            while (true)
            {
                try
                {
                    ConsumeQueue();
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error("实体日志写入失败", ex);
                }
                finally
                {
                    //防止空队列持续循环
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// 解决日志记录队列
        /// </summary>
        private static void ConsumeQueue()
        {
            //处理所有队列数据
            while (true)
            {
                // The drain stops as soon as the queue is momentarily empty, and entries enqueued
                // after that wait for the next pass.
                if (!queues.TryDequeue(out var queue))
                {
                    break;
                }
                // The entry kind is chosen by the first non-null of Entity, Sql and EntityList. An
                // entry with none set, such as a Submitted event whose entity was null, is
                // dequeued and dropped without writing.
                if (queue.Entity != null)
                {
                    //实体日志
                    queue.EntityLog.Data = JsonConvert.SerializeObject(queue.Entity);
                    // The entity is serialized here on the worker, so Data reflects its state when
                    // the entry is processed, not when the event fired.
                    CYVIVO.Diagnostics.LogServiceFactory.LogService.Add(queue.EntityLog);
                }
                else if (queue.Sql != null)
                {
                    //记录SQL日志
                    var sqlContent = queue.Sql.ToString();
                    // Without parameters the SQL text is logged unchanged and with no trailing
                    // semicolon. With parameters, each value is wrapped first: 5, "abc" and true
                    // become 5, 'abc' and 1. The wrapped values are then passed to FormatArgs with
                    // the SQL text, and a semicolon is appended.
                    if (queue.Sql.Parameters.Count > 0)
                    {
                        var parameters = new List<string>();
                        foreach (var parameter in queue.Sql.Parameters.ToArray())
                        {
                            parameters.Add(getSqlWrapValue(parameter));
                        }
                        sqlContent = sqlContent.FormatArgs(parameters.ToArray()) + ";";
                    }
                    queue.EntityLog.Sql = sqlContent;
                    CYVIVO.Diagnostics.LogServiceFactory.LogService.Add(queue.EntityLog);
                }
                else if (queue.EntityList != null)
                {
                    //记录批量实体日志
                    foreach (Entity entity in queue.EntityList)
                    {
                        // Each entity in a batch gets its own record that copies the queued header
                        // fields and adds its own id and JSON. The queued EntityLog itself is
                        // never written for batches.
                        var entityLog = new EntityLog
                        {
                            TraceId = queue.EntityLog.TraceId,
                            OperatorAction = queue.EntityLog.OperatorAction,
                            ModelType = queue.EntityLog.ModelType,
                            ModelId = entity.GetId()?.ToString(),
                            InvOrg = queue.EntityLog.InvOrg,
                            User = queue.EntityLog.User,
                            SignatureBy = queue.EntityLog.SignatureBy,
                            SignatureType = queue.EntityLog.SignatureType,
                            Data = JsonConvert.SerializeObject(entity)
                        };
                        CYVIVO.Diagnostics.LogServiceFactory.LogService.Add(entityLog);
                    }
                    //进入离峰值等待，批量导有可能把持PROCESS等资源
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        ///  封装SQL参数,用于日志记录
        /// </summary>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        private static string getSqlWrapValue(object paramValue)
        {
            // Null stays null, and types not matched below keep their ToString text.
            string value = paramValue?.ToString();
            if (paramValue is DateTime)
            {
                // The DateTime's default ToString text for the current culture is placed inside an
                // Oracle to_date call with the given mask.
                value = string.Format("to_date('{0}','yyyy-mm-dd hh24:mi:ss')", paramValue);
            }
            else if (paramValue is string)
            {
                value = string.Format("'{0}'", paramValue);
            }
            else if (paramValue is bool)
            {
                bool bValue = (bool)paramValue;
                // Booleans are rendered as 1 or 0 rather than True or False.
                if (bValue)
                {
                    value = "1";
                }
                else
                {
                    value = "0";
                }
            }
            return value;
        }

        /// <summary>
        /// 接收实体批量导入的通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal static void RepositoryDataProvider_BatchInserted(object sender, BatchInsertedEventArgs e)
        {
            // Nothing is queued unless LogContext has a trace id, and all three handlers apply the
            // same gate.
            var traceId = LogContext.TraceId;
            if (traceId.IsNullOrWhiteSpace())
            {
                return;
            }
            //记录实体日志
            var entityList = e.EntityList;
            // The model type comes from the list's entity type, and User falls back to an empty
            // string when there is no identity. ModelId and Data are left empty because
            // ConsumeQueue builds a separate record per entity.
            var entityLog = new EntityLog
            {
                TraceId = traceId,
                OperatorAction = "批量插入",
                ModelType = entityList.EntityType.GetQualifiedName(),
                InvOrg = AppRuntime.InvOrg?.ToString(),
                User = AppRuntime.Identity != null ? AppRuntime.Identity.Name : "",
                SignatureBy = LogContext.SignatureBy,
                SignatureType = LogContext.SignatureType,
            };
            // Setting only EntityList selects the batch branch in ConsumeQueue.
            var queue = new EntityLogQueue
            {
                EntityLog = entityLog,
                EntityList = entityList
            };
            queues.Enqueue(queue);
        }

        /// <summary>
        /// 接收场景执行成功的通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal static void RepositoryDataProvider_Executed(object sender, ExecutedEventArgs e)
        {
            var traceId = LogContext.TraceId;
            if (traceId.IsNullOrWhiteSpace())
            {
                return;
            }
            //记录场景执行日志
            var entityLog = new EntityLog
            {
                TraceId = traceId,
                OperatorAction = e.Args.Type.ToLabel(),
                ModelType = e.Args.MainTable.EntityRepository.EntityType.GetQualifiedName(),
                User = AppRuntime.Identity != null ? AppRuntime.Identity.Name : "",
                InvOrg = AppRuntime.InvOrg?.ToString(),
                SignatureBy = LogContext.SignatureBy,
                SignatureType = LogContext.SignatureType,
                RowAffected = e.RowAffected + "",
            };
            // The SQL object is queued unformatted, and its text and parameters are read later on
            // the worker. RowAffected was turned into a string by concatenating with an empty
            // string.
            var queue = new EntityLogQueue
            {
                EntityLog = entityLog,
                Sql = e.Args.Sql
            };
            queues.Enqueue(queue);
        }

        /// <summary>
        /// 接收实体成功提交的通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal static void RepositoryDataProvider_Submitted(object sender, EntitySubmittedEventArgs e)
        {
            // Entities whose runtime type full name is CYVIVO.Common.Signature.SignatureRecord are
            // skipped before the trace id is even read. A null entity passes this check.
            if (e.Entity?.GetType()?.FullName == "CYVIVO.Common.Signature.SignatureRecord")
            {
                return;
            }
            var traceId = LogContext.TraceId;
            if (traceId.IsNullOrWhiteSpace())
            {
                return;
            }
            //记录实体日志
            var entityLog = new EntityLog
            {
                TraceId = traceId,
                OperatorAction = e.Action.ToLabel(),
                ModelType = e.Entity?.GetType().GetQualifiedName(),
                ModelId = e.Entity?.GetId()?.ToString(),
                User = AppRuntime.Identity == null ? "" : AppRuntime.Identity.Name,
                InvOrg = AppRuntime.InvOrg?.ToString(),
                SignatureBy = LogContext.SignatureBy,
                SignatureType = LogContext.SignatureType,
            };
            // Entity may be null here, and such an entry is later dropped by ConsumeQueue.
            var queue = new EntityLogQueue
            {
                EntityLog = entityLog,
                Entity = e.Entity
            };
            queues.Enqueue(queue);
        }
        /// <summary>
        /// EntityLog队列
        /// </summary>
        class EntityLogQueue
        {
            /// <summary>
            /// The handler fills this header. Each handler sets at most one of the other three
            /// properties, and that choice decides how ConsumeQueue completes the record.
            /// </summary>
            public EntityLog EntityLog { get; set; }
            //实体
            public Entity Entity { get; set; }
            //实体集
            public EntityList EntityList { get; set; }
            //场景SQL。如果为空则数据来自实体
            public FormattedSql Sql { get; set; }
        }
    }
}
