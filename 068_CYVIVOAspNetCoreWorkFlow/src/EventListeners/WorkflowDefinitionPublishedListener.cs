/*
 * Handles Elsa's WorkflowDefinitionPublished notification, delivered through MediatR, by passing
 * the published definition's id and version to FlowDefinitionController.UpdateWorkFlowDefVersion,
 * resolved from AppRuntime.Service on each call.
 */
using Elsa;
using Elsa.Events;
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.WorkFlow.Base.FlowDefinitions;

namespace CYVIVO.AspNetCore.WorkFlow.EventListeners
{
    public class WorkflowDefinitionPublishedListener : INotificationHandler<WorkflowDefinitionPublished>
    {
        public async Task Handle(WorkflowDefinitionPublished notification, CancellationToken cancellationToken)
        {
            var workFlowDef = notification?.WorkflowDefinition;
            // A missing definition or an empty DefinitionId is ignored, and the task completes
            // without doing anything.
            if (workFlowDef != null
                && !workFlowDef.DefinitionId.IsNullOrEmpty())
            {
                var definitionId = workFlowDef?.DefinitionId;
                var version = workFlowDef.Version;
                var flowDefinitionController = AppRuntime.Service.Resolve<FlowDefinitionController>();
                flowDefinitionController.UpdateWorkFlowDefVersion(definitionId, version);
            }
        }
    }
}
