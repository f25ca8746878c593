/*
 * Supplies the return bill activity list: it parses TraceMainDataId from the variables JSON and
 * returns that trace's DataTraceRetAsn records, or an empty list when the JSON yields no object or
 * no id.
 */
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    public class DataTraceRetAsnActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var variableObj = JsonHelper.ToJsonObjectCore<DataTraceVariable>(input.VariablesJson);
            if (variableObj?.TraceMainDataId == null)
                return new EntityList<DataTraceRetAsn>();

            return AppRuntime.Service.Resolve<DataTraceRetAsnController>().GetDataTraceRetAsn((double)variableObj.TraceMainDataId);
        }
    }
}
