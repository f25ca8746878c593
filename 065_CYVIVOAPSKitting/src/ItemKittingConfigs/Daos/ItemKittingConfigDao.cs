/*
 * Data access for item kitting settings, keyed by an optional finished product and an item. It
 * offers a duplicate check, a single-row lookup and a projection of all rows.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ItemKittingConfigs.Models;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs.Daos
{
    /// <summary>
    /// 物料齐套设置数据访问
    /// </summary>
    public class ItemKittingConfigDao : BaseDao<ItemKittingConfig>
    {
        /// <summary>
        /// 是否已有同一成品、物料的其它设置（排除自身 id）
        /// </summary>
        public virtual bool ExistsItemKittingConfig(double id, double? productId, double itemId)
        {
            // Passing the row's own id excludes that row, so saving an edited existing row does
            // not count as a duplicate of itself.
            return Query().Where(p => p.Id != id && p.ProductId == productId && p.ItemId == itemId).Count() > 0;
        }

        /// <summary>
        /// 按成品、物料取设置；没有时为 null
        /// </summary>
        public virtual ItemKittingConfig GetItemKittingConfig(double? productId, double itemId)
        {
            // If several rows match, FirstOrDefault returns whichever the query yields first,
            // since no ordering is applied.
            return Query().Where(p => p.ProductId == productId && p.ItemId == itemId).FirstOrDefault();
        }

        /// <summary>
        /// 全部设置的简要信息
        /// </summary>
        public virtual List<ItemKittingConfigInfo> GetItemKittingConfigInfo()
        {
            // All rows are loaded into memory before being projected to the two flags and two ids.
            return Query().ToList().Select(p => new ItemKittingConfigInfo
            {
                IsJoinAssign = p.IsJoinAssign,
                IsAffectKitting = p.IsAffectKitting,
                ItemId = p.ItemId,
                ProductId = p.ProductId,
            }).ToList();
        }
    }
}
