/*
 * Builds a paged search over allocation bills from a criteria object. Each criterion that is set
 * adds one more AND filter to a single query, and unset ones are skipped. Empty criteria therefore
 * return all bills. Results come back newest first, with view properties eager-loaded.
 */
using System.Collections;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController
    {
        /// <summary>
        /// 按查询条件取调拨单
        /// </summary>
        public virtual EntityList<InventoryAllocate> GetInventoryAllocateData(InventoryAllocateCriteria criteria)
        {
            // Each filter below is added to this queryer without reassigning the result.
            var query = Query<InventoryAllocate>();
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.AllocateState != null)
                query.Where(p => p.AllocateState == criteria.AllocateState.Value);
            if (criteria.States != null && criteria.States.Count > 0)
            {
                // States is an untyped collection, so each element goes through Convert.ToInt32
                // before the enum cast. For example, 2 or "2" becomes (AllocateState)2, and a
                // non-numeric string throws.
                var states = criteria.States.Cast<object>().Select(s => (AllocateState)System.Convert.ToInt32(s)).ToList();
                query.Where(p => states.Contains(p.AllocateState));
            }
            if (criteria.SourceWHId != null)
                query.Where(p => p.SourceWHId == criteria.SourceWHId.Value);
            if (criteria.TargetWHId != null)
                query.Where(p => p.TargetWHId == criteria.TargetWHId.Value);
            if (!string.IsNullOrEmpty(criteria.SourceNo))
                query.Where(p => p.SourceNo.Contains(criteria.SourceNo));
            if (criteria.ReasonId != null)
                query.Where(p => p.ReasonId == criteria.ReasonId);
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            if (criteria.IsDelivered != null)
            {
                // The YesNo value becomes a bool first, so any value other than Yes filters for
                // bills that are not delivered.
                var delivered = criteria.IsDelivered.Value == YesNo.Yes;
                query.Where(p => p.IsDelivered == delivered);
            }
            // Each date bound is optional and inclusive. A range with only a begin value gives an
            // open-ended filter.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.BeginValue != null)
                query.Where(p => p.TransDate >= criteria.TransDate.BeginValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.EndValue != null)
                query.Where(p => p.TransDate <= criteria.TransDate.EndValue.Value);
            // 明细条件：物料
            if (criteria.ItemId != null)
                query.Exists<InventoryAllocateDetail>((a, d) => d.Where(p => p.InventoryAllocateId == a.Id && p.ItemId == criteria.ItemId.Value));
            // Sorting happens before paging, so page one holds the latest bills.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
