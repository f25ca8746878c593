/*
 * IAuditController is what the Audit activity calls while it runs. AuditController implements it
 * and also offers TriggerAudit, which the API uses to resume a waiting workflow. TriggerAudit
 * saves the submitted entity, packs the submitter and the opinion into an AuditModel, and passes
 * that model to the pending workflow instance at the given activity. ExecuteAudit sets the
 * inventory organisation from the workflow variables and publishes an AuditDoneEvent.
 */
using Elsa.Models;
using Elsa.Services.Models;
using CYVIVO.Common.Employees;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.Common.Activities.Audit;
using CYVIVO.WorkFlow.Controller;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.WorkFlowInstances;
using System;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    public interface IAuditController 
    {

        void ExecuteAudit(ActivityExecutionContext context, Audit activity);
    }
    public class AuditController : DomainController , IAuditController
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AuditController(FlowInstanceController flowInstanceController) 
        {
            _flowInstanceController = flowInstanceController;
        }

        private readonly FlowInstanceController _flowInstanceController;
        #region Virtual Methods

  

        /// <summary>
        /// 触发审核
        /// </summary>
        /// <param name="flowTaskId">流程任务Id</param>
        /// <param name="auditEntity">审核实体</param>
        public virtual void TriggerAudit(String workflowInstanceId, String activityId, double flowTaskId, AuditActivity auditEntity)
        {
            // If no employee matches the current identity, TriggerPeople is left null.
            Employee currentUser = RF.GetById<Employee>(AppRuntime.IdentityId);

            // The entity is saved before the workflow is resumed.
            RepositoryFactory.Save(auditEntity);

            AuditModel auditModel = new AuditModel();
            auditModel.TriggerPeople = currentUser?.Name;
            auditModel.ActivityId = activityId;
            auditModel.WorkflowInstanceId = workflowInstanceId;
            auditModel.FlowTaskId = flowTaskId;

            auditModel.Opinion = auditEntity.Opinion;


            // The AuditModel carries the opinion and submitter. Audit's SaveFlowProcessRecord
            // reads these fields from an AuditModel input.
            RunWorkflowResult result = _flowInstanceController.ExecutePendingWorkflowAsync(workflowInstanceId, activityId, auditModel);


            // A fault is checked only when the run was executed. Its message is rethrown as a
            // ValidationException for the caller.
            if (result.Executed && result.WorkflowInstance.Fault != null) 
            {
                throw new ValidationException( result.WorkflowInstance.Fault.Message);
            }
        }

        public virtual void ExecuteAudit(ActivityExecutionContext context,Audit activity)
        {
            AppRuntime.InvOrg = context.GetCyvivoVariable<VariableBase>().InvOrgId;

            //该用户审核完毕
            AuditDoneEvent auditDoneEvent = new AuditDoneEvent();

            AppRuntime.EventBus.Publish(auditDoneEvent);

        }


        #endregion
    }
}
