/*
 * Looks up a work order's package rule details by packing unit and by level. Levels are ordered in
 * memory by the value GetIndex returns.
 */
using System.Linq;
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.Packages;

namespace CYVIVO.MES.WIP.Packings
{
    /// <summary>
    /// 工单包装规则：按包装单位取规则明细、其内一层与最外层的规则明细（层级按明细顺序从内到外）
    /// </summary>
    public class WipPackingController : DomainController
    {
        /// <summary>
        /// 工单中该包装单位的规则明细
        /// </summary>
        public virtual WorkOrderPackageRuleDetail GetPackageRuleDetail(PackingUnit packingUnit, WorkOrder workOrder)
        {
            // If the unit appears more than once, the first row returned is used. The method
            // returns null when the unit is not in the work order.
            return Query<WorkOrderPackageRuleDetail>().Where(p => p.WorkOrderId == workOrder.Id && p.PackageUnitId == packingUnit.Id).FirstOrDefault();
        }

        /// <summary>
        /// 工单中该包装单位内一层的规则明细
        /// </summary>
        public virtual WorkOrderPackageRuleDetail GetInnerPackageRuleDetail(PackingUnit packingUnit, WorkOrder workOrder)
        {
            // Sorting happens after ToList because GetIndex is a method called on the loaded
            // details.
            var details = Query<WorkOrderPackageRuleDetail>().Where(p => p.WorkOrderId == workOrder.Id).ToList().OrderBy(p => p.GetIndex()).ToList();
            var current = details.FirstOrDefault(p => p.PackageUnitId == packingUnit.Id);
            // Picks the detail with the highest index below the current one. With indexes 1, 2, 3
            // and current 3, it returns 2; the unit with index 1, or an unknown unit, gives null.
            return current == null ? null : details.LastOrDefault(p => p.GetIndex() < current.GetIndex());
        }

        /// <summary>
        /// 工单最外层的规则明细
        /// </summary>
        public virtual WorkOrderPackageRuleDetail GetTopOuterPackageRuleDetail(WorkOrder workOrder)
        {
            // The highest GetIndex wins, and a work order without details gives null.
            return Query<WorkOrderPackageRuleDetail>().Where(p => p.WorkOrderId == workOrder.Id).ToList().OrderByDescending(p => p.GetIndex()).FirstOrDefault();
        }
    }
}
