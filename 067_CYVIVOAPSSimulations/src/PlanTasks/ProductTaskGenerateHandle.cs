/*
 * Generates production tasks from waiting tech orders in two passes, then withdraws tasks tied to
 * production orders that have a failed tech order. Orders marked Y go through
 * GenMoldingProductTask and the rest through GenProductTask; both get the inherited shared data,
 * and their tasks are appended to ProductionTaskList. FinalVerification then runs a cascade.
 * ExcludeProductOrder walks the affected production orders, and ExcludeProductionTask annotates
 * their succeeded tech orders and removes the tasks that touch them. Any other production order
 * sharing a removed task is handled in turn.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Scheduling.PlanTasks;
using System.Linq;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Simulations.PlanTasks
{
    public class ProductTaskGenerateHandle : BaseGenerateProductTask {

        /// <summary>
        /// Holds the production order ids already handled in the current run. It is cleared at the
        /// start of each GenerateProductTask call and checked before each order is processed, which
        /// keeps the recursion from revisiting an order.
        /// </summary>
        List<double> ErrorProductOrderIdList { get; set; } = new List<double>();

        public override List<CYVIVO.APS.Common.Schedulings.ProductionTask> GenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderViewModelList) {
            ErrorProductOrderIdList.Clear(); // 记录错误的生产订单
            // Takes only Wait orders marked Y. Those with a resource group come first, because
            // true sorts above false when descending; ties are ordered by earliest required
            // delivery.
            var genTechOrderList = unPTOrderViewModelList.Where(p => (p.GenerateStatus == GenerateStatus.Wait
                                                                     && p.AlgorithmMarking == AlgorithmMarking.Y)).
                                                      OrderByDescending(p => p.ResourceGroupId != null).
                                                      ThenBy(p => p.RequireDelivery).ToList();

            var tool = new GenMoldingProductTask() {
                Sim = this.Sim,
                SubResourceBarList = this.SubResourceBarList,
                MouldViewModelList = this.MouldViewModelList,
                MouldResourceList = this.MouldResourceList,
                ResGroupDetailList = this.ResGroupDetailList,
            };
            var list = tool.GenerateProductTask(genTechOrderList);
            ProductionTaskList.AddRange(list);

            // Takes the remaining Wait orders not marked Y, ordered by required delivery alone.
            var genTechOrderList_0 = unPTOrderViewModelList.Where(p => (p.GenerateStatus == GenerateStatus.Wait
                                                                       && p.AlgorithmMarking != AlgorithmMarking.Y)).
                                                            OrderBy(p => p.RequireDelivery).ToList();
            var tool_0 = new GenProductTask() {
                Sim = this.Sim,
                ResGroupDetailList = this.ResGroupDetailList,
            };
            var list_0 = tool_0.GenerateProductTask(genTechOrderList_0);
            ProductionTaskList.AddRange(list_0);

            // 最终验证数据
            FinalVerification(unPTOrderViewModelList);

            return ProductionTaskList;
        }

        /// <summary>
        /// Reads the statuses as they stand after both generators ran. Every production order
        /// owning at least one Failed tech order seeds the cascade with an empty message.
        /// </summary>
        protected virtual void FinalVerification(List<UnProcessTechOrderViewModel> unPTOrderViewModelList) {
            // 工艺单数量较多时，额外存储生产订单对应的工艺单ViewModel，加快系统运行速度
            var unPTOrderViewModelDic = new Dictionary<double, List<UnProcessTechOrderViewModel>>();
            // GroupBy yields distinct keys, so Add never meets a duplicate.
            unPTOrderViewModelList.GroupBy(p => p.ProductOrderId).
                                   ForEach(p => unPTOrderViewModelDic.Add(p.Key, p.ToList()));

            // 获取受影响的有效生产订单Id列表
            var productOrderIdList = unPTOrderViewModelList.Where(p => p.GenerateStatus == GenerateStatus.Failed).
                                                            Select(p => p.ProductOrderId).Distinct().ToList();

            // 排除所有受依赖工艺单影响的生产订单相关的生产任务数据
            ExcludeProductOrder(productOrderIdList, unPTOrderViewModelDic, string.Empty);
        }

        /// <summary>
        /// Example: order A has tech order a1 Failed and a2 Sucessed, and one task holds details
        /// for A/a2 and B/b1. A gets a message naming a1 and the task is removed, returning ids A
        /// and B. A is dropped as already handled, and the recursive call processes B with A's
        /// message, since B has no failed tech order of its own.
        /// </summary>
        protected virtual void ExcludeProductOrder(List<double> productOrderIdList, Dictionary<double, List<UnProcessTechOrderViewModel>> unPTOrderViewModelDic, string errMsg) {
            for (int i = 0; i < productOrderIdList.Count; i++) {
                var productOrderId = productOrderIdList[i];

                // 判断当前生产订单对应的生产任务是否被排除完成
                if (ErrorProductOrderIdList.Contains(productOrderId))
                    continue;
                ErrorProductOrderIdList.Add(productOrderId);

                List<UnProcessTechOrderViewModel> relatedPTOrderList;
                if (unPTOrderViewModelDic.TryGetValue(productOrderId, out relatedPTOrderList) == false)
                    continue;

                // 判断当前生产订单对应的工艺单是否存在处理成功的工艺单
                var sucPTOrderList = relatedPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.Sucessed).ToList();
                // An order with no succeeded tech order is marked handled but has nothing removed.
                if (sucPTOrderList.Count <= 0)
                    continue;

                // 获取生产订单生产失败原因描述
                var failedPTOrderList = relatedPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.Failed).ToList();
                // An order with its own failed tech orders names them in the message; otherwise it
                // keeps the message passed down from the order that led to it.
                if (string.IsNullOrEmpty(errMsg) || failedPTOrderList.Count > 0) {
                    var failedPTOrderCode = string.Join(";", failedPTOrderList.Select(p => p.Code).Distinct().ToList());
                    errMsg = string.Format("受工艺单[{0}]影响，生成失败！".L10N(), failedPTOrderCode);
                }
                // 排除生产订单对应的生产任务
                var errProductOrderIdList = ExcludeProductionTask(sucPTOrderList, errMsg);

                // 排除已经处理的生产订单
                var idList = errProductOrderIdList.Where(p => ErrorProductOrderIdList.Contains(p)).ToList();
                idList.ForEach(p => errProductOrderIdList.Remove(p));
                
                ExcludeProductOrder(errProductOrderIdList, unPTOrderViewModelDic, errMsg);
            }
        }

        protected virtual List<double> ExcludeProductionTask(List<UnProcessTechOrderViewModel> relPTOrderList, string errMsg) {
            var relProductOrderIdList = new List<double>();

            // 标注检测到失败的错误原因
            relPTOrderList.ForEach(p => AnnotationError(p, errMsg));

            // 获取受影响的生产任务相关的生产订单Id列表
            var ptOrderIdList = relPTOrderList.Select(p => p.Id).ToList();
            // The list is never empty here, because the caller skips orders with no succeeded tech
            // order; all its entries share one production order.
            var delProductOrderId = relPTOrderList.First().ProductOrderId;
            // A task qualifies when any active detail belongs both to this production order and to
            // one of the given tech orders.
            var delProductTaskList = (from task in ProductionTaskList
                                      where task.ActiveDetails.Any(detail =>
                                           detail.ProductOrderID == delProductOrderId
                                           && ptOrderIdList.Contains(detail.ProcessTechOrderID)
                                      ) select task).ToList();
            // Tasks are removed while iterating a separate list, so ProductionTaskList is not
            // changed during the query.
            foreach (var task in delProductTaskList) {
                // 获取排除生产任务的相关生产订单
                task.ActiveDetails.Select(q => q.ProductOrderID).
                     ForEach(q => { if (!relProductOrderIdList.Contains(q)) relProductOrderIdList.Add(q); });

                // 删除生产任务
                ProductionTaskList.Remove(task);
            }

            return relProductOrderIdList;
        }
    }
}
