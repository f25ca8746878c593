/*
 * Transfers a workflow task to another employee. Trigger validates the request and resumes the
 * pending workflow instance at the current activity with a TrunInput. Trun performs the transfer
 * in one transaction. It marks the original task as transferred, opens a task for the new handler
 * unless an equal open one exists, writes a process record, hides the original task's records and
 * notifies the new handler through the configured pusher. SetReceivers rewrites the pusher's
 * receiver list so that message goes to the new handler alone.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Sender;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Config;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Models;
using CYVIVO.WorkFlow.WorkFlowInstances;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using static CYVIVO.Threading.AsyncHelper;
using CYVIVO.Data.Transaction;

namespace CYVIVO.WorkFlow.Controller
{
    public class TrunController : DomainController, ITrunController
    {
        private readonly FlowInstanceController _flowInstanceController;
        private readonly FlowTaskController _flowTaskController;
        private readonly EmployeeController _employeeController;
        public TrunController(EmployeeController employeeController, FlowInstanceController flowInstanceController,
            FlowTaskController flowTaskController)
        {
            _employeeController = employeeController;
            _flowInstanceController = flowInstanceController;
            _flowTaskController = flowTaskController;
        }

        /// <summary>
        /// The checks run in order and the first failure throws.
        /// </summary>
        public virtual void Trigger(string activityType, string activityId, string workflowInstanceId, double flowTaskId, double trunToPeopleId, string reason)
        {
            if (activityType.IsNullOrEmpty())
                throw new ValidationException("数据不完整,{0}不能为空".L10nFormat("activityType"));

            if (activityId.IsNullOrEmpty())
                throw new ValidationException("数据不完整,{0}不能为空".L10nFormat("activityId"));

            if (workflowInstanceId.IsNullOrEmpty())
                throw new ValidationException("数据不完整,{0}不能为空".L10nFormat("workflowInstanceId"));

            FlowTask flowTask = flowTaskId.GetById<FlowTask>();
            if (flowTask == null)
            {
                throw new ValidationException("任务不存在,Id={0}".L10nFormat(flowTaskId));
            }

            // The target employee is checked through a name lookup; a null name is treated as no
            // such employee.
            var trunToPeople = _employeeController.GetEmployeeNameById(trunToPeopleId);

            if (trunToPeople == null)
            {
                throw new ValidationException("没有指定转办人，或者转办人不存在。".L10N());
            }
            // Transfers to the signed-in user are refused.
            if (trunToPeopleId == AppRuntime.IdentityId)
            {
                throw new ValidationException("转办人不能为当前登录人。".L10N());
            }

            if (reason.IsNullOrEmpty())
            {
                throw new ValidationException("转办原因不能为空");
            }

            TrunInput input = new TrunInput
            {
                TrunToPeople = trunToPeople,
                TrunToPeopleId = trunToPeopleId,
                Reason = reason,
                FlowTaskId = flowTaskId
            };
            // Resumes the suspended instance at activityId. A fault recorded on the instance is
            // rethrown as a validation error; a result that was not executed returns without
            // error.
            var result = _flowInstanceController.ExecutePendingWorkflowAsync(workflowInstanceId, activityId, input);
            if (result.Executed)
            {
                if (result.WorkflowInstance.Fault != null)
                {
                    throw new ValidationException(result.WorkflowInstance.Fault.Message);
                }
            }
        }

        /// <summary>
        /// 流程转办
        /// </summary>
        /// <param name="flowTaskId"></param>
        /// <param name="turnToEmployeeId"></param>
        /// <param name="reason"></param>
        public virtual void Trun(double flowTaskId, double turnToEmployeeId, string reason)
        {
            // All writes below, from the task status change to the hidden records, commit only
            // when Complete is reached.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())

            {
                // The original task is marked transferred and saved before the target employee is
                // checked. If that check throws, Complete is never reached.
                FlowTask task = flowTaskId.GetById<FlowTask>();
                task.WorkFlowHandleStatus = WorkFlowHandleStatus.HasBeenTransferred;
                RepositoryFactory.Save(task);

                Employee trunTo = turnToEmployeeId.GetById<Employee>() ??
                                  throw new ValidationException("没有指定转办人，或者转办人不存在。".L10N());

                // A new task for the target is created only if none exists for this instance and
                // activity in NotHandled or Processing state. This avoids two open tasks for the
                // same person.
                if (!_flowTaskController.ExistSameTask(task.FlowInstanceId, task.ActivityId, turnToEmployeeId, new List<WorkFlowHandleStatus> { WorkFlowHandleStatus.NotHandled, WorkFlowHandleStatus.Processing }))
                {
                    RepositoryFactory.Save(new FlowTask
                    {
                        ActivityId = task.ActivityId,
                        ActivityTypeName = task.ActivityTypeName,
                        ActivityType = task.ActivityType,
                        FlowInstanceId = task.FlowInstanceId,
                        HandlerId = trunTo.Id
                    });
                }

                // Processors holds the original handler's name, while the message names the target
                // and the reason.
                FlowProcessRecord record = new FlowProcessRecord();
                record.GenerateId();
                record.ActivityName = task.ActivityTypeName;
                record.ActivityId = task.ActivityId;
                record.Message = "节点转办给{0}，原因：{1}".L10nFormat(trunTo.Name, reason);
                record.Processors = task.Handler.Name;
                record.FlowInstanceId = task.FlowInstanceId;
                record.FlowTaskId = task.Id;
                RepositoryFactory.Save(record);

                // Hides every record carrying the original task id, including the transfer record
                // just saved with that id.
                HideActivitiesAfterTrun(flowTaskId);

                // Called inside the transaction scope, before Complete.
                TrunNotification(trunTo, task);

                transactionScope.Complete();
            }
        }
        /// <summary>
        ///  转办之后隐藏原任务的流程记录
        /// </summary>
        /// <param name="flowTaskId"></param>
        private void HideActivitiesAfterTrun(double flowTaskId)
        {
            DB.Update<FlowProcessRecord>().Set(p => p.IsHide, true).Where(p => p.FlowTaskId == flowTaskId).Execute();

        }

        /// <summary>
        /// 发送转办通知
        /// </summary>
        /// <param name="trunTo"></param>
        /// <param name="task"></param>
        private void TrunNotification(Employee trunTo, FlowTask task)
        {
            // Notification settings are read on each call; without a PusherId nothing is sent.
            var config = ConfigService.GetConfig<WorkflowTaskNotificationConifgValue>(new WorkflowTaskNotificationConifg(), typeof(FlowDefinition));
            if (config.PusherId.HasValue)
            {
                InvokeSafe(() =>
                {
                    try
                    {
                        // The config's pusher object is changed in place before sending: its
                        // receivers are replaced and its template is set.
                        var pusher = config.Pusher;
                        SetReceivers(pusher, trunTo);
                        var flowInstance = task.FlowInstanceId.GetById<FlowInstance>();

                        var content = new StringBuilder();
                        content.AppendFormat("{0}您好! ".L10N() + "<br/>", trunTo.Name);
                        // The arrival time is the current local time, formatted as year-month-day
                        // hours:minutes:seconds. A missing instance or definition leaves the flow
                        // name blank.
                        content.AppendFormat("[{0}]流程被{1}员工转办给您，请处理，流程到达时间为{2}。 ".L10N() + "<br/>", flowInstance?.FlowDefinition?.Name, task.Handler.Name, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        content.Append("谢谢!".L10N());
                        var messageTemplate = new
                        {
                            Subject = "流程任务转办通知",
                            Body = content.ToString()
                        };
                        // The template is JSON with Subject and Body fields, and Body uses HTML
                        // line breaks.
                        pusher.MessageTemplate = JsonConvert.SerializeObject(messageTemplate);
                        AppRuntime.Service.Resolve<PushPlugController>().Send(config.Pusher);
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while building or sending is rethrown as a PlatformException
                        // that carries the original message and the inner exception.
                        throw new PlatformException("发送通知失败。请检查推送方式配置。错误原因:{0}".L10nFormat(ex.GetExceptionMessage()), ex);
                    }

                });
            }
        }

        /// <summary>
        /// 设置推送接收人
        /// </summary>
        /// <param name="pusher"></param>
        /// <param name="employee"></param>
        private void SetReceivers(Pusher pusher, Employee employee)
        {
            // Clearing first leaves exactly one receiver, the target employee, whatever the stored
            // configuration listed.
            pusher.ReceiverList.Clear();
            Receiver receiver = new Receiver
            {
                ReceiverName = employee.Name,
                ReceiverCode = employee.Code,
                ReceiverId = employee.Id,
                ReceiverType = ReceiverType.Employee,
                PusherId = pusher.Id,
                Pusher = pusher
            };
            pusher.ReceiverList.Add(receiver);
        }
    }
}
