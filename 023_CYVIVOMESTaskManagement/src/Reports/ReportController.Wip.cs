/*
 * Reports against a work order and process from a barcode, from security records or from a work
 * order number. Each reporting path ends in ReportWorkOrder. That method picks the first
 * unfinished main task by Seq and calls TaskReport with accumulation and status updates on and ERP
 * upload off. It then attaches any equipment parameter rows to the new record and saves it again.
 * WOSecurityTaskReport reports one good unit per security record and marks each record reported,
 * all inside one outer transaction. The remaining methods resolve the work order by number, then
 * start its tasks or total their reported quantity.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Models;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WOSecuritys;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 过站报工：按条码/工单找到工序任务单后报工
    /// </summary>
    public partial class ReportController : IWipTaskReport
    {
        /// <summary>
        /// 条码报工；条码为空时按工单报工。工艺设备参数记入报工记录
        /// </summary>
        public virtual void BarocdeTaskReport(string barcode, string workOrderNo, double processId, double employeeId, double stationId,
            bool IsCalculateWorkTime, decimal defectQty = 0, List<ProcessEquipParamViewModel> models = null, decimal okQty = 1)
        {
            // The work order is always looked up by number, whether or not a barcode is given; an
            // unknown number throws before anything is reported.
            var workOrder = Query<WorkOrder>().Where(p => p.No == workOrderNo).FirstOrDefault();
            if (workOrder == null) throw new ValidationException("工单[{0}]不存在".L10nFormat(workOrderNo));
            ReportWorkOrder(workOrder.Id, barcode, processId, employeeId, stationId, defectQty, models, okQty);
        }

        /// <summary>
        /// 防伪信息报工：每条防伪信息（主机号）报一个合格数，并标记已报工
        /// </summary>
        public virtual void WOSecurityTaskReport(List<double> woSecurityIds, string putCodeNum, double processId, double employeeId, double stationId)
        {
            // A null or empty id list returns without opening a transaction.
            if (woSecurityIds == null || woSecurityIds.Count == 0) return;
            var securities = Query<WOSecurity>().Where(p => woSecurityIds.Contains(p.Id)).ToList();
            WorkOrder workOrder = null;
            // One transaction spans every security record, so reports and IsReport flags are only
            // kept when the whole loop reaches Complete.
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                foreach (var security in securities)
                {
                    double workOrderId;
                    // A record's own work order is used when it has one; otherwise the order named
                    // by putCodeNum is used.
                    if (security.WorkOrderId.HasValue) workOrderId = security.WorkOrderId.Value;
                    else
                    {
                        // The fallback order is looked up once and reused for later records. A
                        // missing order throws and stops the whole batch.
                        if (workOrder == null) workOrder = Query<WorkOrder>().Where(p => p.No == putCodeNum).FirstOrDefault();
                        if (workOrder == null) throw new ValidationException("生产订单[{0}]不存在".L10nFormat(putCodeNum));
                        workOrderId = workOrder.Id;
                    }
                    // The host code string serves as the barcode, with one good unit, no defects
                    // and no equipment parameters.
                    ReportWorkOrder(workOrderId, security.HostCodeStr, processId, employeeId, stationId, 0, null, 1);
                    security.IsReport = true;
                    RF.Save(security);
                }
                trans.Complete();
            }
        }

        /// <summary>
        /// 开始工单该工序待开工的任务单
        /// </summary>
        public virtual void StartDispatchTask(string workOrderNo, double processId, double employeeId)
        {
            var workOrder = Query<WorkOrder>().Where(p => p.No == workOrderNo).FirstOrDefault();
            if (workOrder == null) throw new ValidationException("工单[{0}]不存在".L10nFormat(workOrderNo));
            StartWork(workOrder.Id, processId);
        }

        /// <summary>
        /// 工单该工序任务单的报工数（工单不存在时为 0）
        /// </summary>
        public virtual decimal GetDispatchTaskReportQty(string workOrderNo, double processId)
        {
            var workOrder = Query<WorkOrder>().Where(p => p.No == workOrderNo).FirstOrDefault();
            if (workOrder == null) return 0;
            // Task rows are loaded and summed in memory; the sum covers tasks in every status for
            // that work order and process.
            return Query<DispatchTask>().Where(p => p.WorkOrderId == workOrder.Id && p.ProcessId == processId).ToList().Sum(p => p.ReportQty);
        }

        /// <summary>
        /// Reports one unit of work on the main task for the work order and process, then stores
        /// equipment parameters under the new record.
        /// </summary>
        private void ReportWorkOrder(double workOrderId, string barcode, double processId, double employeeId, double stationId,
            decimal defectQty, List<ProcessEquipParamViewModel> models, decimal okQty)
        {
            // 取该工单工序未完工的主任务单，按顺序第一个
            var task = Query<DispatchTask>()
                .Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId && p.IsMainTask
                    && p.TaskStatus != DispatchTaskStatus.Finished && p.TaskStatus != DispatchTaskStatus.Closed)
                .OrderBy(p => p.Seq).FirstOrDefault();
            // Tasks that are Finished or Closed are skipped. When no main task is left, the report
            // is refused.
            if (task == null) throw new ValidationException("未找到工单工序的任务单，不能报工".L10N());

            // Accumulates the quantities and updates status. The null batchNo makes the barcode
            // the batch number, and ERP upload is off. The same values go into both fields of each
            // quantity pair, so the fallback in TaskReport gives the same result either way.
            var record = TaskReport(new ReportTaskInfo
            {
                TaskId = task.Id,
                ProcessId = processId,
                StationId = stationId,
                WorkOrderId = workOrderId,
                ItemId = task.ProductId,
                PrincipalId = employeeId,
                SN = barcode,
                OkQty = okQty,
                ReportOkQty = okQty,
                DefectQty = defectQty,
                ReportNgQty = defectQty,
            }, true, true, null, false);

            // With no parameter models the record saved by TaskReport is final and nothing more is
            // saved.
            if (models == null || models.Count == 0) return;
            foreach (var model in models)
            {
                foreach (var dtl in model.ParamList)
                {
                    // One child row is made for each detail in each model, and every row in a
                    // model gets that model's ProcessStepId.
                    record.EquipParamList.Add(new ProcessEquipParam
                    {
                        ProcessStepId = model.ProcessStepId,
                        EquipAccountId = dtl.EquipAccountId,
                        EquipModelParamId = dtl.EquipModelParamId,
                        Val = dtl.Val,
                    });
                }
            }
            // A second save, outside TaskReport's transaction, is needed to persist the added
            // child rows.
            RF.Save(record);
        }
    }
}
