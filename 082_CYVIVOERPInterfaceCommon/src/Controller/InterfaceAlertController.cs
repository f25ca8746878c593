/*
 * Builds failure statistics from failed scheduled download job logs and failed upload
 * transactions, each optionally limited to a date window, and records interface log entries. Each
 * query method starts a fresh query, adds filters, groups the rows and projects them into a
 * statistics type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;

namespace CYVIVO.ERPInterface.Common.Controller
{
   /// <summary>
   /// 与ERP集成接口报警相关Controller
   /// </summary>
   public class InterfaceAlertController : DomainController
   {
       /// <summary>
       /// 获取下载数据失败统计信息
       /// </summary>
       /// <param name="beginDate">开始时间</param>
       /// <param name="endDate">结束时间</param>
       /// <returns></returns>
       public virtual IList<DownloadFailStatistics> GetDownloadFailStatistics(DateTime? beginDate, DateTime? endDate)
       {
           var query = this.Query<DownloadJobLog>();
           query.Where<DownloadJobLog>(p => p.State == ProcessState.Failed);
           query.Where<DownloadJobLog>(p => p.OperationType == OperationType.Scheduling);
           if (beginDate.HasValue)
           {
               // A log counts only if it lies wholly inside the window: its BeginDate is on or
               // after the start and its EndDate is on or before the end. A null bound skips that
               // check.
               query.Where<DownloadJobLog>(p => p.BeginDate >= beginDate);
           }
           if (endDate.HasValue)
           {
               query.Where<DownloadJobLog>(p => p.EndDate <= endDate);
           }
           query.GroupBy(p => new { JobType = p.JobType, JobDirection = p.JobDirection })
                .Select(p => new { JobType = p.JobType, JobDirection = p.JobDirection, FailCount = FunctionExtension.SUM(p.FailCount) });
           return query.ToList<DownloadFailStatistics>();
       }

       /// <summary>
       /// 获取上传数据失败统计信息
       /// </summary>
       /// <param name="beginDate">开始时间</param>
       /// <param name="endDate">结束时间</param>
       /// <returns></returns>
       public virtual IList<UploadFailStatistics> GetUploadFailStatistics(DateTime? beginDate, DateTime? endDate)
       {
           var query = this.Query<UploadTransaction>();
           query.Where<UploadTransaction>(p => p.State == ProcessState.Failed);
           if (beginDate.HasValue)
           {
               // Both bounds test TransactionDate inclusively.
               query.Where<UploadTransaction>(p => p.TransactionDate >= beginDate);
           }
           if (endDate.HasValue)
           {
               query.Where<UploadTransaction>(p => p.TransactionDate <= endDate);
           }
           query.GroupBy(p => new { OrderType = p.OrderType, TransactionType = p.TransactionType })
                .Select(p => new { OrderType = p.OrderType, TransactionType = p.TransactionType, FailCount = FunctionExtension.COUNT(p.OrderType) });
           return query.ToList<UploadFailStatistics>();
       }

       /// <summary>
       /// 插入库存交易差异接口表，用于单据生成监控
       /// </summary>
       /// <param name="erp">ERP接口记录表</param>
       /// <param name="fileName">文件名</param>
       public virtual void InsertStockDiff(ErpInterfaceLog erp, string fileName)
       {
           erp.JobDirection = JobDirection.BusinessToOA;
           // The lazy match keeps the text before the first '[', so "abc[1].xml" gives "abc". A
           // name with no '[' is used whole.
           var uri = Regex.Match(fileName, "^(.*?)\\[");
           if (uri.Success)
           {
               erp.Desc = uri.Groups[1].Value;
           }
           else
           {
               erp.Desc = fileName;
           }
           // DateTime.Now is read twice, so EndDate can be a tick later than BeginDate.
           erp.BeginDate = DateTime.Now;
           erp.EndDate = DateTime.Now;
           erp.ProgramPath = "InterfaceAlertController.InsertStockDiff";
           RepositoryFactory.Save(erp);
       }
   }
}
