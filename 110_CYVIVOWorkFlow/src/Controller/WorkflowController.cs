/*
 * Creates per-employee workflow to-do tasks from an activity execution context, finishes tasks,
 * checks for open ones, saves processing records and pushes arrival or rejection notices. The JSON
 * overload of GenerateFlowTasks turns person and organizational-unit entries into one merged
 * employee list. The list overload then opens a transaction and calls GenerateFlowTask for each
 * employee, which saves a FlowTask and chooses a rejection or arrival notice from the context
 * input. The methods that read the workflow variable copy its InvOrgId into the shared
 * AppRuntime.InvOrg before using the task controller or repository. Notices are built inside
 * AsyncHelper.InvokeSafe from the configured pusher, whose receiver list is replaced with the
 * single employee.
 */
using Elsa.Services.Models;

using Newtonsoft.Json;

using CYVIVO.Common.Configs;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Sender;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Config;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.WorkFlow.Models;
using CYVIVO.WorkFlow.WorkFlowInstances;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.WorkFlow.Controller
{
    public class WorkflowController : DomainController, IWorkflowController
    {
        /// <summary>
        /// HTML line break placed after the greeting and body lines of each notification's content.
        /// </summary>
        private const string brStr = "<br/>";
        private readonly EmployeeController _employeeController;
        private readonly WorkFlowTaskController _flowTaskController;
        /// <summary>
        /// Resolves organizational-unit ids to their employees for the JSON overload of
        /// GenerateFlowTasks.
        /// </summary>
        private readonly WorkflowOrgController _workflowOrgController;

        public WorkflowController(
            EmployeeController employeeController,
            WorkFlowTaskController flowTaskController,
            FlowProcessRecordController flowProcessRecordController,
            WorkflowOrgController workflowOrgController)
        {
            _employeeController = employeeController;
            _flowTaskController = flowTaskController;
            _workflowOrgController = workflowOrgController;
        }

        /// <summary>
        /// 产生待办任务_流程
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="ouJsonData">组织单元数据</param>
        /// <param name="activityType">活动类型</param>
        public virtual void GenerateFlowTasks(ActivityExecutionContext context, string ouJsonData, string activityType)
        {
            // Null or empty JSON is rejected before deserialization, with the same message used
            // when no employee can be resolved.
            if (ouJsonData.IsNullOrEmpty())
                throw new ValidationException("不存在处理人或处理人错误，请检查流程定义".L10N());
            // Entries are split by DataType, and entries of any other type are ignored; Distinct
            // drops repeated ids, so [Person 5, Person 5, OU 9] gives employee ids [5] and org ids
            // [9].
            List<OrganizationalUnit> ous = JsonConvert.DeserializeObject<List<OrganizationalUnit>>(ouJsonData);
            //人员ID列表
            List<double> employeeIds = ous.FindAll(c => c.DataType == OrganizationalUnitType.Person).Select(c => c.Id).Distinct().ToList();
            //机构ID列表
            IEnumerable<double> orgIds = ous.FindAll(c => c.DataType == OrganizationalUnitType.OU).Select(c => c.Id).Distinct();

            //获取人员
            var employees = _employeeController.GetEmployeeList(employeeIds);
            //获取组织机构下的人员
            var ouEmployees = _workflowOrgController.GetEmployeesInOrganization(orgIds.ToList());
            if (employeeIds == null)
            {
                employees = new EntityList<Employee>();
            }
            //合并组织机构里的人员信息
            if (ouEmployees.IsNotEmpty())
            {
                // An organization member is added only if no employee with the same Id is already
                // in the list, so someone named directly and also found through an OU gets one
                // task; direct {5} plus OU members {5, 7, 7} gives {5, 7}.
                ouEmployees.ForEach(c =>
                {
                    if (!employees.Any(p => p.Id == c.Id))
                    {
                        employees.Add(c); //ouEmployees可能存在重复数据，因为同一机构下的可能有相同人员
                    }
                });
            }
            //若人员列表为空则抛出异常
            if (!employees.IsNotEmpty())
                throw new ValidationException("不存在处理人或处理人错误，请检查流程定义".L10N());
            // From here the resolved list follows the same path as callers that already hold
            // employees.
            GenerateFlowTasks(context, employees, activityType);
        }

        /// <summary>
        /// 产生待办任务_流程
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="employees">处理人员信息列表</param>
        /// <param name="activityType">活动类型</param>
        public virtual void GenerateFlowTasks(ActivityExecutionContext context, EntityList<Employee> employees, string activityType)
        {
            // Complete is reached only after a task has been generated for every employee; an
            // exception from any of them leaves the scope uncompleted. Each GenerateFlowTask call
            // opens its own scope inside this one.
            using (var scope = DbAccesserFactory.TransactionScope(isolationLevel: IsolationLevel.Unspecified))
            {
                var variable = context.GetCyvivoVariable<VariableBase>();
                AppRuntime.InvOrg = variable.InvOrgId;
                foreach (var employee in employees)
                {
                    GenerateFlowTask(context, employee, activityType);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 产生待办任务_流程
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="employee">处理人员信息</param>
        /// <param name="activityType">活动类型</param>
        public virtual void GenerateFlowTask(ActivityExecutionContext context, Employee employee, string activityType)
        {
            using (var scope = DbAccesserFactory.TransactionScope(isolationLevel: IsolationLevel.Unspecified))
            {
                var variable = context.GetCyvivoVariable<VariableBase>();
                AppRuntime.InvOrg = variable.InvOrgId;
                // Prefers the blueprint's DisplayName and falls back to Name; both are null when
                // ActivityBlueprint is null.
                var activityTypeName = context.ActivityBlueprint?.DisplayName ?? context.ActivityBlueprint?.Name;
                var flowTask = new FlowTask()
                {
                    ActivityId = context.ActivityId,
                    ActivityTypeName = activityTypeName,
                    ActivityType = activityType,
                    FlowInstanceId = variable.FlowInstanceId,
                    HandlerId = employee.Id
                };
                // The task is saved before any notice is built, so it is stored even if building
                // or sending a notice fails later.
                _flowTaskController.Save(flowTask);
                // When the activity is reached through a rejection, the input carries the id of
                // the task rejected from and a reason. That earlier task, not the new one,
                // supplies the flow instance shown in the notice.
                if (context.Input is RejectArriveInput rejectArriveInput)
                {
                    FlowTask rejectFromFlowTask = RF.GetById<FlowTask>(rejectArriveInput.RejectFromFlowTaskId);
                    RejectNodeNotification(employee, rejectFromFlowTask, rejectArriveInput.Reason);
                }
                else
                {
                    GenerateFlowTaskNotification(employee, flowTask);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// 完成指定FlowTaskId的FlowTask_流程
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="flowTaskId">流程任务ID</param>
        public virtual void FinishFlowTask(ActivityExecutionContext context, double flowTaskId)
        {
            var variable = context.GetCyvivoVariable<VariableBase>();
            AppRuntime.InvOrg = variable.InvOrgId;
            // Finishes one task by id; unlike FinishToDoOrDoingFlowTaskInActivitiId, it does not
            // use the instance or activity of the context.
            _flowTaskController.FinishFlowTask(flowTaskId);
        }

        /// <summary>
        /// 完成当前活动的FlowTask_流程
        /// </summary>
        /// <param name="context">context</param>
        public virtual void FinishToDoOrDoingFlowTaskInActivitiId(ActivityExecutionContext context)
        {
            var variable = context.GetCyvivoVariable<VariableBase>();
            AppRuntime.InvOrg = variable.InvOrgId;
            // Closes every to-do or in-progress task of this flow instance at the current
            // activity, not just one task.
            _flowTaskController.FinishToDoOrDoingFlowTaskInActivitiId(variable.FlowInstanceId, context.ActivityId);
        }

        /// <summary>
        /// 生成并保存流程处理记录_流程
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="message">处理描述</param>
        /// <param name="processors">处理人</param>
        /// <param name="flowTaskId">待办任务Id（无待办任务则传入null）</param>
        /// <param name="isBackground">是否后台触发</param>
        public virtual void GenerateAndSaveFlowProcessRecord(ActivityExecutionContext context, string message, string processors, double? flowTaskId, bool isBackground)
        {
            var variable = context.GetCyvivoVariable<VariableBase>();
            // Unlike the other methods, this one checks for a missing variable; when it is missing
            // it logs an error and saves nothing instead of throwing.
            if (variable != null)
            {
                AppRuntime.InvOrg = variable.InvOrgId;
                var record = new FlowProcessRecord();
                // The id is assigned before the record is saved through RepositoryFactory.
                record.GenerateId();
                record.ActivityName = context.ActivityBlueprint.DisplayName;
                record.ActivityId = context.ActivityId;
                record.Message = message;
                record.Processors = processors;

                record.FlowInstanceId = variable.FlowInstanceId;
                record.FlowTaskId = flowTaskId;

                // Records from background triggers are saved hidden.
                record.IsHide = isBackground;
                RepositoryFactory.Save(record);
            }
            else
            {
                AppRuntime.Logger.Error("工作流创建保存流程处理记录失败。无法获取变量");
            }
        }

        /// <summary>
        /// 是否存在待办任务_流程
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="besidesFlowTaskId">除外待办任务Id</param>
        public virtual bool ExistToDoOrDoingTask(ActivityExecutionContext context, double? besidesFlowTaskId = null)
        {
            var variable = context.GetCyvivoVariable<VariableBase>();
            AppRuntime.InvOrg = variable.InvOrgId;
            // Passing besidesFlowTaskId leaves that task out of the check, so the answer covers
            // only the other open tasks of this instance and activity.
            return _flowTaskController.ExistToDoOrDoingTask(variable.FlowInstanceId, context.ActivityId, besidesFlowTaskId);
        }

        private void GenerateFlowTaskNotification(Employee employee, FlowTask task)
        {
            // The config is read on every call, keyed by the FlowDefinition type; with no PusherId
            // set, no notice is sent.
            WorkflowTaskNotificationConifgValue config = ConfigService.GetConfig<WorkflowTaskNotificationConifgValue>(new WorkflowTaskNotificationConifg(), typeof(Base.FlowDefinitions.FlowDefinition));
            if (config.PusherId.HasValue)
            {
                // Send errors are caught and only logged inside the delegate, so they do not reach
                // the caller or undo the saved task.
                AsyncHelper.InvokeSafe(() =>
                {
                    try
                    {
                        // The pusher object from the config is changed in place (receivers,
                        // template), and that same config.Pusher is what gets sent.
                        var _pusher = config.Pusher;
                        SetReceivers(_pusher, employee);
                        var instance = RF.GetById<FlowInstance>(task.FlowInstanceId);
                        StringBuilder sb = new StringBuilder();
                        // L10N is applied to the format text before brStr is appended and the name
                        // is inserted; the arrival time is the local clock when the message is
                        // built.
                        sb.AppendFormat("{0}您好! ".L10N() + brStr, employee.Name);
                        sb.AppendFormat("{0}流程需要您处理，流程到达时间为{1}。 ".L10N() + brStr, instance?.FlowDefinition?.Name, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        sb.Append("谢谢!".L10N());
                        // Serialized as a JSON object with title and content, and stored as the
                        // pusher's message template.
                        var map = new
                        {
                            title = "流程任务到达通知",
                            content = sb.ToString()
                        };

                        _pusher.MessageTemplate = JsonConvert.SerializeObject(map);
                        AppRuntime.Service.Resolve<PushPlugController>().Send(config.Pusher);
                    }
                    catch (Exception ex)
                    {
                        AppRuntime.Logger.Error("发送通知失败。请检查推送方式配置。错误原因:{0}".L10nFormat(ex.GetExceptionMessage()));
                    }
                });
            }

        }

        /// <summary>
        /// 生成驳回节点推送信息
        /// </summary>
        /// <param name="task">被驳回的待办任务</param>
        private void RejectNodeNotification(Employee employee, FlowTask task, string rejectReason)
        {
            // Same config lookup and pusher setup as the arrival notice, but the body states a
            // rejection and adds the reason.
            var config = ConfigService.GetConfig<WorkflowTaskNotificationConifgValue>(new WorkflowTaskNotificationConifg(), typeof(Base.FlowDefinitions.FlowDefinition));
            if (config.PusherId.HasValue)
            {
                AsyncHelper.InvokeSafe(() =>
                {
                    try
                    {
                        var _pusher = config.Pusher;
                        SetReceivers(_pusher, employee);
                        var instance = RF.GetById<FlowInstance>(task.FlowInstanceId);
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("{0}您好! ".L10N() + brStr, employee.Name);
                        sb.AppendFormat("{0}流程被驳回，流程到达时间为{1}。 ".L10N() + brStr, instance?.FlowDefinition?.Name, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        sb.AppendFormat("驳回原因：{0}".L10N(), rejectReason);
                        sb.Append("谢谢!".L10N());
                        var map = new
                        {
                            title = "流程任务到达通知",
                            content = sb.ToString()
                        };

                        _pusher.MessageTemplate = JsonConvert.SerializeObject(map);
                        AppRuntime.Service.Resolve<PushPlugController>().Send(config.Pusher);
                    }
                    catch (Exception ex)
                    {
                        // Unlike the arrival notice, a failure here is rethrown as a
                        // PlatformException from inside the InvokeSafe delegate, so handling
                        // depends on InvokeSafe.
                        throw new PlatformException("发送通知失败。请检查推送方式配置。错误原因:{0}".L10nFormat(ex.GetExceptionMessage()), ex);
                    }
                });
            }
        }

        private void SetReceivers(Pusher pusher, Employee employee)
        {
            // Clearing first means each send reaches only this employee, even if the configured
            // pusher already held receivers or kept one from an earlier notice.
            pusher.ReceiverList.Clear();
            Receiver receiver = new Receiver();
            receiver.ReceiverName = employee.Name;
            receiver.ReceiverCode = employee.Code;
            receiver.ReceiverId = employee.Id;
            receiver.ReceiverType = ReceiverType.Employee;
            // The receiver is linked to its pusher both by id and by object reference.
            receiver.PusherId = pusher.Id;
            receiver.Pusher = pusher;

            pusher.ReceiverList.Add(receiver);
        }
    }
}
