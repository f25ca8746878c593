/*
 * Builds one keyword-filtered lot-LPN query for a warehouse and reuses it for three things: the
 * freeze/unfreeze list, that list's count, and the attribute-change list. The operation type
 * decides which quantity must be positive. Freezing needs available stock, and any other type
 * looks at frozen stock. The lists order by Id before paging, and the count uses the same filter,
 * so the total matches the pages.
 */
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存现有量控制器：冻结/解冻、属性变更用的库存查询
    /// </summary>
    public partial class InvOnhandController
    {
        /// <summary>
        /// 冻结操作类型：180 冻结（取可用量大于0的），其余为解冻（取冻结量大于0的）
        /// </summary>
        private const int FrozenOrderType = 180;

        /// <summary>
        /// 冻结/解冻用：某仓库的库存，按各项关键字（为空不过滤）查询，分页
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandForFrozen(double warehouseId, KeywordDatas keywords, int orderType, int pageNumber, int pageSize)
        {
            // The inequality turns the type into the frozenQty flag. For example, 180 gives false,
            // so rows with available stock are listed.
            return QueryLotLpnOnhandByKeywords(warehouseId, keywords, orderType != FrozenOrderType)
                .OrderBy(p => p.Id).ToList(new PagingInfo(pageNumber, pageSize), new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 冻结/解冻用：符合条件的库存条数
        /// </summary>
        public virtual int GetLotLpnOnhandForFrozenCount(double warehouseId, KeywordDatas keywords, int orderType)
        {
            // Uses the same filter as the list above, without paging, so the count agrees with the
            // pages.
            return QueryLotLpnOnhandByKeywords(warehouseId, keywords, orderType != FrozenOrderType).Count();
        }

        /// <summary>
        /// 属性变更用：某仓库可用量大于0的库存，按各项关键字（为空不过滤）查询，分页（各变更类型取同一范围）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandsForOnhandAdjust(double warehouseId, KeywordDatas keywords, int pageNumber, int pageSize, int type)
        {
            // The type argument is not read, so every change type gets rows with available stock.
            return QueryLotLpnOnhandByKeywords(warehouseId, keywords, false)
                .OrderBy(p => p.Id).ToList(new PagingInfo(pageNumber, pageSize), new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 某仓库的库存：frozenQty 为真取冻结量大于0的，否则取可用量大于0的；再按各项关键字过滤
        /// </summary>
        private IEntityQueryer<LotLpnOnhand> QueryLotLpnOnhandByKeywords(double warehouseId, KeywordDatas keywords, bool frozenQty)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId);
            // Exactly one quantity condition applies: frozen stock for unfreezing, available stock
            // otherwise.
            if (frozenQty)
                query.Where(p => p.FreezingQty > 0);
            else
                query.Where(p => p.AvailableQty > 0);
            if (keywords != null)
            {
                // Location and item keywords match as a substring of either the code or the name.
                // For example, "A01" matches the code "A01-02".
                if (!string.IsNullOrEmpty(keywords.LocationCode))
                    query.Where(p => p.StorageLocation.Code.Contains(keywords.LocationCode) || p.StorageLocation.Name.Contains(keywords.LocationCode));
                if (!string.IsNullOrEmpty(keywords.LpnCode))
                    query.Where(p => p.Lpn.Contains(keywords.LpnCode));
                if (!string.IsNullOrEmpty(keywords.StorerCode))
                    query.Where(p => p.StorerCode.Contains(keywords.StorerCode));
                if (!string.IsNullOrEmpty(keywords.ProjectNo))
                    query.Where(p => p.ProjectNo.Contains(keywords.ProjectNo));
                if (!string.IsNullOrEmpty(keywords.ItemCode))
                    query.Where(p => p.Item.Code.Contains(keywords.ItemCode) || p.Item.Name.Contains(keywords.ItemCode));
                if (!string.IsNullOrEmpty(keywords.LotCode))
                    query.Where(p => p.LotCode.Contains(keywords.LotCode));
                // The state keyword is an int, so the row state is cast to int before comparing.
                if (keywords.OnhandState.HasValue)
                    query.Where(p => (int)p.State == keywords.OnhandState.Value);
                // The extended property must match exactly, unlike the substring matches above.
                if (!string.IsNullOrEmpty(keywords.ItemExtProp))
                    query.Where(p => p.ItemExtProp == keywords.ItemExtProp);
            }
            return query;
        }
    }
}
