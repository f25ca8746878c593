/*
 * Bridges the Elsa workflow engine with the system's own flow records. Starting a flow finds a
 * startable Elsa workflow, then saves a FlowInstance, its first FlowTask and any attachments in
 * one master-database transaction. It returns the ids a caller needs to resume that flow.
 * Triggering resumes a pending Elsa instance at an activity and turns an engine fault into a
 * ValidationException, while cancelling updates the stored instance, cancels its open tasks and
 * publishes a CancelFlowInstanceEvent in one scope. Rejection goes to an IRejectController
 * resolved at call time, either with targets it computes or with one the caller names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elsa.Models;
using Elsa.Services;
using Elsa.Services.Models;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using CYVIVO.WorkFlow.Base.Common.Models;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Controller;
using CYVIVO.WorkFlow.WorkFlowInstances;
using CYVIVO.Domain;
using Entity = CYVIVO.Domain.Entity;

namespace CYVIVO.WorkFlow.Interfaces
{
    /// <summary>
    /// 系统内置的对SW的操作,你能触发一个工作流的事件，能取消或者驳回工作流
    /// </summary>
    public class CyvivoWorkflowController : DomainController, ICyvivoWorkflow
    {
        /// <summary>
        /// Kept so the Elsa launchpad can be resolved from it in the constructor.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly IWorkflowLaunchpad _workflowLaunchpad;
        private readonly FlowProcessRecordController _flowProcessRecordController;
        private readonly FlowTaskController _flowTaskController;

        public CyvivoWorkflowController(
            IServiceProvider serviceProvider, 
            FlowProcessRecordController flowProcessRecordController, 
            FlowTaskController flowTaskController
            )
        {
            _serviceProvider = serviceProvider;
            // GetService returns null when no IWorkflowLaunchpad is registered; the start and
            // trigger methods below both call through this field.
            _workflowLaunchpad = _serviceProvider.GetService<IWorkflowLaunchpad>();
            _flowProcessRecordController = flowProcessRecordController;
            _flowTaskController = flowTaskController;
        }

        /// <summary>
        /// 找到可启动的工作流程
        /// </summary>
        /// <param name="workFlowDefId">流程定义ID</param>
        /// <param name="starterId">启动者Id</param>
        /// <param name="flowDefId">自研流程ID</param>
        /// <param name="remark">启动流程的任务标题</param>
        /// <param name="source">来源，流程的业务跳转使用前端组件</param>
        /// <param name="sourceType">来源类型</param>
        /// <param name="sourceId">来源ID</param>
        /// <param name="canCancel">能否取消,在均拒绝的流程中会添加一个启动任务，该任务默认不能被取消</param>
        /// <param name="attachments">附件集合</param>
        /// <returns>
        /// Task{StartableWorkflow}.
        /// </returns>
        public virtual StartFlowInstance FindStartableWorkflowAsync(
            string workFlowDefId, 
            double? starterId, 
            double flowDefId, 
            string remark,
            string source, 
            string sourceType = null, 
            string sourceId = null, 
            bool canCancel = true,
            List<AttachmentInfoModel> attachments = null)
        {
            // Blocks on the Elsa task with .Result, so this runs synchronously despite its name;
            // the result supplies the Elsa instance stored in the FlowInstance and the start
            // activity id.
            StartableWorkflow startableWorkflow = _workflowLaunchpad.FindStartableWorkflowAsync(workFlowDefId).Result;

            // A null starterId falls back to the current identity, so the stored starter and the
            // first task's handler are then the logged-in user.
            FlowInstance flowInstance = GenerateAndSaveFlowInstance(
                startableWorkflow,
                starterId??AppRuntime.IdentityId, 
                flowDefId, 
                remark, 
                source,
                sourceType,
                sourceId,
                canCancel,
                attachments
                );

            // Pairs the Elsa instance id with the local FlowInstance id and start activity;
            // InstanceGuid and ActivityId are the two strings TriggerWorkflowAsync takes as
            // instanceId and activityId.
            var startFlowInstance = new StartFlowInstance
            {
                InstanceGuid = flowInstance.WorkflowInstanceId,
                FlowInstanceId = flowInstance.Id,
                ActivityId = startableWorkflow.ActivityId,
            };
            return startFlowInstance;
        }

        /// <summary>
        /// 启动工作流
        /// </summary>
        /// <param name="startableWorkflow"> <see cref="StartableWorkflow"/> 工作流实例 </param>
        /// <param name="starterId">启动者Id</param>
        /// <param name="flowDefId">自研流程ID</param>
        /// <param name="remark">启动流程的任务标题</param>
        /// <param name="source">来源，流程的业务跳转使用前端组件</param>
        /// <param name="sourceType">来源类型</param>
        /// <param name="sourceId">来源ID</param>
        /// <param name="canCancel">能否取消,在均拒绝的流程中会添加一个启动任务，该任务默认不能被取消</param>
        /// <param name="attachments">附件集合</param>
        /// <returns>
        /// FlowInstance. <see cref="FlowInstance"/>
        /// </returns>
        public virtual FlowInstance GenerateAndSaveFlowInstance(
            StartableWorkflow startableWorkflow, 
            double starterId, 
            double flowDefId,
            string remark,
            string source,
            string sourceType,
            string sourceId,
            bool canCancel = true,
            List<AttachmentInfoModel> attachments = null)
        {
            // GenerateId must run before the task is built, because the task's FlowInstanceId
            // copies this id.
            var flowInstance = new FlowInstance();
            flowInstance.GenerateId();
            // The code comes from the numbering rule configured for FlowDefinition; GetNo throws a
            // ValidationException when none is configured, before anything is saved.
            flowInstance.Code = GetNo<FlowDefinition>("流程定义");
            flowInstance.WorkflowInstanceId = startableWorkflow.WorkflowInstance.Id;
            flowInstance.WorkflowBlueprintId = startableWorkflow.WorkflowInstance.Id;
            flowInstance.StarterId = starterId;
            // A new instance starts in 审批中; CancelWorkflow later moves it to 取消.
            flowInstance.WorkFlowStatus = WorkFlowStatus.审批中;
            flowInstance.FlowDefinitionId = flowDefId;
            flowInstance.Remark = remark;
            flowInstance.Source = source;
            flowInstance.Version = startableWorkflow.WorkflowInstance.Version;
            flowInstance.SourceType = sourceType;
            flowInstance.SourceId = sourceId;
            flowInstance.CanCancel = canCancel;

            // The first task records the start activity, assigned to the starter with status 开始.
            var flowTask = new FlowTask();
            flowTask.GenerateId();
            flowTask.ActivityId = startableWorkflow.ActivityId;
            // Finds the blueprint activity with the same id to copy its display name and type; if
            // the blueprint or its activities are null, or no id matches, both fields stay null.
            var activityDefinition = startableWorkflow.WorkflowBlueprint?.Activities?.FirstOrDefault(p => p.Id == startableWorkflow.ActivityId);
            flowTask.ActivityTypeName = activityDefinition?.DisplayName;
            flowTask.ActivityType = activityDefinition?.Type;
            flowTask.FlowInstanceId = flowInstance.Id;
            flowTask.HandlerId = starterId;
            flowTask.WorkFlowHandleStatus = WorkFlowHandleStatus.开始;

            // Each attachment becomes a WorkFlowTaskAttachment owned by the start task, which is
            // why flowTask.Id must already be generated here.
            EntityList<WorkFlowTaskAttachment> fileInfos = new EntityList<WorkFlowTaskAttachment>();
            // Null or empty attachments produce no rows, and the attachment save below is then
            // skipped.
            if (attachments != null&& attachments.Any())
            {
                foreach (var item in attachments)
                {
                    fileInfos.Add(new WorkFlowTaskAttachment()
                    {
                        OwnerId = flowTask.Id,
                        FileExtesion = item.FileExtesion,
                        FileName = item.FileName,
                        FilePath = item.FilePath,
                        FileSize = item.FileSize
                    });
                }
            }
            // Instance, task and attachments are saved in one scope on the master database;
            // Complete is reached only if every save returns without throwing.
            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {
                RepositoryFactory.Save(flowInstance);
                RepositoryFactory.Save(flowTask);
                if (fileInfos.Any())
                {
                    RepositoryFactory.Save(fileInfos);
                }
                scope.Complete();
            }
            return flowInstance;
        }

        /// <summary>
        /// 按编号规则生成编号
        /// </summary>
        /// <typeparam name="T">配置编号规则的实体类型</typeparam>
        /// <param name="msg">未配置规则时提示的名称</param>
        /// <returns>生成的编号</returns>
        public virtual string GetNo<T>(string msg) where T : Entity
        {
            // Reads the numbering config keyed by the entity type T; a missing config or a missing
            // BacodeRule throws, with msg filled into the message, e.g. "流程定义" from the caller
            // above.
            var noRuleConfig = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(T));
            if (noRuleConfig == null || noRuleConfig.BacodeRule == null)
            {
                throw new ValidationException("未配置{0}生成规则，请配置！".L10nFormat(msg));
            }
            var workFlowInstanceNoRuleId = noRuleConfig.BacodeRule.Id;
            // Asks the rule for a segment of one number and takes the first; an empty segment
            // yields null.
            var number = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(workFlowInstanceNoRuleId, 1).FirstOrDefault();
            return number;
        }

        /// <summary>
        /// 触发一个工作流程
        /// </summary>
        /// <param name="instanceId">工作流ID</param>
        /// <param name="activityId">节点Id.</param>
        /// <param name="input">输入参数</param>
        public virtual void TriggerWorkflowAsync(string instanceId, string activityId, object input)
        {
            // Blocks on Elsa to resume the pending instance at activityId, wrapping input as the
            // workflow input.
            RunWorkflowResult result = _workflowLaunchpad.ExecutePendingWorkflowAsync(instanceId, activityId, new WorkflowInput(input)).Result;
            // A fault is raised only when the run actually executed; a run that did not execute
            // returns without error.
            if (result.Executed && result.WorkflowInstance.Fault != null)
            {
                throw new ValidationException(result.WorkflowInstance.Fault.Message);
            }
        }

        /// <summary>
        /// 取消一个工作流程
        /// </summary>
        /// <param name="flowInstanceId"> <see cref="FlowInstance" /> </param>
        /// <param name="reason">取消的理由.</param>
        public virtual void CancelWorkflow(double flowInstanceId, string reason)
        {
            // Loading, saving, task cancellation and event publishing all run inside one
            // master-database scope.
            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {
                // A missing id throws EntityNotFoundException, so nothing is changed or published.
                var flowInstance = RF.GetById<FlowInstance>(flowInstanceId);
                if (flowInstance is null)
                {
                    throw new EntityNotFoundException(typeof(FlowInstance), flowInstanceId);
                }
                // The canceller is always the current identity, not a parameter.
                flowInstance.CancelerId = AppRuntime.IdentityId;
                flowInstance.WorkFlowStatus = WorkFlowStatus.取消;
                flowInstance.CancelReason = reason;
                RepositoryFactory.Save(flowInstance);
                _flowTaskController.CancelTasksByFlowInstanceId(flowInstanceId); //取消流程中的所有未完成的任务

                // The event carries the stored instance's SourceType and SourceId, linking it back
                // to the business record given at start.
                var cancelFlowInstanceEvent = new CancelFlowInstanceEvent
                {
                    FlowInstanceId = flowInstanceId,
                    CancelerId = AppRuntime.IdentityId,
                    CancelReason = reason,
                    SourceType = flowInstance.SourceType,
                    SourceId = flowInstance.SourceId
                };//执行取消流程之后的回调事件处理器
                AppRuntime.EventBus.Publish(cancelFlowInstanceEvent);

                // Complete is reached only after the publish returns; an exception from any
                // earlier step leaves the scope uncompleted.
                scope.Complete();
            }
        }

        /// <summary>
        /// 驳回流程时，发送指定驳回任务的workflow信号，自动匹配工作流中的驳回的目标节点，发送消息触发工作流
        /// </summary>
        /// <param name="wfActivityId">工作流节点ID.</param>
        /// <param name="wfInstanceId">工作流实例ID</param>
        /// <param name="flowTaskId">流程任务ID</param>
        /// <param name="reason">驳回原因</param>
        public virtual void RejectWorkflowAuto(string wfActivityId, string wfInstanceId, double flowTaskId, string reason)
        {
            // IRejectController is resolved from the container on each call; here it computes the
            // target activities for the task being rejected.
            List<string> rejectActivityIds = AppRuntime.Service.Resolve<IRejectController>().GetRejectActivities(
                wfActivityId,
                wfInstanceId,
                flowTaskId
            );
            // A null or empty target list stops the rejection with a ValidationException before
            // anything is triggered.
            if (rejectActivityIds.IsNullOrEmpty())
            {
                throw new ValidationException(@"找不到可驳回的目标节点".L10N());
            }
            AppRuntime.Service.Resolve<IRejectController>().Trigger(wfActivityId, wfInstanceId, flowTaskId, reason, rejectActivityIds);
        }

        /// <summary>
        /// 驳回流程时，发送指定驳回任务的workflow信号，通过传递的rejectToActivityId驳回到指定流程节点
        /// </summary>
        /// <param name="wfActivityId">工作流节点ID.</param>
        /// <param name="wfInstanceId">工作流实例ID</param>
        /// <param name="flowTaskId">流程任务ID</param>
        /// <param name="reason">驳回原因</param>
        /// <param name="rejectToActivityId">目标动作任务ID</param>
        public virtual void RejectWorkflowCustom(string wfActivityId, string wfInstanceId, double flowTaskId, string reason, string rejectToActivityId)
        {
            // Skips the target lookup and empty check: the caller's rejectToActivityId goes to the
            // same Trigger call as a one-element list.
            AppRuntime.Service.Resolve<IRejectController>().Trigger(wfActivityId, wfInstanceId, flowTaskId, reason, new List<string>() { rejectToActivityId });
        }

        /// <summary>
        /// 取指定流程的处理记录
        /// </summary>
        /// <param name="instanceId">流程实例ID</param>
        /// <returns>处理记录</returns>
        public virtual EntityList<FlowProcessRecord> GetFlowProcessRecords(double instanceId)
        {
            // Delegates to the injected FlowProcessRecordController by instance id.
            return _flowProcessRecordController.GetFlowProcessRecordsByInstanceId(instanceId);
        }
    }
}
