/*
 * Serves the report screen. QueryDatas joins each report to its SubResource, filters by code or
 * name, then sorts and pages. It then stamps the criteria's date range onto each row, which is
 * what later lets GetSecResourceCapReportDetails expand one row into daily capacity figures
 * through the helper.
 */
using CYVIVO.APS.AdvancePlan.OrderLoadings;
using CYVIVO.APS.SubResources;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    public class SecResourceCapReportController:DomainController
    {
        /// <summary>
        /// 查询副资源产能表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryDatas(SecResourceCapReportCriteria criteria)
        {
            // The join lets the filters below test SubResource columns.
            var queryer= Query<SecResourceCapReport>().Join<SubResource>((re, sub) => re.SecondaryResourceId == sub.Id);

            // Substring match, applied only when a code is entered; the name filter works the same
            // way.
            if (criteria.SubResourceCode.IsNotEmpty())
            {
                queryer.Where<SubResource>((re,p)=> p.Code.Contains(criteria.SubResourceCode));
            }

            if (criteria.SubResourceName.IsNotEmpty())
            {
                queryer.Where<SubResource>((re, p) => p.Name.Contains(criteria.SubResourceName));
            }

            // LoadWithViewProperty fills SecondaryResourceName and AlgorithmMarking along with the
            // rows.
            var list=queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo,new EagerLoadOptions().LoadWithViewProperty());

            // The dates are not stored, so every returned row gets the criteria's range here for
            // the detail helper to read.
            list.ForEach(e => 
            {
                e.BeginDate = criteria.Date.BeginValue;
                e.EndDate = criteria.Date.EndValue;
            });

            return list;
        }



        /// <summary>
        /// 查询SecResourceCapReport列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SecResourceCapReport> GetSecResourceCapReportList()
        {
            var queryer = Query<SecResourceCapReport>().Join<SubResource>((re, sub) => re.SecondaryResourceId == sub.Id);
            var list = queryer.ToList();
            return list;


        }

        /// <summary>
        /// 查询SecResourceCapReportDetail明细列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SecResourceCapReportDetail> GetSecResourceCapReportDetails(SecResourceCapReport parent)
        {
            // A new helper is built per call, so the used-capacity dictionary is rebuilt from the
            // current order loadings each time.
            var queryer = new SecResourceCapReportDetailHelper(parent);
            return queryer.GetSecResourceCapReportDetails();

        }
    }
}
