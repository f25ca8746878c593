/*
 * Builds the opening-stock part of the item in/out report from stock snapshots.
 * GetLatestStockSnapshotOnhandPage finds the newest snapshot for the warehouse and ERP
 * sub-warehouse that was generated no later than the report's begin date.
 * GetLatestStockSnapshotOnhand then reads every row of that same generation time, applies the
 * optional item, lot, production-lot and location filters, and sums quantity per item with the
 * item details attached.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Trans;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.Inventory.Onhands.ViewModels;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 收发存报表：期初库存取交易开始时间之前最近一次生成的库存快照
    /// </summary>
    public partial class ItemIoReportController
    {
        /// <summary>
        /// 仓库、ERP子库下，生成时间不晚于交易开始时间的最近一次快照（取其中一行，用它的生成时间）；没有快照时为空
        /// </summary>
        private StockSnapshotOnhand GetLatestStockSnapshotOnhandPage(TransDtlCriteriaDto criteriaDto)
        {
            // WarehouseId and TransactionDate.BeginValue must be set, because reading .Value on a
            // null nullable throws InvalidOperationException.
            var warehouseId = criteriaDto.WarehouseId.Value;
            var erpWarehouseId = criteriaDto.ErpWarehouseId;
            var beginDate = criteriaDto.TransactionDate.BeginValue.Value;
            // Only the newest row's GenerationDate is used, e.g. snapshots generated on day 1 and
            // day 5 with a begin date of day 3 select day 1; a snapshot generated exactly at the
            // begin date also qualifies.
            return this.Query<StockSnapshotOnhand>()
                .Where(p => p.WarehouseId == warehouseId && p.StorageLocation.ErpWarehouseId == erpWarehouseId && p.GenerationDate <= beginDate)
                .OrderByDescending(p => p.GenerationDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// 最近一次快照中满足条件（物料、批次号、生产批次、库位）的期初库存，按物料汇总为一行
        /// </summary>
        private List<StockSnapshotViewModel> GetLatestStockSnapshotOnhand(TransDtlCriteriaDto criteriaDto)
        {
            var result = new List<StockSnapshotViewModel>();
            var latest = this.GetLatestStockSnapshotOnhandPage(criteriaDto);
            if (latest == null)
                return result;

            var warehouseId = criteriaDto.WarehouseId.Value;
            var erpWarehouseId = criteriaDto.ErpWarehouseId;
            var generationDate = latest.GenerationDate;
            // Re-queries by the exact GenerationDate so every row of that snapshot run is read,
            // not only the one row found above.
            var query = this.Query<StockSnapshotOnhand>()
                .Where(p => p.WarehouseId == warehouseId && p.StorageLocation.ErpWarehouseId == erpWarehouseId && p.GenerationDate == generationDate);
            if (criteriaDto.ItemId.HasValue)
            {
                var itemId = criteriaDto.ItemId.Value;
                query.Where(p => p.ItemId == itemId);
            }
            if (criteriaDto.LotCode.IsNotEmpty())
            {
                var lotCode = criteriaDto.LotCode;
                query.Where(p => p.LotCode == lotCode);
            }
            if (criteriaDto.ProductionLot.IsNotEmpty())
            {
                var productionLot = criteriaDto.ProductionLot;
                query.Where(p => p.ProductionLot == productionLot);
            }
            if (criteriaDto.StorageLocationId.HasValue)
            {
                var locationId = criteriaDto.StorageLocationId.Value;
                query.Where(p => p.StorageLocationId == locationId);
            }
            var rows = query.ToList();
            // No matching row leaves the report without opening-stock lines rather than lines with
            // zero quantity.
            if (rows.Count == 0)
                return result;

            var itemIds = rows.Select(p => p.ItemId).Distinct().ToList();
            // Item details, including Unit, are loaded for the distinct item ids and keyed by Id
            // for lookup.
            var items = itemIds.SplitContains(ids => this.Query<Items.Item>().Where(p => ids.Contains(p.Id))
                    .ToList(new EagerLoadOptions().LoadWith(Items.Item.UnitProperty)))
                .ToDictionary(p => p.Id);
            // One view row per item: Qty is summed across locations and lots, and an item that is
            // not found leaves code, name, specification and unit null.
            foreach (var group in rows.GroupBy(p => p.ItemId))
            {
                items.TryGetValue(group.Key, out var item);
                result.Add(new StockSnapshotViewModel
                {
                    GenerateDateTime = generationDate,
                    ItemCode = item?.Code,
                    ItemName = item?.Name,
                    Specifications = item?.SpecificationModel,
                    StockUnit = item?.Unit?.Name,
                    Qty = group.Sum(p => p.Qty),
                });
            }
            return result;
        }
    }
}
