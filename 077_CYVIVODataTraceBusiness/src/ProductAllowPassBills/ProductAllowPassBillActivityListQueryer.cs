/*
 * Supplies the bill list for the activity's list view. It parses the workflow variables JSON and
 * returns the bills linked to its trace master id. When the id is missing it returns an empty
 * list.
 */
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.Business.ProductAllowPass;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using Newtonsoft.Json.Linq;

namespace CYVIVO.DataTrace.Business.ProductAllowPassBills
{
    /// <summary>
    /// 成品放行记录表-活动列表查询器
    /// </summary>
    public class ProductAllowPassBillActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            // The null-conditional covers two cases: variables that parsed to null, and a trace id
            // that is absent.
            if (variable?.TraceMainDataId == null)
            {
                return new EntityList<ProductAllowPassBill>();
            }
            // The cast is safe after the null check above.
            return AppRuntime.Service.Resolve<ProductAllowPassBillController>().GetProductAllowPassBillListByTraceId((double)variable.TraceMainDataId); //获取当前功能下的单
        }
    }
}
