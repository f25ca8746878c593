/*
 * Chooses the lot LPN onhand row that a batch item label's quantity is taken from. It looks up the
 * warehouse by code, then picks among that item's rows for the same lot and state that have
 * positive available quantity.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 批次物料标签在指定仓库（按编码）、指定库存状态下的批次LPN库存：
        /// 取可用量不小于 qty 的第一行（可用量小的优先），都不够时取可用量最大的一行；无库存返回 null
        /// </summary>
        public virtual LotLpnOnhand GetBatchItemLotLpnOnhand(ItemLabel itemLabel, OnhandState state, string warehouseCode, decimal qty)
        {
            // An unknown warehouse code returns null before any onhand query runs.
            var warehouse = Query<Warehouse>().Where(p => p.Code == warehouseCode).FirstOrDefault();
            if (warehouse == null) return null;
            var itemId = itemLabel.ItemId;
            var lot = itemLabel.Lot;
            var onhands = Query<LotLpnOnhand>()
                .Where(p => p.WarehouseId == warehouse.Id && p.ItemId == itemId && p.LotCode == lot && p.State == state && p.AvailableQty > 0)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // With available quantities 2, 5 and 8 and qty 4, the result is 5, the smallest row
            // that covers it. With qty 10 no row covers it, so 8, the largest, is returned.
            return onhands.Where(p => p.AvailableQty >= qty).OrderBy(p => p.AvailableQty).FirstOrDefault()
                ?? onhands.OrderByDescending(p => p.AvailableQty).FirstOrDefault();
        }
    }
}
