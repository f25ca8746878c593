/*
 * Builds the real-time stock list from LPN-level onhand rows. Rows with positive quantity are
 * filtered by item and warehouse. The warehouses they touch are then looked up to find line-side
 * ones. Rows are summed per item, warehouse and extension property, and each group becomes one
 * RealTimeInvInfo, typed Online when its warehouse is a line warehouse and Inventory otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using static CYVIVO.EventMessages.RealTimeInventory.EventMessageServices;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 实时库存（供 APS 同步实时库存）：批次/LPN 现有量按物料、仓库、扩展属性汇总，线边库的为在线库存
    /// </summary>
    public class RealTimeInventoryController : DomainController, IRealTimeInventory
    {
        /// <summary>
        /// 实时库存；物料、仓库、车间为空时不按该项过滤（现有量不记车间，按车间过滤时没有结果）
        /// </summary>
        public virtual List<RealTimeInvInfo> GetRealTimeInvInfos(List<double> itemIds, List<double> warehouseIds, List<double> workShopIds)
        {
            // Any non-null workShopIds, even an empty list, returns an empty result.
            if (workShopIds != null) return new List<RealTimeInvInfo>();
            var query = this.Query<LotLpnOnhand>().Where(p => p.Qty > 0);
            // A null list skips the filter, but an empty list matches no row, since Contains on it
            // is always false.
            if (itemIds != null) query = query.Where(p => itemIds.Contains(p.ItemId));
            if (warehouseIds != null) query = query.Where(p => warehouseIds.Contains(p.WarehouseId));
            var onhands = query.ToList();
            var warehouseIdList = onhands.Select(p => p.WarehouseId).Distinct().ToList();
            // Only warehouses present in the fetched rows are loaded, and only ids with
            // LibraryType Line are kept.
            var lineWarehouseIds = warehouseIdList.SplitContains(ids => this.Query<Warehouse>().Where(p => ids.Contains(p.Id)))
                .Where(p => p.LibraryType == LibraryType.Line).Select(p => p.Id).ToList();
            // Example: rows for item 7, warehouse 3, extension A with Qty 4 and 6 give one entry
            // with Qty 10; the extension name comes from the group's first row.
            return onhands.GroupBy(p => new { p.ItemId, p.WarehouseId, p.ItemExtProp })
                .Select(g => new RealTimeInvInfo
                {
                    RealTimeInvType = lineWarehouseIds.Contains(g.Key.WarehouseId) ? RealTimeInvType.Online : RealTimeInvType.Inventory,
                    ItemId = g.Key.ItemId,
                    ItemExtProp = g.Key.ItemExtProp,
                    ItemExtPropName = g.First().ItemExtPropName,
                    WarehouseId = g.Key.WarehouseId,
                    Qty = g.Sum(p => p.Qty),
                    AvailableQty = g.Sum(p => p.AvailableQty),
                    AllottedQty = g.Sum(p => p.AllottedQty),
                    FreezingQty = g.Sum(p => p.FreezingQty),
                }).ToList();
        }
    }
}
