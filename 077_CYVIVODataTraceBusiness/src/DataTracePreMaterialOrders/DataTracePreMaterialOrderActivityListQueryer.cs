/*
 * Supplies the activity's list view: it parses the workflow variables JSON into a
 * DataTraceVariable and returns the requisition records stored under its trace main data id.
 */
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary>
    /// 领料单列表
    /// </summary>
    public class DataTracePreMaterialOrderActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var dataTraceVariable = JsonHelper.ToJsonObjectCore<DataTraceVariable>(input.VariablesJson);

            // Unparsable or id-less variables yield an empty typed list rather than null, so the
            // list view still has something to bind.
            if (dataTraceVariable == null || dataTraceVariable.TraceMainDataId == null)
            {
                return new EntityList<DataTracePreMaterialOrder>();
            }

            var jobList = AppRuntime.Service.Resolve<DataTracePreMaterialOrderController>().GetDataTracePreMaterialOrder(dataTraceVariable.TraceMainDataId.Value);
            return jobList;
        }
    }
}
