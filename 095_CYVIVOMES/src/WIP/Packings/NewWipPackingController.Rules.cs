/*
 * Returns the work order package rule details that are assigned to one packing process.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.WIP.Packings
{
    public partial class NewWipPackingController
    {
        /// <summary>
        /// 工单中分派给该工序包装的规则明细（多工序包装时各工序只包自己的层级）
        /// </summary>
        public virtual List<WorkOrderPackageRuleDetail> GetWoPackageRuleDetailOfProcess(double workOrderId, double processId)
        {
            // Process links are filtered by process only and the work order filter below narrows
            // them. No links yield an empty list.
            var detailIds = Query<WorkOrderProcessPackingUnit>().Where(p => p.ProcessId == processId).ToList().Select(p => p.PackageRuleDetailId).ToList();
            // View properties are eager-loaded together with the details.
            return Query<WorkOrderPackageRuleDetail>().Where(p => p.WorkOrderId == workOrderId && detailIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()).ToList();
        }
    }
}
