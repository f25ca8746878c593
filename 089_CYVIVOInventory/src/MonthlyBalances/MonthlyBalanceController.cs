/*
 * Copies the current nonzero LotLpnOnhand rows into StockSnapshotOnhand rows that all carry one
 * generation time. GenerateMonthlyBalance checks for snapshots dated in the current month. It may
 * delete them, then calls GenerateHisLotLpnOnhands, all inside one transaction scope.
 * GetMonthlyBalanceList reads MonthlyBalance records through a filter that the caller supplies.
 */
using System;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.Inventory.MonthlyBalances
{
    /// <summary>
    /// 库存月结与历史时点库存：把当时的批次LPN库存记为库存快照（收发存报表以最近的快照为期初）
    /// </summary>
    public class MonthlyBalanceController : DomainController
    {
        /// <summary>
        /// 生成历史时点库存：当前数量不为零的批次LPN库存，按给定时点记为库存快照
        /// </summary>
        public virtual void GenerateHisLotLpnOnhands(DateTime generationDate)
        {
            // Negative quantities are copied too; only rows with a quantity of exactly zero are
            // skipped.
            var onhands = Query<LotLpnOnhand>().Where(p => p.Qty != 0).ToList();
            var snapshots = new EntityList<StockSnapshotOnhand>();
            foreach (var onhand in onhands)
            {
                snapshots.Add(new StockSnapshotOnhand
                {
                    WarehouseId = onhand.WarehouseId,
                    StorageAreaId = onhand.StorageAreaId,
                    StorageLocationId = onhand.StorageLocationId,
                    ItemId = onhand.ItemId,
                    Qty = onhand.Qty,
                    StorerCode = onhand.StorerCode,
                    LotId = onhand.LotId,
                    LotCode = onhand.LotCode,
                    Lpn = onhand.Lpn,
                    ProjectNo = onhand.ProjectNo,
                    TaskNo = onhand.TaskNo,
                    ItemExtProp = onhand.ItemExtProp,
                    State = onhand.State,
                    GenerationDate = generationDate,
                });
            }
            if (snapshots.Count > 0)
                RepositoryFactory.BatchInsert(snapshots);
        }

        /// <summary>
        /// 月结（上月月结库存）：本月还没有库存快照时，按当前时点生成；
        /// 已有且要求重新生成时，先删除本月已有的快照再生成
        /// </summary>
        public virtual void GenerateMonthlyBalance(bool isClearLastMonth)
        {
            var now = DateTime.Now;
            // Local midnight on the first day of the current month. Snapshots with a
            // GenerationDate at or after this time count as this month's.
            var monthStart = new DateTime(now.Year, now.Month, 1);
            var exists = Query<StockSnapshotOnhand>().Where(p => p.GenerationDate >= monthStart).Count() > 0;
            // Existing snapshots are kept unless isClearLastMonth is true. When there are no
            // snapshots, the flag makes no difference.
            if (exists && !isClearLastMonth)
                return;

            using (var tran = DbAccesserFactory.TransactionScope(RF.Find<StockSnapshotOnhand>()))
            {
                if (exists)
                    DB.Delete<StockSnapshotOnhand>().Where(p => p.GenerationDate >= monthStart).Execute();
                // Stamping the rows with now places them at or after monthStart, so the next call
                // finds them and returns early unless it is asked to regenerate.
                GenerateHisLotLpnOnhands(now);
                // Reached only when deletion and insertion both finish without an exception.
                tran.Complete();
            }
        }

        /// <summary>
        /// 查询库存月结记录，过滤条件由调用方给出
        /// </summary>
        public virtual EntityList<CYVIVO.WMS.Statistics.MonthlyBalances.MonthlyBalance> GetMonthlyBalanceList(Action<IEntityQueryer<CYVIVO.WMS.Statistics.MonthlyBalances.MonthlyBalance>> filter, EagerLoadOptions eagerLoadOptions = null)
        {
            var query = Query<CYVIVO.WMS.Statistics.MonthlyBalances.MonthlyBalance>();
            // A null filter leaves the query unfiltered, and no paging is applied.
            filter?.Invoke(query);
            return query.ToList(null, eagerLoadOptions);
        }
    }
}
