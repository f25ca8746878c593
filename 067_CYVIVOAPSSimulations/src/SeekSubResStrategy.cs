/*
 * Picks the sub-resource bars a production task should use on a target resource for a given time
 * window, and returns new ProductionTaskSubRes records instead of reusing existing ones. Seek
 * first tries to inherit the bars of a neighbouring task on the same resource with the same
 * strategy: first the task ending before the window, then the one ending after its start. If
 * neither qualifies, it falls back to AutoSeekSubResBar, which takes one bar per group from the
 * pool. Copy clones a neighbour's list onto the new task id, and every lookup goes through the
 * Simulation held from the constructor.
 */
#pragma warning disable CS1591, CS0175
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.APS;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 寻找可行子资源策略。
    /// </summary>
    [Service(FallbackType = typeof(SeekSubResStrategy))]
    public class SeekSubResStrategy
    {
        /// <summary>
        /// The simulation supplies the sub-resource pool and the task collections that every method
        /// reads.
        /// </summary>
        public SeekSubResStrategy(Simulation sim)
        {
            Sim = sim;
        }

        private Simulation Sim { get; set; }

        /// <summary>
        /// 寻找可行子资源方法
        /// </summary>
        /// <param name="vp"></param>
        /// <param name="toFaId"></param>
        /// <param name="strategy"></param>
        public List<ProductionTaskSubRes> Seek(ProductionTask vp, Double toFaId, DateTime toStart, DateTime toEnd, SubResStrategy strategy = null, List<ProductionTask> faVps = null)
        {
            // Only the first calculation detail is used, since its item and process tech key the
            // strategy and bar lookups; a task with no details gets an empty list.
            var detail = vp.CaculateDetails.FirstOrDefault();
            if (detail == null) return new List<ProductionTaskSubRes>();
            if (strategy == null) strategy = Sim.SubResPool.GetSubResStrategy(detail.CaculateItemID, detail.ProcessTechID, toFaId);
            if (strategy == null) return new List<ProductionTaskSubRes>();
            // When the caller passes no list, the resource's tasks are taken in ascending EndTime
            // order, and the two Reverse calls below depend on that order.
            if (faVps == null) faVps = Sim.ProdTaskPool.GetResourceProductionTask(toFaId).OrderBy(x => x.EndTime).ToList();
            
            //同策略计算出来的子资源,必须可行
            faVps.Reverse();
            // With the list reversed to descending EndTime, this finds the latest other task
            // ending at or before toStart. Its bars are reused only if it has the same strategy,
            // holds at least one bar and none of its bars is disabled.
            var preVp = faVps.FirstOrDefault(x => x.EndTime <= toStart && x.ID != vp.ID);
            ProductionTask nextVp = null;
            if (preVp != null && preVp.SubResStrategysId > 0 && preVp.SubResStrategysId == strategy.Id && preVp.SubResList.Count > 0 && preVp.SubResList.FirstOrDefault(x => x.State == State.禁用) == null)          
                return Copy(preVp.SubResList, vp.ID);

            //后置不冲突
            faVps.Reverse();
            // Back in ascending order, this is the earliest-ending other task whose EndTime is at
            // or after toStart. For example, neighbours ending at 8:00 and 12:00 with toStart
            // 10:00 give preVp 8:00 and nextVp 12:00.
            nextVp = faVps.FirstOrDefault(x => x.EndTime >= toStart && x.ID != vp.ID);
            if (nextVp != null && nextVp.SubResStrategysId > 0 && nextVp.SubResStrategysId == strategy.Id 
                && nextVp.SubResBarIdStr.Any()
                && nextVp.SubResList.FirstOrDefault(x => x.State == State.禁用) == null)
                return Copy(nextVp.SubResList, vp.ID);
            //实在没有找到
            return AutoSeekSubResBar(detail, toFaId, toStart, toEnd);
        }

        public List<ProductionTaskSubRes> AutoSeekSubResBar(ProductionTask vp, Double toFaId, DateTime toStart, DateTime toEnd)
        {
            var detail = vp.CaculateDetails.FirstOrDefault();
            if (detail == null) return new List<ProductionTaskSubRes>();
            return AutoSeekSubResBar(detail, toFaId, toStart, toEnd);
        }

        public List<ProductionTaskSubRes> AutoSeekSubResBar(ProductionTaskDetail detail, Double toFaId, DateTime toStart, DateTime toEnd)
        {
            // Each dictionary entry is one group of candidate bars, and an empty dictionary yields
            // an empty list.
            var subResDic = Sim.SubResPool.GetSubResBarDic(detail.CaculateItemID, detail.ProcessTechID, toFaId);
            if (subResDic.Count==0)
                return new List<ProductionTaskSubRes>();

            //取所有的任务，含其他资源上的任务
            var lstVp = Sim.DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.删除 && x.Status != TaskPlanStatus.计划暂停 && x.ID != detail.TaskPlanID 
            && x.SubResStrategysId > 0 && x.EndTime.Greater(toStart) && x.StartTime.Less(toEnd)).ToList();
            var result = new List<ProductionTaskSubRes>();
            // The tasks in lstVp are the other non-deleted, non-paused tasks on any resource that
            // have a strategy and whose times are compared against the window, so a bar they hold
            // counts as busy.
            foreach (var t in subResDic)
            {
                var isOk = false;
                foreach (var bar in t.Value)
                {
                    if (bar.State == State.禁用) continue;
                    // A bar is skipped when any of those tasks holds it. The first enabled, unheld
                    // bar in the group is chosen, and exactly one record is added per group.
                    if (lstVp.Any(x => x.SubResList.FirstOrDefault(p => p.SubResBarId == bar.Id) != null)) continue;

                    var newTaskSubRes = ProductionTaskSubRes.CreateProductionTaskSubRes();
                    newTaskSubRes.TaskPlanID = detail.TaskPlanID;
                    newTaskSubRes.SubResBarId = bar.Id;
                    newTaskSubRes.SubResId = bar.SubResourceId;
                    newTaskSubRes.OperateType = DBOperateType.增加;
                    newTaskSubRes.State = bar.State;
                    result.Add(newTaskSubRes);

                    isOk = true;
                    break;
                }

                if (isOk) continue; 
                #region 未找到没关系，取一个

                // If no bar was free, the first enabled bar is taken even though it is busy, and
                // if all bars are disabled the first bar is taken. Example: bars A (disabled) and
                // B (held) give B, but a free C after B would have been chosen by the loop.
                var bb = t.Value.FirstOrDefault(x => x.State != State.禁用) ?? t.Value.First();
                var newTaskSubRes1 = ProductionTaskSubRes.CreateProductionTaskSubRes();
                newTaskSubRes1.TaskPlanID = detail.TaskPlanID;
                newTaskSubRes1.SubResBarId = bb.Id;
                newTaskSubRes1.SubResId = bb.SubResourceId;
                newTaskSubRes1.OperateType = DBOperateType.增加;
                newTaskSubRes1.State = bb.State;
                result.Add(newTaskSubRes1);

                #endregion
            }
            return result;
        }

        /// <summary>
        /// Builds fresh records carrying the new task id and OperateType 增加, copying the bar,
        /// sub-resource and state, so the neighbour's own records stay untouched.
        /// </summary>
        private List<ProductionTaskSubRes> Copy(List<ProductionTaskSubRes> lst, String vpId)
        {
            var result = new List<ProductionTaskSubRes>();
            foreach (var x in lst)
            {
                var newTaskSubRes = ProductionTaskSubRes.CreateProductionTaskSubRes();
                newTaskSubRes.TaskPlanID = vpId;
                newTaskSubRes.SubResBarId = x.SubResBarId;
                newTaskSubRes.SubResId = x.SubResId;
                newTaskSubRes.OperateType = DBOperateType.增加;
                newTaskSubRes.State = x.State;
                result.Add(newTaskSubRes);
            }
            return result;
        }
    }
}
