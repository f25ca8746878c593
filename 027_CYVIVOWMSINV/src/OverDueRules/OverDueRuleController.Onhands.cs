/*
 * Finds on-hand stock past its deadline in a set of warehouses. It loads rows with positive
 * quantity and a LotAtt02 value, and can pull each item's early-warning period. It moves the
 * deadline that many days earlier and keeps the rows whose deadline has been reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.OverDueRules
{
    public partial class OverDueRuleController
    {
        /// <summary>
        /// 取规则仓库中已超期（失效日期已到）的库存；考虑失效预警提前期时，启用失效预警的物料按预警期提前计算。
        /// 指定物料类型时只取该类型物料的库存。
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandListByOverRule(List<double> whIds, bool isLostLeadTime, ItemType? itemType)
        {
            var result = new EntityList<LotLpnOnhand>();
            // A null or empty warehouse list returns an empty result without querying.
            if (whIds == null || !whIds.Any()) return result;

            var query = Query<LotLpnOnhand>().Where(p => whIds.Contains(p.WarehouseId) && p.Qty > 0);
            if (itemType != null)
                query.Join<Item>((p, i) => p.ItemId == i.Id && i.Type == itemType.Value);
            // Rows without LotAtt02 are dropped in memory after loading, since that value becomes
            // the deadline below.
            var onhands = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                .Where(p => p.LotAtt02 != null).ToList();
            if (!onhands.Any()) return result;

            // 失效预警提前期（天）
            var warnDays = new Dictionary<double, decimal>();
            // Only items with early warning switched on and a period set get an entry; all other
            // items keep their LotAtt02 date as is.
            if (isLostLeadTime)
            {
                var itemIds = onhands.Select(p => p.ItemId).Distinct().ToList();
                foreach (var stock in Service.Resolve<ItemExtController>().GetItemStockData(itemIds))
                {
                    if (stock.IsFailureEarlyWarn == true && stock.EarlyWarnPeriod != null)
                        warnDays[stock.ItemId] = stock.EarlyWarnPeriod.Value;
                }
            }

            // Now is read once, so every row is compared to the same moment.
            var now = DateTime.Now;
            foreach (var onhand in onhands)
            {
                var deadline = onhand.LotAtt02.Value;
                // Example: LotAtt02 on the 10th with a 3-day period gives a deadline of the 7th,
                // so the row is returned from the 7th onward.
                if (warnDays.TryGetValue(onhand.ItemId, out var days))
                    deadline = deadline.AddDays(-(double)days);
                // A deadline equal to now already counts as overdue.
                if (deadline <= now)
                    result.Add(onhand);
            }
            return result;
        }
    }
}
