/*
 * Three production-inspection checks on a work order: whether a serial number was already
 * inspected at a process, whether a linked serial repeats such an inspection, and whether the
 * order has an active dispatch task for a process. The first two return bools, and the task check
 * throws ValidationException with the barcode in the message.
 */
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 工单该工序是否已检验过该序列号（生产检验）
        /// </summary>
        /// <param name="woId">工单Id</param>
        /// <param name="labelNo">序列号</param>
        /// <param name="processId">工序Id</param>
        public virtual bool IsWoProcessLabelInspection(double woId, string labelNo, double processId)
        {
            // Joins detail rows to their header, so the work-order filter applies to the header
            // while label and process apply to the detail; any matching row gives true.
            return Query<WorkOrderInspectionSnDtl>().Join<WorkOrderInspectionSn>((a, b) => a.WorkOrderInspectionSnId == b.Id)
                .Where<WorkOrderInspectionSn>((a, b) => b.WorkOrderId == woId && a.LabelNo == labelNo && a.ProcessId == processId).FirstOrDefault() != null;
        }

        /// <summary>
        /// 关联序列号是否已在工单该工序的生产检验中绑定过
        /// </summary>
        /// <param name="woId">工单Id</param>
        /// <param name="linkSn">关联序列号</param>
        /// <param name="process">工序</param>
        public virtual bool IsWorkOrderInspectionLinkSnRepeat(double woId, string linkSn, Process process)
        {
            // A null process returns false without querying.
            return process != null && IsWoProcessLabelInspection(woId, linkSn, process.Id);
        }

        /// <summary>
        /// 工序规则校验：工单须有该工序未暂停、未关闭的任务单
        /// </summary>
        /// <param name="woId">工单Id</param>
        /// <param name="processId">工序Id</param>
        /// <param name="barcode">条码</param>
        public virtual void ProcessValidationByWorkOrderId(double woId, double processId, string barcode)
        {
            // Only the first task found for the order and process is read, so its status alone
            // decides whether the check passes.
            var task = Query<DispatchTask>().Where(p => p.WorkOrderId == woId && p.ProcessId == processId).FirstOrDefault();
            if (task == null)
                throw new ValidationException("条码{0}：工单没有当前工序的任务单".L10nFormat(barcode));
            if (task.TaskStatus == DispatchTaskStatus.Pause || task.TaskStatus == DispatchTaskStatus.Closed)
                throw new ValidationException("条码{0}：工单当前工序的任务单[{1}]已暂停或关闭".L10nFormat(barcode, task.No));
        }
    }
}
