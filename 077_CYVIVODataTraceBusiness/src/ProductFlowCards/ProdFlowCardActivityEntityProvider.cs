/*
 * Supplies the flow card entity shown by a workflow activity. It parses the trace master id from
 * the variables JSON and fetches the matching flow card. When the id is absent or no card is
 * found, it falls back to a new blank card, so the caller never receives null.
 */
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.Business.ProductFlowCards;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    /// <summary>
    /// 流转卡活动实体提供器-实现
    /// </summary>
    public class ProdFlowCardActivityEntityProvider : IActivityEntityProvider<DataTraceProdFlowCard>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            // Covers both variables that parsed to null and a missing trace id.
            if (variable?.TraceMainDataId == null)
            {
                return new DataTraceProdFlowCard();
            }
            var prodFlowCard = AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().GetDataTraceProdFlowCardByTraceId((double)variable.TraceMainDataId); //获取当前流转卡 
            // A null lookup result is replaced by a blank card, matching the missing-id branch.
            if (prodFlowCard == null)
            {
                return new DataTraceProdFlowCard();
            }
            return prodFlowCard;
        }
    }
}
