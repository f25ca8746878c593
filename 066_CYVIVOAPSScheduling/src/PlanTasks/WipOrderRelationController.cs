/*
 * Finds, for a set of work order numbers, the production order codes they belong to. It follows
 * each plan task detail's work order back through its process tech order to the production order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.Services;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using CYVIVO.APS.Common.AdvancePlans;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.Kitting.AlgorithmTemplates;
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.APS.ProductionOrders;
    using CYVIVO.Common;
    using CYVIVO.Core.Common;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Query;
    using CYVIVO.EventMessages.APS.PlanTasks;
    using CYVIVO.Items;
    using CYVIVO.Items.ProductBoms;
    using CYVIVO.MetaModel;
    using CYVIVO.Services;

    /// <summary>
    /// 工单与生产令号关系控制器
    /// </summary>
    public class WipOrderRelationController : DomainController, IWipOrderRelation
    {
        /// <summary>
        /// 根据工单号获取对应的生产令号
        /// </summary>
        /// <param name="woNos">工单号集合</param>
        /// <returns></returns>
        public List<WipOrderInfo> GetWipOrderRelations(List<string> woNos)
        {
            // DataProcessEx.SplitContains calls the lambda with a list of work order numbers
            // (tmpNos), and its WipOrderInfo rows form the result.
            var result = DataProcessEx.SplitContains<WipOrderInfo, string>(woNos, tmpNos =>
            {
                // All joins are inner joins, so a work order yields rows only when the production
                // order, process tech order, detail and plan task all exist. Distinct folds
                // repeated pairs: three details of one work order on one production order give one
                // row. A work order on two production orders gives two rows.
                var infos = Query<ProductOrder>()
                    .Join<ProcessTechOrder>((a, b) => a.Id == b.ProductOrderId)
                    .Join<ProcessTechOrder, PlanTaskDetail>((b, c) => b.Id == c.ProcessTechTaskId)
                    .Join<PlanTaskDetail, PlanTask>((c, d) => c.PlanTaskId == d.Id)
                    .Where<PlanTaskDetail>((a, c) => tmpNos.Contains(c.WorkOrder))
                    .Select<PlanTaskDetail>((a, c) => new { WoNo = c.WorkOrder, OrderCode = a.Code })
                    .Distinct()
                    .ToList<WipOrderInfo>(null)
                    .ToList();
                return infos;
            });
            return result;
        }
    }
}
