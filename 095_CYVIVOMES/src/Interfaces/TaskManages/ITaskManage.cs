/*
 * Contract for a production task service. One call gives a yes/no result about the scheduled
 * production task. The other returns report rows for a list of production note detail ids, which
 * are passed as doubles.
 */
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.Interfaces.TaskManages
{
    [Service(FallbackType = typeof(DefaultTaskManage))]
    public interface ITaskManage
    {
        /// <summary>
        /// 生产定时任务初始化
        /// 执行生产定时任务
        /// </summary>
        bool IsGenerateTask();

        /// <summary>
        /// 获取报工单明细
        /// </summary>
        /// <param name="noteIds">生产通知单明细id</param>
        /// <returns></returns>
        List<SupermarketGrassNoteOrderReportInfo> GetLawnReportDetailsByNoteIds(List<Double> noteIds);
    }
}
