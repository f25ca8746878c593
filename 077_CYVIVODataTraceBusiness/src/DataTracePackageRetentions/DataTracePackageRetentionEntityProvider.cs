/*
 * Supplies the workflow with the DataTracePackageRetention for a run by parsing the variables JSON
 * into a DataTraceVariable and looking up the record by its trace main data id. With no variables,
 * no id or no stored record, it returns a new empty entity instead of null.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{
    public class DataTracePackageRetentionEntityProvider : IActivityEntityProvider<DataTracePackageRetention>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            if(variable?.TraceMainDataId == null)
            {
                return new DataTracePackageRetention();
            }
            return AppRuntime.Service.Resolve<DataTracePackageRetentionController>().GetDataTracePackageRetention(variable.TraceMainDataId.Value) ?? new DataTracePackageRetention();

        }
    }
}
