/*
 * Data access for stability bills. It provides a targeted update that marks one bill cancelled,
 * and a plan-scoped list query that returns bills typed as the shared analysis-bill base. The list
 * query keeps the paging total count on the returned list.
 */
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.MSA.Common;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MSA.StabilityAnalysis
{
    public class StabilityAnalysisBillDao : BaseDao<StabilityAnalysisBill>
    {

        /// <summary>
        /// UpdateStabilityAnalysisBillCancelInfo
        /// </summary>
        /// <param name="stabilityAnalysisBill"></param>
        /// <returns></returns>
        public virtual bool UpdateStabilityAnalysisBillCancelInfo(StabilityAnalysisBill stabilityAnalysisBill)
        {
            int updateCount = DB.Update<StabilityAnalysisBill>()
                .Set(o => o.AnalysisStatus, AnalysisStatus.Cancel)
                .Set(o => o.CancelReason, stabilityAnalysisBill.CancelReason)
                .Where(o => o.Id == stabilityAnalysisBill.Id).Execute();

            return updateCount > 0;
        }

        /// <summary>
        /// 获取稳定性分析基础单据数据
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo = null)
        {
            var iEntityQueryer = this.Query().Where(c => c.MsaPlanId == msaPlanId);

            EntityList<StabilityAnalysisBill> billList = iEntityQueryer.OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // The cast to the base type produces a new list, so the total count from the typed
            // query is copied over explicitly to keep paging information.
            var resultList = billList.AsEntityList<MsaAnalysisBillBase>();
            resultList.SetTotalCount(billList.TotalCount);
            return resultList;
        }
    }
}
