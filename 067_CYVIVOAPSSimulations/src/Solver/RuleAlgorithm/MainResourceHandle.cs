/*
 * Tracks the schedule of one main resource as two sorted lists of time segments: LstUsed holds
 * occupied spans and LstSpace holds free spans. Each segment carries From/To as working-time
 * offsets from Sim.DateNow, computed with CalPool.CalculateWorkHours, and FromTime/ToTime as the
 * matching calendar times. InitData rebuilds both lists from the simulation's production tasks on
 * this resource. AddUsed carves a task span out of a containing free segment and records it as
 * used. RemoveUsed drops used spans and merges the freed region into one free segment; when it has
 * no neighbouring used span it falls back to MinStart/MaxEnd, which only SummaryRangeValue sets.
 * With IsAllowParallelism set, AddUsed and RemoveUsed return at once and InitData yields a single
 * free segment.
 */
using CYVIVO.APS;
using CYVIVO.APS.Common.BinarySorts;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    [Serializable()]
    public class MainResourceHandle
    {
        /// <summary>
        /// 主资源ID
        /// </summary>
        public double ID { get; set; }
        /// <summary>
        /// 允许重叠使用
        /// </summary>
        public bool IsAllowParallelism { get; set; }
        /// <summary>
        /// 已占用
        /// </summary>
        public TimeSegmentSortList<TimeSegment> LstSpace { get; private set; }
        /// <summary>
        /// 已使用
        /// </summary>
        public TimeSegmentSortList<TimeSegment> LstUsed { get; private set; }
        /// <summary>
        /// 时间精度
        /// </summary>
        private double AccuracyValue { get { return RuleParameter.AccuracyValue; } }
        /// <summary>
        /// 已排产总范围开始时间（秒）
        /// </summary>
        private double MinStart { get; set; }
        /// <summary>
        /// 已排产总范围截止时间（秒）
        /// </summary>
        private double MaxEnd { get; set; }
        /// <summary>
        /// 文档
        /// </summary>
        protected Simulation Sim { get; set; }
        /// <summary>
        /// 比较器
        /// </summary>
        private TimeSegmentComparer _Comparer;
        /// <summary>
        /// Both lists share these comparer instances; AddUsed passes _PreComparer to LocationIndex
        /// to find where a start time falls in LstSpace.
        /// </summary>
        private TimeSegmentPreComparer _PreComparer;
        private TimeSegmentNextComparer _NextComparer;

        public MainResourceHandle(double id, bool isAllowParallelism)
        {
            ID = id;
            IsAllowParallelism = isAllowParallelism;

            _Comparer = new TimeSegmentComparer();

            _PreComparer = new TimeSegmentPreComparer();

            _NextComparer = new TimeSegmentNextComparer();

            // Both lists start empty and are filled only by InitData, AddUsed, RemoveUsed or a
            // copy.
            LstUsed = new TimeSegmentSortList<TimeSegment>
            {
                OperationComparer = _Comparer,
                PreComparer = _PreComparer,
                NextComparer = _NextComparer
            };

            LstSpace = new TimeSegmentSortList<TimeSegment>
            {
                OperationComparer = _Comparer,
                PreComparer = _PreComparer,
                NextComparer = _NextComparer
            };
        }

        /// <summary>
        /// 初始化资源可用空间
        /// </summary>
        /// <param name="opPlanIds">当前计划不参与到可用空间计算的工序计划，即被移动的工序计划，正排时开始排产的的工序计划</param>
        /// <param name="canStart">可用空间计算的起始时间</param>
        public void InitData(Simulation sim, HashSet<string> opPlanIds, DateTime canStart)
        {
            // Stays empty when parallel use is allowed, which sends control to the else branch
            // that builds one free segment from canStart to DateEnd.
            var arrTaskPlanAll = new List<ProductionTask>();

            LstUsed.Clear();
            LstSpace.Clear();

            Sim = sim;
            var lstUsed = LstUsed;
            var lstSpace = LstSpace;

            if (!IsAllowParallelism)
            {
                // Keeps tasks on this resource that are not deleted, not in the 考勤记录 status, not
                // listed in opPlanIds and ending after canStart. Ordering by start, then end,
                // makes neighbouring list entries neighbouring tasks.
                arrTaskPlanAll = sim.DicAllProdTask.Values
                                    .Where(x => x.ResourceID == ID
                                    && x.OperateType != DBOperateType.Delete
                                    && (x.Status != TaskPlanStatus.考勤记录)
                                    && !opPlanIds.Contains(x.ID)
                                    && x.ProductionEndTime > canStart)
                                    .OrderBy(x => x.ProductionStartTime)
                                    .ThenBy(x => x.ProductionEndTime)
                                    .ToList();
            }
            if (arrTaskPlanAll.Count > 0)
            {
                // When no task starts at or before canStart, the stretch from canStart to the
                // first task's start becomes free space.
                var first = arrTaskPlanAll.FirstOrDefault(x => x.ProductionStartTime <= canStart);
                if (first == null)
                {
                    // val1 is the working time from DateNow to canStart, so every offset in both
                    // lists is measured from DateNow.
                    double val1 = sim.CalPool.CalculateWorkHours(ID, sim.DateNow, canStart, false); //sim.DateNow到CanStart的工作时间
                    double val2 = val1
                        + sim.CalPool.CalculateWorkHours(ID, canStart,
                        arrTaskPlanAll.First().ProductionStartTime, false);//CanStart->arrTaskPlanAll首个计划的开始时间
                    // Skipped only when val2, the offset of the first task's start, is not
                    // positive.
                    if (val2 > 0)
                    {
                        var ts = new TimeSegment(val1, val2,canStart, arrTaskPlanAll.First().ProductionStartTime);
                        ts.ResourceID = ID;
                        lstSpace.Add(ts);
                    }
                }

                for (int i = 0; i < arrTaskPlanAll.Count; i++)
                {
                    var curPlanInfo = arrTaskPlanAll[i];
                    double val1 = sim.CalPool.CalculateWorkHours(ID, sim.DateNow, curPlanInfo.ProductionStartTime, false);
                    double val2 = val1 + sim.CalPool.CalculateWorkHours(ID, curPlanInfo.ProductionStartTime,
                        curPlanInfo.ProductionEndTime, false);

                    // A used segment ending exactly at this task's start offset is extended
                    // instead of adding a new one. Example: tasks at offsets [0,2] and [2,5] end
                    // up as one used segment [0,5].
                    var pi = lstUsed.LastOrDefault(x => x.To == val1);
                    if (pi == null)
                    {
                        var ts = new TimeSegment(val1, val2, curPlanInfo.ProductionStartTime, curPlanInfo.ProductionEndTime);
                        ts.ResourceID = ID;
                        lstUsed.Add(ts);
                    }
                    else
                    {
                        pi.To = val2;
                        pi.ToTime = curPlanInfo.ProductionEndTime;
                    }
                    if (i + 1 < arrTaskPlanAll.Count)
                    {
                        // A gap between tasks becomes free space only when it is longer than 30
                        // calendar seconds; shorter gaps go into neither list.
                        if((arrTaskPlanAll[i + 1].ProductionStartTime - curPlanInfo.ProductionEndTime).TotalSeconds > 30)
                        {
                            var nextPlanInfo = arrTaskPlanAll[i + 1];
                            double val3 = val2 + sim.CalPool.CalculateWorkHours(ID, curPlanInfo.ProductionEndTime,
                                nextPlanInfo.ProductionStartTime, false);
                            TimeSegment ts = new TimeSegment(val2, val3, curPlanInfo.ProductionEndTime, nextPlanInfo.ProductionStartTime);
                            ts.ResourceID = ID;
                            lstSpace.Add(ts);
                        }
                    }
                    else if (i + 1 >= arrTaskPlanAll.Count)
                    {
                        // After the last task, everything up to DateEnd is free; the break leaves
                        // the loop, which would end there anyway.
                        double val3 = val2 + sim.CalPool.CalculateWorkHours(ID, curPlanInfo.ProductionEndTime,
                           sim.DateEnd, false);
                        TimeSegment ts = new TimeSegment(val2, val3, curPlanInfo.ProductionEndTime, sim.DateEnd);
                        ts.ResourceID = ID;
                        lstSpace.Add(ts);
                        break;
                    }
                }
            }
            else
            {
                // No tasks kept: the whole span from canStart to DateEnd is one free segment.
                double val1 = sim.CalPool.CalculateWorkHours(ID, sim.DateNow, canStart, false);
                double val2 = val1 + sim.CalPool.CalculateWorkHours(ID, canStart, sim.DateEnd, false);
                TimeSegment ts = new TimeSegment(val1, val2, canStart, sim.DateEnd);
                ts.ResourceID = ID;
                lstSpace.Add(ts);
            }

        }

        public MainResourceHandle DeepCopyResource()
        {
            // The copy shares the same Simulation but gets fresh lists, each segment copied
            // through DeepCopy.
            MainResourceHandle other = new MainResourceHandle(ID, IsAllowParallelism);
            other.Sim = Sim;

            var otherUsed = other.LstUsed;
            foreach (var item in LstUsed)
            {
                var cp = item.DeepCopy();
                otherUsed.Add(cp);
            }

            var otherSpace = other.LstSpace;
            foreach (var item in LstSpace)
            {
                var cp = item.DeepCopy();
                // Free segments ending before offset 0 are dropped, and ones starting before 0 are
                // clipped to 0; FromTime is left as it was.
                if (!(cp.To < 0))
                {
                    if (cp.From < 0d)
                        cp.From = 0;
                    otherSpace.Add(cp);
                }
            }
            return other;
        }

        /// <summary>
        /// 求已占用和已有计划的总占时范围
        /// </summary>
        public void SummaryRangeValue()
        {
            // If only one list has segments, its range stands in for the other; if both are empty,
            // MinStart and MaxEnd become 0. Example: used [2,5] and free [5,20] give MinStart 2
            // and MaxEnd 20.
            double minUsed = 0, maxUsed = 0, minLst = 0, maxLst = 0;
            if (LstUsed.Count != 0)
            {
                minUsed = LstUsed.Min(p => p.From);
                maxUsed = LstUsed.Max(p => p.To);
                if (LstSpace.Count == 0)
                {
                    minLst = minUsed;
                    maxLst = maxUsed;
                }
            }
            if (LstSpace.Count != 0)
            {
                minLst = LstSpace.Min(p => p.From);
                maxLst = LstSpace.Max(p => p.To);
                if (LstUsed.Count == 0)
                {
                    minUsed = minLst;
                    maxUsed = maxLst;
                }
            }

            MinStart = Math.Min(minUsed, minLst);
            // A negative minimum is clamped to 0, so MinStart never lies before DateNow.
            MinStart = MinStart < 0 ? 0.0d : MinStart;
            MaxEnd = Math.Max(maxUsed, maxLst);
        }

        /// <summary>
        /// 添加任务使用的TimeSegment
        /// </summary>
        /// <param name="ts"></param>
        public void AddUsed(TimeSegment ts)
        {
            if (IsAllowParallelism) return;
            // Zero-length spans change nothing.
            if (ts.From == ts.To) return;
            var firstIndex = LstSpace.LocationIndex(ts.FromTime, _PreComparer);
            // Stepping back one entry lets the search also test the free segment just before the
            // located position, since the segment containing ts may start before ts.FromTime.
            if (firstIndex > 0) firstIndex--;
            var res = LstSpace.Skip(firstIndex)
                .FirstOrDefault(x => x.From - ts.From <= AccuracyValue && x.To - ts.To >= -AccuracyValue);
            if (res == null)
            {
                // A span starting before offset 0 (before DateNow) raises NoneSolutionException;
                // any other miss raises ValidationException.
                if (ts.From < 0) throw new NoneSolutionException("计划联动只能在当天时间之后操作");
                throw new ValidationException("No available space!");
            }
            // Four cases, shown with free [0,10]: ts [0,3] trims it to [3,10]; ts [4,6] leaves
            // [0,4] and adds [6,10]; ts [7,10] trims it to [0,7]; a span matching both ends within
            // tolerance removes the free segment.
            if (Math.Abs(res.From - ts.From) <= AccuracyValue && res.To > ts.To)
            {
                res.From = ts.To;
                res.FromTime = ts.ToTime;
            }
            else if (res.From < ts.From && res.To > ts.To)
            {
                double tempTo = res.To;
                DateTime tempToTime = res.ToTime;
                res.To = ts.From;
                res.ToTime = ts.FromTime;

                var ats = new TimeSegment(ts.To, tempTo, ts.ToTime, tempToTime);
                ats.ResourceID = ID;
                LstSpace.Add(ats);
            }
            else if (res.From < ts.From && Math.Abs(res.To - ts.To) <= AccuracyValue)
            {
                res.To = ts.From;
                res.ToTime = ts.FromTime;
            }
            else
            {
                LstSpace.Remove(res);
            }

            // A new segment is stored rather than ts, so later edits to LstUsed do not alter the
            // caller's object; adjacent used segments are not merged here.
            var cs = new TimeSegment(ts.From, ts.To, ts.FromTime, ts.ToTime);
            cs.ResourceID = ID;
            LstUsed.Add(cs);
            DebugValidateSpace();
        }
        /// <summary>
        /// 移除任务使用的TimeSegment
        /// </summary>
        /// <param name="ts"></param>
        public void RemoveUsed(TimeSegment ts)
        {
            if (IsAllowParallelism) return;
            //如果已完全处于可用空间范围内则不做任何处理
            var lstSpace = LstSpace.GetOverLapTimeSegment(ts, out _, out _);
            if (lstSpace.FirstOrDefault(x => x.From <= ts.From && x.To >= ts.To) != null)
                return;

            //重叠范围内已使用的空间判断
            var lstUsed = LstUsed.GetOverLapTimeSegment(ts, out var firstIndex, out var lastIndex)
                .Where(x => x.To >= ts.From && x.From <= ts.To).ToList();

            if (lstUsed.Count > 0)
            {
                TimeSegment tsPre = null;
                TimeSegment tsNext = null;
                for (int i = 0; i < lstUsed.Count; i++)
                {
                    var aa = lstUsed[i];
                    //ts完全包含aa
                    if (ts.From <= aa.From && aa.To <= ts.To)
                    {
                        LstUsed.Remove(aa);
                    }
                    //aa完全包含ts
                    else if (aa.From < ts.From && ts.To < aa.To)
                    {
                        TimeSegment sp = new TimeSegment(ts.To, aa.To, ts.ToTime, aa.ToTime);
                        sp.ResourceID = ID;
                        LstUsed.Add(sp);

                        aa.To = ts.From;
                        aa.ToTime = ts.FromTime;
                    }
                    //aa.From<ts.From<aa.To
                    else if (aa.From < ts.From && ts.From < aa.To)
                    {
                        aa.To = ts.From;
                        aa.ToTime = ts.FromTime;
                        tsPre = aa;
                    }
                    //aa.From<ts.To<aa.To
                    else if (aa.From < ts.To && ts.To < aa.To)
                    {
                        aa.From = ts.To;
                        aa.FromTime = ts.ToTime;
                        tsNext = aa;
                    }
                }

                // Refreshes firstIndex and lastIndex after the list changed; the returned segments
                // are not needed.
                LstUsed.GetOverLapTimeSegment(ts, out firstIndex, out lastIndex);

                // Scans backward for the nearest used segment starting before ts.From, whose end
                // bounds the freed region on the left.
                if (tsPre == null && LstUsed.Any())
                {
                    for (int i = firstIndex; i >= 0; i--)
                    {
                        if (LstUsed[i].From < ts.From)
                        {
                            tsPre = LstUsed[i];
                            break;
                        }
                    }
                }
                if (tsNext == null && LstUsed.Any())
                {
                    // The nearest used segment ending after ts.To bounds the freed region on the
                    // right.
                    tsNext = LstUsed.Skip(lastIndex).FirstOrDefault(x => x.To > ts.To);
                }
                double fm, tm;
                DateTime fmt, tmt;
                // With no left or right neighbour, the bound is MinStart or MaxEnd from the last
                // SummaryRangeValue call, turned back into a calendar time from DateNow by
                // CalculateOffsetDateTime.
                if (tsPre == null)
                {
                    fm = MinStart;
                    fmt = Sim.CalPool.CalculateOffsetDateTime(ID, Sim.DateNow, fm, true);
                }
                else
                {
                    fm = tsPre.To;
                    fmt = tsPre.ToTime;
                }
                if (tsNext == null)
                {
                    tm = MaxEnd;
                    tmt = Sim.CalPool.CalculateOffsetDateTime(ID, Sim.DateNow, tm, true);
                }
                else
                {
                    tm = tsNext.From;
                    tmt = tsNext.FromTime;
                }

                // Every free segment lying wholly inside [fm, tm] is replaced by one merged
                // segment. Example: used [0,2] and [5,9], free [2,5] and [9,20], MaxEnd 20;
                // removing [5,9] gives tsPre [0,2], no tsNext, and one free segment [2,20].
                LstSpace.RemoveAll(x => fm <= x.From && x.To <= tm);
                LstSpace.Add(new TimeSegment(fm, tm, fmt, tmt)
                {
                    ResourceID = ID
                });
            }

            DebugValidateSpace();
        }

        public void DebugValidateSpace()
        {
        }

        public virtual List<TimeSegment> GetUsableSpace(TimeSegment limit, double duration)
        {
            // The free list, not the used list, is what gets intersected with limit; how duration
            // is applied is decided by IntersectionTimeSegment.
            return limit.IntersectionTimeSegment(LstSpace, duration);
        }
        public virtual bool AvailableSpace(TimeSegment ts)
        {
            // Only LstUsed is consulted, so a span is judged available whenever it does not
            // intersect a used segment.
            return !LstUsed.IsIntersection(ts);
        }

        public virtual bool ValidateSortList()
        {
            // Checks LstSpace first and skips LstUsed once a list fails; a null list counts as
            // valid.
            bool bl = true;
            if (LstSpace != null)
                bl = LstSpace.ValidateSortList();
            if (bl)
            {
                if (LstUsed != null)
                    bl = LstUsed.ValidateSortList();
            }

            return bl;
        }

        /// <summary>
        /// Releases the lists, the simulation and the comparers; afterwards most methods here throw
        /// NullReferenceException when they reach the nulled lists or Sim.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (LstSpace != null)
            {
                LstSpace.Clear();
                LstSpace = null;
            }
            if (LstUsed != null)
            {
                LstUsed.Clear();
                LstUsed = null;
            }
            Sim = null;
            _Comparer = null;
            _PreComparer = null;
            _NextComparer = null;
        }

        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds; it writes a debug line when a
        /// free segment touches p end-to-start, meaning adjacent free space was left unmerged.
        /// </summary>
        [Conditional("DEBUG")]
        private void CheckLastSpace(TimeSegment p)
        {
            if (LstSpace.Any(q => q.From == p.To || q.To == p.From))
                Debug.WriteLine("主资源的可用空间没有合并");
        }
    }
}
