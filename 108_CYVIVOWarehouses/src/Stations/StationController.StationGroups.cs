/*
 * Adds to StationController a lookup of enabled outbound and picking station groups across several
 * warehouses. It eagerly loads the view properties and each group's line list.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses.Stations
{
    public partial class StationController
    {
        /// <summary>
        /// 仓库内可用的出库站台组与拣选站台组（含站台组明细及站台）。
        /// codes 为调用方的分配依据（单据号/批次），站台组按仓库配置，不按其过滤；仓库为空时返回空列表
        /// </summary>
        public virtual EntityList<StationGroup> GetOutAndPickingStationGroups(List<double> warehouseIds, List<string> codes)
        {
            if (warehouseIds == null || warehouseIds.Count == 0) return new EntityList<StationGroup>();
            // Removes duplicate ids before the Contains filter, e.g. [3, 3, 5] becomes [3, 5].
            var whIds = warehouseIds.Distinct().ToList();
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            // Loads StationGroupLineList together with the groups rather than on first access.
            elo.LoadWith(StationGroup.StationGroupLineListProperty);
            return Query<StationGroup>().Where(p => p.State == State.Enable && whIds.Contains(p.WarehouseId)
                && (p.StationGroupType == StationGroupType.Out || p.StationGroupType == StationGroupType.PickingStation))
                .OrderBy(p => p.Code).ToList(null, elo);
        }
    }
}
