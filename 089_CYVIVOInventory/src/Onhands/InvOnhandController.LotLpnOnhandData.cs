/*
 * Turns available lot-LPN stock into flat LotLpnOnhandData rows for a list of on-hand parameters.
 * Each parameter loads all available rows for its warehouse and item, orders them with
 * SortByLotAtt01, and then filters them in memory with Match, where an empty value or "*" means
 * any. An Id set shared by all parameters keeps each row only once, so an earlier parameter takes
 * it first.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 按库存查询参数取可用的批次LPN库存。参数中为空或“*”的条件不参与过滤；
        /// isAppoint 为 true 时按项目号、任务号匹配
        /// </summary>
        public virtual List<LotLpnOnhandData> GetLotLpnOnhandData(List<OnhandParam> onhandParams, bool isAppoint)
        {
            var result = new List<LotLpnOnhandData>();
            // A null list gives an empty result, and so does an empty list, because the loop never
            // runs.
            if (onhandParams == null) return result;
            var ids = new HashSet<double>();
            foreach (var param in onhandParams)
            {
                var warehouseId = param.WarehouseId;
                var itemId = param.ItemId;
                var onhands = Query<LotLpnOnhand>()
                    .Where(p => p.WarehouseId == warehouseId && p.ItemId == itemId && p.AvailableQty > 0)
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                // Lot, LPN, owner and location are checked after loading, so the query itself
                // returns every available row for the warehouse and item.
                foreach (var lot in SortByLotAtt01(onhands))
                {
                    if (!Match(param.ItemExtProp, lot.ItemExtProp)) continue;
                    if (!Match(param.Lot, lot.LotCode)) continue;
                    if (!Match(param.Lpn, lot.Lpn)) continue;
                    if (!Match(param.StorerCode, lot.StorerCode)) continue;
                    // A LocId of 0 means any location.
                    if (param.LocId != 0 && lot.StorageLocationId != param.LocId) continue;
                    // Project and task numbers are compared only when isAppoint is true. Otherwise
                    // rows for any project or task pass.
                    if (isAppoint && (!Match(param.ProjectNo, lot.ProjectNo) || !Match(param.TaskNo, lot.TaskNo))) continue;
                    // HashSet.Add returns false for an Id that was already output, so the row is
                    // skipped.
                    if (!ids.Add(lot.Id)) continue;
                    result.Add(new LotLpnOnhandData
                    {
                        Id = lot.Id,
                        ItemId = lot.ItemId,
                        WarehouseId = lot.WarehouseId,
                        LocationId = lot.StorageLocationId,
                        LocationCode = lot.StorageLocationCode,
                        LotId = lot.LotId,
                        LotCode = lot.LotCode,
                        Lot = lot.LotCode,
                        Lpn = lot.Lpn,
                        LPN = lot.Lpn,
                        ItemExtProp = lot.ItemExtProp,
                        ItemExtPropName = lot.ItemExtPropName,
                        Qty = lot.Qty,
                        AvailableQty = lot.AvailableQty,
                        AllottedQty = lot.AllottedQty,
                        StorerCode = lot.StorerCode,
                        ProjectNo = lot.ProjectNo,
                        TaskNo = lot.TaskNo,
                        OnhandState = lot.State.ToLabel()
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 条件为空或“*”时视为匹配
        /// </summary>
        private static bool Match(string condition, string value)
        {
            // For example, Match(null, "L1") and Match("*", "L1") are true, and Match("L1", "l1")
            // is false, because == compares strings case-sensitively.
            return string.IsNullOrEmpty(condition) || condition == "*" || condition == value;
        }
    }
}
