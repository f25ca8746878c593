/*
 * Writes application log records through named log4net loggers and reads stored records back from
 * Elasticsearch as paged lists. Each record kind has a static, lazily built logger, and the Add
 * overloads send a record at Info level to the logger of its kind. Each Get method searches the
 * index pattern for one kind, combining an inclusive time range, optional numeric ranges and
 * exact-phrase field filters, then applies a page offset and a sort before wrapping the hits. The
 * loggers are shared by every instance, while each instance builds its own Elasticsearch client on
 * its first query.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.Logging;
using CYVIVO.LogData;
using Nest;
using System.Linq.Expressions;

namespace CYVIVO.Log
{
    /// <summary>
    /// Holds no constructor state, so instances differ only in their own lazily built Elasticsearch
    /// client; a new instance per query therefore means a new client per query.
    /// </summary>
    public class LogService : ILogService
    {
        #region sql logger

        /// <summary>
        /// Builds the log4net logger named sql_logger on the first read of LoggerSql rather than
        /// when the class loads, and Lazy's default thread-safe mode keeps concurrent first reads
        /// from creating two wrappers. Assembly.GetCallingAssembly is evaluated inside the factory
        /// at that moment; where the logger writes depends on how the log4net configuration defines
        /// that name.
        /// </summary>
        static Lazy<ILog> _loggerSql =new Lazy<ILog>(()=> new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "sql_logger")));

        public static ILog LoggerSql
        {
            get
            {
                return _loggerSql.Value;
            }

        }

        #endregion

        #region stack logger

        /// <summary>
        /// Same lazy construction as the sql logger, under the name stack_logger; Add(LogStack)
        /// writes here.
        /// </summary>
        static Lazy<ILog> _loggerStack = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "stack_logger")));

        public static ILog LoggerStack
        {
            get
            {
                return _loggerStack.Value;
            }
        }

        #endregion

        #region data logger

        /// <summary>
        /// Lazily built logger named data_logger, the target of Add(LoggingData).
        /// </summary>
        static Lazy<ILog> _loggerData = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "data_logger")));

        public static ILog LoggerData
        {
            get
            {
                return _loggerData.Value;
            }
        }

        #endregion

        #region audit logger

        /// <summary>
        /// Lazily built logger named audit_logger, the target of Add(AuditItem).
        /// </summary>
        static Lazy<ILog> _loggerAudit = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "audit_logger")));

        public static ILog LoggerAudit
        {
            get
            {
                return _loggerAudit.Value;
            }
        }

        #endregion

        #region error logger

        /// <summary>
        /// Lazily built logger named error_logger, reached through the public LoggerError property
        /// rather than an Add overload.
        /// </summary>
        static Lazy<ILog> _loggerError = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "error_logger")));

        public static ILog LoggerError
        {
            get
            {
                return _loggerError.Value;
            }
        }

        #endregion

        #region dataportal logger

        /// <summary>
        /// Lazily built logger named dataportal_logger; like the error logger, callers reach it
        /// through its property.
        /// </summary>
        static Lazy<ILog> _loggerDataportal = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "dataportal_logger")));

        public static ILog LoggerDataportal
        {
            get
            {
                return _loggerDataportal.Value;
            }
        }

        #endregion

        #region request logger

        /// <summary>
        /// Lazily built logger named request_logger, reached through LoggerRequest.
        /// </summary>
        static Lazy<ILog> _loggerRequest = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "request_logger")));

        public static ILog LoggerRequest
        {
            get
            {
                return _loggerRequest.Value;
            }
        }

        #endregion

        #region entity logger

        /// <summary>
        /// Lazily built logger named entity_logger, the target of Add(EntityLog).
        /// </summary>
        static Lazy<ILog> _loggerEntity = new Lazy<ILog>(() => new Log4NetLogger(log4net.LogManager.GetLogger(Assembly.GetCallingAssembly(), "entity_logger")));

        public static ILog LoggerEntity
        {
            get
            {
                return _loggerEntity.Value;
            }
        }

        #endregion

        #region add log

        /// <summary>
        /// Each Add overload passes the record object itself to Info; the record's static type
        /// picks the overload and so the logger, and the first Add of a kind also creates that
        /// kind's logger.
        /// </summary>
        public void Add(LogSql log)
        {
            LoggerSql.Info(log);
        }

        public void Add(LogStack log)
        {
            LoggerStack.Info(log);
        }

        public void Add(LoggingData log)
        {
            LoggerData.Info(log);
        }

        public void Add(AuditItem log)
        {
            LoggerAudit.Info(log);
        }

        public void Add(EntityLog log)
        {
            LoggerEntity.Info(log);
        }
        #endregion

        #region query data

        /// <summary>
        /// The factory reads the Elasticsearch.Url setting on the first EsClient access. A missing
        /// or malformed setting makes the Uri constructor throw, and because Lazy's default mode
        /// caches a factory exception, every later query on this instance rethrows it instead of
        /// rereading the setting.
        /// </summary>
        Lazy<ElasticClient> _esClient = new Lazy<ElasticClient>(() =>
        {
            ConnectionSettings settings = new ConnectionSettings(new Uri(AppRuntime.Config.Get("Elasticsearch.Url")));

            return new ElasticClient(settings);
        });

        public ElasticClient EsClient
        {
            get
            {
                return _esClient.Value;
            }
        }

        /// <summary>
        /// Returns one page of audit records from every index matching logstash-audit*, limited to
        /// the configured LogEnv environment. Paging skips (PageNumber - 1) * PageSize hits: page 3
        /// with size 20 skips 40 and returns hits 41 to 60.
        /// </summary>
        public DataList<AuditItem> GetAuditItemList(AuditItemCriteria criteria)
        {
            // The date range, the LogNum lower bound and the bool query are joined with &, so a
            // hit must satisfy all of them, and both date ends are inclusive. NEST drops a
            // MatchPhrase whose value is null or empty and a range with no bounds, so criteria
            // left unset do not filter. The enum criteria are cast to int? first: null becomes an
            // empty string and is dropped, while a set value matches its number, such as 2 as "2".
            var result = EsClient.Search<AuditItem>(a => a
                .Index(Indices.Parse("logstash-audit*"))
                .Query(q => q
                    .DateRange(r => r.Field(f => f.LogTime).GreaterThanOrEquals(criteria.LogBeginTime).LessThanOrEquals(criteria.LogEndTime)) &
                    q.LongRange(r => r.Field(f => f.LogNum).GreaterThanOrEquals(criteria.LogNum)) &
                    q.Bool(b =>
                                b.Must(
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Env).Query(AppRuntime.Config.Get("LogEnv"))),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Content).Query(criteria.Content)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.MachineName).Query(criteria.MachineName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ModuleName).Query(criteria.ModuleName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.MainModuleName).Query(criteria.MainModuleName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.CommandName).Query(criteria.CommandName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Title).Query(criteria.Title)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.User).Query(criteria.LogBy)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Type).Query(((int?)criteria.Type).ToString())),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.LogSource).Query(((int?)criteria.LogSource).ToString())),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.TraceId).Query(criteria.TraceId)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.InvOrg).Query(criteria.InvOrg))
                                    )
                            )
                    )
                .From((criteria.PageNumber - 1) * criteria.PageSize).Size(criteria.PageSize)
                .Sort(l =>
                {
                    // With no order infos the page is newest first. Otherwise entries are applied
                    // in SortIndex order, but only AuditItemLogTime is mapped, to LogTime; if the
                    // list holds only other properties, no sort is added and Elasticsearch's
                    // default relevance order applies.
                    if (criteria.OrderInfos.Count > 0)
                    {
                        foreach (var order in criteria.OrderInfos.OrderBy(o => o.SortIndex).ToList())
                        {
                            // The audit list expects the name AuditItemLogTime, while the entity
                            // and request lists expect LogTime.
                            if (order.Property == "AuditItemLogTime")
                            {
                                if (order.SortOrder == ListSortDirection.Descending)
                                    l.Descending(s => s.LogTime);
                                else
                                    l.Ascending(s => s.LogTime);
                            }
                        }
                        return l;
                    }
                    return l.Descending(s => s.LogTime);
                })
            );

            result.Check();

            // Documents holds only the requested page, while Total counts hits across all pages,
            // so 95 hits at size 20 give a caller 5 pages.
            return new DataList<AuditItem>(result.Documents) { Total = result.Total };
        }

        /// <summary>
        /// Entity records from logstash-entity* for the configured environment, with a time range
        /// but no numeric range; paging follows the audit list's rule.
        /// </summary>
        public DataList<EntityLog> GetEntityLogList(EntityLogCriteria criteria)
        {
            // Query takes a string, so each criterion here is text, and one left null or empty
            // drops out of the must list and matches every value.
            var result = EsClient.Search<EntityLog>(a => a
                .Index(Indices.Parse("logstash-entity*"))
                .Query(q => q
                    .DateRange(r => r.Field(f => f.LogTime).GreaterThanOrEquals(criteria.LogBeginTime).LessThanOrEquals(criteria.LogEndTime)) &
                    q.Bool(b =>
                                b.Must(
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Env).Query(AppRuntime.Config.Get("LogEnv"))),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.TraceId).Query(criteria.TraceId)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.OperatorAction).Query(criteria.OperatorAction)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ModelId).Query(criteria.ModelId)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.SignatureType).Query(criteria.SignatureType)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.SignatureBy).Query(criteria.SignatureBy)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ModelType).Query(criteria.ModelType)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.User).Query(criteria.LogBy)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.InvOrg).Query(criteria.InvOrg))
                                    )
                            )
                    )
                .From((criteria.PageNumber - 1) * criteria.PageSize).Size(criteria.PageSize)
                .Sort(l =>
                {
                    // Same sort rule as the audit list, except the recognised property name is
                    // LogTime.
                    if (criteria.OrderInfos.Count > 0)
                    {
                        foreach (var order in criteria.OrderInfos.OrderBy(o => o.SortIndex).ToList())
                        {
                            if (order.Property == "LogTime")
                            {
                                if (order.SortOrder == ListSortDirection.Descending)
                                    l.Descending(s => s.LogTime);
                                else
                                    l.Ascending(s => s.LogTime);
                            }
                        }
                        return l;
                    }
                    return l.Descending(s => s.LogTime);
                })
            );

            result.Check();

            return new DataList<EntityLog>(result.Documents) { Total = result.Total };
        }

        /// <summary>
        /// Request records, typed as DataPortalLog, from logstash-request*; ExecutionTime is an
        /// inclusive lower bound, so 500 keeps only requests whose ExecutionTime is 500 or more.
        /// </summary>
        public DataList<DataPortalLog> GetRequestLogList(DataPortalLogCriteria criteria)
        {
            // IsSuccess is nullable: null becomes an empty string, which drops that filter, while
            // true or false is matched as the text True or False that bool.ToString produces.
            var result = EsClient.Search<DataPortalLog>(a => a
                .Index(Indices.Parse("logstash-request*"))
                .Query(q => q
                    .DateRange(r => r.Field(f => f.LogTime).GreaterThanOrEquals(criteria.LogBeginTime).LessThanOrEquals(criteria.LogEndTime)) &
                    q.LongRange(r => r.Field(f => f.ExecutionTime).GreaterThanOrEquals(criteria.ExecutionTime)) &
                    q.Bool(b =>
                                b.Must(
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Env).Query(AppRuntime.Config.Get("LogEnv"))),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.IsSuccess).Query(criteria.IsSuccess?.ToString() ?? "")),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ServiceName).Query(criteria.ServiceName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ApiType).Query(criteria.ApiType)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ApiName).Query(criteria.ApiName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Method).Query(criteria.Method)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Request).Query(criteria.Request)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Response).Query(criteria.Response)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Error).Query(criteria.Error)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.User).Query(criteria.User)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Ip).Query(criteria.Ip)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.InvOrg).Query(criteria.InvOrg))
                                    )
                            )
                    )
                .From((criteria.PageNumber - 1) * criteria.PageSize).Size(criteria.PageSize)
                .Sort(l =>
                {
                    // Newest first when no order is given; only LogTime entries change the sort.
                    if (criteria.OrderInfos.Count > 0)
                    {
                        foreach (var order in criteria.OrderInfos.OrderBy(o => o.SortIndex).ToList())
                        {
                            if (order.Property == "LogTime")
                            {
                                if (order.SortOrder == ListSortDirection.Descending)
                                    l.Descending(s => s.LogTime);
                                else
                                    l.Ascending(s => s.LogTime);
                            }
                        }
                        return l;
                    }
                    return l.Descending(s => s.LogTime);
                })
            );

            result.Check();

            return new DataList<DataPortalLog>(result.Documents) { Total = result.Total };
        }

        /// <summary>
        /// 数据日志（data_logger 写入的记录），按级别、日志器名称与时间段筛选，最新的在前
        /// </summary>
        public DataList<LoggingData> GetLoggingDataList(LoggingDataCriteria criteria)
        {
            // Unlike the other queries this one has no LogEnv filter and ranges and sorts on
            // TimeStamp rather than LogTime; the LogBy criterion is matched against UserName.
            var result = EsClient.Search<LoggingData>(s => s
                .Index(Indices.Parse("logstash-data*"))
                .Query(q => q
                    .DateRange(d => d.Field(f => f.TimeStamp).GreaterThanOrEquals(criteria.LogBeginTime).LessThanOrEquals(criteria.LogEndTime)) &
                    q.Bool(b =>
                                b.Must(
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Level).Query(criteria.Level)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.LoggerName).Query(criteria.LoggerName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.UserName).Query(criteria.LogBy))
                                    )
                            )
                    )
                .From((criteria.PageNumber - 1) * criteria.PageSize).Size(criteria.PageSize)
                .Sort(l => l.Descending(d => d.TimeStamp))
            );

            result.Check();

            return new DataList<LoggingData>(result.Documents) { Total = result.Total };
        }

        /// <summary>
        /// SQL records from logstash-sql*; the Elapsed range sits in the must list with both bounds
        /// inclusive, so MinElapsed 100 and MaxElapsed 500 keep statements taking 100 to 500, an
        /// unset bound leaves that side open, and with both unset the range is dropped.
        /// </summary>
        public DataList<LogSql> GetLogSqlList(LogSqlCriteria criteria)
        {

            // Sorting here is always newest LogTime first.
            var result = EsClient.Search<LogSql>(s => s
                .Index(Indices.Parse("logstash-sql*"))
                .Query(q => q
                    .DateRange(d=> d.Field(f => f.LogTime).GreaterThanOrEquals(criteria.LogBeginTime).LessThanOrEquals(criteria.LogEndTime)) &
                    q.Bool(b =>
                                b.Must(
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Env).Query(AppRuntime.Config.Get("LogEnv"))),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.LogBy).Query(criteria.LogBy)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.InvOrg).Query(criteria.InvOrg)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Ip).Query(criteria.Ip)),
                                        mu => mu.LongRange(r => r.Field(f => f.Elapsed).GreaterThanOrEquals(criteria.MinElapsed).LessThanOrEquals(criteria.MaxElapsed))
                                    )
                            )
                    )
                .From((criteria.PageNumber-1) * criteria.PageSize).Size(criteria.PageSize)
                .Sort(l => l.Descending(d=>d.LogTime))
            );

            result.Check();

            return new DataList<LogSql>(result.Documents) { Total = result.Total };
        }


        /// <summary>
        /// Stack records from logstash-stack* for the configured environment, newest first, paged
        /// the same way as the other lists.
        /// </summary>
        public DataList<LogStack> GetLogStackList(LogStackCriteria criteria)
        {

            // StackLevel goes through ToString before matching, so the stored field must hold that
            // same text form.
            var result = EsClient.Search<LogStack>(s => s
                .Index(Indices.Parse("logstash-stack*"))
                .Query(q => q
                    .DateRange(d => d.Field(f => f.LogTime).GreaterThanOrEquals(criteria.LogBeginTime).LessThanOrEquals(criteria.LogEndTime)) &
                    q.Bool(b =>
                                b.Must(
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Env).Query(AppRuntime.Config.Get("LogEnv"))),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.LogBy).Query(criteria.LogBy)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.InvOrg).Query(criteria.InvOrg)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Caption).Query(criteria.Caption)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Category).Query(criteria.Category)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ContextId).Query(criteria.ContextId)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Ip).Query(criteria.Ip)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.StackKey).Query(criteria.StackKey)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.StackLevel).Query(criteria.StackLevel.ToString()))
                                    )
                            )
                    )
                .From((criteria.PageNumber - 1) * criteria.PageSize).Size(criteria.PageSize)
                .Sort(l => l.Descending(d => d.LogTime))
            );
            // As in the other queries, Check runs on the response before its documents and total
            // are copied into the returned list.
            result.Check();

            return new DataList<LogStack>(result.Documents) { Total = result.Total };
        }
        #endregion
    }
}
