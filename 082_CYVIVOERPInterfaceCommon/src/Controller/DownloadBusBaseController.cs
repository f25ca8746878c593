/*
 * Moves rows from interface tables into business data in batches. GetUnprocessedDatas selects at
 * most BatchSize rows in Unprocessed or Retry state, oldest LastUpdateDate first. SaveBusinessData
 * runs one pass. It calls caller-supplied delegates to fetch header rows, fetch their details and
 * save the business data. It then sets one shared state on every fetched header row and writes a
 * DownloadJobLog through SaveDownloadERPLog. Rows set to Failed or Processed stop appearing in
 * GetUnprocessedDatas, so the state update is what moves the queue forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ERPInterface.Common.Controller
{
    /// <summary>
    /// 中间表数据转业务表的公共控制器：取未处理的中间表数据、更新处理状态、删除业务数据、记录下载日志
    /// </summary>
    public class DownloadBusBaseController : DomainController
    {
        /// <summary>
        /// 每批处理的中间表数据条数
        /// </summary>
        public const int BatchSize = 500;

        /// <summary>
        /// 取未处理（未处理、重试）的中间表数据，按更新时间排序，每次一批
        /// </summary>
        public virtual List<T> GetUnprocessedDatas<T>() where T : DownloadBaseEntity
        {
            // A null filter leaves only the Unprocessed/Retry condition.
            return this.GetUnprocessedDatas<T>(null);
        }

        /// <summary>
        /// 按条件取未处理（未处理、重试）的中间表数据，按更新时间排序，每次一批
        /// </summary>
        public virtual List<T> GetUnprocessedDatas<T>(Expression<Func<T, bool>> filter) where T : DownloadBaseEntity
        {
            // Failed and Processed rows are excluded, so a failed row is not picked up again until
            // its State is set back to Unprocessed or Retry.
            var query = Query<T>().Where(p => p.State == ProcessState.Unprocessed || p.State == ProcessState.Retry);
            if (filter != null) query = query.Where(filter);
            // PagingInfo(1, BatchSize) takes only the first page, so at most 500 rows are
            // returned, oldest LastUpdateDate first. Later calls reach newer rows only because
            // processed rows drop out of the state filter.
            return query.OrderBy(p => p.LastUpdateDate).ToList(new PagingInfo(1, BatchSize), null).ToList();
        }

        /// <summary>
        /// 按引用属性（如父表 Id）把明细分组
        /// </summary>
        public virtual Dictionary<TKey, List<T>> GenerateDictionarys<TKey, T>(IEnumerable<T> datas, IManagedProperty keyProperty) where T : Entity
        {
            // Each distinct key value becomes one entry holding its rows in input order. The cast
            // to TKey throws InvalidCastException if the stored value has another type. A null key
            // makes ToDictionary throw ArgumentNullException.
            return datas.GroupBy(p => (TKey)p.GetProperty(keyProperty)).ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// 中间表数据转业务表：取主表数据、取明细数据、保存业务数据，
        /// 保存后按有无错误更新主表数据的处理状态，并记录下载日志
        /// </summary>
        /// <param name="getDatas">取主表数据</param>
        /// <param name="getDetails">按主表数据取明细数据</param>
        /// <param name="save">保存业务数据，返回错误信息</param>
        /// <param name="jobType">任务类型</param>
        /// <param name="builderJobType">生成业务数据的任务类型（日志中记在说明里）</param>
        /// <param name="isManual">是否手动</param>
        public virtual ProcessResult SaveBusinessData<T, TDetail>(Func<List<T>> getDatas, Func<List<T>, List<TDetail>> getDetails,
            Func<List<T>, List<TDetail>, List<ErpErrorData>> save, JobType jobType, JobType builderJobType, bool isManual)
            where T : DownloadBaseEntity
        {
            var result = new ProcessResult();
            var beginTime = DateTime.Now;
            // A null from getDatas is treated as an empty batch.
            var datas = getDatas() ?? new List<T>();
            // An empty batch returns before getDetails or save is called and before any log is
            // written, so idle runs leave no DownloadJobLog.
            if (datas.Count == 0)
            {
                result.Msg = "没有需要处理的数据";
                return result;
            }
            var details = getDetails(datas) ?? new List<TDetail>();
            // save reports problems by returning errors, and a null or empty list means success.
            var errors = save(datas, details) ?? new List<ErpErrorData>();

            // The outcome is all-or-nothing. With 10 header rows and 2 errors, all 10 rows become
            // Failed, FailCount is 2 and SuccessCount stays 0.
            var state = errors.Count == 0 ? ProcessState.Processed : ProcessState.Failed;
            foreach (var data in datas)
            {
                // Each row gets its own UPDATE, and the in-memory State changes with it.
                this.UpdateCuxDataState(data, state);
            }
            if (errors.Count == 0)
            {
                result.SuccessCount = datas.Count;
            }
            else
            {
                // FailCount is set before AddFailMsg because AddFailMsg drops messages while
                // FailCount is 0.
                result.FailCount = errors.Count;
                foreach (var error in errors) result.AddFailMsg(error.ErrMsg);
            }

            // DataCount is the number of header rows, not details. The builder job type's member
            // name is stored as dataKey.
            this.SaveDownloadERPLog(jobType, datas.Count, result.SuccessCount, result.FailCount, JobDirection.Download, JobMode.Pull,
                state, beginTime, DateTime.Now, isManual ? OperationType.Manual : OperationType.Scheduling,
                errors.Count == 0 ? null : string.Join("；", errors.Select(p => p.ErrMsg)), builderJobType.ToString());
            return result;
        }

        /// <summary>
        /// 更新中间表数据的处理状态
        /// </summary>
        public virtual void UpdateCuxDataState<T>(T data, ProcessState state, string message = null) where T : DownloadBaseEntity
        {
            // Only the State column is written, matched by Id. The next line mirrors the change on
            // the passed object so callers see it without reloading.
            DB.Update<T>().Set(p => p.State, state).Where(p => p.Id == data.Id).Execute();
            data.State = state;
        }

        /// <summary>
        /// 删除业务数据，并从字典中移除
        /// </summary>
        public virtual void DeleteEntity<TKey, T>(Dictionary<TKey, T> dic, TKey key, T entity) where T : Entity
        {
            // Setting PersistenceStatus to Deleted before RF.Save makes the save remove the
            // entity. The key is removed from dic only after the save returns, so an exception
            // from RF.Save leaves the dictionary unchanged.
            entity.PersistenceStatus = PersistenceStatus.Deleted;
            RF.Save(entity);
            dic.Remove(key);
        }

        /// <summary>
        /// 记录下载日志（可带请求、返回报文）
        /// </summary>
        public virtual void SaveDownloadERPLog(JobType jobType, int dataCount, int successCount, int failCount, JobDirection jobDirection,
            JobMode jobMode, ProcessState state, DateTime beginDate, DateTime endDate, OperationType operationType,
            string errorMessage = null, string dataKey = null, string requestStr = null, string responseStr = null)
        {
            // The request and response text is stored only when callers pass it; SaveBusinessData
            // never does.
            var log = new DownloadJobLog
            {
                JobType = jobType,
                DataCount = dataCount,
                SuccessCount = successCount,
                FailCount = failCount,
                JobDirection = jobDirection,
                JobMode = jobMode,
                State = state,
                BeginDate = beginDate,
                EndDate = endDate,
                OperationType = operationType,
                ErrorMessage = errorMessage,
                DataKey = dataKey,
                RequestStr = requestStr,
                ResponseStr = responseStr,
            };
            RF.Save(log);
        }
    }
}
