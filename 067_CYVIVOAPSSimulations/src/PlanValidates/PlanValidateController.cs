/*
 * Builds plan-validation results and applies order-quantity corrections to production tasks held
 * in Sim. PlanValidate picks the visible, unlocked, non-deleted tasks in a date window on known
 * facilities. It runs each validation strategy the query enables over those tasks, then
 * CombinationViewModel folds the flat exception list into one view model per task, with its
 * exception details beneath it. SetProductionTaskOrderQty takes exception details grouped by
 * process tech order code. It spreads each order's quantity change over the unlocked draft tasks
 * for that order, recording a snapshot around every change.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    /// <summary>
    /// Registered as a service whose fallback type is itself, so callers can resolve it or a
    /// subclass, since its public methods are virtual.
    /// </summary>
    [Service(FallbackType = typeof(PlanValidateController))]
    public class PlanValidateController : DataController
    {
        /// <summary>
        /// Returns the exceptions from every strategy enabled in the query for tasks starting
        /// within StartDate..EndDate inclusive, grouped per task.
        /// </summary>
        public virtual List<TaskExceptionViewModel> PlanValidate(PlanValidateQuery planValidateQuery)
        {
            List<TaskExceptionViewModel> result;
            List<TaskExceptionSingleViewModel> taskExceptions = new List<TaskExceptionSingleViewModel>();
            List<ProductionTask> productionTasks = null;
            // If either query throws, the exception is swallowed and productionTasks keeps its
            // last value, which is null if the first query failed; that value still goes to every
            // enabled strategy.
            try
            {
                // A task is dropped if it is being deleted, is locked, is hidden, or has a
                // StartTime outside the inclusive query range.
                productionTasks = Sim.DicAllProdTask.Values
                     .Where(x => x.OperateType != DBOperateType.Delete && x.Status != TaskPlanStatus.Locked && x.StartTime >= planValidateQuery.StartDate && x.StartTime <= planValidateQuery.EndDate && x.IsVisible).ToList();
                // Keeps only tasks whose ResourceID is a facility key. List.Contains is a linear
                // scan, so this costs tasks times facilities.
                List<double> facilitys = Sim.DicAllFacility.Keys.ToList();
                productionTasks = productionTasks.Where(x => facilitys.Contains(x.ResourceID)).ToList();
            }
            catch (Exception)
            {
            }

            #region 返回的验证信息
            // Each enabled flag appends one strategy's results in this fixed order. That order is
            // the order in which details appear under each task after grouping.
            if (planValidateQuery.OrderQuantity)
            {
                ValidateHelper validateHelper = new ValidateHelper(new OrderQuantityStrategy(Sim));
                List<TaskExceptionSingleViewModel> validate = validateHelper.Validate(productionTasks);
                taskExceptions.AddRange(validate);
            }
            if (planValidateQuery.Sam)
            {
                ValidateHelper validateHelper = new ValidateHelper(new SamStrategy(Sim));
                List<TaskExceptionSingleViewModel> validate = validateHelper.Validate(productionTasks);
                taskExceptions.AddRange(validate);
            }
            if (planValidateQuery.RawMaterialDate)
            {
                ValidateHelper validateHelper = new ValidateHelper(new RawMaterialDateStrategy(Sim));
                List<TaskExceptionSingleViewModel> validate = validateHelper.Validate(productionTasks);
                taskExceptions.AddRange(validate);
            }
            if (planValidateQuery.PromiseDelivery)
            {
                ValidateHelper validateHelper = new ValidateHelper(new PromiseDeliveryStrategy(Sim));
                List<TaskExceptionSingleViewModel> validate = validateHelper.Validate(productionTasks);
                taskExceptions.AddRange(validate);
            }
            if (planValidateQuery.SubResource)
            {
                ValidateHelper validateHelper = new ValidateHelper(new SubResourceStrategy(Sim));
                List<TaskExceptionSingleViewModel> validate = validateHelper.Validate(productionTasks);
                taskExceptions.AddRange(validate);
            }

            if (planValidateQuery.ProductRelation)
            {
                ValidateHelper validateHelper = new ValidateHelper(new ProductRelationStrategy(Sim));
                List<TaskExceptionSingleViewModel> validate = validateHelper.Validate(productionTasks);
                taskExceptions.AddRange(validate);
            }
            result = CombinationViewModel(taskExceptions);
            #endregion

            return result;
        }

        /// <summary>
        /// Groups exceptions by an anonymous key of ten task fields. Anonymous types compare by
        /// value, so exceptions with identical task data merge under one parent. Each exception
        /// becomes one detail, kept in input order.
        /// </summary>
        private List<TaskExceptionViewModel> CombinationViewModel(List<TaskExceptionSingleViewModel> taskExceptions)
        {
            var taskExceptionViews = new List<TaskExceptionViewModel>();
            var dict = taskExceptions.GroupBy(x => new
            {
                x.Id, x.OrderCode, x.ProcessTechOrderCode, x.StartTime, x.EndTime, x.ResourceCode, x.ResourceName, x.ItemCode, x.ItemName, x.PlanAmount
            }).ToDictionary(x => new TaskExceptionViewModel
            {
                Id = x.Key.Id,
                OrderCode = x.Key.OrderCode,
                ProcessTechOrderCode = x.Key.ProcessTechOrderCode,
                StartTime = x.Key.StartTime,
                EndTime = x.Key.EndTime,
                ResourceCode = x.Key.ResourceCode,
                ResourceName = x.Key.ResourceName,
                ItemCode = x.Key.ItemCode,
                ItemName = x.Key.ItemName,
                PlanAmount = x.Key.PlanAmount
            }, y => y.Select(f => new TaskExceptionDetailsViewModel { NewValue = f.NewValue, OldValue = f.OldValue, TaskId = f.Id, ExceptionDescribe = f.ExceptionDescribe, ExceptionType = f.ExceptionType, AutoProcess = f.AutoProcess, ManualHandlingReason = f.ManualHandlingReason, ProcessTechOrderCode = f.ProcessTechOrderCode }).ToList());
            // Copies each group's details into its parent. taskExceptionDetails must already be a
            // non-null list on a new TaskExceptionViewModel.
            dict.ForEach(p =>
            {
                var taskExceptionView = p.Key;
                taskExceptionView.taskExceptionDetails.AddRange(p.Value);
                taskExceptionViews.Add(taskExceptionView);
            });
            return taskExceptionViews;
        }

        /// <summary>
        /// Only the first detail of each process tech order group is used, as the new and old
        /// quantity. The returned list holds only the tasks removed entirely; tasks that were only
        /// edited are changed in place.
        /// </summary>
        public virtual List<ProductionTask> SetProductionTaskOrderQty(SchedulingSnapshotCollection snapshots, List<TaskExceptionDetailsViewModel> proDetailList, OrderQtyHandleType handleType)
        {
            List<ProductionTask> result = new List<ProductionTask>();
            var ptOrderGroupList = proDetailList.GroupBy(p => p.ProcessTechOrderCode).ToDictionary(p => p.Key, p => p.ToList());
            // Preselects every task with an active detail on any of the requested orders, so each
            // group below filters a smaller list.
            var tasks = Sim.DicAllProdTask.Values.Where(p => p.ActiveDetails.Any(q => ptOrderGroupList.ContainsKey(q.ProcessTechOrderCode))).ToList();
            foreach (var ptOrderGroup in ptOrderGroupList)
            {
                List<ProductionTask> tasklist = null;
                var orderTasks = tasks.Where(p => p.ActiveDetails.Any(q => q.ProcessTechOrderCode == ptOrderGroup.Key)).ToList();
                // Earliest handling orders candidates by StartTime ascending, and Latest by
                // EndTime descending. SingleOptimize applies only when exactly one task carries
                // the order. Any other case leaves tasklist null and the order unchanged.
                // Candidates must be unlocked Draft tasks that are not IsSameMode.
                if (handleType == OrderQtyHandleType.EarliestTaskAutoProcess)
                    tasklist = orderTasks.Where(p => !p.IsLocked && p.Status == TaskPlanStatus.Draft && !p.IsSameMode).OrderBy(p => p.StartTime).ToList();
                else if (handleType == OrderQtyHandleType.LatestTaskAutoProcess)
                    tasklist = orderTasks.Where(p => !p.IsLocked && p.Status == TaskPlanStatus.Draft && !p.IsSameMode).OrderByDescending(p => p.EndTime).ToList();
                else if (handleType == OrderQtyHandleType.SingleOptimize && orderTasks.Count == 1)
                    tasklist = orderTasks.Where(p => !p.IsLocked && p.Status == TaskPlanStatus.Draft && !p.IsSameMode).ToList();
                if (tasklist != null && tasklist.Count > 0)
                {
                    var exception = ptOrderGroup.Value.First();
                    // NewValue and OldValue must convert to numbers, otherwise Convert throws and
                    // aborts the whole call.
                    double newQty = Convert.ToDouble(exception.NewValue);
                    double oldQty = Convert.ToDouble(exception.OldValue);
                    double diffil = newQty - oldQty;
                    // taskqty is what the candidate tasks plan for this order. promature is the
                    // share of oldQty not planned on them.
                    double taskqty = tasklist.SelectMany(p => p.CaculateDetails).Where(p => p.ProcessTechOrderCode == ptOrderGroup.Key).Sum(p => p.PlanAmount);
                    double promature = oldQty - taskqty;
                    // Shrinking is applied only when the cut exceeds promature, and only the
                    // excess is taken from candidates. Example: old 100, new 60, taskqty 70 gives
                    // promature 30 and diffil -40, so 10 is removed.
                    if (diffil < 0 && (-diffil) > promature)
                    {
                        diffil = (-diffil) - promature;
                        // If the candidates hold no more than the cut, nothing is changed for this
                        // order.
                        if (taskqty > diffil)
                        {
                            for (int i = 0; i < tasklist.Count; i++)
                            {
                                var plantask = tasklist[i];
                                var detail = plantask.ActiveDetails.First(p => p.ProcessTechOrderCode == ptOrderGroup.Key);
                                // A detail no larger than the remaining cut is consumed whole, in
                                // tasklist order. Example: details of 6 and 8 against a cut of 10
                                // remove the 6 and leave 4.
                                if (diffil > 0 && detail.PlanAmount <= diffil)
                                {
                                    // A task whose only active detail is this one is deleted
                                    // whole. The snapshot is created and flagged IsDelete before
                                    // RemoveTask, so it captures the task as it was.
                                    if (plantask.ActiveDetails.Count() == 1)
                                    {
                                        var snapshot = snapshots.CreateSnapshot<TaskAddRemoveSnapshot, ProductionTask>(plantask);
                                        if (snapshot is TaskAddRemoveSnapshot taskRemoveSnapshot)
                                        {
                                            taskRemoveSnapshot.IsDelete = true;
                                        }
                                        Sim.ProdTaskPool.RemoveTask(plantask);
                                        snapshot.SaveNewValues();
                                        result.Add(plantask);
                                    }
                                    else
                                    {
                                        var snapshot = snapshots.CreateSnapshot<TaskDetailDataSnapshot, ProductionTask>(plantask);
                                        plantask.RemoveDetail(detail);
                                        plantask.MarkChanged();
                                        snapshot.SaveNewValues();
                                    }
                                    diffil = diffil - detail.PlanAmount;
                                }
                                else if (diffil == 0 || detail.PlanAmount > diffil)
                                {
                                    // Reached when the remaining cut is smaller than this detail,
                                    // or already zero. With 4 left and a detail of 8, PlanAmount
                                    // becomes 4. Tasks after that still pass here with diffil 0,
                                    // so they only get OrderQty set to newQty.
                                    var snapshot = snapshots.CreateSnapshot<TaskDetailDataSnapshot, ProductionTask>(plantask);
                                    detail.OrderQty = Convert.ToDecimal(newQty);
                                    detail.PlanAmount = detail.PlanAmount - diffil;
                                    plantask.MarkChanged();
                                    snapshot.SaveNewValues();
                                    diffil = 0;
                                }
                            }
                        }
                    }
                    else if (diffil > 0 && promature == 0)
                    {
                        // Growth is applied only when candidates hold all of oldQty. The whole
                        // increase goes to the first task in tasklist. Example: old 50 and new 80
                        // add 30 there. Later tasks only receive the new OrderQty.
                        for (int i = 0; i < tasklist.Count; i++)
                        {
                            var plantask = tasklist[i];
                            var snapshot = snapshots.CreateSnapshot<TaskDetailDataSnapshot, ProductionTask>(plantask);
                            var detail = plantask.ActiveDetails.First(p => p.ProcessTechOrderCode == ptOrderGroup.Key);
                            detail.OrderQty = Convert.ToDecimal(newQty);
                            detail.PlanAmount += diffil;
                            plantask.MarkChanged();
                            snapshot.SaveNewValues();
                            diffil = 0;
                        }
                    }
                }
            }
            // Removed tasks are already out of the task pool; the caller receives them alongside
            // the snapshots.
            return result;
        }
    }
}
