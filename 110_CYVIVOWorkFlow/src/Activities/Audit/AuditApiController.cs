/*
 * The API entry for submitting an audit opinion. It checks that the referenced flow task exists
 * and sets the entity's persistence status. It then passes the entity to
 * AuditController.TriggerAudit together with the task's workflow instance, activity and id.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core;
using System;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    public class AuditApiController : DomainController
    {
        #region API搡作
        [ApiService("审核提交")]
        public virtual void AuditSubmit(AuditActivity auditEntity)
        {
            if (auditEntity == null)
            {
                throw new ArgumentNullException(nameof(auditEntity));
            }


            FlowTask task = AppRuntime.Service.Resolve<FlowTaskController>().GetTaskById(auditEntity.FlowTaskId);

            if (task == null)
            {
                throw new ValidationException("该流程任务不存在".L10N());
            }

            // An id of 0 or less marks a new entity. A positive id that is found in the repository
            // marks an update. A positive id that is not found is also treated as new, so the save
            // inserts a row instead of updating one that does not exist.
            if (auditEntity.Id <= 0 )
            {
                auditEntity.PersistenceStatus = PersistenceStatus.New;
            }
            else if (RF.GetById<AuditActivity>(auditEntity.Id) != null)
            {
                auditEntity.PersistenceStatus = PersistenceStatus.Modified;
            }
            else
            {
                auditEntity.PersistenceStatus = PersistenceStatus.New;
            }


            AppRuntime.Service.Resolve<AuditController>().TriggerAudit(task.FlowInstance.WorkflowInstanceId, task.ActivityId, task.Id, auditEntity);
        }


        #endregion
    }
}
