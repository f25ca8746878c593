/*
 * Pages hybrid work shares by adding one Where clause per filled criteria field. Production note
 * number and work order filters work by first finding matching WorkShareDetail rows and then
 * keeping only their parent share ids.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.HybridWorkShares
{
    public partial class HybridWorkShareController
    {
        /// <summary>
        /// 按查询条件分页查询混批分摊；生产通知单、工单按分摊明细匹配
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<HybridWorkShare> GetHybridWorkShares(HybridWorkShareCriteria criteria)
        {
            var query = Query<HybridWorkShare>();
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.BatchNo.IsNotEmpty()) query.Where(p => p.BatchNo.Contains(criteria.BatchNo));
            if (criteria.ApprovalState.HasValue) query.Where(p => p.ApprovalState == criteria.ApprovalState.Value);
            if (criteria.WorkShareState.HasValue) query.Where(p => p.WorkShareState == criteria.WorkShareState.Value);
            if (criteria.CreateDate != null)
            {
                // Both creation date bounds are inclusive; the nullable values are compared
                // directly after being checked for a value.
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.ProductionNoteNo.IsNotEmpty() || criteria.WorkOrderId.HasValue)
            {
                var detailQuery = Query<WorkShareDetail>();
                if (criteria.ProductionNoteNo.IsNotEmpty()) detailQuery.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
                if (criteria.WorkOrderId.HasValue) detailQuery.Where(p => p.WorkOrderId == criteria.WorkOrderId.Value);
                // Detail rows are loaded into memory and each share id is kept once, as several
                // details may point to one share.
                var shareIds = detailQuery.ToList().Select(p => p.HybridWorkShareId).Distinct().ToList();
                // With no matching detail the result must be empty, so the empty list returns
                // before ordering and paging.
                if (shareIds.Count == 0) return new EntityList<HybridWorkShare>();
                query.Where(p => shareIds.Contains(p.Id));
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
