/*
 * Looks up work areas in the Enable state within one warehouse for replenishment. The first method
 * finds one by exact code, and the second lists them filtered by keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 工作区的查询
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 补货用：仓库内按编码取可用的工作区，没有时为 null
        /// </summary>
        public virtual WorkArea GetEffectiveWorkAreaForReplensh(double warehouseId, string code)
        {
            // An empty or null code gives null without a query. Otherwise the first match by
            // warehouse, exact code and Enable state is returned.
            if (string.IsNullOrEmpty(code)) return null;
            return Query<WorkArea>().Where(p => p.WarehouseId == warehouseId && p.Code == code && p.State == State.Enable).FirstOrDefault();
        }

        /// <summary>
        /// 补货用：仓库内可用的工作区，按关键字（编码或名称包含）过滤
        /// </summary>
        public virtual EntityList<WorkArea> GetWorkAreasForReplenish(double warehouseId, string keyword)
        {
            // The warehouse and the Enable state are always required. The keyword matches either
            // Code or Name by substring.
            var query = Query<WorkArea>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }
    }
}
