/*
 * Reads the operation settings stored for storage locations and storage areas, and uses them to
 * filter locations. The list readers take id lists, drop duplicates and return an empty list for
 * null or empty input; the single readers return the first matching record or null. The area
 * detail reader eager-loads both transit locations, and the up and down transit readers build on
 * it. The pick-process filter starts from a warehouse's enabled non-pick locations and keeps those
 * whose location operation record has the requested PickProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位、库区的作业设置
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 库位的作业设置
        /// </summary>
        public virtual EntityList<StorageLocationOperation> GetStorageLocationOperations(List<double> locationIds)
        {
            // Null or empty input returns a new empty list without querying.
            if (locationIds == null || locationIds.Count == 0) return new EntityList<StorageLocationOperation>();
            var ids = locationIds.Distinct().ToList();
            return Query<StorageLocationOperation>().Where(p => ids.Contains(p.StorageLocationId)).ToList();
        }

        /// <summary>
        /// 一个库位的作业设置，没有时为 null
        /// </summary>
        public virtual StorageLocationOperation GetStorageLocationOperation(double locationId)
        {
            // If several records exist for one location, only the first is returned.
            return Query<StorageLocationOperation>().Where(p => p.StorageLocationId == locationId).FirstOrDefault();
        }

        /// <summary>
        /// 库区的作业设置
        /// </summary>
        public virtual EntityList<StorageAreaOperation> GetStorageAreaOperations(List<double> areaIds)
        {
            if (areaIds == null || areaIds.Count == 0) return new EntityList<StorageAreaOperation>();
            var ids = areaIds.Distinct().ToList();
            return Query<StorageAreaOperation>().Where(p => ids.Contains(p.StorageAreaId)).ToList();
        }

        /// <summary>
        /// 仓库内所有库区的作业设置
        /// </summary>
        public virtual EntityList<StorageAreaOperation> GetStorageAreaOperationsByWhId(double warehouseId)
        {
            // Areas are materialized first and their ids collected; a warehouse with no areas
            // gives an empty id list, which GetStorageAreaOperations turns into an empty result.
            var areaIds = Query<StorageArea>().Where(p => p.WarehouseId == warehouseId).ToList().Select(p => p.Id).ToList();
            return GetStorageAreaOperations(areaIds);
        }

        /// <summary>
        /// 一个库区的作业设置（一并加载上架、下架过渡库位），没有时为 null
        /// </summary>
        public virtual StorageAreaOperation GetStorageAreaOperationDetail(double areaId)
        {
            // Both transit locations are eager-loaded with the operation, so the two getters below
            // read them from this one object.
            return Query<StorageAreaOperation>().Where(p => p.StorageAreaId == areaId)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(StorageAreaOperation.UpTransitLocationProperty).LoadWith(StorageAreaOperation.DownTransitLocationProperty));
        }

        /// <summary>
        /// 库区的上架过渡库位，没有时为 null
        /// </summary>
        public virtual StorageLocation GetUpTransitLocation(double areaId)
        {
            var op = GetStorageAreaOperationDetail(areaId);
            // Returns null when the area has no operation record or the record has no up transit
            // id; otherwise returns the location loaded with it.
            return op?.UpTransitLocationId == null ? null : op.UpTransitLocation;
        }

        /// <summary>
        /// 库区的下架过渡库位，没有时为 null
        /// </summary>
        public virtual StorageLocation GetDownTransitLocation(double areaId)
        {
            var op = GetStorageAreaOperationDetail(areaId);
            // Same rule as the up transit getter, using the down transit id.
            return op?.DownTransitLocationId == null ? null : op.DownTransitLocation;
        }

        /// <summary>
        /// 仓库内某种拣货处理方式的可用非拣货库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableNotPickStorageLocations(double warehouseId, PickProcessType pickProcessType)
        {
            // The single-argument overload supplies the base set; when that set is empty it is
            // returned as is and the operation query is skipped.
            var locs = GetEnableNotPickStorageLocations(warehouseId);
            if (locs.Count == 0) return locs;
            // The HashSet holds the ids of locations whose operation has this PickProcess; a
            // location with no operation record never enters it and is dropped.
            var opLocIds = new HashSet<double>(GetStorageLocationOperations(locs.Select(p => p.Id).ToList())
                .Where(p => p.PickProcess == pickProcessType).Select(p => p.StorageLocationId));
            // The base list's order is kept: base [L1,L2,L3] with matching records for L3 and L1
            // yields [L1,L3].
            return new EntityList<StorageLocation>(locs.Where(p => opLocIds.Contains(p.Id)));
        }
    }
}
