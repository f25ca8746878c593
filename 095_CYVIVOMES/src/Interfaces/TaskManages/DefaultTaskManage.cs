/*
 * Default ITaskManage that does nothing: it says tasks are not generated and gives no report
 * details.
 */
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using System.Collections.Generic;

namespace CYVIVO.MES.Interfaces.TaskManages
{
    public class DefaultTaskManage : ITaskManage
    {
        public bool IsGenerateTask()
        {
            return false;
        }

        /// <summary>
        /// 获取草图纸报工明细
        /// </summary>
        /// <param name="noteIds"></param>
        /// <returns></returns>
        public List<SupermarketGrassNoteOrderReportInfo> GetLawnReportDetailsByNoteIds(List<double> noteIds)
        {
            // Returns null rather than an empty list, so callers must check for null before
            // iterating.
            return null;
        }
    }
}
