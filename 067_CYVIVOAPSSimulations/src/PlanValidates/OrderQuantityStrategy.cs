/*
 * Compares the order quantity stored on each active production-task detail with the current
 * quantity returned by ProcessTechOrderController and reports each mismatch as an OrderQuantity
 * exception. A mismatch is marked for manual handling when the task is same-mode, is locked, or
 * has progress. When ChangedManager runs it, the auto-processable mismatches are applied through
 * PlanValidateController.SetProductionTaskOrderQty using HandleType, and the returned tasks are
 * kept in DelTasks. After a successful run, the completion hook calls DoMove on the earliest
 * affected task on each resource, keeping its own start time and facility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.Simulations.PlanValidates{
    /// <summary> 数量变化修改数量</summary>
    public class OrderQuantityStrategy : SuperStrategy{
        #region  var
        const ExceptionType exceptionType = ExceptionType.OrderQuantity;
        #endregion
        #region property
        /// <summary>
        /// Set by the constructor; only this class and its subclasses can read it.
        /// </summary>
        public Simulation Sim { protected get; set; }

        /// <summary>
        /// 处理类型
        /// </summary>
        /// <remarks>
        /// 数量变化导致排产处理类型 1、切分 2、取消排产
        /// </remarks>
        public OrderQtyHandleType HandleType { get; set; }
        #endregion

        public OrderQuantityStrategy(Simulation simulation){
            Sim = simulation;
        }

        #region Validate

        /// <summary>
        /// 订单数量变动校验算法
        /// </summary>
        /// <remarks>加工单如果有未结束的加工会出现异常（如果已经有进度也不会被移除）</remarks>
        /// <param name="tasks">待验证的基础排程任务</param>
        /// <returns></returns>
        public override List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks){
            //获取所有下订单加工单 和 数据库加工单 数量作比较
            var ptOrderIds =
                Sim.DicAllProdTask.Values.SelectMany(x => x.ProcessTechOrderIds).Distinct().ToList();
            // Quantities are fetched for the tech order IDs of every task in Sim, not just the
            // tasks passed in. The code below indexes this dictionary directly, so a detail whose
            // ProcessTechOrderID is not a key throws KeyNotFoundException.
            var TechOrderQtykeyValues = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetDicTechOrderQtyList(ptOrderIds);
            var exceptions = new List<TaskExceptionSingleViewModel>();
            // Keeps tasks with at least one mismatching detail whose OrderQty is above zero. The
            // inner loop does not recheck the zero case, so once a task qualifies, any mismatching
            // detail on it is reported.
            var prods =
                tasks.Where(
                    y => y.ActiveDetails.Any(x => x.OrderQty != TechOrderQtykeyValues[x.ProcessTechOrderID] && x.OrderQty > 0))
                    .ToList();
            // Sums PlanAmount per tech order across all details of the given tasks. This lets a
            // change be skipped when split pieces already add up to the new quantity. For example,
            // if the quantity moves from 100 to 120 and two details plan 70 and 50, the sum is 120
            // and nothing is reported.
            var groupByPto = tasks.SelectMany(o => o.ActiveDetails).GroupBy(x => x.ProcessTechOrderID)
                .ToDictionary(x => x.Key, y => y.Sum(q => q.PlanAmount));
            foreach (var task in prods){
                foreach (var dtl in task.ActiveDetails){
                    if (dtl.OrderQty != TechOrderQtykeyValues[dtl.ProcessTechOrderID]){
                        if (groupByPto.ContainsKey(dtl.ProcessTechOrderID)){
                            // This is an exact double comparison against the new quantity
                            // converted to double.
                            if (groupByPto[dtl.ProcessTechOrderID] ==
                                (double) TechOrderQtykeyValues[dtl.ProcessTechOrderID]) continue;
                        }
                        var desc = "从 [" + dtl.OrderQty +"] 到 [" + TechOrderQtykeyValues[dtl.ProcessTechOrderID] + "] ".L10N();
                        var exceptionData = new TaskExceptionSingleViewModel(task, dtl){
                            ExceptionType = ExceptionType.OrderQuantity,
                            ExceptionDescribe = desc,
                            NewValue = TechOrderQtykeyValues[dtl.ProcessTechOrderID],
                            OldValue = dtl.OrderQty
                        };

                        // The checks run in sequence and each overwrites the reason. If a task is
                        // both locked and has progress, the reason shown is the progress one.
                        if (task.IsSameMode){
                            exceptionData.AutoProcess = false;
                            exceptionData.ManualHandlingReason = "工艺单存在共模情况".L10N();
                        }
                        if (task.IsLocked){
                            exceptionData.AutoProcess = false;
                            exceptionData.ManualHandlingReason = "计划被锁定".L10N();
                        }
                        if (dtl.FinishedAmount > 0){
                            exceptionData.AutoProcess = false;
                            exceptionData.ManualHandlingReason = "计划已有进度".L10N();
                        }
                        exceptions.Add(exceptionData);
                    }
                }
            }
            return exceptions;
        }

        #endregion
        #region ProcessDataChanged

        /// <summary>
        /// 订单数量变动自动处理
        /// </summary>
        /// <param name="snapshots"></param>
        /// <param name="proData"></param>
        public override bool AutoProcessDataChanged(SchedulingSnapshotCollection snapshots,
            List<TaskExceptionViewModel> proData){
            // Collects, from every exception view model, only the details that are order-quantity
            // exceptions and still marked for automatic handling.
            var modData = proData.SelectMany(p => p.taskExceptionDetails)
                .Where(p => p.ExceptionType == ExceptionType.OrderQuantity && p.AutoProcess).ToList();
            if (modData.Count > 0){
                // DelTasks is assigned only when there is something to process. When this method
                // returns false, DelTasks keeps whatever value it had before.
                DelTasks = Sim.PlanValidateController.SetProductionTaskOrderQty(snapshots, modData,HandleType);
                return true;
            }
            return false;
        }

        /// <summary> 缓存被移除的任务</summary>
        public List<ProductionTask> DelTasks { get; set; }

        /// <summary>
        /// 数据量变动自动处理完成后的逻辑处理
        /// </summary>
        /// <remarks>移入没有进度和被切分的同工序任务</remarks>
        public override void ProcessDataChangedCompleted(SchedulingSnapshotCollection snapshots, List<TaskExceptionViewModel> proData,bool success){
            // The base hook runs first, whatever the value of success.
            base.ProcessDataChangedCompleted(snapshots, proData,success);
            if (success){
                // Matches the same auto-processed details as AutoProcessDataChanged, but by tech
                // order code rather than by ID.
                var ptOrderCodes =  proData.SelectMany(p=>p.taskExceptionDetails).Where(p => p.ExceptionType == ExceptionType.OrderQuantity && p.AutoProcess).Select(p => p.ProcessTechOrderCode).Distinct().ToList();
                var moveNotFinishTask = Sim.DicAllProdTask.Values.Where(p => p.ActiveDetails.Any(q => ptOrderCodes.Contains(q.ProcessTechOrderCode))).ToList();
                foreach (var group in moveNotFinishTask.GroupBy(p => p.ResourceID)){
                    // Each group holds at least one task, so first is never null. The earliest
                    // start time on each resource is the task that is moved.
                    var first = group.OrderBy(p => p.StartTime).FirstOrDefault();
                    var facility = Sim.DicAllFacility[first.ResourceID];
                    // The same facility is passed as both source and target, and the task's own
                    // start time is used, so the task stays in place on its resource.
                    Sim.ProdTaskController.DoMove(snapshots, first, first.StartTime, facility, facility,false);
                }
            }
        }
        #endregion
    }
}
