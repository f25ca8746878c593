/*
 * Lists the storage locations and activated station groups that a map move can pick as its target,
 * scoped by the warehouse in the model and ordered by code.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;

namespace CYVIVO.WCS.WcsMap
{
    public partial class WcsMapController
    {
        /// <summary>
        /// 地图移库可选的目标库位：同仓库同库区、未冻结、未锁定、不是来源库位；
        /// 按行/层/列/深（有值时）、编码关键字（模糊）和 Id（有值时）过滤
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationsForMapMove(TargetLocationViewModel model, string keyword, double? id = null)
        {
            // Excludes the source location, frozen locations, and any location under an inbound,
            // outbound or count lock.
            var q = this.Query<StorageLocation>().Where(p => p.WarehouseId == model.WarehouseId && p.AreaId == model.AreaId
                && p.IsFrozen == false && p.IsInLock == false && p.IsOutLock == false && p.IsCountLock == false
                && p.Id != model.FromLocationId);
            if (model.RowNo.HasValue) q.Where(p => p.RowNo == model.RowNo.Value);
            if (model.LayerNo.HasValue) q.Where(p => p.LayerNo == model.LayerNo.Value);
            if (model.ColumnNo.HasValue) q.Where(p => p.ColumnNo == model.ColumnNo.Value);
            if (model.Depth.HasValue) q.Where(p => p.Depth == model.Depth.Value);
            if (id.HasValue) q.Where(p => p.Id == id.Value);
            if (!string.IsNullOrEmpty(keyword)) q.Where(p => p.Code.Contains(keyword));
            // Materializes the query as a list ordered by code, which is empty when nothing
            // matches.
            return q.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 地图移库可选的目标站台组：同仓库、启用；按编码/名称关键字（模糊）和 Id（有值时）过滤
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroupsForMapMove(TargetLocationViewModel model, string keyword, double? id = null)
        {
            // Station groups are bounded only by warehouse and activated state, not by area or
            // source.
            var q = this.Query<StationGroup>().Where(p => p.WarehouseId == model.WarehouseId && p.State == State.Activated);
            if (id.HasValue) q.Where(p => p.Id == id.Value);
            // The keyword matches either code or name, whereas locations match on code only.
            if (!string.IsNullOrEmpty(keyword)) q.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return q.OrderBy(p => p.Code).ToList();
        }
    }
}
