/*
 * Adds membership queries to WarehouseController: whether a location belongs to a logic area,
 * which locations an area holds, and whether an item is registered for a location.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 逻辑分区库位与专储物料库位的查询
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 库位属于逻辑分区的记录数（0 表示不属于）
        /// </summary>
        public virtual int GetLogicAreaLocationCout(double logicAreaId, double locationId)
        {
            // Counts rather than tests for existence, so a pair stored twice gives 2; only 0 means
            // the location is not a member.
            return Query<LogicAreaLocation>().Where(p => p.LogicAreaId == logicAreaId && p.StorageLocationId == locationId).Count();
        }

        /// <summary>
        /// 逻辑分区的库位；filter 可再加库位条件
        /// </summary>
        public virtual EntityList<StorageLocation> GetLogicAreaLocs(double logicAreaId, Action<IEntityQueryer<StorageLocation>> filter, EagerLoadOptions eagerLoadOptions = null)
        {
            IEntityQueryer<StorageLocation> query = Query<StorageLocation>();
            query.Join<LogicAreaLocation>((l, a) => a.StorageLocationId == l.Id && a.LogicAreaId == logicAreaId);
            // The caller's filter runs after the join and adds conditions to the same query. A
            // null filter is skipped, and every location of the area is returned.
            filter?.Invoke(query);
            return query.ToList(null, eagerLoadOptions);
        }

        /// <summary>
        /// 库位登记的专储物料中该物料的记录数（0 表示不允许存放）
        /// </summary>
        public virtual int GetStorageLocationItemList(double locationId, double itemId)
        {
            return Query<StorageLocationItem>().Where(p => p.StorageLocationId == locationId && p.ItemId == itemId).Count();
        }
    }
}
