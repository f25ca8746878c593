/*
 * Reads purchase advices from storage, either for the searchable list or by report.
 * GetPurchaseAdviceList builds one query from whichever PurchaseAdviceCriteria fields are filled
 * in, then orders and pages it. GetPurchaseAdvices fetches the advices tied to a set of report
 * ids.
 */
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.PurchaseAdvices.Daos
{
    public class PurchaseAdviceDao : BaseDao<PurchaseAdvice>
    {
        /// <summary>
        /// 获取采购建议列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseAdvice> GetPurchaseAdviceList(PurchaseAdviceCriteria criteria)
        {
            var purchaseAdvices = Query();
            // A ReportId of zero or less means no report filter.
            if (criteria.ReportId > 0)
            {
                purchaseAdvices.Where(p => p.ReportId == criteria.ReportId);
            }
            if (!criteria.SaleOrder.IsNullOrWhiteSpace())
            {
                // A blank or whitespace-only text criterion adds no condition.
                purchaseAdvices.Where(p => p.SaleOrder.Contains("%" + criteria.SaleOrder + "%"));
            }
            if (!criteria.ItemCode.IsNullOrWhiteSpace())
            {
                purchaseAdvices.Where(p => p.Item.Code.Contains("%" + criteria.ItemCode + "%"));
            }
            if (!criteria.ItemName.IsNullOrWhiteSpace())
            {
                purchaseAdvices.Where(p => p.Item.Name.Contains("%" + criteria.ItemName + "%"));
            }
            if (criteria.PurchaseSource.HasValue)
            {
                // Both sides are cast to int?, so the enum values are compared as their numbers.
                purchaseAdvices.Where(p => (int?)p.PurchaseSource == (int?)criteria.PurchaseSource);
            }
            if (criteria.ProposedArrivalDate != null)
            {
                // Either bound may be missing, and each bound that is present is inclusive. With
                // only BeginValue set, every advice arriving on or after it matches.
                if (criteria.ProposedArrivalDate.BeginValue.HasValue)
                    purchaseAdvices.Where(s => s.ProposedArrivalDate >= criteria.ProposedArrivalDate.BeginValue.Value);
                if (criteria.ProposedArrivalDate.EndValue.HasValue)
                    purchaseAdvices.Where(s => s.ProposedArrivalDate <= criteria.ProposedArrivalDate.EndValue.Value);
            }
            // Sorting and paging come from the criteria's OrderInfoList and PagingInfo, and the
            // eager-load options are built with LoadWithViewProperty.
            var result = purchaseAdvices.OrderBy(criteria.OrderInfoList)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 获取
        /// </summary>
        public virtual EntityList<PurchaseAdvice> GetPurchaseAdvices(List<double> reportIds)
        {
            // Advices whose ReportId is 0 or less never match, even if reportIds contains 0. For
            // reportIds [0, 7], only advices of report 7 come back.
            return Query().Where(p => p.ReportId > 0 && reportIds.Contains(p.ReportId)).ToList();
        }
    }
}
