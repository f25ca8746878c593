/*
 * Provides two lookups for putaway and cross-dock work on lot/LPN stock. The first picks one
 * positive-quantity row for an item and lot, preferring a row that is not at the given location.
 * The second passes its filters unchanged to the general dimension query GetLotLpnOnhands in the
 * main part of this controller.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 上架校验用：按物料、批次与 LPN（param.Lpn）查 LPN 的在库库存，
        /// 优先返回不在该库位上的一行（用于判断 LPN 是否还在别的库位有库存），否则返回该库位上的一行
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhandByWorkFeed(double storageLocationId, double itemId, string lotCode, InvOptionalParam param)
        {
            // There is no location or warehouse condition here; storageLocationId only decides
            // which of the matching rows is returned.
            var query = Query<LotLpnOnhand>().Where(p => p.ItemId == itemId && p.LotCode == lotCode && p.Qty > 0);
            if (param != null)
            {
                if (param.Lpn != null) query.Where(p => p.Lpn == param.Lpn);
                if (!param.IsIgnoreItemExtProp && param.ItemExtProp != null) query.Where(p => p.ItemExtProp == param.ItemExtProp);
            }
            var rows = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Example: matching rows at locations 5 and 8 with storageLocationId 5 return the row
            // at 8, rows only at 5 return a row at 5, and no rows return null.
            return rows.FirstOrDefault(p => p.StorageLocationId != storageLocationId) ?? rows.FirstOrDefault();
        }

        /// <summary>
        /// 越库分配用：按仓库、物料、货主、项目、任务、库存状态、扩展属性等条件查询库存（同 GetLotLpnOnhands 的条件）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetCrossLotLpnOnhands(double? warehouseId, double? storageAreaId = null, double? storageLocationId = null,
            double? itemId = null, double? lotId = null, string storerCode = null, string lpn = null, string projectNo = null, string taskNo = null,
            bool waveFilterOccupied = false, OnhandState? onhandState = null, string itemExtProp = null, string lotCode = null, string itemExtPropName = null)
        {
            return GetLotLpnOnhands(warehouseId, storageAreaId, storageLocationId, itemId, lotId, storerCode, lpn, projectNo, taskNo,
                waveFilterOccupied, onhandState, itemExtProp, lotCode, itemExtPropName);
        }
    }
}
