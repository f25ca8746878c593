/*
 * An optional input. Audit.GenerateFlowTask serializes its Handler list and uses it in place of
 * the configured handler.
 */
using CYVIVO.WorkFlow.Core.ActivityProperty;
using System.Collections.Generic;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    public class AuditInput
    {
        public List<OrganizationalUnit> Handler { get; set; }
    }
}
