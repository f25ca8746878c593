/*
 * Collects the lot-LPN rows that an allocation strategy may draw from. Each AssignParam runs its
 * own query, and the results are appended in parameter order, each group ordered by Id. A row
 * reached by more than one parameter keeps only its first position.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 取得可供分配的库存：按分配参数的仓库、物料、物料扩展属性（忽略时不限）、货主、LPN（上架时忽略）过滤可用量大于零的库存；
        /// 默认只取正常状态的库存，isAllowGroup 为 true 时不限库存状态
        /// </summary>
        /// <param name="paramList">分配策略参数列表</param>
        /// <param name="isLayIn">是否为上架，上架时忽略LPN条件</param>
        /// <param name="isAllowGroup">是否允许使用非正常状态的库存</param>
        public virtual List<LotLpnOnhand> GetAssignLotLpnOnhand(List<AssignParam> paramList, bool? isLayIn = null, bool? isAllowGroup = null)
        {
            var result = new List<LotLpnOnhand>();
            if (paramList == null || paramList.Count == 0) return result;
            foreach (var param in paramList)
            {
                // Warehouse, item and a positive available quantity always apply. The other
                // conditions below narrow the query only when their value is given.
                var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == param.WarehouseId && p.ItemId == param.ItemId && p.AvailableQty > 0);
                // An empty extended property means any property, the same as when the parameter
                // ignores it.
                if (!param.IsIgnoreItemExtProp && !string.IsNullOrEmpty(param.InvItemExtProp)) query.Where(p => p.ItemExtProp == param.InvItemExtProp);
                if (!string.IsNullOrEmpty(param.StorerCode)) query.Where(p => p.StorerCode == param.StorerCode);
                // During put-away (isLayIn true) the parameter's LPN is not used, so stock on any
                // LPN qualifies.
                if (isLayIn != true && !string.IsNullOrEmpty(param.Lpn)) query.Where(p => p.Lpn == param.Lpn);
                // Unless isAllowGroup is true, only rows in the Normal state are offered.
                if (isAllowGroup != true) query.Where(p => p.State == OnhandState.Normal);
                var onhands = query.OrderBy(p => p.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                // 多个参数取到同一行库存时只保留一份
                result.AddRange(onhands.Where(p => !result.Any(r => r.Id == p.Id)));
            }
            return result;
        }
    }
}
