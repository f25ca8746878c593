/*
 * Sets and checks the inbound, outbound and count locks on storage locations. The single-location
 * update and the coordinate-based update both load StorageLocation entities, pass each one through
 * ApplyLock, and then hand them to RF.Save. ApplyLock turns the overlapping nullable flags into
 * IsInLock, IsOutLock and IsCountLock. The batch method and the automated-storage method instead
 * issue DB.Update statements filtered by id, without loading entities. ValidLocationIsLock throws
 * when any given location holds any of the three locks, and GetDepthLocationByLocation finds the
 * location one depth step shallower in the same routeway, row, layer and column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位的入库、出库、盘点锁
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 改一个库位的锁；为 null 的不改。isSharedLock 同时设入库与出库锁，isLockPut/isLockPick 分别是入库锁与出库锁的另一种写法
        /// </summary>
        public virtual void UpdateLocationLock(double locationId, bool? isInLock = null, bool? isOutLock = null, bool? isCountLock = null,
            bool? isSharedLock = null, bool? isLockPick = null, bool? isLockPut = null)
        {
            var loc = Query<StorageLocation>().Where(p => p.Id == locationId).FirstOrDefault();
            // An unknown id is ignored silently, so a caller cannot tell a missing location from a
            // successful update.
            if (loc == null) return;
            // Flags left null keep the location's current values; ApplyLock decides which flag
            // wins when several set the same lock.
            ApplyLock(loc, isInLock, isOutLock, isCountLock, isSharedLock, isLockPick, isLockPut);
            RF.Save(loc);
        }

        /// <summary>
        /// 按巷道与排、层、列、深度找到同组的库位并改它的锁（立体库深位联动）；找不到时不做什么
        /// </summary>
        public virtual void UpdateLocationLock(double? routewayId, int rowNo, int layerNo, int columnNo, int depth,
            bool? isInLock = null, bool? isOutLock = null, bool? isCountLock = null,
            bool? isSharedLock = null, bool? isLockPick = null, bool? isLockPut = null, bool? isLock = null)
        {
            // isLock 同 isSharedLock：入库与出库锁一起改
            isSharedLock ??= isLock;
            // Nothing happens without a routeway or with a negative depth; row, layer and column
            // are not range-checked.
            if (!routewayId.HasValue || depth < 0) return;
            var rid = routewayId.Value;
            // Every location that matches all five coordinates is taken, so several records on the
            // same slot are changed together.
            var locs = Query<StorageLocation>().Where(p => p.RoutewayId == rid && p.RowNo == rowNo && p.LayerNo == layerNo && p.ColumnNo == columnNo && p.Depth == depth).ToList();
            foreach (var loc in locs)
            {
                ApplyLock(loc, isInLock, isOutLock, isCountLock, isSharedLock, isLockPick, isLockPut);
            }
            // The save is skipped when no slot matched.
            if (locs.Count > 0) RF.Save(locs);
        }

        /// <summary>
        /// Order matters here: the shared flag is applied first, so a specific flag overrides it.
        /// For example, isSharedLock=true with isOutLock=false leaves IsInLock true and IsOutLock
        /// false. When both synonyms are given, the later one wins: isLockPut over isInLock, and
        /// isLockPick over isOutLock.
        /// </summary>
        private static void ApplyLock(StorageLocation loc, bool? isInLock, bool? isOutLock, bool? isCountLock, bool? isSharedLock, bool? isLockPick, bool? isLockPut)
        {
            if (isSharedLock.HasValue)
            {
                loc.IsInLock = isSharedLock.Value;
                loc.IsOutLock = isSharedLock.Value;
            }
            if (isInLock.HasValue) loc.IsInLock = isInLock.Value;
            if (isLockPut.HasValue) loc.IsInLock = isLockPut.Value;
            if (isOutLock.HasValue) loc.IsOutLock = isOutLock.Value;
            if (isLockPick.HasValue) loc.IsOutLock = isLockPick.Value;
            // The count lock has no shared or alias flag and changes only through isCountLock.
            if (isCountLock.HasValue) loc.IsCountLock = isCountLock.Value;
        }

        /// <summary>
        /// 批量改库位的锁；为 null 的不改
        /// </summary>
        public virtual void BatchUpdateLocationLock(List<double> locationIds, bool? isInLock = null, bool? isOutLock = null, bool? isCountLock = null)
        {
            // A null or empty id list does nothing; duplicates are removed so each id appears once
            // in the Contains filter.
            if (locationIds == null || locationIds.Count == 0) return;
            var ids = locationIds.Distinct().ToList();
            // Each non-null flag runs its own update over the same id set, so passing all three
            // flags runs three statements.
            if (isInLock.HasValue) DB.Update<StorageLocation>().Set(p => p.IsInLock, isInLock.Value).Where(p => ids.Contains(p.Id)).Execute();
            if (isOutLock.HasValue) DB.Update<StorageLocation>().Set(p => p.IsOutLock, isOutLock.Value).Where(p => ids.Contains(p.Id)).Execute();
            if (isCountLock.HasValue) DB.Update<StorageLocation>().Set(p => p.IsCountLock, isCountLock.Value).Where(p => ids.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 自动化库位的出库锁：只改给出的库位中的自动化库位
        /// </summary>
        public virtual void UpdateIsAutoMatedLocationOutLock(List<double> locationIds, bool isLock)
        {
            if (locationIds == null || locationIds.Count == 0) return;
            var ids = locationIds.Distinct().ToList();
            // Because of the IsAutomatedStorage condition, ids of non-automated locations are
            // skipped silently rather than rejected.
            DB.Update<StorageLocation>().Set(p => p.IsOutLock, isLock).Where(p => ids.Contains(p.Id) && p.IsAutomatedStorage).Execute();
        }

        /// <summary>
        /// 库位有入库、出库或盘点锁时不能操作
        /// </summary>
        public virtual void ValidLocationIsLock(List<double> locationIds)
        {
            // The codes of all locked locations are collected, so one exception lists them all,
            // comma separated, e.g. "A-01,A-02".
            var locked = GetStorageLocations(locationIds).Where(p => p.IsInLock || p.IsOutLock || p.IsCountLock).Select(p => p.Code).ToList();
            if (locked.Count > 0) throw new ValidationException("库位[{0}]已锁定，不能操作".L10nFormat(string.Join(",", locked)));
        }

        /// <summary>
        /// 同巷道、同排层列、深度小一位的库位（深位库位前面的那个）；没有时为 null
        /// </summary>
        public virtual StorageLocation GetDepthLocationByLocation(StorageLocation location)
        {
            if (location == null || !location.RoutewayId.HasValue) return null;
            var rid = location.RoutewayId.Value;
            // The sought depth is one less than this location's: a location at depth 2 looks for
            // depth 1 in the same routeway, row, layer and column.
            int row = location.RowNo, layer = location.LayerNo, col = location.ColumnNo, depth = location.Depth - 1;
            // Returns the first match, or null when no location exists at that slot.
            return Query<StorageLocation>().Where(p => p.RoutewayId == rid && p.RowNo == row && p.LayerNo == layer && p.ColumnNo == col && p.Depth == depth).FirstOrDefault();
        }
    }
}
