/*
 * Answers station and station group lookups. Every GetStationGroups overload starts from enabled
 * groups in one warehouse, adds optional conditions and sorts by Code. GetStationGroupByCode
 * matches regardless of state, and GetStationGroupByTypes can span many warehouses named by code.
 * Empty or null codes return null before any query runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses.Stations
{
    /// <summary>
    /// 站点、站点组的查询
    /// </summary>
    public partial class StationController : DomainController
    {
        /// <summary>
        /// 按编码取站点（各仓库都有时取第一个）
        /// </summary>
        public virtual Station GetStationByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // Ordering by Id makes the choice stable when several warehouses share the code: the
            // lowest Id wins.
            return Query<Station>().Where(p => p.Code == code).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 仓库内按编码取站点
        /// </summary>
        public virtual Station GetStationByCode(double warehouseId, string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return Query<Station>().Where(p => p.WarehouseId == warehouseId && p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 仓库内可用的站点组，按编码排序
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroups(double warehouseId)
        {
            // Loads view properties such as TurnoverBoxModelCode with the groups; the line list is
            // not eagerly loaded here.
            return Query<StationGroup>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable)
                .OrderBy(p => p.Code).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 仓库内某一类型、可放这种周转箱型号（型号为空时不过滤）的可用站点组
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroups(double warehouseId, string turnoverBoxModelCode, StationGroupType type)
        {
            var query = Query<StationGroup>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable && p.StationGroupType == type);
            // A null or empty model code skips this Where call. The condition compares the view
            // property TurnoverBoxModelCode, which comes from TurnoverBoxModel.Code.
            if (!string.IsNullOrEmpty(turnoverBoxModelCode)) query.Where(p => p.TurnoverBoxModelCode == turnoverBoxModelCode);
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 仓库内可放这种周转箱型号（型号为空时不过滤）的可用站点组，按 elo 加载
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroups(double warehouseId, string turnoverBoxModelCode, EagerLoadOptions elo)
        {
            var query = Query<StationGroup>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable);
            if (!string.IsNullOrEmpty(turnoverBoxModelCode)) query.Where(p => p.TurnoverBoxModelCode == turnoverBoxModelCode);
            return query.OrderBy(p => p.Code).ToList(elo);
        }

        /// <summary>
        /// 仓库内给定编码中的可用站点组，按周转箱型号与关键字（编码或名称包含）过滤，为空的不过滤
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroups(double warehouseId, List<string> codes, string turnoverBoxModelCode, string keyword)
        {
            var query = Query<StationGroup>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable);
            if (codes != null && codes.Count > 0)
            {
                // Drops duplicates before building the Contains condition, e.g. ["G1", "G1", "G2"]
                // becomes ["G1", "G2"]. A null or empty list adds no code condition.
                var distinct = codes.Distinct().ToList();
                query.Where(p => distinct.Contains(p.Code));
            }
            if (!string.IsNullOrEmpty(turnoverBoxModelCode)) query.Where(p => p.TurnoverBoxModelCode == turnoverBoxModelCode);
            // The keyword is a substring test on either Code or Name, e.g. "A1" matches the codes
            // "A1" and "ZA12".
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 仓库内可用的站点组，由调用方再加条件
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroups(double warehouseId, Action<IEntityQueryer<StationGroup>> queryAction)
        {
            var query = Query<StationGroup>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable);
            // queryAction receives the same queryer before ordering. It may be null, in which case
            // only the warehouse and state conditions remain.
            queryAction?.Invoke(query);
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 仓库内按编码取站点组
        /// </summary>
        public virtual StationGroup GetStationGroupByCode(string code, double warehouseId)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // Unlike the GetStationGroups overloads, this does not require State.Enable.
            return Query<StationGroup>().Where(p => p.WarehouseId == warehouseId && p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 仓库（以分号或逗号分隔的仓库编码，为空时不过滤）内给定类型（为空时不过滤）的可用站点组，按关键字（编码或名称包含）过滤
        /// </summary>
        public virtual EntityList<StationGroup> GetStationGroupByTypes(string warehouseCodes, List<StationGroupType> types, string keyword)
        {
            var query = Query<StationGroup>().Where(p => p.State == State.Enable);
            // Splits on ASCII and full-width semicolons and commas, then trims and dedupes, e.g.
            // "WH1；WH2, WH1" gives ["WH1", "WH2"]. Null or whitespace gives an empty list and no
            // warehouse condition.
            var codes = string.IsNullOrWhiteSpace(warehouseCodes) ? new List<string>()
                : warehouseCodes.Split(new[] { ';', ',', '；', '，' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Distinct().ToList();
            if (codes.Count > 0)
            {
                // Codes are resolved to warehouse ids in a separate query, because groups store
                // WarehouseId rather than a code. ToList runs that query before the ids are
                // projected in memory.
                var whIds = Query<Warehouse>().Where(p => codes.Contains(p.Code)).ToList().Select(p => p.Id).ToList();
                query.Where(p => whIds.Contains(p.WarehouseId));
            }
            if (types != null && types.Count > 0)
            {
                var distinct = types.Distinct().ToList();
                query.Where(p => distinct.Contains(p.StationGroupType));
            }
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }
    }
}
