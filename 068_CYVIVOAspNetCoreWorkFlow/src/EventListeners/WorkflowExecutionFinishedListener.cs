/*
 * Handles Elsa's WorkflowCompleted notification by finishing the matching flow instance through
 * FlowInstanceController, keyed by the Elsa workflow instance id.
 */
using Elsa.Events;
using MediatR;
using CYVIVO.WorkFlow.WorkFlowInstances;
using System;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.AspNetCore.WorkFlow.EventListeners
{
    public class WorkflowExecutionFinishedListener : INotificationHandler<WorkflowCompleted>
    {
        public async Task Handle(WorkflowCompleted notification, CancellationToken cancellationToken)
        {
            var executionContext = notification?.WorkflowExecutionContext;
            var workFlowInstanceId = executionContext?.WorkflowInstance?.Id;
            
            // Without an execution context or an instance id, nothing happens.
            if (executionContext != null && !workFlowInstanceId.IsNullOrEmpty())
            {
                // When the InvOrgId workflow variable is present, it is written to the shared
                // static AppRuntime.InvOrg before the controller is resolved and called.
                // Convert.ToInt32 throws if the value cannot be converted.
                var invOrgId = executionContext.GetVariable(nameof(WfInstance.InvOrgId));
                if(invOrgId!=null)
                    AppRuntime.InvOrg = Convert.ToInt32(invOrgId);
                var flowInstanceController = AppRuntime.Service.Resolve<FlowInstanceController>();
                flowInstanceController.FinishFlowInstanceByWorkFlowInstanceId(workFlowInstanceId);
            }
        }
    }
}
