/*
 * Supplies the activity's list. It reads the trace main data id from the workflow variables JSON
 * and returns that trace's stability-test records, or an empty typed list when no id is available.
 */
using Elsa.Models;
using Newtonsoft.Json;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Core;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    public class DataTraceAgeingRecordActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var dataTraceVariable = Core.Common.JsonHelper.ToJsonObjectCore<DataTrace.Activities.Core.DataTraceVariable>(input.VariablesJson);
            // A null deserialization result and a missing id are both answered with an empty list
            // rather than an error.
            if (dataTraceVariable == null || dataTraceVariable.TraceMainDataId == null) 
            {
                return new EntityList<DataTraceAgeingRecord>();
            }
            var entities = AppRuntime.Service.Resolve<DataTraceAgeingRecordController>().GetDataTraceAgeingRecord(dataTraceVariable.TraceMainDataId.Value);
            return entities;
        }
    }
}
