/*
 * Builds ordered lists of routeway numbers, rotates them, and sorts storage locations by them.
 * GetRouteList parses a key into a warehouse code and an area code and returns that area's
 * distinct routeway numbers in ascending order. GetWarehouseRoute does the same without an area.
 * GetNewRoutList rotates a list so it starts after the routeway just used.
 * PackassignGetStorageLocation orders locations by their routeway's position in such a list and
 * returns sort records numbered from zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 巷道路线：分配库存时依次轮转的巷道顺序
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 路线键 "Routeway_仓库编码_库区编码" 对应的巷道号，按巷道号排序；键不对或没有巷道时为空数组
        /// </summary>
        public virtual int[] GetRouteList(string routewayKey)
        {
            if (string.IsNullOrEmpty(routewayKey)) return new int[0];
            // Splitting into at most three parts keeps underscores inside the area code:
            // "Routeway_WH1_A_2" gives warehouse "WH1" and area "A_2". Any key that fails a check
            // below returns an empty array, never null.
            var parts = routewayKey.Split(new[] { '_' }, 3);
            // The prefix must match exactly, including case.
            if (parts.Length < 3 || parts[0] != "Routeway") return new int[0];
            var wh = GetWarehouseByCode(parts[1]);
            if (wh == null) return new int[0];
            var areaCode = parts[2];
            var area = Query<StorageArea>().Where(p => p.WarehouseId == wh.Id && p.Code == areaCode).FirstOrDefault();
            if (area == null) return new int[0];
            // Distinct collapses routeways that share a number.
            return GetRouteways(wh.Id, area.Id).Select(p => p.RoutewayNumber).Distinct().OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// 仓库所有巷道的巷道号，按巷道号排序
        /// </summary>
        public virtual int[] GetWarehouseRoute(double warehouseId)
        {
            // Same number handling as GetRouteList, but null is passed instead of an area id.
            return GetRouteways(warehouseId, null).Select(p => p.RoutewayNumber).Distinct().OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// 轮转巷道顺序：巷道号大于刚用过的巷道的排在前面，其余（含刚用过的）排在后面，各自按巷道号排序
        /// </summary>
        public virtual int[] GetNewRoutList(int[] routeList, int actualRouteNo)
        {
            // A null list gives an empty array.
            if (routeList == null) return new int[0];
            // Example: routeList [1,2,3,4] with actualRouteNo 2 gives after [3,4] and before
            // [1,2], so the result is [3,4,1,2], with the just-used routeway last among the lower
            // group. Duplicates in the input are kept.
            var after = routeList.Where(n => n > actualRouteNo).OrderBy(n => n);
            var before = routeList.Where(n => n <= actualRouteNo).OrderBy(n => n);
            return after.Concat(before).ToArray();
        }

        /// <summary>
        /// 按巷道顺序给库位排序：先按巷道在路线上的位置，同巷道内按列（大的先）、层、排、深度；不在路线上的库位排最后
        /// </summary>
        public virtual List<StorageLocationSort> PackassignGetStorageLocation(List<StorageLocation> locations, int[] routeList)
        {
            var result = new List<StorageLocationSort>();
            if (locations == null || locations.Count == 0) return result;
            var routewayIds = locations.Where(p => p.RoutewayId.HasValue).Select(p => p.RoutewayId.Value).Distinct().ToList();
            // One query maps each routeway id to its number; when no location has a routeway, the
            // query is skipped.
            var numbers = routewayIds.Count == 0 ? new Dictionary<double, int>()
                : Query<Routeway>().Where(p => routewayIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id, p => p.RoutewayNumber);
            var order = new Dictionary<int, int>();
            if (routeList != null)
            {
                // Only the first index of a repeated number counts, so [3,1,3] places routeway 3
                // at position 0.
                for (int i = 0; i < routeList.Length; i++)
                    if (!order.ContainsKey(routeList[i])) order.Add(routeList[i], i);
            }
            // A location with no routeway, or a routeway missing from the map, counts as number 0;
            // if 0 is in the route list, it takes that position.
            int RouteNo(StorageLocation loc) => loc.RoutewayId.HasValue && numbers.TryGetValue(loc.RoutewayId.Value, out var n) ? n : 0;
            // A number not in the route list gets int.MaxValue, which puts those locations after
            // every listed routeway.
            int Position(StorageLocation loc) => order.TryGetValue(RouteNo(loc), out var i) ? i : int.MaxValue;
            // Within one position, higher columns come first, then ascending layer, row and depth;
            // OrderBy is stable, so full ties keep their input order.
            var sorted = locations.OrderBy(Position).ThenByDescending(p => p.ColumnNo).ThenBy(p => p.LayerNo).ThenBy(p => p.RowNo).ThenBy(p => p.Depth).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                // SortNo is the zero-based index in this final order; RouteNo repeats the derived
                // number, which is 0 when it could not be resolved.
                result.Add(new StorageLocationSort
                {
                    StorageLocationId = sorted[i].Id,
                    SortNo = i,
                    RouteNo = RouteNo(sorted[i]),
                    IsMaxDeep = sorted[i].IsMaxDepth,
                });
            }
            return result;
        }
    }
}
