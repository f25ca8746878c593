/*
 * Data access for bias bills: one direct update that marks a bill cancelled with its reason, and
 * one paged query that returns a plan's bills typed as the shared MsaAnalysisBillBase.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.DeviationAnalysis
{
    public class DeviationAnalysisBillDao : BaseDao<DeviationAnalysisBill>
    {
        public virtual bool UpdateDeviationAnalysisBillCancelInfo(DeviationAnalysisBill deviationAnalysisBill)
        {
            // The update runs straight against the table, matched by Id; only AnalysisStatus and
            // CancelReason change, and any other field on the passed entity is ignored.
            var result = DB.Update<DeviationAnalysisBill>()
                .Set(o => o.AnalysisStatus, AnalysisStatus.Cancel)
                .Set(o => o.CancelReason, deviationAnalysisBill.CancelReason)
                .Where(o => o.Id == deviationAnalysisBill.Id)
                .Execute();
            // False when no row matched the Id.
            return result > 0;
        }

        public virtual EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo = null)
        {
            var listData = this.Query().Where(c => c.MsaPlanId == msaPlanId)
                .OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // Re-types the list to the base class and then copies the paged total count onto it,
            // so callers still see the full row count, not just the size of the page.
            var listBase = listData.AsEntityList<MsaAnalysisBillBase>();
            listBase.SetTotalCount(listData.TotalCount);
            return listBase;
        }
    }
}
