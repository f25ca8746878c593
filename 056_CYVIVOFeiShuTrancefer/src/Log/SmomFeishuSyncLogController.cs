/*
 * Records Feishu sync runs and API calls, and reads them back. A run begins with
 * AddSmomFeishuSyncLog, which saves a Running row and returns it. Its Id is later passed to
 * UpdateSyncMainLog, which stamps the end time, status, count and view name.
 * getLastSyncSuccessTime and GetNewsSyncLogByViewName return the newest finished row for a config
 * or a view. GetFeiShuSyncLogData serves SmomFeishuSyncLogCriteria.Fetch and applies only the
 * filters that are set.
 */
using CYVIVO.Domain;
using CYVIVO.FeiShu.Trancefer.Category;
using System;
using System.Linq;

namespace CYVIVO.FeiShu.Trancefer.Log
{
    public partial class SmomFeishuSyncLogController : DomainController
    {
        /// <summary>
        /// 新增同步主日志
        /// </summary>
        /// <param name="configId"></param>
        /// <returns></returns>
        public virtual SmomFeishuSyncLog AddSmomFeishuSyncLog(long configId)
        {
            // Begin time comes from the local clock via DateTime.Now.
            var beginTime = DateTime.Now;
            // 2. 创建执行日志记录
            var syncLog = new SmomFeishuSyncLog
            {
                ConfigId = configId,
                SyncBeginTime = beginTime,
                SyncStatus = SyncStatusCategory.Running
            };
            // Saved at once, so the row is stored as Running even if no update follows. The
            // returned entity carries the Id that UpdateSyncMainLog needs.
            syncLog.Save();
            return syncLog;
        }

        public virtual DateTime getLastSyncSuccessTime(double configId)
        {
            // Only runs with an end time are taken, newest first; there is no status filter, so a
            // failed run may come back.
            var lastSyncSuccessDate = DB.Query<SmomFeishuSyncLog>().Where(p => p.ConfigId == (decimal)configId && p.SyncEndTime != null).OrderByDescending(p => p.SyncEndTime).FirstOrDefault();
            if (lastSyncSuccessDate != null)
            {
                // The row found always has an end time, since runs still Running are skipped.
                return lastSyncSuccessDate.SyncEndTime.Value;
            }
            else
            {
                // With no finished run for the config, the current time is returned instead of an
                // early date. For example, the first run for config 5 gets now.
                return DateTime.Now;
            }
        }

        public virtual void UpdateSyncMainLog(double logId, DateTime now, decimal syncCount,
            SyncStatusCategory category, string viewName, string errorMsg = null)
        {
            // Looked up by a double id. A missing row ends the method quietly and nothing is
            // saved.
            var syncLog = RF.GetById<SmomFeishuSyncLog>(logId);
            if (syncLog == null) return;
            syncLog.SyncEndTime = now;
            syncLog.SyncStatus = category;
            syncLog.SyncCount = syncCount;
            syncLog.ViewName = viewName;
            // A null or empty errorMsg keeps any message already stored instead of clearing it.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                syncLog.ErrorMsg = errorMsg;
            }

            syncLog.Save();
        }

        /// <summary>
        /// 新增同步客户端最近执行时间日志
        /// </summary>
        /// <param name="log"></param>
        /// <returns></returns>
        public virtual SmomFeishuApiLog AddSmomFeishuApiLog(SmomFeishuApiLog log)
        {
            log.Save();
            return log;
        }

        public virtual SmomFeishuApiLog GetSmomFeishuApiLog(double apiLogId)
        {
            // Queries by Id and returns null when no row matches.
            var smomFeishuApiLog = DB.Query<SmomFeishuApiLog>().Where(t=>t.Id==apiLogId).FirstOrDefault();
            return smomFeishuApiLog;
        }
        /// <summary>
        /// 根据视图名称获取对应的最后同步的那条数据（过滤只按最后同步结束时间最新）
        /// </summary>
        /// <param name="viewName">视图名称</param>
        /// <returns>符合条件的最新同步日志，若无符合条件则返回null</returns>
        /// <exception cref="ArgumentNullException">视图名称为null或仅包含空格时抛出</exception>
        public virtual SmomFeishuSyncLog GetNewsSyncLogByViewName(string viewName)
        {
            // Whitespace-only names are rejected as well as null, and both throw
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentNullException(nameof(viewName), "视图名称不能为空或仅包含空格");
            }
            // Takes the view's row with the latest SyncEndTime, whatever its status, so a failed
            // run can be returned.
            var data = DB.Query<SmomFeishuSyncLog>().Where(p => p.ViewName == viewName).OrderByDescending(p=>p.SyncEndTime).FirstOrDefault();
            return data;
        }

        /// <summary>
        /// 飞书日志查询
        /// </summary>
        /// <param name="smomFeishuSyncLogCriteria"></param>
        /// <returns></returns>
        public virtual EntityList GetFeiShuSyncLogData(SmomFeishuSyncLogCriteria smomFeishuSyncLogCriteria)
        {
            var query=DB.Query<SmomFeishuSyncLog>();
            // Each filter is added only when its criteria value is set. With all three null, every
            // row is returned.
            if(smomFeishuSyncLogCriteria.SyncBeginTime.HasValue)
            {
                query=query.Where(p => p.SyncBeginTime >= smomFeishuSyncLogCriteria.SyncBeginTime.Value);
            }
            if (smomFeishuSyncLogCriteria.SyncEndTime.HasValue)
            {
                // The upper bound is checked against each row's end time, not its begin time.
                query = query.Where(p => p.SyncEndTime <= smomFeishuSyncLogCriteria.SyncEndTime.Value);
            }
            if (smomFeishuSyncLogCriteria.SyncStatus.HasValue)
            {
                query = query.Where(p => p.SyncStatus == smomFeishuSyncLogCriteria.SyncStatus.Value);
            }
            query=query.OrderByDescending(p => p.SyncEndTime);
            // Loads the whole filtered result in one list, with no paging.
            return query.ToList();
        }
    }
}
