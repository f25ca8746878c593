/*
 * Answers the public-label IGetLotLpnOnhand lookup. It resolves the item by code, loads one page
 * of that item's batch/LPN onhand rows in the given warehouse, and returns summed quantities with
 * the item's unit name.
 */
using System.Linq;
using CYVIVO.Core.PublicLabels;
using CYVIVO.Domain;
using CYVIVO.Items;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 按物料查批次/容器库存（实现 IGetLotLpnOnhand）
    /// </summary>
    public class LotLpnOnhandQueryController : DomainController, IGetLotLpnOnhand
    {
        /// <summary>
        /// 取仓库中某物料的批次/容器库存（按页），汇总库存数量与可用数量；物料不存在时数量为 0
        /// </summary>
        public virtual CYVIVO.Core.PublicLabels.LotLpnOnhandData GetOnhandDataByItemCode(double warehouseId, string itemCode, int pageIndex, int pageSize)
        {
            // If several items share the code, FirstOrDefault takes the first; view properties are
            // eager-loaded so that UnitName can be read below.
            var item = Query<Item>().Where(p => p.Code == itemCode).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // An unknown code returns an empty result, with quantities of 0 and a null Unit.
            if (item == null) return new CYVIVO.Core.PublicLabels.LotLpnOnhandData();
            var itemId = item.Id;
            // Sums cover only the rows in this page. For example, a page size of 20 over 50
            // matching rows totals at most 20 rows, and an empty page sums to 0.
            var onhands = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.ItemId == itemId)
                .ToList(new PagingInfo(pageIndex, pageSize), null);
            return new CYVIVO.Core.PublicLabels.LotLpnOnhandData
            {
                Qty = onhands.Sum(p => p.Qty),
                AvailableQty = onhands.Sum(p => p.AvailableQty),
                Unit = item.UnitName,
            };
        }
    }
}
