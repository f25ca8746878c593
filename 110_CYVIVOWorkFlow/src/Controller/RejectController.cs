/*
 * Implements workflow rejection. Trigger validates a reject request and resumes the pending Elsa
 * workflow instance at the current activity, passing a RejectInput that names the target
 * activities. Reject is then called with an Elsa activity execution context and writes the
 * rejection in one transaction. GetRejectActivities supplies the possible targets. It prefers
 * explicit reject connections leaving the current activity; failing that, it walks the
 * definition's connections backwards to the nearest activities that have process records. Process
 * records link the methods: they decide which ancestors count as executed, feed the
 * executed-activity list, and are hidden from the target's latest run onward after a reject.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Common;
using CYVIVO.Common.Employees;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Models;
using CYVIVO.WorkFlow.ViewModels;
using CYVIVO.WorkFlow.WorkFlowInstances;
using Elsa;
using Elsa.Persistence;
using Elsa.Persistence.Specifications.WorkflowDefinitions;
using Elsa.Models;
using Elsa.Services.Models;

namespace CYVIVO.WorkFlow.Controller
{
    using CYVIVO.Data.Transaction;
    using CYVIVO.WorkFlow.Base.FlowInstances;

    public class RejectController : DomainController, IRejectController
    {
        /// <summary>
        /// Used only to look up the two Elsa stores on demand, through the properties below.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly FlowProcessRecordController _flowProcessRecordController;
        private readonly FlowInstanceController _flowInstanceController;
        /// <summary>
        /// Backing fields for the lazy store properties; they stay null until first access.
        /// </summary>
        private IWorkflowInstanceStore workflowInstanceStore;
        private IWorkflowDefinitionStore workflowDefinitionStore;
        public RejectController(IServiceProvider serviceProvider, EmployeeController employeeController, WorkFlowTaskController flowTaskController, FlowProcessRecordController flowProcessRecordController, FlowInstanceController flowInstanceController)
        {
            _serviceProvider = serviceProvider;
            _flowProcessRecordController = flowProcessRecordController;
            _flowInstanceController = flowInstanceController;
        }

        /// <summary>
        /// Resolves the instance store on first use and caches it in the field. If the provider
        /// returns null, the field stays null and the lookup is repeated on the next access.
        /// </summary>
        IWorkflowInstanceStore _workflowInstanceStore
        {
            get { return (workflowInstanceStore ?? (workflowInstanceStore = (IWorkflowInstanceStore)_serviceProvider.GetService(typeof(IWorkflowInstanceStore)))); }
        }

        /// <summary>
        /// Same lazy resolve-and-cache pattern, for the definition store.
        /// </summary>
        IWorkflowDefinitionStore _workflowDefinitionStore
        {
            get { return (workflowDefinitionStore ?? (workflowDefinitionStore = (IWorkflowDefinitionStore)_serviceProvider.GetService(typeof(IWorkflowDefinitionStore)))); }
        }

        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="activityId"></param>
        /// <param name="workflowInstanceId"></param>
        /// <param name="flowTaskId"></param>
        /// <param name="reason"></param>
        /// <param name="activitieIds"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void Trigger(string activityId, string workflowInstanceId, double flowTaskId, string reason, IEnumerable<string> activitieIds)
        {
            // The checks run in a fixed order and the first failure throws. An empty id is
            // reported before a missing task, an empty target list or a blank reason.
            if (activityId.IsNullOrEmpty())
                throw new ValidationException("数据不完整,{0}不能为空".L10nFormat("activityId"));

            if (workflowInstanceId.IsNullOrEmpty())
                throw new ValidationException("数据不完整,{0}不能为空".L10nFormat("workflowInstanceId"));

            FlowTask flowTask = flowTaskId.GetById<FlowTask>();
            if (flowTask == null)
            {
                throw new ValidationException("任务不存在,Id={0}".L10nFormat(flowTaskId));
            }

            // An empty target sequence is refused here, so the workflow is never resumed without
            // at least one activity to return to.
            if (!activitieIds.Any())
            {
                throw new ValidationException("无可驳回的节点，请检查。".L10N());
            }

            if (reason.IsNullOrEmpty())
            {
                throw new ValidationException("驳回原因不能为空");
            }

            // One shared input object is attached to every scheduled target. Each target activity
            // therefore receives the id of the task the reject came from and the reason.
            RejectArriveInput rejectArriveInput = new RejectArriveInput { RejectFromFlowTaskId = flowTask.Id, Reason = reason };
            List<ScheduledActivity> activities = new List<ScheduledActivity>();
            activitieIds.ForEach(c =>
            {
                activities.Add(new ScheduledActivity(c, rejectArriveInput));
            });

            // TriggerPeople is the display name of the signed-in identity, looked up at call time.
            RejectInput input = new RejectInput
            {
                Reason = reason,
                FlowTaskId = flowTaskId,
                Activities = activities,
                TriggerPeople = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeNameById(AppRuntime.IdentityId)
            };
            // Resumes the suspended instance at activityId with the reject input. A fault recorded
            // on the instance is rethrown as a validation error; a result that was not executed
            // returns without error.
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
        /// 获取驳回节点
        /// </summary>
        /// <param name="activityId"></param>
        /// <param name="workflowInstanceId"></param>
        /// <param name="flowTaskId"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual List<string> GetRejectActivities(string activityId, string workflowInstanceId, double flowTaskId)
        {
            // Blocks on the async store call. An unknown instance id is reported as a validation
            // error.
            var workflow = _workflowInstanceStore.FindByIdAsync(workflowInstanceId).Result;
            if (workflow == null)
            {
                throw new ValidationException("流程实例不存在，请检查，Id={0}".L10nFormat(workflowInstanceId));
            }

            // Loads the definition at the exact version the instance runs on, so the connections
            // match that instance's graph even when newer versions exist.
            var def = _workflowDefinitionStore.FindAsync(new WorkflowDefinitionIdSpecification(workflow.DefinitionId).WithVersionOptions(VersionOptions.SpecificVersion(workflow.Version))).Result;

            if (def == null)
            {
                throw new ValidationException("流程定义不存在，请检查,DefinitionId={0},Version={1}".L10nFormat(workflow.DefinitionId, workflow.Version));
            }

            // Explicit targets are connections leaving the current activity with the reject
            // outcome label. Example: two such connections to X and Y return [X, Y] without
            // consulting any process record.
            var connections = def.Connections.Where(connection => connection.SourceActivityId == activityId && connection.Outcome == "驳回");
            if (connections.Any())
            {
                // 如果直接设置的驳回节点则直接返回对应的驳回节点
                // 此处如果一个分支设置了驳回直接返回所有的节点，会造成节点太多，此处返回设置的节点，更直观，也不会影响灵活性，可以设置多个驳回节点
                return connections.Select(c => c.TargetActivityId).ToList();
            }

            // 如果未设置驳回节点，则累计返回上一节点，对于条件分支同按此处理
            EntityList<FlowProcessRecord> records = _flowProcessRecordController.GetFlowProcessRecordsByTaskId(flowTaskId);

            // Otherwise the backwards search starts at depth 1 from the current activity. It
            // collects the nearest ancestors that have process records among those returned for
            // flowTaskId.
            var parentActivities = new List<string>();
            GetParentActivities(parentActivities, activityId, records, def.Connections, 1);

            // Order follows the definition's connection order. Ancestors reached through
            // unrecorded activities are inserted at the point where the search found them.
            return parentActivities;
        }

        /// <summary>
        /// 获取已执行过的Activity(流转了的Activity)（FlowProcessRecord）
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual EntityList<ActivityViewModel> GetExecutedActivitiesFromFlowProcessRecord(double taskId)
        {
            // Builds a de-duplicated list of activities with visible records for the task, leaving
            // out the task's own activity. The first record seen for an activity supplies its
            // name, so the order of the returned records decides which name is used.
            var activityViewModels = new List<ActivityViewModel>();
            FlowTask task = taskId.GetById<FlowTask>();
            if (task == null)
            {
                throw new ValidationException("任务不存在".L10N());
            }
            EntityList<FlowProcessRecord> records = AppRuntime.Service.Resolve<FlowProcessRecordController>().GetFlowProcessRecordsByTaskId(taskId);
            foreach (FlowProcessRecord record in records)
            {
                // 排除自己
                if (record.ActivityId == task.ActivityId)
                {
                    continue;
                }

                // 排除隐藏的节点
                if (record.IsHide)
                {
                    continue;
                }

                // Keeps only the first occurrence of each activity id.
                if (activityViewModels.Exists(c => c.ActivityId == record.ActivityId))
                    continue;

                ActivityViewModel activityViewModel = new ActivityViewModel();
                activityViewModel.ActivityId = record.ActivityId;
                activityViewModel.ActivityName = record.ActivityName;
                activityViewModels.Add(activityViewModel);
            }

            return activityViewModels.AsEntityList();
        }

        /// <summary>
        /// 驳回操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        public virtual void Reject(ActivityExecutionContext context, RejectInput input, string activityTypeName, string activityType, Elsa.Services.Activity activity)
        {
            // The task status update, the new record and the hiding of earlier records commit
            // together, and only when Complete is reached.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope())
            {
                //更改当前任务状态为 驳回
                VariableBase builtinVariable = context.GetCyvivoVariable<VariableBase>();
                // Sets AppRuntime.InvOrg from the workflow's built-in variables before any
                // database write.
                AppRuntime.InvOrg = builtinVariable.InvOrgId;

                // Only tasks of this activity and instance that are still NotHandled or Processing
                // become Rejected. Tasks already finished keep their status.
                UpdateTaskRejectStatus(activity?.Id, builtinVariable.FlowInstanceId);

                // The reject record itself is saved as hidden, so it never appears in the
                // executed-activity list.
                FlowProcessRecord record = new FlowProcessRecord();
                record.GenerateId();
                record.ActivityName = context.ActivityBlueprint.DisplayName;
                record.ActivityId = context.ActivityId;
                record.Message = "节点驳回，原因：{0}".L10nFormat(input.Reason);
                record.Processors = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeNameById(AppRuntime.IdentityId);
                record.FlowInstanceId = builtinVariable.FlowInstanceId;
                record.FlowTaskId = input.FlowTaskId;
                record.IsHide = true;
                RepositoryFactory.Save(record);

                // Hides history from the chosen target's latest run onward, so records of steps
                // that will be redone no longer show.
                HideActivitiesAfterReject(input, builtinVariable.FlowInstanceId);

                transactionScope.Complete();
            }
        }

        #region private方法

        /// <summary>
        /// Runs as a single bulk update in the database, without loading the tasks first.
        /// </summary>
        private void UpdateTaskRejectStatus(string activityId, double flowInstanceId)
        {
            DB.Update<FlowTask>().Set(p => p.WorkFlowHandleStatus, WorkFlowHandleStatus.Rejected).Where(p => p.ActivityId == activityId && p.FlowInstanceId == flowInstanceId && (p.WorkFlowHandleStatus == WorkFlowHandleStatus.NotHandled || p.WorkFlowHandleStatus == WorkFlowHandleStatus.Processing)).Execute();
        }

        /// <summary>
        /// 隐藏驳回目标节点最近一次执行记录及其之后的流程记录
        /// </summary>
        /// <param name="input"></param>
        /// <param name="flowInstanceId"></param>
        private void HideActivitiesAfterReject(RejectInput input, double flowInstanceId)
        {
            // Candidates are the records in this instance that belong to any of the reject
            // targets. The newest of them, by CreateDate, marks where hiding starts.
            var activityGuids = input.Activities.Select(p => p.ActivityId);

            var records = Query<FlowProcessRecord>().Where(p => p.FlowInstanceId == flowInstanceId && activityGuids.Contains(p.ActivityId)).ToList();
            if (records.IsNullOrEmpty())
            {
                return;
            }

            // Example: target records created at times t1 < t2 select the t2 record. That record,
            // and every record of the instance created after t2, are set hidden; records up to t1
            // stay visible.
            FlowProcessRecord rejectRec = records.OrderByDescending(p => p.CreateDate).FirstOrDefault();
            if (rejectRec == null)
                return;

            DB.Update<FlowProcessRecord>().Set(p => p.IsHide, true).Where(p => p.FlowInstanceId == flowInstanceId && p.CreateDate > rejectRec.CreateDate || p.Id == rejectRec.Id).Execute();
        }
        
        /// <summary>
        /// 驳回的节点如果是条件分支，条件分支不会有流程纪录，似要去其前面的节点匹配
        /// </summary>
        /// <param name="parentActivities"></param>
        /// <param name="activityId"></param>
        /// <param name="records"></param>
        /// <param name="connections"></param>
        /// <param name="depth"></param>
        private void GetParentActivities(List<string> parentActivities, string activityId, EntityList<FlowProcessRecord> records, ICollection<ConnectionDefinition> connections, int depth)
        {
            // Stops when the activity is already collected or the depth exceeds the connection
            // count. The second limit bounds recursion when the connection graph contains loops.
            if (parentActivities.Contains(activityId) || depth > connections.Count)
            {
                return;
            }

            // 取出所有指向该节点的连接
            var connectionDefinitions = connections.Where(connection => connection.TargetActivityId == activityId);
            if (connectionDefinitions.Any())
            {
                // Example: for A -> Cond -> C, starting at C finds Cond. Cond has no record, so
                // the search recurses to Cond's sources and adds A if A has a record.
                foreach (var connection in connectionDefinitions.Select(c => c.SourceActivityId))
                {
                    // Skips a source already collected through another path, avoiding duplicates.
                    if (parentActivities.Contains(connection))
                    {
                        continue;
                    }

                    // 对已执行的节点，则将该节点添加到可驳回的节点列表中
                    if (records.Where(record => record.ActivityId == connection).Any())
                    {
                        parentActivities.Add(connection);
                    }
                    else
                    {
                        // 对未执行的节点
                        GetParentActivities(parentActivities, connection, records, connections, depth + 1);
                    }
                }
            }
        }
        #endregion
    }
}
