/*
 * Defines the audit action and log source enumerations, the ILogService contract for writing and
 * querying each log record type, and a NEST response check. Each Add overload stores one record
 * type. Each Get method takes that type's criteria and returns a DataList page.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using Nest;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.LogData;
namespace CYVIVO.LogData
{
    /// <summary>
    /// 审计操作类型
    /// </summary>
    public enum AuditLogType
    {
        [Label("无")]
        None = 0,

        [Label("命令")]
        Command = 1,

        [Label("模块")]
        OpenModule = 2,

        [Label("登录")]
        Login = 3,

        [Label("登出")]
        Logout = 4,

        [Label("刷新")]
        Refresh = 5,
        // 调用方的别名
        Operation = Command, LOGSAVE = Command,
    }

    /// <summary>
    /// 日志记录所在环境
    /// </summary>
    public enum LogSource
    {
        /// <summary>
        /// The values are spaced apart (0, 10, 20, 30, 999) rather than consecutive.
        /// </summary>
        [Label("BS")]
        BS = 0,

        [Label("CS")]
        CS = 10,

        [Label("移动端")]
        Mobile = 20,

        [Label("API")]
        API = 30,

        [Label("其它")]
        Other = 999
    }

    //日志记录
    public interface ILogService
    {
        /// <summary>
        /// There is one Add overload per record type, and the compiler picks the overload from the
        /// argument's static type.
        /// </summary>
        void Add(LogSql log);

        void Add(LogStack log);

        void Add(LoggingData log);

        void Add(AuditItem log);
        void Add(EntityLog log);

        DataList<LoggingData> GetLoggingDataList(LoggingDataCriteria criteria);

        DataList<LogSql> GetLogSqlList(LogSqlCriteria criteria);

        DataList<LogStack> GetLogStackList(LogStackCriteria criteria);

        DataList<AuditItem> GetAuditItemList(AuditItemCriteria criteria);

        DataList<EntityLog> GetEntityLogList(EntityLogCriteria criteria);
        DataList<DataPortalLog> GetRequestLogList(DataPortalLogCriteria criteria);
    }
}

namespace Nest
{
    /// <summary>
    /// ElasticSearch扩展
    /// </summary>
    public static class NestExtension
    {
        /// <summary>
        /// 检查报错
        /// </summary>
        /// <param name="response"></param>
        public static void Check(this IResponse response)
        {
            // An invalid response is first written to the application log with its
            // DebugInformation and then thrown as a PlatformException with the same text. A valid
            // response returns without doing anything.
            if (!response.IsValid)
            {
                AppRuntime.Logger.ErrorFormat("查询Elasticsearch返回结果报错：{0}", response.DebugInformation);
                throw new PlatformException("查询Elasticsearch返回结果报错：{0}".FormatArgs(response.DebugInformation));
            }
        }
    }
}
