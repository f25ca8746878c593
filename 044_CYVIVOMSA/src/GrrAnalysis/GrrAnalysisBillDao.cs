/*
 * Provides data access for GRR bills. It offers two operations: a targeted update that marks a
 * bill as cancelled, and a paged, sorted list of a plan's bills returned as the shared base type
 * MsaAnalysisBillBase.
 */
using CYVIVO.Common;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.GrrAnalysis
{
    public class GrrAnalysisBillDao : BaseDao<GrrAnalysisBill>
    {
        /// <summary>
        /// 更新GRR分析单据的取消信息
        /// </summary>
        /// <param name="grrAnalysisBill"></param>
        public virtual bool UpdateGrrAnalysisBillCancelInfo(GrrAnalysisBill grrAnalysisBill)
        {
            // Only the status and cancel reason columns are written, matched by Id, so other
            // unsaved changes on the passed entity are not persisted.
            var resultCount = DB.Update<GrrAnalysisBill>()
                .Set(o => o.AnalysisStatus, AnalysisStatus.Cancel)
                .Set(o => o.CancelReason, grrAnalysisBill.CancelReason)
                .Where(o => o.Id == grrAnalysisBill.Id)
                .Execute();
            // Returns false when no row has that Id, for example when the bill was never saved.
            return resultCount > 0;
        }

        /// <summary>
        /// Filters by plan and applies the caller's sort order. It then loads with view properties
        /// so Name is filled from the plan. A null pagingInfo is passed through to ToList.
        /// </summary>
        public virtual EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId, System.Collections.Generic.IList<OrderInfo> sortInfo, PagingInfo pagingInfo = null)
        {
            var queryer = this.Query()
                .Where(c => c.MsaPlanId == msaPlanId);
            EntityList<GrrAnalysisBill> entityList = queryer
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            EntityList<MsaAnalysisBillBase> result = entityList.AsEntityList<MsaAnalysisBillBase>();
            // The total count is copied onto the converted base-typed list so that it reports the
            // same total as the typed query result.
            result.SetTotalCount(entityList.TotalCount);
            return result;
        }
    }
}
