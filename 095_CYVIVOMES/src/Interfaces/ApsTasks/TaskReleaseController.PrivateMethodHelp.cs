/*
 * Two helpers shared by the release and cancel-release flows: one updates the plan-level result
 * that every step writes its failure into, and one builds a per-detail result row.
 */
using CYVIVO.EventMessages.Release;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.Interfaces.ApsTasks
{
    /// <summary>
    /// 任务下达--公共方法
    /// </summary>
    public partial class TaskReleaseController
    {
        /// <summary>
        /// 设置下达计划主表结果
        /// </summary>
        /// <param name="releasePlanResult">传出结果</param>
        /// <param name="resultFlag">下达结果</param>
        /// <param name="message">下达消息</param>
        /// <param name="planTaskId">当前操作的计划ID</param>
        private void SetReleasePlanMainResult(ReleasePlanResult releasePlanResult, bool resultFlag, string message, string planTaskId)
        {
            // IsSuccess is overwritten on every call, but Message only grows. For example, "A"
            // followed by "B" gives "AB", while an empty or whitespace message leaves the text as
            // it was. This lets detail-level failures flag the plan without adding text to it.
            releasePlanResult.IsSuccess = resultFlag;
            if (!string.IsNullOrWhiteSpace(message)) releasePlanResult.Message += message;
            releasePlanResult.PlanTaskId = planTaskId;
        }

        /// <summary>
        ///  用于创建下达计划明细结果集
        /// </summary>
        /// <param name="detailId">下达计划主结果Id</param>
        /// <param name="processTechOrderCode">下达计划明细结果</param>
        /// <param name="message">下达消息</param>
        /// <param name="workOrderNo">工单号</param>
        /// <returns></returns>
        private ReleaseDetailResult CreateReleaseDetailResult(string detailId, string processTechOrderCode, string message, string workOrderNo)
        {
            var result = new ReleaseDetailResult();
            result.DetailId = detailId;
            result.ProcessTechOrderCode = processTechOrderCode;
            result.Message = message;
            result.WorkOrder = workOrderNo;
            return result;
        }
    }
}
