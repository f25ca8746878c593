/*
 * Detects time conflicts between a production task and its related tasks, and collects the text of
 * every rule a task violates. GetViolateRules builds the set of other live tasks, narrows it in
 * the virtual state, and concatenates the messages of six checks in a fixed order, passing each
 * the same ids list. CheckRelationRule is one of those checks: it splits the task's preceding and
 * following relation tasks by relation kind. Same-process groups go to the two SS checks defined
 * here, and same-task groups go to the ES checks. Both SS checks compare time windows with a
 * two-second tolerance and stop at the first violation.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Simulations.Solver;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Transactions;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 任务的 服务，实现 任务 对 外输出 的 逻辑。
    /// </summary>
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// SS - 同工序 关系 - 前置约束
        /// </summary>
        protected virtual bool HasSSPrePositionAlert(ProductionTask task, IList<ProductionTask> preTasks)
        {
            if (preTasks == null || preTasks.Count == 0)
                return false;

            // Finished predecessors are dropped; if none remain, or the task itself is finished,
            // no alert is raised.
            List<ProductionTask> modifyDelayPreTasks = preTasks.Where(x => !(x.Status == TaskPlanStatus.CompleteHandle)).ToList();

            if (modifyDelayPreTasks.Count == 0 || task.Status == TaskPlanStatus.CompleteHandle)
                return false;

            bool isViolate = false;
            // Two seconds are added to the task's own start and end, so a predecessor bound that
            // exceeds them by two seconds or less still passes.
            DateTime taskMinStartTime = task.ProductionStartTime.AddSeconds(2);
            DateTime taskMaxEndTime = task.ProductionEndTime.AddSeconds(2);

            // Full duration of this task on its own resource, used later to size the time of its
            // final transfer batch.
            double curTaskTotalTime = GetDurationOnFacility(task, task.ResourceID, task.StartTime, false);

            foreach (ProductionTaskDetail detail in task.ActiveDetails)
            {
                // A predecessor is linked to this detail when one of its active details has a next
                // process order equal to this detail's process order.
                var ptks = modifyDelayPreTasks.Where(p => p.ActiveDetails.Any(q => q.NextProceTechOrderID == detail.ProcessTechOrderID)).ToList();
                foreach (var ptk in ptks)
                {
                    // Predecessor duration on its own resource, the base for its transfer batch
                    // time.
                    var t = GetDurationOnFacility(ptk, ptk.ResourceID, ptk.StartTime, false);
                    var deltails = ptk.ActiveDetails.Where(p => p.NextProceTechOrderID == detail.ProcessTechOrderID).ToList();
                    foreach (ProductionTaskDetail taskdetail in deltails)
                    {
                        // Transport time is divided by 3600 to match the scale of the batch times
                        // it is added to.
                        double tranPreTime = taskdetail.TransportTime / 3600;
                        // Earliest allowed start: the predecessor finishes its first transfer
                        // batch and transports it, offset from the predecessor's start through
                        // Sim.CalPool for the predecessor's resource.
                        double pretime = CalculateBase.CalculateTransferBatch(t, taskdetail.PlanAmount, taskdetail.TransferBatch) + tranPreTime;
                        DateTime minStartTime = ptk.ProductionStartTime;

                        if (pretime != 0)
                            minStartTime = Sim.CalPool.CalculateOffsetDateTime(ptk.ResourceID, minStartTime, pretime, false);

                        // For example, if the predecessor's offset lands at 09:30 and this task
                        // starts at 09:00, then 09:30 > 09:00:02, so the relation is violated and
                        // the search stops.
                        if (minStartTime > taskMinStartTime)
                        {
                            isViolate = true;
                            break;
                        }

                        // Latest required end: the predecessor's end plus transport, then plus the
                        // time this task needs for its final transfer batch, offset on this task's
                        // resource.
                        DateTime maxEndTime = ptk.ProductionEndTime;
                        //加上运输时间
                        if (tranPreTime != 0)
                            maxEndTime = Sim.CalPool.CalculateOffsetDateTime(ptk.ResourceID, maxEndTime, tranPreTime, false);
                        double processTime = 0;
                        // The end-batch time is added only when the predecessor detail defines a
                        // nonzero end transfer batch.
                        if (taskdetail.EndTransferBatch != 0)
                            processTime += CalculateBase.CalculateTransferBatch(curTaskTotalTime, detail.PlanAmount, taskdetail.EndTransferBatch);

                        if (processTime != 0)
                            maxEndTime = Sim.CalPool.CalculateOffsetDateTime(task.ResourceID, maxEndTime, processTime, false);

                        if (maxEndTime > taskMaxEndTime)
                        {
                            isViolate = true;
                            break;
                        }
                    }

                    // The break above only leaves the innermost loop, so the flag is checked again
                    // here and in the outer loop to stop the whole scan.
                    if (isViolate)
                    {
                        break;
                    }
                }

                if (isViolate)
                {
                    break;
                }
            }

            return isViolate;
        }

        /// <summary>
        /// SS - 同工序 关系 - 后置约束
        /// </summary>
        protected virtual bool HasSSPostPositionAlert(ProductionTask task, IList<ProductionTask> nextTasks)
        {
            // Here the task is the predecessor; it is exempt once finished, while its successors
            // are not filtered by status.
            if (nextTasks == null || nextTasks.Count == 0 || task.Status == TaskPlanStatus.CompleteHandle)
                return false;

            bool isViolate = false;

            double taskTotalTime = GetDurationOnFacility(task, task.ResourceID, task.StartTime, false);
            // Only details that name a positive next process order can link to a successor.
            foreach (ProductionTaskDetail detail in task.ActiveDetails.Where(p => p.NextProceTechOrderID.HasValue && p.NextProceTechOrderID > 0))
            {
                var ptks = nextTasks.Where(p => p.ActiveDetails.Any(q => q.ProcessTechOrderID == detail.NextProceTechOrderID)).ToList();
                foreach (var ptk in ptks)
                {
                    double t = GetDurationOnFacility(ptk, ptk.ResourceID, ptk.StartTime, false);
                    var deltails = ptk.ActiveDetails.Where(p => p.ProcessTechOrderID == detail.NextProceTechOrderID).ToList();
                    foreach (ProductionTaskDetail taskdetail in deltails)
                    {
                        // Bounds start from this task's own window and are pushed forward by the
                        // same batch and transport times as in the predecessor check.
                        DateTime minStartTime = task.ProductionStartTime;
                        DateTime maxEndTime = task.ProductionEndTime;
                        double tranPreTime = detail.TransportTime / 3600;
                        double pretime = CalculateBase.CalculateTransferBatch(taskTotalTime, detail.PlanAmount, detail.TransferBatch) + tranPreTime;

                        if (pretime != 0)
                        {
                            minStartTime = Sim.CalPool.CalculateOffsetDateTime(task.ResourceID, minStartTime, pretime, false);
                        }

                        //加上运输时间
                        if (tranPreTime != 0)
                        {
                            maxEndTime = Sim.CalPool.CalculateOffsetDateTime(task.ResourceID, maxEndTime, tranPreTime, false);
                        }

                        // The end-batch time uses the successor's duration and plan amount and is
                        // offset on the successor's resource.
                        if (detail.EndTransferBatch != 0)
                        {
                            double endPreTime = CalculateBase.CalculateTransferBatch(t, taskdetail.PlanAmount, detail.EndTransferBatch);
                            maxEndTime = Sim.CalPool.CalculateOffsetDateTime(ptk.ResourceID, maxEndTime, endPreTime, false);
                        }
                        // Two seconds are taken off both bounds, the same tolerance the
                        // predecessor check adds on the task side.
                        minStartTime = minStartTime.AddSeconds(-2);
                        maxEndTime = maxEndTime.AddSeconds(-2);
                        // Violated when the successor starts before the earliest allowed start or
                        // ends before the latest required end.
                        if (minStartTime > ptk.ProductionStartTime || maxEndTime > ptk.ProductionEndTime)
                        {
                            isViolate = true;
                            break;
                        }
                    }

                    if (isViolate)
                    {
                        break;
                    }
                }

                if (isViolate)
                {
                    break;
                }
            }
            return isViolate;
        }

        /// <summary>
        /// 获取任务违反的规则信息
        /// </summary>
        /// <param name="task"></param>
        /// <param name="ids"></param>
        /// <param name="environmentVps"></param>
        /// <returns></returns>
        public virtual string GetViolateRules(ProductionTask task, List<string> ids, List<ProductionTask> environmentVps = null)
        {
            // Default environment: every other task in the simulation that is neither marked for
            // deletion nor finished.
            if (environmentVps == null)
                environmentVps = Sim.DicAllProdTask.Values.Where(p => p != task && p.OperateType != DBOperateType.Delete && p.Status != TaskPlanStatus.CompleteHandle).ToList();

            string errMsg = "";
            // In the virtual state, jobs the step manager reports as not optimized are removed,
            // whether the environment was passed in or built above.
            if (Sim.IsVirtualState)
            {
                JobStepManager stepManager = Sim.ManualSolutionManager.GetJobStepManager();
                environmentVps = environmentVps.Where(p => !stepManager.IsUnOptimizationJob(p.ID)).ToList();
            }
            // Messages are concatenated in this fixed order and each check gets the same ids list;
            // only the mould, sub-resource and resource-relation checks see the environment.
            errMsg += CheckRawMaterialDateRule(task, ids);
            errMsg += CheckCruxCompleteDateRule(task, ids);
            errMsg += CheckMouldRule(environmentVps, task, ids);
            errMsg += CheckSubResRule(environmentVps, task, ids);
            errMsg += CheckRelationRule(task, ids);
            errMsg += CheckResRelationRule(environmentVps, task, ids);
            return errMsg;
        }

        /// <summary>
        /// 检查前后置 任务
        /// </summary>
        /// <param name="task"></param>
        /// <param name="listIds"></param>
        /// <returns></returns>
        public virtual string CheckRelationRule(ProductionTask task, List<string> listIds)
        {
            string errMsg = "";
            List<ProductionTask> relationTasks;

            //ES-同任务 前置
            relationTasks = GetRelationTasks(task.PrepositionRelationTasks, ProductRelation.SameTech);
            // Each relation group is checked only when non-empty; a conflict appends a localized
            // message naming every task of the group, not only the conflicting ones.
            if (relationTasks.IsNotEmpty())
            {
                if (HasESPrePositionAlert(task, relationTasks))
                    errMsg += ("与前置任务[{0}]时间冲突").L10N().FormatArgs(relationTasks.Select(p => p.Code).Concat(";"));

                // Related IDs are added whether or not a conflict was found.
                if (relationTasks != null && relationTasks.Any())
                    listIds.AddRange(relationTasks.Select(x => x.ID));
            }

            //SS-同工序 前置关系
            relationTasks = GetRelationTasks(task.PrepositionRelationTasks, ProductRelation.SameProdTec);
            // Same-process predecessors use the SS batch and transport check instead of the
            // same-task rule.
            if (relationTasks.IsNotEmpty())
            {
                if (HasSSPrePositionAlert(task, relationTasks))
                    errMsg += ("与前置任务[{0}]时间冲突").L10N().FormatArgs(relationTasks.Select(p => p.Code).Concat(";"));

                if (relationTasks != null && relationTasks.Any())
                    listIds.AddRange(relationTasks.Select(x => x.ID));
            }

            //ES-同任务 后置关系
            relationTasks = GetRelationTasks(task.PostpositionRelationTasks, ProductRelation.SameTech);
            // Following tasks repeat the two checks, with this task acting as the predecessor.
            if (relationTasks.IsNotEmpty())
            {
                if (HasESPostPositionAlert(task, relationTasks))
                    errMsg += ("与后置任务[{0}]时间冲突").L10N().FormatArgs(relationTasks.Select(p => p.Code).Concat(";"));

                if (relationTasks != null && relationTasks.Any())
                    listIds.AddRange(relationTasks.Select(x => x.ID));
            }

            //SS-同工序 后置关系
            relationTasks = GetRelationTasks(task.PostpositionRelationTasks, ProductRelation.SameProdTec);
            if (relationTasks.IsNotEmpty())
            {
                if (HasSSPostPositionAlert(task, relationTasks))
                    errMsg += ("与后置任务[{0}]时间冲突").L10N().FormatArgs(relationTasks.Select(p => p.Code).Concat(";"));

                if (relationTasks != null && relationTasks.Any())
                    listIds.AddRange(relationTasks.Select(x => x.ID));
            }
            // An empty result stays empty; otherwise a CRLF is appended after the relation
            // messages.
            return string.IsNullOrEmpty(errMsg) ? "" : errMsg + "\r\n";
        }
    }
}
