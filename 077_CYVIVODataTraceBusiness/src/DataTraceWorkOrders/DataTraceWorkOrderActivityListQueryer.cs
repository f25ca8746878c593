/*
 * Supplies the entity list for the work order activity: it parses the workflow variables JSON into
 * a DataTraceVariable and asks DataTraceWorkOrderController for the work orders of that trace main
 * data id.
 */
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Business.DataTraceWorkOrders
{
    public class DataTraceWorkOrderActivityListQueryer : IActivityListQueryerBase
    {
        /// <summary>
        /// 根据主数据会Id刷新视图
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var jsonMsg = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            // A null parse result or a missing id yields an empty typed list rather than an error.
            if (jsonMsg == null || (!jsonMsg.TraceMainDataId.HasValue))
            {
                return new EntityList<DataTraceWorkOrder>();
            }

            return AppRuntime.Service.Resolve<DataTraceWorkOrderController>().GetDataTraceWorkOrder(jsonMsg.TraceMainDataId.Value);
        }
    }
}
