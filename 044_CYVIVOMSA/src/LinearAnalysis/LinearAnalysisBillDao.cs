/*
 * Provides database access for linear analysis bills. GetBaseList returns one page of the bills
 * belonging to a MSA plan, typed as the shared base class, for callers that handle every analysis
 * kind in one way. UpdateLinearAnalysisBillCancelInfo marks a single bill as cancelled with one
 * update statement, without loading the bill first.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 通过Dao方式访问LinearAnalysisBill
    /// </summary>
    public class LinearAnalysisBillDao : BaseDao<LinearAnalysisBill>
    {
        /// <summary>
        /// 分页获取基本信息
        /// </summary>
        /// <param name="msaPlanId">msa计划id</param>
        /// <param name="sortInfo">排序信息</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo = null)
        {
            // Only bills of the given plan are selected. A plan with no bills gives an empty list.
            var query = Query().Where(c => c.MsaPlanId == msaPlanId);
            // LoadWithViewProperty fills view properties such as Name in the same query.
            var entityList = query.OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var list = entityList.AsEntityList<MsaAnalysisBillBase>();
            // The total count of the query is copied onto the converted list, so paging callers
            // still get the count across all pages and not only the rows of this page.
            list.SetTotalCount(entityList.TotalCount);
            return list;
        }

        #region 业务方法
        /// <summary>
        /// 更新线性分析单据的作废信息
        /// </summary>
        /// <param name="linearAnalysisBill"></param>
        /// <returns></returns>
        public virtual bool UpdateLinearAnalysisBillCancelInfo(LinearAnalysisBill linearAnalysisBill)
        {
            // Only AnalysisStatus and CancelReason are written, for the row whose Id matches. Any
            // other change on the passed entity is not saved.
            var count = DB.Update<LinearAnalysisBill>()
                .Set(o => o.AnalysisStatus, AnalysisStatus.Cancel)
                .Set(o => o.CancelReason, linearAnalysisBill.CancelReason)
                .Where(o => o.Id == linearAnalysisBill.Id)
                .Execute();

            // Returns false when no row has that Id.
            return count > 0;
        }
        #endregion //业务方法
    }
}
