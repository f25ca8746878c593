/*
 * Generates dispatch tasks for a work order and moves the tasks of one work order and process into
 * execution. Generation and the existence and config checks go to a DispatchController, resolved
 * from AppRuntime.Service at each use. GenerateDispatchTask checks the order and the dispatch task
 * config before asking that controller to generate. Both update methods switch Dispatched tasks to
 * Executing and save the whole list in one call.
 */
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.Services;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.MES.WorkOrders;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    public class DispatchTaskController : DomainController, IGenerateDispatchTask
    {
        /// <summary>
        /// 当工单临时配置生成任务单的时候，接收工单审批通过消息后：
        /// 1、判断调度任务单配置表：如果 是否生成任务单 = 是 生成任务单
        /// </summary>
        /// <param name="workerOrderId"></param>
        public virtual void GenerateDispatchTask(double workerOrderId)
        {
            //根据工单id查询
            var workOrder = this.GetById<WorkOrder>(workerOrderId);
            if (workOrder == null)
                throw new ValidationException("工单有误".L10N());
            // A second call returns silently once tasks exist, whether the order is flagged or the
            // dispatch controller finds them.
            if (workOrder.IsGeneratedTask) return;
            if (AppRuntime.Service.Resolve<DispatchController>().IsExistsDispatchTask(workOrder.Id)) return;

            // These existence checks run before the state check, so a paused order that already
            // has tasks returns here instead of throwing.
            if (workOrder.State != WorkOrderState.Release || workOrder.IsPause == YesNo.Yes)
                throw new ValidationException("发放状态工单才可生成任务单".L10N());


            // Unlike the early returns above, IsGenerate false throws a ValidationException.
            var dispatchTaskConfigValue = AppRuntime.Service.Resolve<DispatchController>().GetDispatchTaskConfig();
            //参数配置生成任务单
            if (dispatchTaskConfigValue.IsGenerate == false)
                throw new ValidationException("工单没有配置生成任务单".L10N());
            AppRuntime.Service.Resolve<DispatchController>().GenerateWorkOrderDispatchTasks(workOrder.Id,
                false, dispatchTaskConfigValue,false);
        }

        public virtual void UpdateDispatchTask(double workerOrderId, double processId)
        {
            //调度任务单 修改 调度任务单状态 从已派工 到执行中
            var dispatchTaskList = this.Query<DispatchTask>()
                .Where(p => p.WorkOrderId == workerOrderId && p.ProcessId == processId)
                .ToList();
            // Tasks in other statuses are left as they are but still saved with the list; when
            // nothing matches, Save is not called.
            if (dispatchTaskList.Count > 0)
            {
                foreach (var item in dispatchTaskList)
                {
                    if (item.TaskStatus == DispatchTaskStatus.Dispatched)
                    {
                        item.TaskStatus = DispatchTaskStatus.Executing;
                    }
                }

                RepositoryFactory.Save(dispatchTaskList);
            }
        }

        /// <summary>
        /// Like UpdateDispatchTask, but it eager-loads view properties and throws for a task whose
        /// ProcessCode is "ML" if that task is neither Dispatched nor Executing.
        /// </summary>
        public virtual void SilkUpdateDispatchTask(double workerOrderId, double processId)
        {
            //调度任务单 修改 调度任务单状态 从已派工 到执行中
            var dispatchTaskList = this.Query<DispatchTask>()
                .Where(p => p.WorkOrderId == workerOrderId && p.ProcessId == processId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (dispatchTaskList.Count > 0)
            {
                foreach (var item in dispatchTaskList)
                {
                    if (item.TaskStatus == DispatchTaskStatus.Dispatched)
                    {
                        item.TaskStatus = DispatchTaskStatus.Executing;
                    }
                    else if (item.TaskStatus != DispatchTaskStatus.Executing && item.ProcessCode == "ML")
                    {
                        // The throw comes inside the loop before Save, so tasks already switched
                        // to Executing in memory are not saved by this call.
                        throw new ValidationException(item.No + "任务单不是已派工状态".L10N());
                    }
                }

                RepositoryFactory.Save(dispatchTaskList);
            }
        }
    }
}
