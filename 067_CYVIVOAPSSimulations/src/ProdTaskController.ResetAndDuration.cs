/*
 * Re-places production tasks on a facility's timeline and computes how long a task takes on a
 * facility. ResetScheduing and UpdateScheduing walk ordered tasks with a moving cursor, hand each
 * task to SetToFacility, and record each change in a snapshot collection. The duration methods
 * fetch a standard-time rate from Sim.SamPool and an efficiency from Sim.EffPool per detail,
 * combine the details into one figure, and divide by the facility's WorkQty. GetEffOnFacility
 * reverses this and turns calendar work hours in a window into a load ratio per process-tech
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Items;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// Lays out vps one after another on facility vfId, with toStar as the cursor. Each placed
        /// task moves toStar to its end. Parallel facilities and empty lists are left untouched,
        /// and an unknown facility id throws.
        /// </summary>
        public void ResetScheduing(List<ProductionTask> vps, DateTime toStar, SchedulingSnapshotCollection snapshots, double vfId, bool isClearCap, List<string> excludeIds, bool validateMove = true)
        {
            if (!Sim.DicAllFacility.ContainsKey(vfId)) throw new ArgumentNullException(" not fined "+vfId);
            Facility vFa=Sim.DicAllFacility[vfId];
            // On a facility that allows parallel work, tasks need no serial order, so nothing is
            // moved.
            if (vFa.IsAllowParallelism) return;
            if (vps.Count == 0) return;

            // The ids are taken before completed tasks are dropped, so those tasks are also kept
            // out of allTask below.
            string[] bIds = vps.Select(x => x.ID).ToArray();

            ProductionTask preTask = null, nextTask = null;
            // A task that is complete yet starts at or after the simulation's current time is left
            // out of the walk.
            vps.RemoveAll(x => x.Status == TaskPlanStatus.Complete && x.StartTime >= Sim.DateNow);
            // These are the facility's other tasks. GetActualStartTime uses them to find where a
            // moved task may start.
            List<ProductionTask> allTask = Sim.ProdTaskPool.GetResourceProductionTask(vFa.ID).Where(x => !bIds.Contains(x.ID)).ToList();
            allTask.RemoveAll(x => x.Status == TaskPlanStatus.Complete && x.StartTime >= Sim.DateNow);

            int i = 0; 
            while (i < vps.Count) {
                ProductionTask vp = vps[i];
                // Complete tasks are skipped and do not advance the cursor.
                if (vp.Status == TaskPlanStatus.Complete) { i++; continue; }
                preTask = nextTask = null;
                if (i > 0) preTask = vps[i - 1];
                if (i < vps.Count - 1) nextTask = vps[i + 1];
                // Excluded tasks keep their own start. Only the first task in the list is placed
                // with a fixed start. The cursor only ever moves forward past them.
                if (excludeIds.Contains(vp.ID))
                {
                    ReSetToFacility(vp, vFa, snapshots, preTask, nextTask, vp == vps.First());
                    if (toStar < vp.EndTime) toStar = vp.EndTime;
                    i++;
                    continue;
                }
                // There is a 2-second tolerance. With toStar at 08:00:00, a task starting at
                // 07:59:59 gives a difference of -1s, which is greater than -2s, so it stays where
                // it is. A task starting at 07:59:57 is moved instead.
                if (!isClearCap && vp.StartTime - toStar > TimeSpan.FromSeconds(-2))
                {
                    ReSetToFacility(vp, vFa, snapshots, preTask, nextTask);
                }
                else if ((vp.Status == TaskPlanStatus.Scheduling || vp.IsLocked) && toStar <= vp.StartTime)
                {
                    // Tasks that are scheduling or locked and already lie after the cursor keep
                    // their start. Only the previous task is passed as a neighbour here.
                    ReSetToFacility(vp, vFa, snapshots, preTask);
                    toStar = vp.EndTime;
                    i++;
                    continue;
                }
                else
                {
                    // These times are captured before the move, so the check below can see whether
                    // the task really shifted.
                    DateTime oldProductionStartTime = vp.ProductionStartTime;
                    DateTime oldProductionEndTime = vp.ProductionEndTime;
                    Snapshot<ProductionTask> snapshot = snapshots.CreateSnapshot<TaskDetailsSnapshot, ProductionTask>(vp);
                    // The cursor is first pushed to the facility's next usable start, given the
                    // other tasks, and then the task is placed there with a fixed start.
                    toStar = Sim.FacilityController.GetActualStartTime(vFa, toStar, excludeIds, allTask);
                    SetToFacility(vp, toStar, vFa, true, preTask, nextTask, false, false);

                    snapshot.SaveNewValues();
                    // The move is only rejected after the task has been placed. A locked task, or
                    // one that has progress and does not allow release edits, throws when either
                    // production time changed.
                    bool isChange = oldProductionEndTime != vp.ProductionEndTime || oldProductionStartTime != vp.ProductionStartTime;
                    if (validateMove)
                    {
                        if (vp.IsLocked && isChange)
                            throw new ValidationException("任务[{0}]已锁定,不能移动".L10N().FormatArgs(vp.Code));
                        else if (vp.FinishedPercent > 0D && !vp.IsAllowReleaseEdit && isChange)
                            throw new ValidationException("任务[{0}]状态为[{1}]且存在生产进度，不能移动".L10N().FormatArgs(vp.Code, vp.Status.ToLabel()));
                    }
                }
                // Each path that reaches this line moves the cursor to this task's end. The next
                // task is then measured against it.
                toStar = vp.EndTime;
                i++;
            }
        }
        /// <summary>
        /// Re-places vp at its current StartTime on toFa, so neighbours and facility rules are
        /// applied again without moving it on purpose. The change is recorded in a snapshot.
        /// </summary>
        public void ReSetToFacility(ProductionTask vp, Facility toFa, SchedulingSnapshotCollection snapshots, ProductionTask prevVp = null, ProductionTask nextVp = null, bool isFixedStart = false)
        {
            Snapshot<ProductionTask> spt = snapshots.CreateSnapshot<TaskDetailsSnapshot, ProductionTask>(vp);
            DateTime toStart = vp.StartTime;
            SetToFacility(vp, toStart, toFa, isFixedStart, prevVp, nextVp, false);
            spt.SaveNewValues();
        }

        /// <summary>
        /// In same-mode tasks, every active non-main detail takes the main item's SAM. If there is
        /// no main detail, nothing changes.
        /// </summary>
        protected virtual void SetAttachItemSam(ProductionTask vp)
        {
            if (vp.IsSameMode)
            {
                ProductionTaskDetail mainTask = vp.ActiveDetails.FirstOrDefault(p => p.IsMainItem);
                if (mainTask != null)
                    vp.ActiveDetails.Where(p => !p.IsMainItem).ForEach(p => p.SAM = mainTask.SAM);
            }
        }

        /// <summary>
        /// Repacks the open tasks on a resource that overlap the window (endTime is extended by one
        /// day). It then continues through ResetBehindScheduing from the first of them and returns
        /// every task it touched.
        /// </summary>
        public virtual List<ProductionTask> UpdateScheduing(DateTime startTime, DateTime endTime, double resourceId, SchedulingSnapshotCollection snapshots)
        {
            List<ProductionTask> vps = new List<ProductionTask>();//记录所有移动的任务，它以后在发布。
            //将从给定时间开始，之后的所有任务移动
            endTime = endTime.AddDays(1);
            // Only not-planned or scheduling tasks that are not marked for deletion are taken, in
            // start order.
            List<ProductionTask> move = Sim.DicAllProdTask.Values.Where(x => (x.Status == TaskPlanStatus.NotPlanned || x.Status == TaskPlanStatus.Scheduling) && x.ResourceID == resourceId && x.EndTime > startTime && x.StartTime < endTime && x.OperateType != DBOperateType.Delete).OrderBy(p => p.StartTime).ToList();
            // All of them are hidden first. Each task is then made visible again just before it is
            // placed, so a task never collides with itself or with tasks not yet placed.
            move.ForEach(p => Sim.ProdTaskPool.SetVisible(p, false));//以便在排到时没有他自己
            DateTime behindTime = DateTime.MinValue;
            foreach (ProductionTask vp in move)
            {
                // A task starts at the later of its own start and the previous task's end. Tasks
                // are never pulled earlier.
                if (behindTime < vp.StartTime) behindTime = vp.StartTime;
                //记要更新数据的值
                Snapshot<ProductionTask> spt = snapshots.CreateSnapshot<TaskDataSnapshot, ProductionTask>(vp);
                Sim.ProdTaskPool.SetVisible(vp, true);
                spt.SaveOldValues();
                SetToFacility(vp, behindTime, null, false);
                spt.SaveNewValues();
                vps.Add(vp);
                behindTime = vp.EndTime;
            }
            // The tasks after the first moved one are then shifted through ResetBehindScheduing,
            // and its results are appended.
            if (move.Count > 0)
                vps.AddRange(ResetBehindScheduing(move.First(), snapshots, null, null));
            return vps;
        }

        /// <summary>
        /// Returns hours for one detail on a facility, starting at toStart. A SAM value marked as a
        /// fixed duration is taken as seconds: 7200 gives 2. Otherwise the rate, quantity and
        /// efficiency go through CalculateDuration.
        /// </summary>
        protected double GetDurationOnFacility<D,R,M>(BaseTask<D, R, M> vp, BaseTaskDetail detail, double toFaId, DateTime toStart, bool isThinkAuthority = true, bool byNoCompletion = false, bool isThrowException = true)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            double dura = 0;
            ValueAndPriority sam = Sim.SamPool.GetSAM(vp, detail, toFaId, isThinkAuthority);
            if (sam == null) return 0;
            dura = sam.GetSamValue(toStart);  
            if (dura > 0 && sam.IsFixDuration) return dura / 3600D; 
            // A missing or non-positive rate throws unless isThrowException is false. Production
            // types get NoneSamException, other types get ValidationException. A null SAM object
            // returns 0 without throwing.
            if (dura <= 0)
            {
                if (isThrowException)
                {
                    var pvp = vp as ProductionTask;
                    var plt = detail as ProductionTaskDetail;
                    if (pvp != null && plt != null) 
                        throw new NoneSamException(new List<ProductionTask>() { pvp }, "物料[{0}]制程单[{1}]没有可用的工艺定额".L10N().FormatArgs(plt.ItemCode, plt.ProcessTechCode));
                    throw new ValidationException("物料[{0}]制程单[{1}]没有可用的工艺定额".L10N().FormatArgs(detail.ItemID,detail.ProcessTechOrderID));
                }
                return 0;
            }
            // An efficiency of zero or less is treated as 1, so a missing efficiency never divides
            // by zero.
            double eff = Sim.EffPool.GetEff(vp, detail, toStart, toFaId, byNoCompletion);
            if (eff<=0) eff = 1;
            double planQty = detail.PlanAmount;
            // With byNoCompletion, only the unfinished quantity counts, and it is floored at 0.
            if (byNoCompletion) planQty = detail.PlanAmount - detail.FinishedAmount > 0 ? detail.PlanAmount - detail.FinishedAmount : 0;
            return CalculateBase.CalculateDuration(vp.AlgorithmMarking, dura, planQty, 1, eff);
        }

        /// <summary>
        /// Same as the per-detail duration, but it uses the bounding limit rate and efficiency over
        /// toStart to toEnd. It never throws and returns 0 when no rate exists.
        /// </summary>
        private double GetLimitDurationOnFacility<D, R, M>(BaseTask<D, R, M> vp, BaseTaskDetail detail, double toFaId, DateTime toStart, DateTime toEnd,bool isMin, bool byNoCompletion = false)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            double dura = 0;
            ValueAndPriority sam = Sim.SamPool.GetSAM(vp, detail, toFaId, true);
            if (sam == null) return 0;
            // Which bound is used comes from isMin, as described above the public overload.
            dura = sam.GetLimitSamValue( toStart, toEnd, isMin);
            if (dura > 0 && sam.IsFixDuration) return dura / 3600D;
            if (dura <= 0)
                return 0;
            double eff = Sim.EffPool.GeLimitEff(vp, detail, toFaId, toStart, toEnd, isMin);
            if (eff <= 0) eff = 1;
            double planQty = detail.PlanAmount;
            if (byNoCompletion) planQty = detail.PlanAmount - detail.FinishedAmount > 0 ? detail.PlanAmount - detail.FinishedAmount : 0;
            return CalculateBase.CalculateDuration(vp.AlgorithmMarking, dura, planQty, 1, eff);
        }

        /// <summary>
        /// Combines the per-detail hours for the whole task. A 0 from any detail makes the whole
        /// result 0, so callers can read 0 as "no usable rate".
        /// </summary>
        public virtual double GetDurationOnFacility<D, R, M>(BaseTask<D, R, M> vp, double toFaId, DateTime toStart, bool isThrowException = true)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            double vpDura;
            var vpDetails = vp.CaculateDetails;
            List<double> vpDuration = new List<double>();
            foreach (D detail in vpDetails)
            {
                double dura = GetDurationOnFacility(vp, detail, toFaId, toStart, true, false, isThrowException);
                if (dura == 0) return 0;
                vpDuration.Add(dura);
            }
            
            if (vpDuration.Count == 0) return 0;
            // Combination tasks take the longest detail, and other tasks add the details up. For
            // 3h and 5h that gives 5 or 8, and with WorkQty 2 it gives 2.5 or 4.
            if (vp.IsCombination || vp.AlgorithmMarking == AlgorithmMarking.CombinationOperation)
                vpDura = vpDuration.Max();
            else
                vpDura = vpDuration.Sum();

            Facility toFa;
            // WorkQty divides only when the facility is found and its value is positive. Otherwise
            // the total is returned as is.
            if (Sim.DicAllFacility.TryGetValue(toFaId, out toFa) && toFa.WorkQty > 0) vpDura = vpDura / toFa.WorkQty;
            return vpDura;
        }
        //最头和最尾的时间。false 最头，true最尾
        public virtual double GetLimitDurationOnFacility<D, R, M>(BaseTask<D, R, M> vp, double toFaId, DateTime toStart, DateTime toEnd, bool isMin)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            // Uses the same max/sum and WorkQty rule as GetDurationOnFacility, but with limit
            // values per detail.
            double vpDura;
            var vpDetails = vp.CaculateDetails;
            List<double> vpDuration = new List<double>();
            foreach (D detail in vpDetails)
            {
                double dura = GetLimitDurationOnFacility(vp, detail, toFaId, toStart, toEnd, isMin);
                if (dura == 0) return 0;
                vpDuration.Add(dura);
            }

            if (vpDuration.Count == 0) return 0;
            if (vp.IsCombination || vp.AlgorithmMarking == AlgorithmMarking.CombinationOperation)
                vpDura = vpDuration.Max();
            else
                vpDura = vpDuration.Sum();

            Facility toFa;
            if (Sim.DicAllFacility.TryGetValue(toFaId, out toFa) && toFa.WorkQty > 0) vpDura = vpDura / toFa.WorkQty;
            return vpDura;
        }
        // 对于候选清单只算从任务的开始时间起算时的工时
        private double GetNotDoDurationOnFacility<D, R, M>(BaseTask<D, R, M> vp, double toFaId) where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            // Measures from the task's own StartTime and counts only the remaining, unfinished
            // quantity. A missing rate throws.
            double vpDura;
            var vpDetails = vp.CaculateDetails;
            List<double> vpDuration = new List<double>();
            foreach (D detail in vpDetails)
            {
                double dura = GetDurationOnFacility(vp, detail, toFaId, vp.StartTime, true, true);
                if (dura == 0) return 0;
                vpDuration.Add(dura);
            }
            if (vpDuration.Count == 0) return 0;
            if (vp.IsCombination || vp.AlgorithmMarking == AlgorithmMarking.CombinationOperation)
                vpDura = vpDuration.Max();
            else
                vpDura = vpDuration.Sum();

            Facility toFa;
            if (Sim.DicAllFacility.TryGetValue(toFaId, out toFa) && toFa.WorkQty > 0) vpDura = vpDura / toFa.WorkQty;
            return vpDura;
        }

        /// <summary>
        /// Returns a load ratio for each ProcessTechOrderID over start to end, relative to the
        /// facility's working hours. When vf is null, the task's own resource is used.
        /// </summary>
        public virtual Dictionary<double, double> GetEffOnFacility(ProductionTask vp, DateTime start, DateTime end, Facility vf = null)
        {
            Dictionary<double, double> effs = new Dictionary<double, double>();
            // This is each detail's share, keyed by detail ID, of the capacity split below.
            Dictionary<string, double> prosB = GetDetailLoadingPercent(vp.CaculateDetails.ToList());            
            double resourceId = vf != null ? vf.ID : vp.ResourceID;
            if (vf == null)
                vf = Sim.DicAllFacility[resourceId];
            double capTime = Sim.CalPool.CalculateWorkHours(resourceId, start, end, false);
            // The front and behind setup times are taken out, so only productive hours count.
            capTime = capTime - vp.FrontSetTimeValue - vp.BehindSetTimeValue;
            foreach (ProductionTaskDetail vd in vp.CaculateDetails)
            {
                double sam = 0;
                double durationPC = 0;
                ValueAndPriority vap = Sim.SamPool.GetSAM(vp, vd, resourceId, true);
                if (vap != null)
                {
                    sam = vap.GetSamValue(start);
                    // For a fixed duration, the ratio is the fixed hours over the capacity: 7200s
                    // is 2h, and 2h over 8h gives 0.25. The quantity and the detail's share are
                    // ignored.
                    if (vap.IsFixDuration)
                    {
                        durationPC = sam; //不从简历中获取，不支持定额到制程
                        effs[vd.ProcessTechOrderID] = durationPC / 3600D / capTime;//也指的时开始时间点上的使用率
                        continue;
                    }
                }
                // A detail with no SAM passes 0 as its rate. Details that share a
                // ProcessTechOrderID overwrite one another, so the last one wins.
                effs[vd.ProcessTechOrderID] = CalculateBase.CalculateEff(capTime * prosB[vd.ID], vd.PlanAmount, sam) / vf.WorkQty;
            }
            return effs;
        }
    }
}
