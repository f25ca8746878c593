/*
 * Reads routing BOMs. It finds the BOM headers that match a product, routing version and process
 * segment, then loads their detail lines with view properties. It can also tell whether any detail
 * line points at a given work step.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.Routings.RoutingBoms
{
    /// <summary>
    /// 工序BOM
    /// </summary>
    public class RoutingBomController : DomainController
    {
        /// <summary>
        /// 取产品在工艺路线版本（及工段）下的工序BOM明细；工段为空时取未分工段的工序BOM
        /// </summary>
        public virtual EntityList<RoutingBomDetail> GetRoutingBomDetails(double productId, double versionId, double? processSegmentId)
        {
            // Headers are materialised first and only their ids are kept. The ids then act as an
            // IN-list filter on the detail query. The segment is compared with equality on a
            // nullable id.
            var bomIds = Query<RoutingBom>()
                .Where(p => p.ProductId == productId && p.VersionId == versionId && p.ProcessSegmentId == processSegmentId)
                .ToList()
                .Select(p => p.Id)
                .ToList();
            // Returning early skips a detail query with an empty id list, and callers still get an
            // empty, non-null list.
            if (!bomIds.Any()) return new EntityList<RoutingBomDetail>();
            return Query<RoutingBomDetail>()
                .Where(p => bomIds.Contains(p.RoutingBomId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工步是否被工序BOM明细引用
        /// </summary>
        public virtual bool IsRoutingBomDetailHasStep(double workStepId)
        {
            return Query<RoutingBomDetail>().Where(p => p.WorkStepId == workStepId).Count() > 0;
        }
    }
}
