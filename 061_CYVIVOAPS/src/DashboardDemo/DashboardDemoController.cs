/*
 * Serves paged dashboard demo data: each method builds a query over one demo entity type and
 * returns a single page of it, with view properties eager loaded through EagerLoadOptions.
 */
using CYVIVO.APS.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.Items;
using CYVIVO.Common;
using CYVIVO.Core.Common;

namespace CYVIVO.APS.DashboardDemo
{
    public class DashboardDemoController : DomainController
    {
        /// <summary>
        /// 获取套料结果
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoKittingResult> GetKittingResultDatas(PagingInfo pagingInfo)
        {
            var query = Query<DemoKittingResult>();
            // ToList applies the caller's PagingInfo, so the result is one page rather than every
            // row; LoadWithViewProperty asks for view properties to be loaded together with that
            // page.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取设备计划详情
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoWorkNoPlanInfo> GetWorkNoPlanInfo(PagingInfo pagingInfo)
        {
            var query = Query<DemoWorkNoPlanInfo>();
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取设备计划甘特图
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<DemoWorkOrderLineBoard> GetWorkOrderLineBoard(PagingInfo pagingInfo)
        {
            var query = Query<DemoWorkOrderLineBoard>();
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
