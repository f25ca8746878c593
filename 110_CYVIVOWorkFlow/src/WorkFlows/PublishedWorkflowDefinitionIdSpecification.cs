/*
 * Elsa persistence specification that narrows the base definition-id match to versions whose
 * published flag equals the given value. With true, it selects only published versions.
 */
using System;
using System.Linq.Expressions;
using Elsa.Models;
using Elsa.Persistence.Specifications;
using Elsa.Persistence.Specifications.WorkflowDefinitions;

namespace CYVIVO.WorkFlow.WorkFlows
{

    public class
        PublishedWorkflowDefinitionIdSpecification : WorkflowDefinitionIdSpecification
    {

        public PublishedWorkflowDefinitionIdSpecification(string id, bool isPublished) : base(id)
        {
            IsPublished = isPublished;
        }

        public bool IsPublished { get; set; }

        public override Expression<Func<WorkflowDefinition, bool>> ToExpression()
        {
            // Id and IsPublished are read when the expression is built, so changing IsPublished
            // afterwards affects later ToExpression calls.
            return x => x.DefinitionId == Id && x.IsPublished == IsPublished;
        }


    }
}
