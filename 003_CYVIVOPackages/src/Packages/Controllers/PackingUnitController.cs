/*
 * Looks up packing units by code, cleaning the input list before it reaches the query.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Packages.Packages
{
    /// <summary>
    /// 包装单位控制器
    /// </summary>
    public class PackingUnitController : DomainController
    {
        /// <summary>
        /// 按编码获取包装单位
        /// </summary>
        public virtual EntityList<PackingUnit> GetPackingUnitsByCodes(List<string> codes)
        {
            // Null becomes an empty list, and empty codes and duplicates drop out, so ["A", null,
            // "", "A", "B"] becomes ["A", "B"].
            var temps = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            // With no code left, returns an empty list without querying.
            if (temps.Count == 0) return new EntityList<PackingUnit>();
            return temps.SplitContains(ids => Query<PackingUnit>().Where(p => ids.Contains(p.Code)).ToList());
        }
    }
}
