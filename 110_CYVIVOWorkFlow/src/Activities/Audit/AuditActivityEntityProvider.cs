/*
 * Supplies the audit entity for a flow task after checking the request.
 */
using Newtonsoft.Json;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Log;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    public class AuditActivityEntityProvider :  IActivityEntityProvider<AuditActivity>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            // The variables are deserialized only to check that they exist. A null result, as from
            // the JSON text "null", throws, and so does a missing FlowTaskId. Only then is the
            // entity fetched or created for the task.
            VariableBase variable = JsonConvert.DeserializeObject<VariableBase>(input.VariablesJson);

            if (variable == null)
            {
                throw new ValidationException("流程变量不存在{0}".L10nFormat("Variable"));
            }
            else if(!input.FlowTaskId.HasValue)
            {
                throw new ValidationException("流程任务不存在".L10N());
            }



            return AppRuntime.Service.Resolve<AuditActivityController>().GetOrCreateEntity(input.FlowTaskId.Value);
        }
    }
}
