/*
 * Reads batch LPN stock that falls inside a count range. Each list field of the range is text that
 * is split into values, and every non-empty list becomes an "in" condition. ABC type and consume
 * mode become equality checks, and unset fields leave the stock unfiltered. Item categories are
 * first turned into item ids through ItemController, and those ids filter the stock like the other
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountRuleController
    {
        /// <summary>
        /// 盘点规则范围内的批次LPN库存：按范围的仓库、库区、库位、物料分类、物料、货主、项目号、ABC类型、消耗类型过滤；
        /// 不含零库存时只取数量大于零的库存
        /// </summary>
        private EntityList<LotLpnOnhand> GetLotLpnOnhands(StockCountRule rule, StockCountRuleRange range, StockCountRuleRunSetting setting)
        {
            return GetRangeLotLpnOnhands(range);
        }

        /// <summary>
        /// 盘点范围内的批次LPN库存（条件同上）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetRangeLotLpnOnhands(BaseRange range)
        {
            if (range == null) return new EntityList<LotLpnOnhand>();
            // Splits on ';' or ',', trims each piece and drops duplicates, so "A; B,A" gives [A,
            // B]. Empty pieces are removed before trimming, so "A, ,B" gives [A, "", B].
            Func<string, List<string>> split = s => string.IsNullOrWhiteSpace(s) ? new List<string>()
                : s.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).Distinct().ToList();
            var whIds = split(range.WarehousesIds).Select(Convert.ToDouble).ToList();
            var areaIds = split(range.AreaIds).Select(Convert.ToDouble).ToList();
            var locIds = split(range.LocationIds).Select(Convert.ToDouble).ToList();
            var itemCodes = split(range.Items);
            var storers = split(range.Shippers);
            var projectNos = split(range.ProjectNos);
            var categoryItemIds = new List<double>();
            var categorys = split(range.ItemCategorys);
            if (categorys.Count > 0)
            {
                categoryItemIds = Resolve<ItemController>().GetItemByCategorys(categorys).Select(p => p.Id).Distinct().ToList();
                // Categories that match no item end the search with an empty list. Without this
                // return, the empty id list would skip the item filter below and stock of every
                // item would match.
                if (categoryItemIds.Count == 0) return new EntityList<LotLpnOnhand>();
            }

            var query = Query<LotLpnOnhand>();
            if (whIds.Count > 0) query.Where(p => whIds.Contains(p.WarehouseId));
            if (areaIds.Count > 0) query.Where(p => areaIds.Contains(p.StorageAreaId));
            if (locIds.Count > 0) query.Where(p => locIds.Contains(p.StorageLocationId));
            if (categoryItemIds.Count > 0) query.Where(p => categoryItemIds.Contains(p.ItemId));
            if (itemCodes.Count > 0) query.Where(p => itemCodes.Contains(p.Item.Code));
            if (storers.Count > 0) query.Where(p => storers.Contains(p.StorerCode));
            if (projectNos.Count > 0) query.Where(p => projectNos.Contains(p.ProjectNo));
            if (range.AbcType != null)
            {
                var abc = range.AbcType.Value;
                query.Where(p => p.Item.ABCCategory == abc);
            }
            if (range.ConsumeMode != null)
            {
                var mode = range.ConsumeMode.Value;
                query.Where(p => p.Item.ConsumeMode == mode);
            }
            // Unless zero stock is wanted, rows whose quantity is zero or negative are left out.
            if (!range.IsContainZeroOnhand) query.Where(p => p.Qty > 0);
            // The null paging argument means every matching row is loaded, together with its view
            // properties.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
