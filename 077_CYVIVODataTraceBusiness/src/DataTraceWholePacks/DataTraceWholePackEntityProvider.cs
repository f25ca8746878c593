/*
 * Supplies a workflow activity with the pack for the trace main data id held in the activity's
 * variables JSON. A new empty pack is returned when the variable or the stored record is missing.
 */
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Domain;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Services;
using CYVIVO.Core.Common;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    public class DataTraceWholePackEntityProvider : IActivityEntityProvider<DataTraceWholePack>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            if (variable?.TraceMainDataId == null)
            {
                return new DataTraceWholePack();
            }
            // The null check above has already returned, so ?? 0 only satisfies the nullable type.
            var entity = AppRuntime.Service.Resolve<DataTraceWholePackController>().GetDataTraceWholePack(variable.TraceMainDataId ?? 0);
            if (entity == null)
            {
                return new DataTraceWholePack();//实体不存在
            }
            return entity;
        }
    }
}
