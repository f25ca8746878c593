/*
 * Returns the lot-LPN rows with positive quantity on any of the given locations. The id list is
 * passed through SplitContains, which runs the query on the ids it hands back.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 一组库位（巷道深浅库位）上数量大于 0 的批次LPN库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetDepthShallowLocOnhands(List<double> locIds, EagerLoadOptions eagerLoadOptions = null)
        {
            // Null or empty ids return an empty list without running any query.
            if (locIds == null || locIds.Count == 0) return new EntityList<LotLpnOnhand>();
            return locIds.SplitContains<LotLpnOnhand, double>(ids => Query<LotLpnOnhand>()
                .Where(p => ids.Contains(p.StorageLocationId) && p.Qty > 0)
                .ToList(null, eagerLoadOptions));
        }
    }
}
