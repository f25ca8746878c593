/*
 * Reads and updates workflow progress records (FlowInstance) and their tasks, process records and
 * attachments through the domain ORM. It also bridges to the Elsa engine to load engine-side
 * instances and resume pending workflows. Elsa's asynchronous calls are blocked on with .Result,
 * so every method returns synchronously. The launchpad is resolved once in the constructor.
 * Cancellation is handed to ICyvivoWorkflow, resolved from AppRuntime.Service at call time.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Localization;
using System;
using CYVIVO.WorkFlow.Base.FlowInstances;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Services;
using Elsa;
using Elsa.Services;
using Elsa.Services.Models;
using Elsa.Models;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using Elsa.Persistence;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.Common;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Common.InvOrg;
using Elsa.Persistence.Specifications;

namespace CYVIVO.WorkFlow.WorkFlowInstances {
    public class FlowInstanceController : DomainController {

        private readonly IServiceProvider _serviceProvider;
        private readonly IWorkflowLaunchpad _workflowLaunchpad;

        public FlowInstanceController(IServiceProvider serviceProvider) {
            _serviceProvider = serviceProvider;
            _workflowLaunchpad = _serviceProvider.GetService<IWorkflowLaunchpad>();
        }


        /// <summary>
        /// 获取指定单据流程集
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="sourceId"></param>
        /// <param name="workflowStatusList"></param>
        /// <returns></returns>
        public virtual EntityList<FlowInstance> GetFlowInstances(string sourceType, string sourceId, List<WorkFlowStatus> workflowStatusList) {
            // Matches the source document by both type and id, keeps only rows whose status is in
            // the given list, and eager-loads view properties.
            return this.Query<FlowInstance>()
                .Where(p => p.SourceType == sourceType && p.SourceId == sourceId && workflowStatusList.Contains(p.WorkFlowStatus))
                .ToList(null,
                new EagerLoadOptions().LoadWithViewProperty()
                );
        }

        /// <summary>
        /// 是否存在正在执行或者挂起的流程
        /// </summary>
        public virtual bool ExitsDoingFlowInstance(string sourceType, string sourceId) {
            // Processing and InProcessing are the two statuses that count as running or suspended
            // here.
            var workflowStatusList = new List<WorkFlowStatus>();
            workflowStatusList.Add(WorkFlowStatus.Processing);
            workflowStatusList.Add(WorkFlowStatus.InProcessing);
            var collection = GetFlowInstances(sourceType, sourceId, workflowStatusList);
            return collection.Count > 0;
        }

        /// <summary>
        /// 获取工作流实例
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        public virtual WorkflowInstance GetWorkFlowInstance(string instanceId) {
            // Blocks on the Elsa instance store; the store's own result for an unknown id is
            // returned as is.
            return _serviceProvider.GetService<IWorkflowInstanceStore>().FindByIdAsync(instanceId).Result;
        }

        /// <summary>
        /// 获取工作流流程进度实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual FlowInstance GetWorkFlowInstanceById(double id) {
            return RF.GetById<FlowInstance>(id);
        }

        public virtual FlowInstance GetFlowInstance(string instanceId) {
            // Returns the first progress record linked to the Elsa instance id, or null when none
            // exists.
            var find = this.Query<FlowInstance>().Where(p => p.WorkflowInstanceId == instanceId).FirstOrDefault();
            return find;
        }

        /// <summary>
        /// 根据FlowTaskId获取流程记录
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<FlowProcessRecord> GetFlowProcessRecordsByTaskId(double flowTaskId) {
            using (InvOrgs.WithAll())
            {
                // The joins go from records to their instance and from that instance to the task
                // with the given id. The result is every record of the instance that owns the
                // task, not only that task's records.
                var query = this.Query<FlowProcessRecord>().Join<FlowInstance>((r, i) => r.FlowInstanceId == i.Id)
       .Join<FlowInstance, FlowTask>((i, t) => i.Id == t.FlowInstanceId && t.Id == flowTaskId);
                query.OrderByDescending(p => p.CreateDate);

                // The list is materialized inside the InvOrgs.WithAll() scope, before the scope is
                // disposed.
                return query.ToList();
            }
        }

        /// <summary>
        /// 直接完成工作流实例
        /// </summary>
        /// <param name="instanceId">工作流流程进度实体ID</param>
        public virtual void FinishFlowInstance(double instanceId) {
            // Ids of zero or below are ignored. Otherwise the status is set directly in the
            // database without loading the entity.
            if (instanceId > 0) {
                DB.Update<FlowInstance>()
                        .Set(p => p.WorkFlowStatus, WorkFlowStatus.Complete)
                        .Where(p => p.Id == instanceId)
                        .Execute();
            }
        }

        public virtual void FinishFlowInstanceByWorkFlowInstanceId(string workFlowInstanceId) {
            // Null or empty ids are ignored. Every progress record linked to the Elsa instance is
            // marked Complete.
            if (workFlowInstanceId.IsNotEmpty()) {
                DB.Update<FlowInstance>()
                    .Set(p => p.WorkFlowStatus, WorkFlowStatus.Complete)
                    .Where(p => p.WorkflowInstanceId == workFlowInstanceId)
                    .Execute();
            }
        }

        /// <summary>
        /// 恢复执行挂起的工作流
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="activityId"></param>
        /// <param name="input"></param>
        public virtual RunWorkflowResult ExecutePendingWorkflowAsync(string instanceId, string activityId, TriggerModel input) {
            // Despite the name, this blocks until the launchpad finishes. The trigger model is
            // wrapped in a WorkflowInput for the resumed activity.
            return _workflowLaunchpad.ExecutePendingWorkflowAsync(
                instanceId,
                activityId,
                new WorkflowInput(input)).Result;
        }

        public virtual EntityList<FlowTaskAttachment> GetAttachmentList(double flowInstanceId) {
            // Returns an empty list when the instance has no tasks or none of them has
            // attachments.
            var attachmentList = new EntityList<FlowTaskAttachment>();
            var defs = this.Query<FlowTask>().Where(c => c.FlowInstanceId == flowInstanceId).ToList();
            if (defs.IsNotEmpty()) {
                defs.ForEach(c => {
                    if (c.AttachmentList.IsNotEmpty()) {
                        c.AttachmentList.ForEach(attachment => {
                            // Stamps each attachment with its task's activity id before collecting
                            // it, so callers can tell which step it came from. This changes the
                            // task's own attachment entities.
                            attachment.ActivityId = c.ActivityId;
                        });
                        attachmentList.AddRange(c.AttachmentList);
                    }
                });
            }
            return attachmentList;
        }

        public virtual void CancelFlowInstance(double flowTaskId, string reason) {
            // A missing task raises EntityNotFoundException. Otherwise the whole flow instance
            // that owns the task is cancelled, not just the task.
            var flowtask = RF.GetById<FlowTask>(flowTaskId);
            if (flowtask == null)
                throw new EntityNotFoundException(typeof(FlowTask), flowTaskId);
            AppRuntime.Service.Resolve<ICyvivoWorkflow>().CancelWorkflow(flowtask.FlowInstanceId, reason);
        }

    }
}
