/*
 * Returns the stored JSON context of a trace record as a dictionary.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using Newtonsoft.Json;

namespace CYVIVO.DataTrace.TraceMainDatas
{
    /// <summary>
    /// 追溯主数据控制器
    /// </summary>
    public class TraceMainDataController : DomainController
    {
        /// <summary>
        /// 获取追溯主数据的流程上下文；主数据不存在或无上下文时返回空字典
        /// </summary>
        /// <param name="traceMainDataId">追溯主数据Id</param>
        public virtual Dictionary<string, object> GetTraceMainDataContext(double traceMainDataId)
        {
            var mainData = RF.GetById<TraceMainData>(traceMainDataId);
            // A missing record, a null or empty Context, and the JSON literal null all produce an
            // empty dictionary, so callers never receive null. Malformed JSON still throws from
            // JsonConvert.
            if (mainData == null || string.IsNullOrEmpty(mainData.Context))
            {
                return new Dictionary<string, object>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(mainData.Context) ?? new Dictionary<string, object>();
        }
    }
}
