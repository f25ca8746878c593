/*
 * Loads the audit entity for a flow task, or creates and saves one on first use.
 */
using CYVIVO.Domain;
using CYVIVO.Log;
using System.Linq;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    /// <summary>
    /// 审核节点领域类型
    /// </summary>
    public class AuditActivityController : DomainController
    {
        #region Virtual Methods

        /// <summary>
        /// 获取或创建一个审核节点实体
        /// </summary>
        public virtual AuditActivity GetOrCreateEntity(double flowTaskId)
        {
            AuditActivity entity = null;


            // Returns the first match, so even if several rows share a task id, only one is used.
            entity = Query<AuditActivity>().Where(c => c.FlowTaskId == flowTaskId).FirstOrDefault();


            // A new entity gets an id and is saved at once. Repeated calls for the same task
            // therefore find this row instead of creating another.
            if (entity == null)
            {
                entity = new AuditActivity();
                entity.GenerateId();
                entity.FlowTaskId = flowTaskId;

                RepositoryFactory.Save(entity);
            }

            return entity;
        }



        #endregion
    }
}
