/*
 * Checks a production task against scheduling constraints and fills in its derived timing and
 * similarity values. Each Check…Rule method returns an empty string when its rule holds, and a
 * (mostly localized) message ending in a line break when it does not. Some failing paths also
 * append the IDs of the conflicting tasks or plan lines to the caller's lstIds, so results from
 * several rules can be concatenated. The overlap checks shrink the task's window by two seconds on
 * each side before comparing. The value setters read pools on Sim and return early when the pool
 * they need is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Simulations.Solver;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        ///  获取所有task 存在关系
        /// </summary>
        protected List<ProductionTask> GetRelationTasks(Dictionary<ProductRelation, List<ProductionTask>> dicRelTask,
            ProductRelation productRelation)
        {
            List<ProductionTask> tasks;

            // If the relation is not a key, tasks stays null and null is returned. In virtual
            // state the result is a new filtered list, so the list stored in the dictionary is not
            // altered.
            if (dicRelTask.TryGetValue(productRelation, out tasks))
            {
                if (Sim.IsVirtualState)
                {
                    var stepManager = Sim.ManualSolutionManager.GetJobStepManager();

                    // Drops tasks whose ID the manual solution's job step manager reports as
                    // un-optimization jobs.
                    tasks = tasks.Where(p =>  !stepManager.IsUnOptimizationJob(p.ID)).ToList();
                }
            }

            return tasks;
        }

        #region 约束 方法

        /// <summary>
        /// 模具条码检验使用
        /// </summary>
        protected virtual string CheckMouldRule(List<ProductionTask> environmentVps, ProductionTask task,
            List<string> lstIds)
        {
            // Only tasks with a positive mould bar ID are checked.
            if (task.MouldBarId > 0)
            {
                // The two-second shrink makes touching intervals pass. For a task from 08:00 to
                // 10:00, the window becomes 08:00:02–09:59:58. Another task starting at 10:00, or
                // at 09:59:58, is therefore not a conflict.
                var tmpStartTime = task.StartTime.AddSeconds(2);
                var tmpEndTime = task.EndTime.AddSeconds(-2);
                var findMould = environmentVps.Where(p => p.MouldBarId == task.MouldBarId
                                                          && tmpStartTime < p.EndTime &&
                                                          tmpEndTime > p.StartTime).ToList();

                if (findMould.Any())
                {
                    lstIds.AddRange(findMould.Select(x => x.ID).ToArray());
                    return "模具[{0}]条码[{1}]使用时间冲突，相关任务[{2}]\r\n".L10N().FormatArgs(task.MouldName,
                        task.MouldBarCode, findMould.Select(p => p.Code).Concat(";"));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 检验子父资源不能交叉使用
        /// </summary>
        protected virtual string CheckResRelationRule(List<ProductionTask> environmentVps, ProductionTask task,
            List<string> lstIds)
        {
            var fa = Sim.DicAllFacility[task.ResourceID];
            // Only resources with a parent or children are checked. A null Childs does not return
            // here; it reaches the empty-list return below.
            if (fa.ParentId <= 0 && fa.Childs?.Count == 0) return string.Empty;

            var faIds = new List<double>();

            // A known parent takes precedence, so children are only compared when the parent ID is
            // absent or not found in DicAllFacility.
            if (fa.ParentId > 0 && Sim.DicAllFacility.ContainsKey(fa.ParentId))
                faIds.Add(fa.ParentId);
            else if (fa.Childs?.Count > 0)
                faIds = fa.Childs.Select(x => x.ID).ToList();

            // Reached when the parent ID is not in DicAllFacility and there are no children, or
            // when Childs is null.
            if (faIds.Count == 0) return string.Empty;

            var tmpStartTime = task.StartTime.AddSeconds(2);
            var tmpEndTime = task.EndTime.AddSeconds(-2);

            // A conflict is any task on a related resource whose time overlaps the shrunk window.
            var findMould2 = environmentVps.Where(p => faIds.Contains(p.ResourceID)
                                                       && tmpStartTime < p.EndTime &&
                                                       tmpEndTime > p.StartTime).ToList();

            if (findMould2.Any())
            {
                lstIds.AddRange(findMould2.Select(x => x.ID).ToArray());
                return ("子父产线上的计划任务时间不允许存在交叉。").L10N().FormatArgs(
                    task.MouldName, task.MouldBarCode, findMould2.Select(p => p.Code).Concat(";"));
            }

            return string.Empty;
        }

        /// <summary>
        /// 副资源约束
        /// </summary>
        protected virtual string CheckSubResRule(List<ProductionTask> environmentVps, ProductionTask task,
            List<string> lstIds)
        {
            // The strategy and the list must agree: a strategy with no sub-resources, or
            // sub-resources without a strategy, fails immediately. These early returns add no IDs
            // to lstIds.
            if (task.SubResStrategysId > 0 && task.SubResList.Count == 0 ||
                task.SubResStrategysId <= 0 && task.SubResList.Count > 0)
                return "副资源策略与使用的副资源不匹配\r\n";
            else if (task.SubResStrategysId > 0 && task.SubResList.Count > 0 &&
                     task.SubResList.FirstOrDefault(x => x.State == State.禁用) != null)
                return "存在已被禁用的副资源\r\n";
            else
            {
                // The time overlap test runs only when the task has a non-empty sub-resource bar
                // ID string. A conflict needs both an overlapping time and an intersecting set of
                // active sub-resource bar IDs.
                if (!string.IsNullOrEmpty(task.SubResBarIdStr))
                {
                    var tmpStartTime = task.StartTime.AddSeconds(2);
                    var tmpEndTime = task.EndTime.AddSeconds(-2);
                    var findMould2 = environmentVps.Where(p =>
                        tmpStartTime < p.EndTime && tmpEndTime > p.StartTime &&
                        p.ActiveSubResBarID.IsIntersect(task.ActiveSubResBarID)).ToList();

                    if (findMould2.Any())
                    {
                        lstIds.AddRange(findMould2.Select(x => x.ID).ToArray());
                        return "副资源使用时间冲突，相关任务[{0}]\r\n".L10N().FormatArgs(
                            findMould2.Select(p => p.Code).Concat(";"));
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 物料齐套时间约束
        /// </summary>
        protected virtual string CheckRawMaterialDateRule(ProductionTask task, List<string> lstIds)
        {
            // Sorting by date descending puts the latest material readiness date first, so that
            // date governs the check.
            var firstDetails = task.ActiveDetails.Where(p => p.RawMaterialDate.HasValue)
                .OrderByDescending(p => p.RawMaterialDate).ToList();

            if (firstDetails.Count > 0)
            {
                var firstD = firstDetails.First();
                if (firstD.RawMaterialDate.HasValue)
                {
                    // Production may start no earlier than one full day after the latest readiness
                    // date. Readiness at 14:00 therefore allows a start from 14:00 on the
                    // following day.
                    var tmpRawMaterialDate = firstD.RawMaterialDate.Value.AddDays(1);
                    if (task.ProductionStartTime < tmpRawMaterialDate)
                    {
                        // Every detail that has a readiness date is reported, not only the latest.
                        lstIds.AddRange(firstDetails.Select(x => x.TaskPlanID).ToArray());
                        return "物料[{0},{1}]齐套时间为[{2}]\r\n"
                            .L10N().FormatArgs(firstD.ItemCode, firstD.ItemName,
                                firstD.RawMaterialDate.Value.ToShortDateString());
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 关键事件齐套时间约束
        /// </summary>
        protected virtual string CheckCruxCompleteDateRule(ProductionTask task, List<string> lstIds)
        {
            var firstDetails = task.ActiveDetails.Where(p => p.CruxCompleteDate.HasValue)
                .OrderByDescending(p => p.CruxCompleteDate).ToList();

            if (firstDetails.Count > 0)
            {
                var firstD = firstDetails.First();
                // Unlike the material date, the key event completion time is compared directly,
                // with no one-day margin.
                if (firstD.CruxCompleteDate.HasValue && task.ProductionStartTime < firstD.CruxCompleteDate)
                {
                    lstIds.AddRange(firstDetails.Select(x => x.TaskPlanID).ToArray());
                    return "物料[{0},{1}]关键事件完成时间为[{2}]\r\n"
                        .L10N().FormatArgs(firstD.ItemCode, firstD.ItemName,
                            firstD.CruxCompleteDate.Value.ToString());
                }
            }

            return string.Empty;
        }
        #endregion

        #region 用于设置属性值
        public virtual void SetProductionTimeValue(ProductionTask vp, double resId, ProductionTask prevVp,
            ProductionTask nextVp)
        {
            // Without a setup time pool, the task's existing front and behind values are left
            // unchanged.
            if (Sim.SetTimePool == null) return;

            // The front time depends on the previous task and the behind time on the next task,
            // both on resource resId.
            vp.FrontSetTimeValue = (double)Sim.SetTimePool.GetFrontTime(resId, vp, prevVp);
            vp.BehindSetTimeValue = (double)Sim.SetTimePool.GetBehindTime(resId, vp, nextVp);
        }

        public virtual double SetSimilarity(ProductionTask vp, ProductionTask prevVp)
        {
            // Without a similarity pool, the task's Similarity is left unchanged and 0 is
            // returned.
            if (Sim.OrderBomSimilarPool == null) return 0;

            // When no previous task is given, the resource's preceding task at vp's start time is
            // looked up, excluding vp itself by ID.
            if (prevVp == null)
                prevVp = Sim.ProdTaskPool.GetResourcePreTask(vp.StartTime, vp.ResourceID, new List<string>() {vp.ID});

            vp.Similarity = Sim.OrderBomSimilarPool.CalOrderBomSimilar(prevVp, vp);

            return vp.Similarity;
        }

        /// <summary>
        /// 如果有前置时间,重计算生产时间
        /// </summary>
        private DateTime CaculationNewStart(ProductionTask vp, ProductionTask preVp, double resId, DateTime start)
        {
            // The start is recomputed only when a previous task and a setup pool both exist. The
            // new start is preVp's production end, offset by the new behind time through the
            // resource calendar. It replaces start when later, or when start sits exactly at
            // preVp.EndTime, so a back-to-back task can also move earlier.
            if (preVp != null && Sim.SetTimePool != null)
            {
                var behindSetTime = (double)Sim.SetTimePool.GetBehindTime(resId, preVp, vp);    //计算前道的后置时间

                //后置时间没有变化的话,就还用原始开始时间
                if (behindSetTime == preVp.BehindSetTimeValue) return start;

                //如果后置时间有变化，就按照变化后的时间，计算出本工序开始时间
                var newStart = Sim.CalPool.CalculateOffsetDateTime(resId, preVp.ProductionEndTime, behindSetTime, true);

                //如果新时间比开始时间大,就用新台间
                if (newStart > start || start == preVp.EndTime)
                    start = newStart;
                return start;
            }
            return start;
        }


        #endregion
    }
}
