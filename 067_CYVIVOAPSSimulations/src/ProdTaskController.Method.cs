/*
 * Validates and performs the merging of production tasks in the simulation, decides whether a task
 * can be split onto a facility, and exchanges split quantities with the IPlanTaskSplit service.
 * CheckMergeTasks throws ValidationException before MergeTasks copies details into the target,
 * removes the source from Sim.ProdTaskPool and rebuilds task relations. GetSplitPlanResult and
 * SendSplitedTask each wrap one task into a single request for the service. GetTaskDetailList and
 * GetTaskSplitedResult read only the first result returned and throw when it reports failure.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Simulations.PlanTasks;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Release;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        protected virtual void CheckMergeTasks(ProductionTask source, ProductionTask target)
        {
            var dicType = Sim.DicProcessTechType;

            // Both tasks' statuses are checked before any field comparison, so a status problem is
            // reported ahead of a mismatch.
            CheckMergeTaskStatus(target);
            CheckMergeTaskStatus(source);

            // When ItemsToString gives identical text for both order-id lists, every remaining
            // merge rule is skipped.
            if (source.ProcessTechOrderIds.ItemsToString(",") == target.ProcessTechOrderIds.ItemsToString(",")) return;

            // The tech-type rule applies only when both tasks are ByMouldBar; any other
            // combination falls through to the process-tech and sub-resource-strategy checks.
            if (source.AlgorithmMarking ==AlgorithmMarking.ByMouldBar && target.AlgorithmMarking == AlgorithmMarking.ByMouldBar)
            {
                if (target.ProcessTechTypeId != source.ProcessTechTypeId)
                    throw new ValidationException(
                        "计划[{0}]制造类型[{1}],计划[{2}]制造类型[{3}],不能合并".L10N().FormatArgs(
                            target.Code, dicType[target.ProcessTechTypeId].Name,
                            source.Code, dicType[source.ProcessTechTypeId].Name));
            }
            else
            {
                if (target.ProcessTechId != source.ProcessTechId)
                    throw new ValidationException(
                        "计划[{0}]的制程工艺[{1}],计划[{2}]的制程工艺[{3}],不能合并".L10N().FormatArgs(
                        target.Code, target.ProcessTechCode, source.Code, source.ProcessTechCode));

                // The strategy is looked up from the source's first calculation detail against the
                // target's resource.
                var caculateDetail  = source.CaculateDetails.FirstOrDefault();
                var caculateSubStrategy = Sim.SubResPool.GetSubResStrategyId(caculateDetail.CaculateItemID, caculateDetail.ProcessTechID,target.ResourceID);

                // Only a positive strategy id is compared, so zero or a negative id places no
                // constraint on the merge.
                if(caculateSubStrategy > 0 && caculateSubStrategy != target.SubResStrategysId)
                    throw new ValidationException(
                        "计划[{0}]与计划[{1}]使用副资源策略不一致,不能合并".L10N().FormatArgs(
                        target.Code, source.Code));
            }
            if (target.IsSameMode != source.IsSameMode)
                throw new ValidationException(
                    "计划[{0}][{1}],计划[{2}][{3}],不能合并".L10N().FormatArgs(
                    target.Code, target.IsSameMode ? "共模".L10N() : "非共模".L10N(), source.Code, source.IsSameMode ? "共模".L10N() : "非共模".L10N()
                    ));

            // This check depends only on the source's marking, so a ByMouldBar source must share
            // the target's mould bar even when the target is not ByMouldBar.
            if (source.AlgorithmMarking == AlgorithmMarking.ByMouldBar && target.MouldBarId != source.MouldBarId)
                throw new ValidationException(
                    "计划[{0}]模具[{1}],计划[{2}]模具[{3}],不能合并".L10N().FormatArgs(
                    target.Code, target.MouldBarCode, source.Code, source.MouldBarCode
                    ));

            // The same-mode check above guarantees both tasks agree on IsSameMode, so testing only
            // the target is enough here.
            if (target.IsSameMode &&  target.MouldMainItemId != source.MouldMainItemId)
                throw new ValidationException(
                    "计划[{0}]主料[{1}],计划[{2}]主料[{3}],不能合并".L10N().FormatArgs(
                    target.Code, target.MainItemCode, source.Code, source.MainItemCode
                    ));

            // Example: both tasks hold top order 7, the target has order ids {1} and the source
            // {2}, so this throws; a source with {1,2} shares id 1 and passes.
            if (target.ActiveDetails.Select(p => p.TopOrderId).Intersect(source.ActiveDetails.Select(p => p.TopOrderId)).Any() &&
                !target.ProcessTechOrderIds.Intersect(source.ProcessTechOrderIds).Any())
            {
                throw new ValidationException(
                    "计划[{0}],计划[{1}],同计划中不允许存在同一生产单便不同制程单的数据".L10N().FormatArgs(
                    target.Code, source.Code));
            }
        }
        /// <summary>
        /// Each single merge already refreshes task relations; the extra call after the loop runs
        /// once more after the last source is merged.
        /// </summary>
        public virtual void MergeTasks(List<ProductionTask> lstSource, ProductionTask target)
        {
            foreach (var item in lstSource)
            {
                MergeTasks(item, target);
            }
            Sim.ProdTaskPool.UpdateTaskRelation();
        }
        public virtual void MergeTasks(ProductionTask source, ProductionTask target)
        {
            CheckMergeTasks(source, target);

            var simControl = AppRuntime.Service.Resolve<SimulationController>();

            foreach (var item in source.ActiveDetails)
            {
                // Details are copied rather than moved: each copy gets a fresh id and is marked as
                // an add, so it is persisted as a new row on the target.
                var newDetail = item.CopyToNew();
                newDetail.ID = simControl.GeneratePlanTaskDetailId();
                newDetail.OperateType = DBOperateType.Add;
                target.AddDetail(newDetail);
            }

            // The source leaves the pool before relations are recalculated, so the refreshed
            // relations no longer include it.
            Sim.ProdTaskPool.RemoveTask(source);

            Sim.ProdTaskPool.UpdateTaskRelation();

            var lstSrc = new List<ProductionTask> { source, target };
            var lstAddTask = new List<ProductionTask> { source };
            var lstRemoveTask = new List<ProductionTask>();
            Sim.ProdTaskPool.ReGenerateTaskGraphRelation(lstSrc, lstAddTask, lstRemoveTask);
        }
        public virtual bool CanSplitTasks(ProductionTask source, Facility fa)
        {
            // A virtual simulation state never allows splitting.
            if (Sim.IsVirtualState) return false;
            if (fa.IsActivity && !source.IsReadonly && source.Status != TaskPlanStatus.AllPlanned && source.ProcessTechTypeId == fa.ProcessTechTypeId &&
                !source.IsCombination)
            {
                // Every calculation detail needs a positive SAM on the facility; a single missing
                // or non-positive value rejects the split, while an empty detail list leaves the
                // result true.
                foreach (var item in source.CaculateDetails)
                {
                    var sam = Sim.SamPool.GetSAM(source, item, fa.ID, true);
                    if (sam == null || sam.SamValue <= 0)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
        protected virtual IReadOnlyList<SplitPlanResult> GetSplitPlanResult(ProductionTask task)
        {
            IReadOnlyList<SplitPlanResult> result;
            List<SplitPlanData> planTasks = new List<SplitPlanData>();

            // A NewPlanned task, or one whose active details all have ProcessTechItemId <= 0, gets
            // an empty result without contacting the service; an empty detail list also satisfies
            // All.
            if (task.Status == TaskPlanStatus.NewPlanned || task.ActiveDetails.All(p => p.ProcessTechItemId <= 0))
            {
                result = new List<SplitPlanResult>();
            }
            else
            {
                var data = new SplitPlanData();

                data.PlanTaskId = task.ID;
                foreach (var detail in task.ActiveDetails)
                {
                    //未生效的计划明细不进入MES接口
                    if (detail.ProcessTechItemId <= 0)
                        continue;

                    var splitDetail = new SplitPlanDetail()
                    {
                        DetailId = detail.ID,
                        ProcessTechOrderCode = detail.ProcessTechOrderCode,
                    };
                    data.Details.Add(splitDetail);
                }
                planTasks.Add(data);

                result = AppRuntime.Service.Resolve<IPlanTaskSplit>().TaskSplit(planTasks);
            }
            return result;
        }
        public virtual ProductionTask GetTaskDetailList(ProductionTask task)
        {
            // The quantities are written onto a clone, so the caller's task is left unchanged.
            var result = task.Clone<ProductionTask>();
            var splitedTask = GetSplitPlanResult(result);

            if (splitedTask != null && splitedTask.Count > 0)
            {
                SplitPlanResult ret = splitedTask.FirstOrDefault();

                // The builder always starts with text, so any unsuccessful result throws, with the
                // service message and each detail message appended.
                if (!ret.IsSuccess)
                {
                    var sb = new StringBuilder("获取拆分在制数失败");
                    if (ret.Message.IsNotEmpty())
                        sb.Append(",{0}".FormatArgs(ret.Message));

                    foreach (var td in ret.Details)
                    {
                        if (td.Message.IsNotEmpty())
                        {
                            sb.Append(",工艺单编号{0}的{1}".L10N().FormatArgs(td.ProcessTechOrderCode, td.Message));
                        }
                    }
                    if (sb.Length > 0) throw new ValidationException(sb.ToString());
                }
                else
                {
                    // Results are keyed by process-tech order code; ToDictionary throws if the
                    // service returns the same code twice.
                    var onLineQtys = ret.Details.ToDictionary(p => p.ProcessTechOrderCode, p => p.OnlineAmount);
                    var finishedQtys = ret.Details.ToDictionary(p => p.ProcessTechOrderCode, p => p.FinishedAmount);

                    foreach (var item in result.ActiveDetails.OrderBy(p=>p.IsMainItem))
                    {
                        decimal qty;
                        decimal finishedQty = 0;
                        // A code missing from the result leaves its quantity at 0.
                        onLineQtys.TryGetValue(item.ProcessTechOrderCode, out qty);
                        finishedQtys.TryGetValue(item.ProcessTechOrderCode, out finishedQty);

                        item.OnlineAmount = (double)qty;
                        // MES finished quantity beyond the local finished amount counts as online.
                        // Example: online 10, MES finished 5, local finished 3, so OnlineAmount
                        // becomes 12.
                        if (item.FinishedAmount < (double)finishedQty)
                            item.OnlineAmount += (double)finishedQty - item.FinishedAmount;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike GetSplitPlanResult, every active detail is sent with its plan amount, including
        /// those with ProcessTechItemId &lt;= 0.
        /// </summary>
        protected virtual IReadOnlyList<SplitPlanResult> SendSplitedTask(ProductionTask task)
        {
            List<SplitedPlanData> planTasks = new List<SplitedPlanData>();

            SplitedPlanData data = new SplitedPlanData();
            data.PlanTaskId = task.ID;
            foreach (var detail in task.ActiveDetails)
            {
                var splitDetail = new SplitedPlanDetail()
                {
                    DetailId = detail.ID,
                    ProcessTechOrderCode = detail.ProcessTechOrderCode,
                    PlanAmount = detail.PlanAmount,
                };
                data.Details.Add(splitDetail);
            }
            planTasks.Add(data);

            return AppRuntime.Service.Resolve<IPlanTaskSplit>().TaskSplited(planTasks);
        }
        public virtual void GetTaskSplitedResult(ProductionTask task)
        {
            var splitedTask = SendSplitedTask(task);

            // A null or empty result, or a successful first result, returns without effect.
            if (splitedTask != null && splitedTask.Count > 0)
            {
                SplitPlanResult ret = splitedTask.FirstOrDefault();

                if (!ret.IsSuccess)
                {
                    var sb = new StringBuilder("MES更新计划数量失败");
                    if (ret.Message.IsNotEmpty())
                        sb.Append(",{0}".FormatArgs(ret.Message));

                    foreach (var td in ret.Details)
                    {
                        if (td.Message.IsNotEmpty())
                        {
                            sb.Append(",工艺单编号{0}的{1}".L10N().FormatArgs(td.ProcessTechOrderCode, td.Message));
                        }
                    }
                    // The builder is never empty here, so a failed result always throws.
                    if (sb.Length > 0) throw new ValidationException(sb.ToString());
                }
            }
        }
        public virtual double GetSplitableQty(ProductionTask source)
        {
            // The remaining quantity is summed over calculation details. Example: plan 100,
            // finished 30, online 20 gives 50. The sum is not clamped, so it can be negative.
            return source.CaculateDetails.Sum(p => p.PlanAmount - p.FinishedAmount-p.OnlineAmount);
        }

    }
}
