/*
 * Deletes serial-number rows from a stock count and takes their confirmed quantities back out of
 * the count detail lines they belong to. Everything runs in one "WMS" transaction.
 * GetStockCountSns loads the rows along with their view properties. DeleteStockCountSns checks the
 * bill state, adjusts each affected detail, marks the rows deleted, and then saves the serials and
 * the details before completing.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {
        public virtual EntityList<StockCountSn> GetStockCountSns(List<double> ids)
        {
            return ids.SplitContains(pIds =>
                    this.Query<StockCountSn>().Where(p => pIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty())
            );
        }

        public virtual void DeleteStockCountSns(List<double> snIdList)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var snList = GetStockCountSns(snIdList);
                // The state check and the remaining-serial lookup below use only the stock count
                // reached from the first loaded row.
                var bill = snList.FirstOrDefault().StockCount;
                if (bill.State != CountState.Audit && bill.State != CountState.PartCount && bill.State != CountState.FinishCount)
                {
                    throw new ValidationException("单据状态不是审核、部分盘点、已盘点,序列号不能进行删除".L10N());
                }
                var dtlIdList = snList.Select(p => p.StockCountDetailId).Distinct().ToList();
                var dtls = GetStockCountDetailList(dtlIdList);
                //处理细单数量和标志
                dtls.ForEach(dtl =>
                {
                    // Sums the first-count and second-count confirmed quantities of the serials
                    // being deleted for this detail. A missing second-count value counts as zero.
                    var confirmQty = snList.Where(t => t.StockCountDetailId == dtl.Id).Sum(t => t.ConfirmQty);
                    var secondCountConfirmQty = snList.Where(t => t.StockCountDetailId == dtl.Id).Sum(t => t.SecondCountConfirmQty ?? 0);
                    dtl.ActualCountQty = dtl.ActualCountQty - confirmQty;
                    if (dtl.SecondCountQty != null)
                    {
                        dtl.SecondCountQty = dtl.SecondCountQty - secondCountConfirmQty;
                    }
                    // The difference uses the second count when one exists. For example, with Qty
                    // 10 and ActualCountQty 12, deleting serials confirming 3 gives 9 and a
                    // difference of -1.
                    dtl.DiffCountQty = dtl.SecondCountQty != null ? dtl.SecondCountQty - dtl.Qty : dtl.ActualCountQty - dtl.Qty;
                    // These are the serials that stay on this detail after the deletion.
                    var tempSnList = bill.StockCountSnList.Where(t => !snIdList.Contains(t.Id) && t.StockCountDetailId == dtl.Id).ToList();
                    if (!tempSnList.Any())
                    {
                        dtl.IsImportSn = false;
                        // A detail added during counting is removed once it has no serials left
                        // and no positive counted quantity.
                        if(dtl.IsNewInventory && dtl.ActualCountQty <= 0)
                            dtl.PersistenceStatus = PersistenceStatus.Deleted;
                    }
                });
                snList.ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
                RepositoryFactory.Save(snList);
                RepositoryFactory.Save(dtls);
                // Nothing is committed unless both saves succeed.
                tran.Complete();
            }
        }

    }
}
