/*
 * Looks up packing relations by package number: one relation with its view properties loaded, or,
 * for a set of numbers, the matching relations plus every relation whose RootId points at one of
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 包装关系
    /// </summary>
    public class PackingRelationController : DomainController
    {
        /// <summary>
        /// 按包装号取包装关系（含视图属性）
        /// </summary>
        public virtual BatchPackingRelation GetBatchPackingRelation(string packageNo)
        {
            // A null or empty number returns null without running a query.
            if (string.IsNullOrEmpty(packageNo)) return null;
            return this.Query<BatchPackingRelation>().Where(p => p.PackageNo == packageNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按顶层包装号取整棵包装关系：包装号在 rootNos 中的顶层关系，以及顶层是它们的全部下级关系
        /// </summary>
        /// <param name="rootNos">顶层包装号</param>
        /// <param name="elo">热切加载</param>
        public virtual EntityList<PackingRelation> GetRelationByRootNo(List<string> rootNos, EagerLoadOptions elo = null)
        {
            var result = new EntityList<PackingRelation>();
            if (rootNos == null || rootNos.Count == 0) return result;
            // Empty entries and duplicates are dropped before the lookup.
            var nos = rootNos.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            var roots = nos.SplitContains(temp => this.Query<PackingRelation>().Where(p => temp.Contains(p.PackageNo)).ToList());
            var rootIds = roots.Select(p => p.Id).Distinct().ToList();
            // No relation matched any of the numbers, so an empty list is returned.
            if (rootIds.Count == 0) return result;
            // Matching on Id as well as RootId puts the matched relations themselves in the result
            // beside the relations under them; elo is passed through to the load.
            return rootIds.SplitContains(temp => this.Query<PackingRelation>()
                .Where(p => temp.Contains(p.RootId) || temp.Contains(p.Id)).ToList(null, elo));
        }
    }
}
