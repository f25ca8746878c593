/*
 * Stores rows returned by an ERP call in interface tables. GetDownloadJobTime reads the
 * last-download record for a JobType. RemoveNotWmsErpWarehouseData keeps only rows whose warehouse
 * code is one of the WMS ERP warehouses. SaveInfData converts each row with a caller delegate and
 * saves the results as Unprocessed. It advances the job's LastDownloadDate only for scheduled runs
 * with no failures. It always saves a DownloadJobTimeDetail and a DownloadJobLog through
 * DownloadBusBaseController. The rows saved here are what GetUnprocessedDatas later selects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.Warehouses;

namespace CYVIVO.ERPInterface.Common.Controller
{
    /// <summary>
    /// ERP 数据下载到中间表的公共控制器：下载任务时间、保存中间表数据、记录下载明细与日志
    /// </summary>
    public class DownloadInfBaseController : DomainController
    {
        /// <summary>
        /// 取下载任务的时间记录；从未下载过时为 null（全量下载）
        /// </summary>
        public virtual DownloadJobTime GetDownloadJobTime(JobType jobType)
        {
            // FirstOrDefault returns a single record per JobType, or null when none exists.
            return Query<DownloadJobTime>().Where(p => p.JobType == jobType).FirstOrDefault();
        }

        /// <summary>
        /// 去掉仓库不是 WMS 对应 ERP 子库的行
        /// </summary>
        public virtual SapResult RemoveNotWmsErpWarehouseData<T>(SapResult erpResult) where T : ErpStockBaseInfo
        {
            // The filter applies only when Result is a sequence of T. Otherwise erpResult,
            // including null, is returned unchanged.
            if (erpResult?.Result is IEnumerable<T> rows)
            {
                // Codes go into a HashSet so each row check is a lookup. Matching uses the default
                // exact string comparison.
                var codes = new HashSet<string>(Resolve<WarehouseController>().GetWmsErpWarehouses().Select(p => p.Code));
                erpResult.Result = rows.Where(p => codes.Contains(p.FSTOCKID__FNumber)).ToList();
            }
            return erpResult;
        }

        /// <summary>
        /// 把 ERP 返回的行转成中间表数据并保存（行按动态类型读取）
        /// </summary>
        public virtual ProcessResult SaveInfData<TInf>(SapResult erpResult, Func<dynamic, TInf> convert, JobType jobType,
            DownloadJobTime jobTime, DownloadJobTimeDetail jobTimeDetail, bool isManual = false)
            where TInf : DownloadBaseEntity
        {
            // Forwards with TErp set to object, so each row reaches convert as dynamic. A missing
            // member then fails at run time inside the per-row try block.
            return this.SaveInfData<TInf, object>(erpResult, p => convert(p), jobType, jobTime, jobTimeDetail, isManual);
        }

        /// <summary>
        /// 把 ERP 返回的行转成中间表数据并保存：
        /// 下载失败时记失败；成功时保存全部中间表数据（状态为未处理），
        /// 非手动下载时把本次开始时间记为任务的最后下载时间；记录下载明细与下载日志
        /// </summary>
        public virtual ProcessResult SaveInfData<TInf, TErp>(SapResult erpResult, Func<TErp, TInf> convert, JobType jobType,
            DownloadJobTime jobTime, DownloadJobTimeDetail jobTimeDetail, bool isManual = false)
            where TInf : DownloadBaseEntity
        {
            var result = new ProcessResult();
            // The ERP request time is preferred to the current time. A successful scheduled run
            // then records when the data was requested, not when saving ended.
            var beginDate = erpResult?.RequestDate ?? DateTime.Now;
            jobTimeDetail = jobTimeDetail ?? new DownloadJobTimeDetail();
            jobTimeDetail.JobType = jobType;
            jobTimeDetail.IsManual = isManual;
            jobTimeDetail.BeginDate = beginDate;

            // A failed or missing response counts as one failure. No rows are saved and the job
            // time stays as it was.
            if (erpResult == null || !erpResult.IsSuccess)
            {
                // The count is raised first so AddFailMsg keeps the message.
                result.FailCount++;
                result.AddFailMsg(erpResult?.Message ?? "ERP没有返回数据");
            }
            else
            {
                // A Result that is not a sequence gives an empty list, which counts as a success
                // with zero rows. An element that cannot be cast to TErp throws here, outside the
                // per-row try.
                var rows = (erpResult.Result as IEnumerable)?.Cast<TErp>().ToList() ?? new List<TErp>();
                var infs = new EntityList<TInf>();
                foreach (var row in rows)
                {
                    try
                    {
                        var inf = convert(row);
                        // A null conversion skips the row without counting it as success or
                        // failure.
                        if (inf == null) continue;
                        // An Id set by the converter is kept; otherwise one is generated.
                        if (inf.Id == null) inf.GenerateId();
                        inf.State = ProcessState.Unprocessed;
                        infs.Add(inf);
                    }
                    catch (Exception ex)
                    {
                        // A row that throws is counted and reported, and the remaining rows are
                        // still converted and saved.
                        result.FailCount++;
                        result.AddFailMsg(ex.Message);
                    }
                }
                if (infs.Count > 0)
                {
                    RF.Save(infs);
                }
                result.SuccessCount = infs.Count;

                // Any row failure keeps the old LastDownloadDate, and manual runs never move it. A
                // jobTime record is created on the first successful scheduled run.
                if (!isManual && result.FailCount == 0)
                {
                    jobTime = jobTime ?? new DownloadJobTime { JobType = jobType };
                    jobTime.LastDownloadDate = beginDate;
                    RF.Save(jobTime);
                }
            }

            jobTimeDetail.EndDate = DateTime.Now;
            // Skipped null rows are not counted. For example, 5 rows with 1 null and 1 throwing
            // give Success 3, Fail 1 and DataCount 4.
            jobTimeDetail.DataCount = result.SuccessCount + result.FailCount;
            jobTimeDetail.SuccessCount = result.SuccessCount;
            jobTimeDetail.FailCount = result.FailCount;
            jobTimeDetail.State = result.FailCount == 0 ? ProcessState.Processed : ProcessState.Failed;
            jobTimeDetail.ErrorMessage = result.FailMsgs.Count == 0 ? null : string.Join("；", result.FailMsgs);
            RF.Save(jobTimeDetail);

            // The log reuses the detail's counts, state and times, and passes no dataKey.
            Resolve<DownloadBusBaseController>().SaveDownloadERPLog(jobType, jobTimeDetail.DataCount, result.SuccessCount, result.FailCount,
                JobDirection.Download, JobMode.Pull, jobTimeDetail.State, beginDate, jobTimeDetail.EndDate.Value,
                isManual ? OperationType.Manual : OperationType.Scheduling, jobTimeDetail.ErrorMessage);
            return result;
        }
    }
}
