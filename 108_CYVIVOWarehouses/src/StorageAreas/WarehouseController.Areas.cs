/*
 * Adds lookups for storage areas, routeways and WCS settings to WarehouseController. Each method
 * starts from the base Query<T>() and ends with ToList or FirstOrDefault, so results are loaded
 * when the method returns. The list lookups by code or id return a new empty EntityList for null
 * or empty input, without querying. The single lookups by code return null for an empty code.
 * GetRoutewayIds builds on GetRouteways, so an override of GetRouteways also changes the ids it
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库区与巷道的查询
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 仓库（以分号或逗号分隔的仓库编码，为空时不过滤）内可用的库区，按关键字（编码或名称包含）过滤
        /// </summary>
        public virtual EntityList<StorageArea> GetStorageAreas(string warehouseCodes, string keyword)
        {
            var query = Query<StorageArea>().Where(p => p.State == State.Enable);
            var codes = SplitText(warehouseCodes);
            // SplitText decides the count. With no codes, the warehouse lookup is skipped
            // entirely.
            if (codes.Count > 0)
            {
                // Warehouses whose code is in the split list are loaded first. Their ids are then
                // projected in memory after ToList, giving a plain id list for the area condition.
                var whIds = Query<Warehouse>().Where(p => codes.Contains(p.Code)).ToList().Select(p => p.Id).ToList();
                query.Where(p => whIds.Contains(p.WarehouseId));
            }
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 仓库内可用的库区，按关键字（编码或名称包含）过滤
        /// </summary>
        public virtual EntityList<StorageArea> GetStorageAreas(double warehouseId, string keyword)
        {
            var query = Query<StorageArea>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 按编码取库区（所有仓库）
        /// </summary>
        public virtual EntityList<StorageArea> GetAreaList(List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<StorageArea>();
            // Null or empty codes are dropped and duplicates removed, so ["A01","A01",""] becomes
            // ["A01"] before the query.
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            return Query<StorageArea>().Where(p => distinct.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 按 Id 取库区
        /// </summary>
        public virtual EntityList<StorageArea> GetStorageAreaList(List<double> ids)
        {
            // Same shape as GetAreaList: return early on empty input, then remove duplicate ids
            // before the Contains condition.
            if (ids == null || ids.Count == 0) return new EntityList<StorageArea>();
            var distinct = ids.Distinct().ToList();
            return Query<StorageArea>().Where(p => distinct.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 补货用：仓库内按编码取可用且未冻结的库区
        /// </summary>
        public virtual StorageArea GetEffectiveAreaForReplensh(double warehouseId, string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // All four conditions must hold. The warehouse's own frozen flag is not checked. If
            // more than one area matches, FirstOrDefault returns one of them with no ordering
            // applied.
            return Query<StorageArea>().Where(p => p.WarehouseId == warehouseId && p.Code == code && p.State == State.Enable && !p.IsFrozen).FirstOrDefault();
        }

        /// <summary>
        /// 仓库内库区的可用巷道
        /// </summary>
        public virtual EntityList<Routeway> GetRouteways(double warehouseId, double? areaId)
        {
            var query = Query<Routeway>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable);
            if (areaId.HasValue) query.Where(p => p.AreaId == areaId.Value);
            // Sorted by RoutewayNumber, the integer aisle number, not by Code.
            return query.OrderBy(p => p.RoutewayNumber).ToList();
        }

        /// <summary>
        /// 仓库内库区的可用巷道 Id，按巷道号排序
        /// </summary>
        public virtual List<double> GetRoutewayIds(double warehouseId, double? areaId)
        {
            return GetRouteways(warehouseId, areaId).Select(p => p.Id).ToList();
        }

        /// <summary>
        /// 仓库内按编码取巷道
        /// </summary>
        public virtual Routeway GetRouteway(double warehouseId, string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // Unlike GetRouteways, this has no State condition, so a disabled routeway with this
            // code can be returned.
            return Query<Routeway>().Where(p => p.WarehouseId == warehouseId && p.Code == code).FirstOrDefault();
        }
    
        /// <summary>
        /// 库区的立库配置
        /// </summary>
        public virtual EntityList<StorageAreaWcs> GetStorageAreaWcss(List<double> areaIds)
        {
            if (areaIds == null || areaIds.Count == 0) return new EntityList<StorageAreaWcs>();
            var ids = areaIds.Distinct().ToList();
            // Duplicate area ids are removed first. The query has no State condition on the areas
            // themselves.
            return Query<StorageAreaWcs>().Where(p => ids.Contains(p.StorageAreaId)).ToList();
        }
    }
}
