/*
 * Builds a filtered, paged list of stock count bills from a criteria object. Each criterion that
 * is set adds one condition, and unset criteria leave that field unrestricted.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController
    {
        /// <summary>
        /// 按查询条件取盘点单
        /// </summary>
        public virtual EntityList<StockCount> GetStockCounts(StockCountCriteria criteria)
        {
            var query = Query<StockCount>();
            // No and SourceBillNo match by substring, so "12" also finds "A120".
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.State != null)
                query.Where(p => p.State == criteria.State.Value);
            if (criteria.StockCountResult != null)
                query.Where(p => p.StockCountResult == criteria.StockCountResult);
            if (criteria.ReasonId != null)
                query.Where(p => p.ReasonId == criteria.ReasonId);
            if (!string.IsNullOrEmpty(criteria.SourceBillNo))
                query.Where(p => p.SourceBillNo.Contains(criteria.SourceBillNo));
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Date ranges include both ends, and either bound may be given without the other.
            if (criteria.TransactionDate != null && criteria.TransactionDate.BeginValue != null)
                query.Where(p => p.TransactionDate >= criteria.TransactionDate.BeginValue.Value);
            if (criteria.TransactionDate != null && criteria.TransactionDate.EndValue != null)
                query.Where(p => p.TransactionDate <= criteria.TransactionDate.EndValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 明细条件：物料、仓库
            if (criteria.ItemId != null)
                query.Exists<StockCountDetail>((a, d) => d.Where(p => p.StockCountId == a.Id && p.ItemId == criteria.ItemId.Value));
            // Item and warehouse filters test the detail lines, and a bill matches when any one of
            // its lines has the value. With both set, the two matches may come from different
            // lines.
            if (criteria.WarehouseId != null)
                query.Exists<StockCountDetail>((a, d) => d.Where(p => p.StockCountId == a.Id && p.WarehouseId == criteria.WarehouseId.Value));
            // Newest bills come first. Paging follows the criteria's paging info, and view
            // properties are eager-loaded.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
