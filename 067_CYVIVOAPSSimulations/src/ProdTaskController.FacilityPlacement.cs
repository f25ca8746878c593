/*
 * Places production tasks on facilities and re-sequences a facility's task queue. SetToFacility
 * resolves the facility and sets start and end times in one of two ways: by a work-hour duration
 * with front and back setup offsets, or by whole working days when the facility allows
 * parallelism. Both placement methods record the range in the task pool, then refresh each
 * calculated detail's SAM and efficiency, the attached-item SAM, the task dictionary entry and the
 * completion event. SetParallelismToFacility does the same refresh for a start and end fixed by
 * the caller. The ResetBehindScheduing overloads collect the tasks ending after a start point, put
 * the last earlier-ending task at the front when one exists, and hand the list to ResetScheduing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Services;
using CYVIVO.APS.Common.Facilitys;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        public virtual void SetParallelismToFacility(ProductionTask vp, DateTime start, DateTime end, Facility fa = null)
        {
            var sim = this.Sim;
            // Falls back to the task's current ResourceID; if that is not a known facility either,
            // the task is left untouched.
            if (fa == null)
                fa = sim.DicAllFacility.ContainsKey(vp.ResourceID) ? sim.DicAllFacility[vp.ResourceID] : null;

            if (fa == null)
                return;

            sim.ProdTaskPool.SetResourceTime(vp, fa.ID, start, end);

            vp.StartTime = start;
            vp.EndTime = end;
            // Duration is the working hours between start and end on the facility calendar, not
            // the wall-clock span.
            vp.Duration = Sim.CalPool.CalculateWorkHours(fa.ID, vp.StartTime, vp.EndTime, false);

            vp.Details.ForEach(x => x.TransportTime = 0);

            var details = vp.CaculateDetails;
            var firstdetail = details.FirstOrDefault();

            // With no calculated details the method returns here, so SAM, attached items, change
            // marks, the dictionary entry and the completion event are all skipped.
            if (firstdetail == null)
                return;

            foreach (var detail in details)
            {
                detail.SAM = sim.SamPool.GetSAM(vp, detail, start, fa.ID, true);

                detail.Eff = sim.EffPool.GetEff(vp, detail, start, fa.ID, false);

                detail.MarkChanged();
            }

            this.SetAttachItemSam(vp);

            vp.MarkChanged();

            // The indexer adds the task or replaces the entry with the same ID.
            sim.DicAllProdTask[vp.ID] = vp;

            sim.SetComplateEvent(vp, fa);
        }

        public virtual void SetToFacility(ProductionTask vp, DateTime start
            , Facility fa = null
            , bool isFixedStart = false
            , ProductionTask prevVp = null
            , ProductionTask nextVp = null
            , bool isOptimization = false
            , bool isSetup = false
            )
        {
            var sim = this.Sim;

            // Computed before the fallback below, so it is true only when the caller passes a
            // facility other than the task's current one.
            var isSwichFa = fa != null && fa.ID != vp.ResourceID;

            if (fa == null)
                fa = sim.DicAllFacility.ContainsKey(vp.ResourceID) ? sim.DicAllFacility[vp.ResourceID] : null;

            if (fa == null)
                return;

            if (!isFixedStart)
            {
                // The task's own ID is excluded so that its current slot does not block its new
                // start.
                start = this.Sim.FacilityController.GetActualStartTime(fa, start, new List<string>() { vp.ID });
            }

            if (fa.IsAllowParallelism == false)
            {
                // During setup the duration is the working hours of the existing production
                // window; otherwise it is derived for this facility and start.
                var actualTimeSpan = isSetup ? Sim.CalPool.CalculateWorkHours(fa.ID, vp.ProductionStartTime, vp.ProductionEndTime, false) : this.GetDurationOnFacility(vp, fa.ID, start, true);

                if (isSwichFa && !isOptimization)
                    this.Sim.SubResBarController.SetSubResStrategy(vp, fa.ID);

                // Neighbours are looked up around the start only when the caller did not supply
                // them, always excluding the task itself.
                if (prevVp == null)
                    prevVp = this.Sim.ProdTaskPool.GetResourcePreTask(start, fa.ID, new List<string>() { vp.ID });

                if (nextVp == null)
                    nextVp = this.Sim.ProdTaskPool.GetResourceNextTask(start, fa.ID, new List<string>() { vp.ID });

                if (!isSetup)
                    start = CaculationNewStart(vp, prevVp, fa.ID, start);

                SetProductionTimeValue(vp, fa.ID, prevVp, nextVp);

                vp.StartTime = start;

                var newStart = vp.StartTime;

                // Example: with a front setup of 1h and a duration of 4h, the pool range runs from
                // 1h to 5h after StartTime. vp.EndTime adds the back setup (0.5h gives 5.5h), and
                // Duration becomes 5.5.
                if (vp.FrontSetTimeValue > 0)
                    newStart = sim.CalPool.CalculateOffsetDateTime(fa.ID, start, vp.FrontSetTimeValue, true);

                var newEnd = sim.CalPool.CalculateOffsetDateTime(fa.ID, vp.StartTime, actualTimeSpan + vp.FrontSetTimeValue, false);

                vp.EndTime = newEnd;

                if (vp.BehindSetTimeValue > 0)
                    vp.EndTime = sim.CalPool.CalculateOffsetDateTime(fa.ID, newEnd, vp.BehindSetTimeValue, false);

                vp.Duration = actualTimeSpan + vp.FrontSetTimeValue + vp.BehindSetTimeValue;

                Sim.ProdTaskPool.SetResourceTime(vp, fa.ID, newStart, newEnd);
            }
            else
            {
                // Parallel facilities are placed by whole days, so the start snaps to the first
                // working time of its date.
                start = Sim.CalPool.CalculateActualStartTime(fa.ID, start.Date);

                vp.StartTime = start;

                // The int cast drops any fractional day.
                var acitvity = (int)Sim.GetOutAssignDay(vp);

                var dfen = Sim.CalPool.CaculateOffsetDate(fa.ID, start, (double)acitvity);

                // The end is the offset day plus that day's work end hour on the facility
                // calendar.
                vp.EndTime = dfen.AddHours(Sim.CalPool.GetDayWorkEndHour(fa.ID, dfen));
                vp.Duration = Sim.CalPool.CalculateWorkHours(fa.ID, start, vp.EndTime, false);

                Sim.ProdTaskPool.SetResourceTime(vp, fa.ID, vp.StartTime, vp.EndTime);
            }

            var details = vp.CaculateDetails;
            var firstdetail = details.FirstOrDefault();

            if (firstdetail == null)
                return;

            foreach (var detail in details)
            {
                detail.SAM = sim.SamPool.GetSAM(vp, detail, vp.StartTime, fa.ID, true);

                detail.Eff = sim.EffPool.GetEff(vp, detail, vp.StartTime, fa.ID, false);

                detail.MarkChanged();
            }

            // Sub-resource info is refreshed here but not in SetParallelismToFacility.
            Sim.UpdateSubResourceInfo(vp);

            this.SetAttachItemSam(vp);

            vp.MarkChanged();

            sim.DicAllProdTask[vp.ID] = vp;

            sim.SetComplateEvent(vp, fa);
        }

        public virtual List<ProductionTask> ResetBehindScheduing(ProductionTask vp, SchedulingSnapshotCollection snapshots, Facility vf = null, List<string> excludeIds = null)
        {
            if (!Sim.DicAllFacility.ContainsKey(vp.ResourceID))
                throw new ArgumentNullException(" not fined " + vp.ResourceID.ToString());

            // A caller-supplied non-empty list is used as it is and gets modified below.
            if (excludeIds == null || excludeIds.Count == 0)
            {
                excludeIds = new List<string>();

                excludeIds.Add(vp.ID);
            }

            var currents = Sim.ProdTaskPool.GetResourceProductionTask(vp.ResourceID).ToList();
            // Completed tasks that start at or after the simulation's current time take no part in
            // the re-sequencing.
            currents.RemoveAll(x => x.Status == TaskPlanStatus.Complete && x.StartTime >= Sim.DateNow);

            // The last task whose production ends by vp's start becomes the anchor; its start is
            // the re-sequencing origin.
            var behindBeside = currents.LastOrDefault(x => x.ProductionEndTime <= vp.StartTime && !excludeIds.Contains(x.ID));

            var toStart = vp.StartTime;

            if (behindBeside != null)
            {
                toStart = behindBeside.StartTime;

                excludeIds.Add(behindBeside.ID);
            }

            var currents2 = currents.Where(x => x.EndTime > toStart && !excludeIds.Contains(x.ID)).ToList();

            // The resulting order is anchor, vp, then the later tasks that overlap the origin.
            currents2.Insert(0, vp);

            if (behindBeside != null)
            {
                currents2.Insert(0, behindBeside);

                // Afterward only the anchor is excluded, so vp is rescheduled along with the tasks
                // after it.
                excludeIds.Clear();

                excludeIds.Add(behindBeside.ID);
            }

            ResetScheduing(currents2, toStart, snapshots, vp.ResourceID, this.Sim.Settings.IsAutomaticClearance, excludeIds, true);

            return currents2;
        }

        public List<ProductionTask> ResetBehindScheduing(DateTime toStart, DateTime end, SchedulingSnapshotCollection snapshots, double vfId, bool isClearCap, List<string> excludeIds, bool validateMove = true)
        {
            var resourceTasks = Sim.ProdTaskPool.GetResourceProductionTask(vfId).ToList();
            var currents = resourceTasks
                .Where(x => x.EndTime > toStart)
                .ToList();

            // At equal start times, excluded tasks sort ahead of the rest.
            if (excludeIds?.Count > 0)
                currents = currents.OrderBy(x => x.StartTime)
                    .ThenByDescending(x => excludeIds.Contains(x.ID))
                    .ToList();

            var behindBeside = resourceTasks.LastOrDefault(x => x.ProductionEndTime <= toStart && !excludeIds.Contains(x.ID));

            if (behindBeside != null)
            {
                // Remove does nothing if the anchor was not selected; either way the anchor ends
                // up first.
                currents.Remove(behindBeside);
                currents.Insert(0, behindBeside);

                toStart = behindBeside.StartTime;

                excludeIds.Add(behindBeside.ID);
            }

            // Distinct drops any ID that appears twice in the exclusion list.
            ResetScheduing(currents, toStart, snapshots, vfId, this.Sim.Settings.IsAutomaticClearance, excludeIds.Distinct().ToList(), validateMove);

            return currents;
        }
    }
}
