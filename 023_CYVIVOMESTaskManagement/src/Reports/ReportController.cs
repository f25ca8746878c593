/*
 * Domain controller for reporting. This part returns the last-process tasks for a set of work
 * order numbers as ReportDispatchTask snapshots. It writes ERP response data back onto a task and
 * triggers part pulling, reporting any failure as a message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.LES.PrepareItems;
using CYVIVO.MES.TaskManagement.Dispatchs;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 任务单报工控制器
    /// </summary>
    public partial class ReportController : DomainController
    {
        /// <summary>
        /// 取工单的末道工序任务单（按工单号）
        /// </summary>
        /// <param name="workOrderNos">工单号</param>
        public virtual List<ReportDispatchTask> GetReportFinalDispatchTask(List<string> workOrderNos)
        {
            var result = new List<ReportDispatchTask>();
            if (workOrderNos == null || workOrderNos.Count == 0) return result;
            // Blank entries are dropped and duplicates removed; a list left empty returns an empty
            // result without querying.
            var nos = workOrderNos.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (nos.Count == 0) return result;
            // Only tasks flagged as the end process are kept. They are ordered by work order id,
            // then by Seq from high to low, so each order's highest sequence comes first.
            var tasks = Query<DispatchTask>()
                .Where(p => p.EndProcess == true && nos.Contains(p.WorkOrder.No))
                .OrderBy(p => p.WorkOrderId).ThenByDescending(p => p.Seq)
                .ToList();
            result.AddRange(tasks.Select(ReportDispatchTask.From));
            return result;
        }

        /// <summary>
        /// 任务单报工上传ERP成功后回写ERP KEY、ERP单号和成功数
        /// </summary>
        /// <param name="dispatchTask">任务单</param>
        /// <param name="erpKey">ERP返回的KEY</param>
        /// <param name="erpNo">ERP返回的单号</param>
        /// <param name="qty">本次上传成功数</param>
        public virtual void UpdateTaskErpResponse(DispatchTask dispatchTask, string erpKey, string erpNo, decimal qty)
        {
            if (dispatchTask == null) return;
            dispatchTask.ErpKey = erpKey;
            dispatchTask.FBillNo = erpNo;
            // The success quantity is added to, not replaced, so each successful upload adds its
            // own quantity. The key and bill number are overwritten by the latest response.
            dispatchTask.ErpSuccessQty += qty;
            RF.Save(dispatchTask);
        }

        /// <summary>
        /// 配件拉动：按拉式备料配置（物料、仓库、最低库存）给低于最低库存的配件生成缺料拉料备料单
        /// </summary>
        /// <returns>失败原因，成功时为空</returns>
        public virtual string PartPull()
        {
            try
            {
                // Any exception from the pull is caught, and its message is returned in place of
                // the empty success string.
                AppRuntime.Service.Resolve<PrepareItemController>().GetPrepareItemPullList();
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
