/*
 * Summarizes the material fed to one production note: it finds the note's feed records, loads
 * their picking details that carry a product lot (optionally narrowed by a lot substring), and
 * returns one row per product and lot with the summed quantity.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.PQC.PatrolInspBills.ViewModels;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController
    {
        /// <summary>
        /// 通知单的上料批次：通知单投料记录中领料的投料明细，按产品与生产批次汇总数量（可按生产批次模糊查询）
        /// </summary>
        public virtual EntityList<PatrolInspBillFeedDetailViewModel> GetFeedDetailList(PatrolInspBillFeedDetailViewModelCriteria criteria)
        {
            var rtn = new EntityList<PatrolInspBillFeedDetailViewModel>();
            var noteId = criteria.ProductionNoteId;
            var feedRecordIds = Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == noteId).ToList().Select(p => p.Id).Distinct().ToList();
            // With no feed records, an empty list is returned before any details are queried.
            if (feedRecordIds.Count == 0) return rtn;

            var productLot = criteria.ProductLot;
            var details = Query<FeedRecordDetail>()
                .Where(p => feedRecordIds.Contains(p.ProductFeedRecordId) && p.BusinessType == BusinessTypeEnum.Picking && p.ProductLot != null)
                .WhereIf(!string.IsNullOrEmpty(productLot), p => p.ProductLot.Contains(productLot))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // Grouping on product and lot together keeps one lot under two products apart; for
            // example, lot L1 rows with Qty 3 and 4 give one row with Qty 7.
            foreach (var g in details.GroupBy(p => new { p.ProductId, p.ProductLot }).OrderBy(g => g.Key.ProductLot))
            {
                var first = g.First();
                rtn.Add(new PatrolInspBillFeedDetailViewModel
                {
                    ProductId = g.Key.ProductId,
                    ProductLot = g.Key.ProductLot,
                    Qty = g.Sum(p => p.Qty),
                    ColorMasterBatch = g.Select(p => p.ColorMasterBatch).FirstOrDefault(c => !string.IsNullOrEmpty(c)),
                    ProductCode = first.ProductCode,
                    ProductName = first.ProductName,
                });
            }
            // TotalCount is the number of grouped rows, since the whole result is built in memory
            // without paging.
            rtn.TotalCount = rtn.Count;
            return rtn;
        }
    }
}
