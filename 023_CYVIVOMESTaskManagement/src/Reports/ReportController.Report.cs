/*
 * Creates report records for dispatch tasks and keeps the task's quantities and status in step
 * with them. TaskReport is the core: it checks that the task can be reported, builds a
 * ReportRecord, optionally adds the quantities to the task and moves its status, then saves record
 * and task in one transaction. Only after that commit does it optionally call UploadReportRecord.
 * That method writes a pending upload log holding a serialized push payload and raises the task's
 * uploaded quantity in a second transaction. The StartWork overloads move tasks to Executing. The
 * rule lookups return the product family's ReportRuleConfig or null.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Items;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.WorkParams;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Models;
using Newtonsoft.Json;

namespace CYVIVO.MES.TaskManagement.Reports
{
    public partial class ReportController : CYVIVO.EventMessages.MES.Inspection.ITaskReport
    {
        /// <summary>
        /// 取产品族的报工规则，未配置时为 null
        /// </summary>
        public virtual ReportRuleConfig GetReportRuleConfig(double productFamilyId)
        {
            // FirstOrDefault with no ordering: if a family has more than one config, which one
            // comes back is not fixed by this query.
            return Query<ReportRuleConfig>().Where(p => p.ProductFamilyId == productFamilyId).FirstOrDefault();
        }

        /// <summary>
        /// 按产品取其产品族的报工规则
        /// </summary>
        public virtual ReportRuleConfig GetReportRuleConfigByProduct(double productId)
        {
            var product = RF.GetById<Item>(productId);
            // A missing product, or a product with no family, returns null just like a family with
            // no config.
            if (product == null || !product.ProductFamilyId.HasValue) return null;
            return GetReportRuleConfig(product.ProductFamilyId.Value);
        }

        /// <summary>
        /// 校验任务单可以报工：任务单存在且未暂停或关闭
        /// </summary>
        public virtual void ValidateTask(DispatchTask task)
        {
            if (task == null) throw new ValidationException("任务单不存在".L10N());
            // Same status rule that TaskReport applies inline: tasks that are Closed or Paused
            // cannot be reported, and any other status passes.
            if (task.TaskStatus == DispatchTaskStatus.Closed || task.TaskStatus == DispatchTaskStatus.Pause)
                throw new ValidationException("任务单[{0}]已暂停或关闭，不能报工".L10nFormat(task.No));
        }

        /// <summary>
        /// 开始作业：任务单转为执行中并记录开始时间
        /// </summary>
        public virtual void StartWork(DispatchTask dispatchTask)
        {
            if (dispatchTask == null) return;
            dispatchTask.TaskStatus = DispatchTaskStatus.Executing;
            // A BeginTime that is already set is kept, so restarting a task does not move its
            // start time.
            if (!dispatchTask.BeginTime.HasValue) dispatchTask.BeginTime = DateTime.Now;
            RF.Save(dispatchTask);
        }

        /// <summary>
        /// 开工：工单该工序已派工的任务单转为执行中
        /// </summary>
        public virtual void StartWork(double workOrderId, double processId)
        {
            // Only tasks still in WorkPrepare are picked, so tasks already running, finished,
            // closed or paused are left as they are.
            var tasks = Query<DispatchTask>().Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId && p.TaskStatus == DispatchTaskStatus.WorkPrepare).ToList();
            foreach (var task in tasks) StartWork(task);
        }

        /// <summary>
        /// 任务单报工：生成报工记录并累计任务单报工数
        /// </summary>
        /// <param name="info">报工信息</param>
        /// <param name="isAccumulate">是否累计到任务单数量</param>
        /// <param name="isUpdateStatus">是否更新任务单状态（开始/完工）</param>
        /// <param name="batchNo">批次号，为空时取条码</param>
        /// <param name="isUploadErp">是否上传ERP</param>
        public virtual ReportRecord TaskReport(ReportTaskInfo info, bool isAccumulate, bool isUpdateStatus, string batchNo, bool isUploadErp)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            var task = RF.GetById<DispatchTask>(info.TaskId);
            if (task == null) throw new ValidationException("任务单不存在".L10N());
            if (task.TaskStatus == DispatchTaskStatus.Closed || task.TaskStatus == DispatchTaskStatus.Pause)
                throw new ValidationException("任务单[{0}]已暂停或关闭，不能报工".L10nFormat(task.No));

            // A nonzero OkQty or DefectQty wins over the Report* fallback. For example, OkQty 0
            // with ReportOkQty 5 gives okQty 5, while OkQty 3 gives 3 whatever ReportOkQty is.
            var okQty = info.OkQty != 0 ? info.OkQty : info.ReportOkQty;
            var ngQty = info.DefectQty != 0 ? info.DefectQty : info.ReportNgQty;
            var now = DateTime.Now;
            var record = new ReportRecord
            {
                DispatchTaskId = task.Id,
                WorkOrderId = info.WorkOrderId != 0 ? info.WorkOrderId : task.WorkOrderId,
                ProcessId = info.ProcessId ?? task.ProcessId,
                StationId = info.StationId,
                BatchNo = string.IsNullOrEmpty(batchNo) ? info.SN : batchNo,
                ReportTime = now,
                OkQty = okQty,
                NgQty = ngQty,
                ReportQty = okQty + ngQty,
                IsReport = true,
            };
            // PrincipalId is only set when given, so a report without one keeps the property's
            // default.
            if (info.PrincipalId.HasValue) record.PrincipalId = info.PrincipalId.Value;

            // When accumulating, the task's ReportQty grows by ok plus defect and each part grows
            // on its own. For example, okQty 4 and ngQty 1 add 5, 4 and 1.
            if (isAccumulate)
            {
                task.ReportQty += okQty + ngQty;
                task.OkQty += okQty;
                task.NgQty += ngQty;
            }
            if (isUpdateStatus)
            {
                // Any status other than Executing or Finished becomes Executing. Closed and Paused
                // were already rejected above, so this mainly starts tasks that have not begun
                // yet.
                if (task.TaskStatus != DispatchTaskStatus.Executing && task.TaskStatus != DispatchTaskStatus.Finished)
                {
                    task.TaskStatus = DispatchTaskStatus.Executing;
                    if (!task.BeginTime.HasValue) task.BeginTime = now;
                }
                // Checked after the start step, so one report can take a task straight to
                // Finished. For example, DispatchQty 10 with OkQty 6 plus 4 this time gives 10 >=
                // 10, so the task is Finished with EndTime now. A DispatchQty of 0 never finishes
                // the task here.
                if (task.DispatchQty > 0 && task.OkQty >= task.DispatchQty)
                {
                    task.TaskStatus = DispatchTaskStatus.Finished;
                    task.EndTime = now;
                }
            }

            // The record and the task's updated counts are saved together inside the MES
            // transaction; both are written only when Complete is reached.
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                RF.Save(record);
                RF.Save(task);
                trans.Complete();
            }

            // Runs after the commit and opens its own transaction, so a failure during upload
            // leaves the report already saved. Reports with no good quantity are never uploaded.
            if (isUploadErp && okQty > 0)
                UploadReportRecord(task.Id, task.ReportQty, task.UploadErpQty, task.DispatchQty, okQty);
            return record;
        }

        /// <summary>
        /// 任务单报工上传ERP：写入待上传的"任务单报工"日志（由上传作业发送），并累计已上传数
        /// </summary>
        /// <param name="taskId">任务单Id</param>
        /// <param name="reportQty">报工数</param>
        /// <param name="uploadErpQty">已上传数</param>
        /// <param name="dispatchQty">派工数</param>
        /// <param name="qty">本次上传数</param>
        public virtual void UploadReportRecord(double taskId, decimal reportQty, decimal uploadErpQty, decimal dispatchQty, decimal qty)
        {
            // A zero or negative quantity writes no log and leaves the task untouched.
            if (qty <= 0) return;
            // The task is loaded again by id, and the uploaded total below is built from the
            // uploadErpQty argument, not from this loaded value.
            var task = RF.GetById<DispatchTask>(taskId);
            if (task == null) throw new ValidationException("任务单不存在".L10N());

            var log = new SysUploadTransLog();
            log.InterfaceCode = "任务单报工";
            log.InterfaceName = "任务单报工";
            log.OperationType = "报工";
            log.BillId = task.Id;
            log.BillNo = task.No;
            // The log is created as Running with the request already serialized, ready to be sent
            // later.
            log.RequestState = RequestState.Running;
            log.RequestDate = DateTime.Now;
            // 报文为工序计划下推参数：成功回写时按其明细的合格数累计ERP成功数
            var pushParam = new WorkProcessPushParam();
            // WorkOrder?.No yields null instead of throwing when the task has no work order.
            // OperNo carries the task's Seq.
            var pushData = new WorkProcessPushData { OptPlanNo = task.WorkOrder?.No, OperNo = task.Seq };
            // The payload has exactly one detail, holding this call's quantity as its qualified
            // quantity.
            pushData.DetailIds.Add(new WorkProcessPushDetail { QuaQty = qty });
            pushParam.Datas.Add(pushData);
            log.RequestStr = JsonConvert.SerializeObject(pushParam);

            // For example, 20 already uploaded plus qty 5 stores 25. The log and the task are
            // saved in one transaction, so the uploaded total only rises when the log is written.
            task.UploadErpQty = uploadErpQty + qty;
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                RF.Save(log);
                RF.Save(task);
                trans.Complete();
            }
        }
    }
}
