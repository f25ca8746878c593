/*
 * Handles submission of reason-analysis rows from the user side. It saves the edited rows inside a
 * transaction scope on the PDCA connection. It then builds a TriggerModel from the flow task and
 * resumes the pending workflow at that task's activity, so the activity receives the submission as
 * its input.
 */
using Elsa.Services.Models;
using CYVIVO;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Core.Common.IService;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.PDCA.Common;
using CYVIVO.PDCA.Report;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.WorkFlowInstances;
using System.Data;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.ReasonAnalysises
{
    public class ReasonAnalysisWorkFlowController:DomainController
    {
        #region 字段

        private readonly IRepositoryFactoryService _rfs;
        private readonly WorkFlowTaskController _flowTaskController;

        #endregion

        #region 构造
        public ReasonAnalysisWorkFlowController(IRepositoryFactoryService rfs, WorkFlowTaskController flowTaskController)
        {
            _rfs = rfs;
            _flowTaskController = flowTaskController;
        }
        #endregion

        #region 流程相关

        /// <summary>
        /// The save happens before the workflow resumes, so the activity runs against rows already
        /// written by this call.
        /// </summary>
        public virtual void SubmitFlowReasonAnalysis(EntityList entityList, FlowTask task)
        {
            
            // 1 更新分析表
            using (var scope = DbAccesserFactory.TransactionScope(PdcaWorkFlowEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Nothing is saved for a null or empty list, but the workflow is still resumed.
                if (entityList?.Count > 0)
                {
                    _rfs.Save(entityList);
                }
                // Complete is reached only after the save returns, so an exception from the save
                // leaves the scope uncompleted and skips the workflow resume.
                scope.Complete();
            }

            // 2 流程发起
            TriggerModel model = new TriggerModel()
            {
                ActivityId = task.ActivityId,
                WorkflowInstanceId = task.FlowInstance.WorkflowInstanceId,
                FlowTaskId = task.Id,
                TriggerPeople = _rfs.GetById<CYVIVO.Resources.Employees.Employee>(AppRuntime.IdentityId)?.Name
            };
            // Resumes the workflow instance at the task's activity, passing the model as input.
            // The trigger person is null when the current identity has no employee record.
            _flowTaskController.ExecutePendingWorkflow(task.FlowInstance.WorkflowInstanceId, task.ActivityId, model);
        }
        #endregion
    }
}
