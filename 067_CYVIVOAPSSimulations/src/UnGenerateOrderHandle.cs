/*
 * Reverses order generation for planned tasks. UnGenerateProductOrder takes the tasks with a
 * first-level order detail, finds product orders whose BottleneckPlanNo matches their plan
 * numbers, deletes relation rows for those orders and the tasks' own order IDs, and then deletes
 * the found orders. ValidateUnGenerate asks UnGenerateOrderController for blocking orders and
 * turns each into an error on the matching task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
namespace CYVIVO.APS.Simulations
{
    public class UnGenerateOrderHandle : DomainController
    {
        public virtual void UnGenerateProductOrder(List<ProductionTask> taskList)
        {
            // An empty list returns before any query or delete.
            if (taskList.Count == 0) return;
            var firtLevelTask = taskList.Where(p => p.ActiveDetails.Any(q => q.OrderType == ProductOrderType.FirstLevelOrder)).ToList();
            var tempNoList = firtLevelTask.Select(p => p.PlanNo).Distinct().ToList();
            // Looks up order IDs through DataProcessEx.SplitContains, with a Contains query on
            // BottleneckPlanNo over the plan numbers.
            var firstLevelOrderIds = DataProcessEx.SplitContains(tempNoList, tempNoList1 => DB.Query<ProductOrder>().Where(p => tempNoList1.Contains(p.BottleneckPlanNo)).Select(p => p.Id)
                .ToList<double>(null).ToList());
            // Union drops duplicate IDs; relations are removed for both sources, but only the
            // looked-up orders are deleted below.
            var productOrderIds = firstLevelOrderIds.Union(firtLevelTask.SelectMany(p => p.ProductOrderIds));
            // Relation rows go first so none is left pointing at an order removed in the next
            // step.
            productOrderIds.SplitDataExecute(tempIdList =>
            {
                DB.Delete<ProductOrderRelation>().Where(p => tempIdList.Contains(p.ProductOrderId)).Execute();
            });
            firstLevelOrderIds.SplitDataExecute(tempIdList =>
            {
                DB.Delete<ProductOrder>().Where(p => tempIdList.Contains(p.Id)).Execute();
            });
        }
        [IgnoreProxy]
        public virtual List<PlanTaskError> ValidateUnGenerate(List<ProductionTask> taskList)
        {
            // Keyed by PlanNo, so ToDictionary throws if two first-level tasks share a plan
            // number.
            var firtLevelTask = taskList.Where(p => p.ActiveDetails.Any(q => q.OrderType == ProductOrderType.FirstLevelOrder)).ToDictionary(p => p.PlanNo, p => p.ID);
            var tempNoList = firtLevelTask.Select(p => p.Key).Distinct().ToList();
            var returnResult = new List<PlanTaskError>();
            var unGenerateController = AppRuntime.Service.Resolve<UnGenerateOrderController>();
            // First check: orders whose status is not un-generated block cancelling.
            var errorList =
                unGenerateController.ValidateGenerateOrder(tempNoList)
                    .Where(p => !string.IsNullOrEmpty(p.BottleneckPlanNo))
                    .Select(p => p.BottleneckPlanNo)
                    .Distinct().ToList();
            foreach (var error in errorList)
            {
                // The indexer expects each returned plan number to belong to one of the tasks; a
                // missing key throws.
                returnResult.Add(new PlanTaskError(firtLevelTask[error], "计划任务对应的前后工序生产订单的状态不是未生成状态，不能取消下达！"));
            }

            // Second check: split or merged orders; a task failing both checks gets two errors.
            errorList =
                unGenerateController.ValidateOrder(tempNoList)
                    .Where(p => !string.IsNullOrEmpty(p.BottleneckPlanNo))
                    .Select(p => p.BottleneckPlanNo)
                    .Distinct().ToList();
            foreach (var error in errorList)
            {
                returnResult.Add(new PlanTaskError(firtLevelTask[error], "计划任务对应的前后工序生产订单已经被拆分或合并，不能取消下达！"));
            }
            return returnResult;
        }
    }
}
