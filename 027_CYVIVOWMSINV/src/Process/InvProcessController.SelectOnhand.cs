/*
 * Builds the paged stock list used to choose onhand records for an in-warehouse processing job.
 * GetLotLpnOnhandsByInvProcess parses two id lists from the criteria. It starts from the
 * warehouse's records with available quantity above zero and adds one condition per filled filter.
 * It then orders by id and loads one page with view properties.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Process
{
    public partial class InvProcessController
    {
        /// <summary>
        /// 库内加工选择库存：按仓库及物料（ItemIds，分号或逗号分隔）、物料编码/名称、库位、批次、货主、LPN、项目、任务、状态（为空不限）
        /// 分页查询有可用量的库存，排除 NotLotLpnOnhandIds 中已选的库存；不忽略物料扩展属性时按其精确匹配
        /// </summary>
        private EntityList<LotLpnOnhand> GetLotLpnOnhandsByInvProcess(InvProcessSelectOnhandCritreia critreia)
        {
            // Half-width and full-width semicolons and commas are all accepted as separators.
            var separators = new[] { ';', ',', '；', '，' };
            var itemIds = (critreia.ItemIds ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(p => Convert.ToDouble(p.Trim())).Distinct().ToList();
            var notIds = (critreia.NotLotLpnOnhandIds ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(p => Convert.ToDouble(p.Trim())).Distinct().ToList();
            var warehouseId = critreia.WarehouseId;
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.AvailableQty > 0);
            // An empty item list adds no item condition; the excluded-id list below follows the
            // same rule.
            if (itemIds.Count > 0) query.Where(p => itemIds.Contains(p.ItemId));
            if (notIds.Count > 0) query.Where(p => !notIds.Contains(p.Id));
            var itemCode = critreia.ItemCode;
            // The code, name, location, lot and LPN filters match substrings, while storer,
            // project and task match exactly.
            if (!string.IsNullOrEmpty(itemCode)) query.Where(p => p.Item.Code.Contains(itemCode));
            var itemName = critreia.ItemName;
            if (!string.IsNullOrEmpty(itemName)) query.Where(p => p.Item.Name.Contains(itemName));
            var locCode = critreia.LocCode;
            if (!string.IsNullOrEmpty(locCode)) query.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.Code.Contains(locCode));
            var lotCode = critreia.LotCode;
            if (!string.IsNullOrEmpty(lotCode)) query.Where(p => p.LotCode.Contains(lotCode));
            var storerCode = critreia.ShipperCode;
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            var lpn = critreia.Lpn;
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn.Contains(lpn));
            var projectNo = critreia.ProjectNo;
            if (!string.IsNullOrEmpty(projectNo)) query.Where(p => p.ProjectNo == projectNo);
            var taskNo = critreia.TaskNo;
            if (!string.IsNullOrEmpty(taskNo)) query.Where(p => p.TaskNo == taskNo);
            if (critreia.OnhandState.HasValue)
            {
                var state = critreia.OnhandState.Value;
                query.Where(p => p.State == state);
            }
            // When the extension property is not ignored, the equality condition is added whatever
            // the criteria value is.
            if (!critreia.IsIgnoreItemExtProp)
            {
                var itemExtProp = critreia.ItemExtProp;
                query.Where(p => p.ItemExtProp == itemExtProp);
            }
            // Ordering by id keeps page boundaries stable between requests for successive pages.
            return query.OrderBy(p => p.Id).ToList(critreia.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
