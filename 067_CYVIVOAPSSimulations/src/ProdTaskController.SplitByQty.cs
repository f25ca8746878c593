/*
 * Splits a production task by quantity in the simulation, in two styles, each with a preview
 * method and a commit method. UpdateProductionTask and UpdateSameModeTask only fill each detail's
 * SplitAmount to show which lines would move. DoSplitTask and DoSplitSameModeTask clone the task
 * under a new ID and plan number, move quantity into new Insert-state details and register the
 * clone in Sim.ProdTaskPool. The by-line style walks details from the latest promised delivery,
 * taking whole remaining quantities until the split is used up. The same-mode style scales every
 * line by the split's share of the main-item plan total, and AssignSplitQty is the shared walk
 * behind its preview.
 */
#region

using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Simulations.PlanTasks;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// 拆分任务，生成新的任务明细个数达到拆分条件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="splitQty"></param>
        /// <returns></returns>
        protected virtual ProductionTask DoSplitTask(ProductionTask source, double splitQty)
        {
            // Latest promised delivery first, larger remaining work first on ties, so the
            // split-off task takes the same lines the preview marked.
            var detailList = source.ActiveDetails
                .OrderByDescending(p => p.PromiseDelivery)
                .ThenByDescending(p => p.PlanAmount - p.FinishedAmount - p.OnlineAmount)
                .ToList();

            var simulationController = AppRuntime.Service.Resolve<SimulationController>();

            // create new task
            var newProductionTask = source.Clone<ProductionTask>();
            newProductionTask.ID = simulationController.GeneratePlanTaskId();
            newProductionTask.PlanNo = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanNo(1).First();
            // ClearDetail drops the cloned details so the new task holds only the lines built in
            // the loop below.
            newProductionTask.ClearDetail(true);
            newProductionTask.SetOperateType(DBOperateType.Insert);
            // The clone starts one hour after the source; DoSplitSameModeTask keeps the source
            // start time unchanged.
            newProductionTask.StartTime = newProductionTask.StartTime.AddHours(1);

            var remainQty = splitQty;
            foreach (var d in detailList)
            {
                if (remainQty <= 0)
                    break;

                // A line's remaining work is plan less finished less online; only this part can
                // move to the new task.
                var planQty = d.PlanAmount - d.FinishedAmount - d.OnlineAmount;

                // 创建新明细行
                var newTaskDetail = d.CopyToNew();
                newTaskDetail.ID = simulationController.GeneratePlanTaskDetailId();
                newTaskDetail.OperateType = DBOperateType.Insert;
                // The new line starts with no progress and no pending split, so its whole
                // PlanAmount is open work.
                newTaskDetail.FinishedAmount = 0;
                newTaskDetail.OnlineAmount = 0;
                newTaskDetail.SplitAmount = 0;

                // 拆分数量大于等于当前的计划数量，则拆分明细行
                d.MarkChanged();

                if (planQty <= remainQty)
                {
                    newTaskDetail.PlanAmount = planQty;
                    d.PlanAmount -= planQty;

                    // The source line is dropped only when it keeps nothing, which here means its
                    // finished plus online amount is zero or less.
                    if (d.PlanAmount <= 0)
                        source.RemoveDetail(d);
                }
                else
                {
                    // Partial take: only what is left of the split moves, and the line stays in
                    // the source with the rest.
                    newTaskDetail.PlanAmount = remainQty;
                    d.PlanAmount -= remainQty;
                }

                // Subtracting planQty rather than the moved amount drives remainQty to zero or
                // below after a partial take; e.g. split 30 over lines with 20 and 15 remaining
                // leaves 10, then -5, and the loop ends.
                remainQty -= planQty;

                newProductionTask.AddDetail(newTaskDetail);
            }

            //异常子资源
            foreach (var srcSubRes in source.SubResList)
            {
                // Each sub-resource's ID, bar ID and state are copied into a fresh record bound to
                // the new task ID; the source keeps its own records.
                var _subRes = ProductionTaskSubRes.CreateProductionTaskSubRes();
                _subRes.TaskPlanID = newProductionTask.ID;
                _subRes.SubResId = srcSubRes.SubResId;
                _subRes.SubResBarId = srcSubRes.SubResBarId;
                _subRes.State = srcSubRes.State;

                newProductionTask.AddSubRes(_subRes);
            }
            // After quantity moves away, a source whose finished share has reached 100% is marked
            // finished and flagged for saving.
            if (source.FinishedPercent >= 1)
            {
                source.Status = TaskPlanStatus.Finish;
                source.MarkChanged();
            }
            // The clone is added to the pool and relations are refreshed before graph links are
            // rebuilt, with source and clone as the tasks and the clone as the downstream side.
            Sim.ProdTaskPool.AddProductionTask(newProductionTask, true);
            Sim.ProdTaskPool.UpdateTaskRelation();
            var tasks = new List<ProductionTask>() { source, newProductionTask };
            var upTasks = new List<ProductionTask>();
            var downTasks = new List<ProductionTask>() { newProductionTask };
            Sim.ProdTaskPool.ReGenerateTaskGraphRelation(tasks, upTasks, downTasks);
            return newProductionTask;
        }

        /// <summary>
        /// 根据拆分量，更新任务明细的拆分数量
        /// </summary>
        /// <param name="source"></param>
        /// <param name="splitQty"></param>
        /// <param name="isCellValueChanged"></param>
        /// <returns></returns>
        public virtual ProductionTask UpdateProductionTask(ProductionTask source, double splitQty, bool isCellValueChanged)
        {
            // Latest promised delivery first, as in DoSplitTask, so the preview marks the
            // least urgent lines.
            var detailList = source.ActiveDetails
                .OrderByDescending(p => p.PromiseDelivery)
                .ThenByDescending(p => p.PlanAmount - p.FinishedAmount - p.OnlineAmount)
                .ToList();

            // A fresh preview clears every mark first; on a cell edit, lines the walk below never
            // reaches keep their earlier SplitAmount.
            if (!isCellValueChanged)
            {
                detailList.ForEach(p => p.SplitAmount = 0);
            }

            var remainQty = splitQty;
            foreach (var d in detailList)
            {
                if (remainQty <= 0)
                    break;

                var planQty = d.PlanAmount - d.FinishedAmount - d.OnlineAmount;
                // This is the same allocation as DoSplitTask, but only SplitAmount is written;
                // PlanAmount and the task itself stay unchanged.
                if (planQty <= remainQty)
                {
                    d.SplitAmount = planQty;
                }
                else
                {
                    d.SplitAmount = remainQty;
                }
                remainQty -= planQty;
            }
            return source;
        }

        /// <summary>
        /// 根据拆分量，创建新任务，同板相同部品(已排基础上进行分拆生单)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="splitQty"></param>
        /// <returns></returns>
        protected virtual ProductionTask DoSplitSameModeTask(ProductionTask source, double splitQty)
        {
            // A main-item line is required because the split ratio is measured against the
            // main-item plan total; e.g. main items planned 100 with a split of 25 give a ratio of
            // 0.25.
            var firtDetail = source.ActiveDetails.FirstOrDefault(p => p.IsMainItem);
            if (firtDetail == null)
                throw new ValidationException("任务[{0}]没找到主料".L10N().FormatArgs(source.Code));
            //拆分比列
            double PercentPlanAmout = splitQty / source.ActiveDetails.Where(p => p.IsMainItem).Sum(p => p.PlanAmount);

            var simulationController = AppRuntime.Service.Resolve<SimulationController>();

            var newProductionTask = source.Clone<ProductionTask>();
            newProductionTask.ID = simulationController.GeneratePlanTaskId();
            newProductionTask.PlanNo = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanNo(1).First();
            newProductionTask.ClearDetail(true);
            newProductionTask.SetOperateType(DBOperateType.Insert);

            // Every active line, main or not, gives the same fraction; at ratio 0.25 a line
            // planned 40 keeps 30 and its copy gets 10. Unlike DoSplitTask, the ratio applies to
            // PlanAmount itself rather than remaining work, and no line is removed, no start time
            // is shifted and no sub-resource is copied.
            foreach (var d in source.ActiveDetails)
            {
                var planMineQty = d.PlanAmount * PercentPlanAmout;

                d.PlanAmount -= planMineQty;
                d.MarkChanged();
                // 创建新明细行
                var newTaskDetail = d.CopyToNew();
                newTaskDetail.ID = simulationController.GeneratePlanTaskDetailId();
                newTaskDetail.OperateType = DBOperateType.Insert;
                newTaskDetail.FinishedAmount = 0;
                newTaskDetail.OnlineAmount = 0;
                newTaskDetail.SplitAmount = 0;
                newTaskDetail.PlanAmount = planMineQty;
                newProductionTask.AddDetail(newTaskDetail);
            }

            Sim.ProdTaskPool.AddProductionTask(newProductionTask, true);
            Sim.ProdTaskPool.UpdateTaskRelation();
            var tasks = new List<ProductionTask>() { source, newProductionTask };
            var upTasks = new List<ProductionTask>();
            var downTasks = new List<ProductionTask>() { newProductionTask };
            Sim.ProdTaskPool.ReGenerateTaskGraphRelation(tasks, upTasks, downTasks);
            return newProductionTask;
        }
        /// <summary>
        /// 根据拆分量，更新任务，同板相同部品
        /// </summary>
        /// <param name="source"></param>
        /// <param name="splitQty"></param>
        /// <returns></returns>
        public virtual ProductionTask UpdateSameModeTask(ProductionTask source, double splitQty, bool isCellValueChanged)
        {
            // Main items are split by splitQty directly; other lines are grouped by ItemID so each
            // item's lines share one scaled target.
            var mainItemDetailList = source.ActiveDetails.Where(p => p.IsMainItem).ToList();
            var changingDetailList = source.ActiveDetails.Where(p => !p.IsMainItem);

            if (mainItemDetailList == null || !mainItemDetailList.Any())
                throw new ValidationException("任务[{0}]没找到主料".L10N().FormatArgs(source.Code));
            //拆分比列
            double percentPlanAmount = splitQty / mainItemDetailList.Sum(p => p.PlanAmount);

            // Group target example: a main plan total of 200 and a split of 50 give ratio 0.25, so
            // an item whose lines plan 40 and 20 gets a target of 15.
            var itemIdCollectDictionary = changingDetailList.GroupBy(p => p.ItemID).ToDictionary(p => p.Key, p => p.ToList());
            if (!isCellValueChanged) //非单元格变化，重新分配按一定比例分配数量
            {
                // On a cell edit the main items' current SplitAmount values are kept; the item
                // groups below are recomputed either way.
                AssignSplitQty(ref mainItemDetailList, splitQty);
            }

            foreach (var collectDetailKeyValue in itemIdCollectDictionary)
            {
                var collectDetailList = collectDetailKeyValue.Value;
                var collectDetailTotalAmount = collectDetailList.Sum(p => p.PlanAmount) * percentPlanAmount;

                AssignSplitQty(ref collectDetailList, collectDetailTotalAmount);
            }
            return source;
        }
        /// <summary>
        /// 根据任务分配数量
        /// </summary>
        /// <param name="detailList">指定明细</param>
        /// <param name="splitQty">根据一定比例分配的数量</param>
        private void AssignSplitQty(ref List<ProductionTaskDetail> detailList, double splitQty)
        {
            // Uses the same latest-delivery-first order and walk as UpdateProductionTask, but
            // always zeroes SplitAmount on every given line first, so lines the walk never reaches
            // end at zero. Only the list's items change; the ref list itself is not reassigned.
            var orderByDetailList = detailList
                .OrderByDescending(p => p.PromiseDelivery)
                .ThenByDescending(p => p.PlanAmount - p.FinishedAmount - p.OnlineAmount)
                .ToList();

            var remainQty = splitQty;
            orderByDetailList.ForEach(p => p.SplitAmount = 0);
            foreach (var d in orderByDetailList)
            {
                if (remainQty <= 0)
                    break;

                var planQty = d.PlanAmount - d.FinishedAmount - d.OnlineAmount;
                if (planQty <= remainQty)
                {
                    d.SplitAmount = planQty;
                }
                else
                {
                    d.SplitAmount = remainQty;
                }
                // As elsewhere, subtracting the full remaining work ends the walk as soon as a
                // line is only partly taken.
                remainQty -= planQty;
            }
        }
    }
}
