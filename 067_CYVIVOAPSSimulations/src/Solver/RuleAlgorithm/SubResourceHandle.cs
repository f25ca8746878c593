/*
 * Tracks the time segments already booked on one sub-resource and answers whether, and where, a
 * new segment fits among them. LstUsed is a sorted list that AddUsed and DeepCopyResource fill
 * with copies of segments. AvailableSpace and the first GetAvailableSpace test overlap directly.
 * The reserve-aware GetAvailableSpace finds an end index and hands off to
 * ExcludeTimeSegmentAndSameRes, which scans backward for gaps between segments of other resources.
 * Each gap then passes through GetReserveAvailableTime, which shrinks it by setup reserves drawn
 * from the solution's job results and set-time pool, and keeps it only if enough working hours
 * remain.
 */
using CYVIVO.APS.Common.BinarySorts;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    /// <summary>
    /// 子資源处理
    /// </summary>
    public class SubResourceHandle
    {
        #region Parameters
        /// <summary>
        /// ID，对应小件Id
        /// </summary>
        public double ID { get; set; }
        /// <summary>
        /// 子資源ID
        /// </summary>
        public double SubResId { get; set; }
        /// <summary>
        /// 算法标记
        /// </summary>
        public AlgorithmMarking AlgorithmMarking { get; set; }

        /// <summary>
        /// 已經使用的TimeSegment
        /// </summary>
        public TimeSegmentSortList<TimeSegment> LstUsed { get; private set; }

        /// <summary>
        /// 參數精確度，獲取RuleParameter的AccuracyValue
        /// </summary>
        private double AccuracyValue
        {
            // This tolerance is used in every fit test as gap - duration > -AccuracyValue. A gap
            // shorter than the duration by less than this value still counts as fitting; with a
            // value of 0.001, a gap of 14.9995 passes for a duration of 15.
            get { return RuleParameter.AccuracyValue; }
        }

        #endregion

        #region constructor
        /// <summary>
        /// 創建一個小件處理單元
        /// </summary>
        /// <param name="id"></param>
        /// <param name="subResId"></param>
        /// <param name="algorithmMarking"></param>
        public SubResourceHandle(double id, double subResId, AlgorithmMarking algorithmMarking)
        {
            // LstUsed keeps its entries ordered through these comparers, and the reserve-aware
            // GetAvailableSpace searches it with NextComparer.
            LstUsed = new TimeSegmentSortList<TimeSegment>()
            {
                OperationComparer = new SubResTimeSegmentComparer(),
                PreComparer = new SubResTimeSegmentPreComparer(),
                NextComparer = new SubResTimeSegmentNextComparer()
            };

            ID = id;
            SubResId = subResId;
            AlgorithmMarking = algorithmMarking;
        }

        #endregion

        #region Create

        /// <summary>
        /// 深度複製處理單元
        /// </summary>
        /// <returns></returns>
        public SubResourceHandle DeepCopyResource()
        {
            // The copy gets its own list filled with new TimeSegment objects, so segments added to
            // either handle do not show up in the other.
            var tmpResHandle = new SubResourceHandle(ID, SubResId, AlgorithmMarking);

            foreach (var tmp in LstUsed)
            {
                // Each copied segment carries only the four bounds and the three ids.
                var useTmp = new TimeSegment(tmp.From, tmp.To, tmp.FromTime, tmp.ToTime)
                {
                    ResourceID = tmp.ResourceID,
                    SubResourceBarID = tmp.SubResourceBarID,
                    JobId = tmp.JobId
                };
                tmpResHandle.LstUsed.Add(useTmp);
            }

            return tmpResHandle;
        }

        /// <summary>
        /// 添加使用的時間
        /// </summary>
        /// <param name="ts"></param>
        public void AddUsed(TimeSegment ts)
        {
            // A new segment is stored in place of ts, so later changes to the caller's object do
            // not alter the stored entry.
            var useTs =
                new TimeSegment(ts.From, ts.To, ts.FromTime, ts.ToTime)
                {
                    ResourceID = ts.ResourceID,
                    SubResourceBarID = ts.SubResourceBarID,
                    JobId = ts.JobId
                };
            LstUsed.Add(useTs);
        }
        /// <summary>
        /// 移除使用的時間
        /// </summary>
        /// <param name="ts"></param>
        public void RemoveUsed(TimeSegment ts)
        {
            LstUsed.Remove(ts);
        }

        #endregion

        #region TimeSegment

        /// <summary>
        /// 查看時間是否可用
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public virtual bool AvailableSpace(TimeSegment ts)
        {
            var isAvailable = true;

            // Walks back from the last entry; an empty list skips the loop and reports the time as
            // free.
            for (var index = LstUsed.Count - 1; index >= 0; index--)
            {
                var tmp = LstUsed[index];
                // The comparisons are strict, so a booked segment that ends exactly at
                // ts.FromTime, or starts exactly at ts.ToTime, does not block.
                if (tmp.ToTime > ts.FromTime && tmp.FromTime < ts.ToTime)
                {
                    isAvailable = false;
                    break;
                }
                // The scan stops at the first entry that ends before ts starts, which relies on
                // the list order putting earlier-ending segments at lower indexes. An entry ending
                // exactly at ts.FromTime neither blocks nor stops the scan.
                if (tmp.ToTime < ts.FromTime)
                {
                    break;
                }
            }


            return isAvailable;
        }

        /// <summary>
        /// 獲取可用空間
        /// </summary>
        /// <param name="ts">可供排程的最大時間</param>
        /// <param name="duration"></param>
        /// <param name="isReverse"></param>
        /// <returns></returns>
        public virtual TimeSegment GetAvailableSpace(TimeSegment ts, double duration, bool isReverse)
        {
            // Returns ts itself, not a copy, when nothing is booked or nothing overlaps it;
            // otherwise it returns a new segment or null.
            if (LstUsed.Count == 0) return ts;
            var isFindSpace = false;
            var fromTime = ts.FromTime;
            var toTime = ts.ToTime;
            var from = ts.From;
            var to = ts.To;


            // Works on the numeric From and To bounds: only segments overlapping ts are kept,
            // sorted by start, and their FromTime and ToTime are carried along for the result.
            var tmpList = LstUsed
                .Where(p => p.From < ts.To && p.To > ts.From)
                .OrderBy(x => x.From)
                .ToList();
            if (tmpList.Count == 0)
            {
                return ts;
            }

            // Reverse mode returns the latest gap that fits and forward mode the earliest. For ts
            // 0..100, booked 20..30 and 60..90, and duration 15: reverse finds 90..100 too short
            // (10), then 30..60 long enough (30), and returns 30..60; forward checks 0..20 (20)
            // first and returns 0..20.
            if (isReverse)
            {
                for (var index = tmpList.Count - 1; index >= 0; index--)
                {
                    // The gap's lower edge is this segment's end, or ts's own start when the
                    // segment ended at or before ts.FromTime.
                    if (tmpList[index].ToTime > ts.FromTime)
                    {
                        fromTime = tmpList[index].ToTime;
                        from = tmpList[index].To;

                    }
                    else
                    {
                        fromTime = ts.FromTime;
                        from = ts.From;
                    }
                    if (to - from - duration > -AccuracyValue)
                    {
                        isFindSpace = true;
                        break;
                    }

                    // The next gap to test ends where this segment starts; the loop stops once
                    // that point falls before ts.From.
                    toTime = tmpList[index].FromTime;
                    to = tmpList[index].From;

                    // 循環到下個使用的開始時間點大於ts.From(創建TS)
                    // 代替 && to > ts.From
                    if (index < 0 || to < ts.From) break;

                }

                // No gap between segments fit, so the stretch from ts.From up to the start of the
                // last segment examined is tried last.
                if (!isFindSpace)
                {
                    if (to - ts.From - duration > -AccuracyValue)
                    {
                        isFindSpace = true;
                        fromTime = ts.FromTime;
                        from = ts.From;
                    }
                }

            }
            else
            {
                // Each gap runs from the previous segment's end (at first ts.From) up to the
                // current segment's start.
                for (var index = 0; index < tmpList.Count; index++)
                {
                    // 代替 && tmpList[index].From < to
                    if (tmpList[index].From < ts.To)
                    {
                        toTime = tmpList[index].FromTime;
                        to = tmpList[index].From;
                    }
                    else
                    {
                        toTime = ts.ToTime;
                        to = ts.To;
                    }

                    if (to - from - duration > -AccuracyValue)
                    {
                        isFindSpace = true;
                        break;
                    }

                    // Moves the lower edge past this segment; once it passes ts.To, nothing later
                    // can fit.
                    fromTime = tmpList[index].ToTime;
                    from = tmpList[index].To;

                    if (from > ts.To)
                    {
                        break;
                    }
                }
                // The tail from the last examined segment's end to ts.To is tried only after every
                // inner gap has failed.
                if (!isFindSpace)
                {
                    if (ts.To - from - duration > -AccuracyValue)
                    {
                        isFindSpace = true;
                        toTime = ts.ToTime;
                        to = ts.To;
                    }
                }
            }

            TimeSegment ret = null;
            if (isFindSpace)
            {
                // The result spans the whole gap that was found, not a slot of exactly duration.
                ret = ts.DeepCopy();
                ret.SetTime(from, to, fromTime, toTime);
            }
            return ret;
        }

        /// <summary>
        /// GetAvailableSpace
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="duration"></param>
        /// <param name="frontReserve"></param>
        /// <param name="postReserve"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public virtual List<TimeSegment> GetAvailableSpace(TimeSegment ts, double duration, double frontReserve, double postReserve, Solution solution)
        {
            // 優化演算法，UsedList的結尾由後往回線性搜尋到ts的結束時間改為使用newIndex起始進行二分搜尋
            // newIndex為ts插入UsedList後排在ts後面那一筆的下標
            int? newIndex = null;
            // An end index is worked out only when NextComparer can search by DateTime. Otherwise,
            // or when the found index lies outside the list, the whole list is scanned from its
            // last entry.
            if (LstUsed.NextComparer is ICustomComparer<TimeSegment, DateTime> nextComparer)
            {
                var tmpIndex = LstUsed.LocationIndex(ts.ToTime, nextComparer);
                // 數組下標不為正確值
                if (tmpIndex >= 0 && tmpIndex < LstUsed.Count)
                {
                    newIndex = tmpIndex;
                }
            }

            return ExcludeTimeSegmentAndSameRes(ts, duration, frontReserve, postReserve, solution, newIndex);
        }
        /// <summary>
        /// GetFrontReserve
        /// </summary>
        /// <param name="job"></param>
        /// <param name="timeSegment"></param>
        /// <param name="mouldBarId"></param>
        /// <param name="subResBarIdList"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public virtual double GetFrontReserve(Job job, TimeSegment timeSegment, double mouldBarId, List<double> subResBarIdList, Solution solution)
        {
            var sim = solution.Sim;
            var jsPool = solution.JobResultPool;
            // the setTime module is not available
            var setTimePool = sim.SetTimePool;
            // With no front reserve configured, the setup lookup is skipped and nothing is
            // reserved.
            if (setTimePool.FrontReserveValue <= 0d) return 0d;
            // Looks up the job result just before this segment on the same resource, leaving out
            // the job being placed; when there is none, a null compare task is passed on.
            var prevJs = jsPool.GetPrevJs(timeSegment.FromTime, timeSegment.ResourceID, new List<string> { job.ID });
            var prevCompareTask = prevJs?.ToCompareTask();
            var nextCompareTask = job.ToCompareTask(sim, mouldBarId, subResBarIdList);

            var tmpFrontReserve = 0d;
            var similarity = setTimePool.GetFrontTimeSimilarity(timeSegment.ResourceID, nextCompareTask, prevCompareTask);
            // Setup time from the pool counts only when the two similarity values differ. Equal
            // values leave it at zero, so the full reserve applies.
            if (similarity[0] != similarity[1])
            {
                tmpFrontReserve = (double)setTimePool.GetFrontTime(timeSegment.ResourceID, nextCompareTask, prevCompareTask);
            }

            // The reserve is whatever remains after the setup time. With FrontReserveValue 30 and
            // setup 10, this returns 20; with setup 40, it returns 0 rather than a negative value.
            if (setTimePool.FrontReserveValue > tmpFrontReserve)
            {
                // 只計算設定時間，干涉時間另外加
                return setTimePool.FrontReserveValue - tmpFrontReserve;
            }
            return 0d;
        }
        /// <summary>
        /// GetPostReserve
        /// </summary>
        /// <param name="job"></param>
        /// <param name="timeSegment"></param>
        /// <param name="mouldBarId"></param>
        /// <param name="subResBarIdList"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public virtual double GetPostReserve(Job job, TimeSegment timeSegment, double mouldBarId, List<double> subResBarIdList, Solution solution)
        {
            var sim = solution.Sim;
            var jsPool = solution.JobResultPool;
            // the setTime module is not available
            var setTimePool = sim.SetTimePool;
            // Mirrors GetFrontReserve on the trailing side, using BehindReserveValue and the job
            // result after this segment's end.
            if (setTimePool.BehindReserveValue <= 0d) return 0d;

            var nextJs = jsPool.GetNextJs(timeSegment.ToTime, timeSegment.ResourceID, new List<string> { job.ID });
            // Despite its name, this holds the compare task of the following job result.
            var prevCompareTask = nextJs?.ToCompareTask(); ;
            var nextCompareTask = job.ToCompareTask(sim, mouldBarId, subResBarIdList);

            var tmpBehindTime = 0d;
            var similarity = setTimePool.GetBehindTimeSimilarity(timeSegment.ResourceID, nextCompareTask, prevCompareTask);
            if (similarity[0] != similarity[1])
            {
                tmpBehindTime = (double)setTimePool.GetBehindTime(timeSegment.ResourceID, nextCompareTask, prevCompareTask);
            }

            if (setTimePool.BehindReserveValue > tmpBehindTime)
            {
                // 只計算設定時間，干涉時間另外加
                return setTimePool.BehindReserveValue - tmpBehindTime;
            }
            return 0d;
        }
        /// <summary>
        /// GetPreTimeSegmentPostReserve
        /// </summary>
        /// <param name="currTs"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public virtual double GetPreTimeSegmentPostReserve(TimeSegment currTs, Solution solution)
        {
            double postTime = 0;
            var sim = solution.Sim;

            // the setTime module is not available
            if (sim.SetTimePool.BehindReserveValue <= 0d) return postTime;
            var jsPool = solution.JobResultPool;
            // A segment whose job has no entry in DicJobSolution owes no reserve.
            if (jsPool.DicJobSolution.TryGetValue(currTs.JobId, out var tmpJs))
            {
                // The gap already built into the job between its product end and its overall end
                // is subtracted. For example, BehindReserveValue 30 with a difference of 10 leaves
                // 20.
                var tmpDiff = tmpJs.ToEnd - tmpJs.ToProductEnd;
                if (sim.SetTimePool.BehindReserveValue > tmpDiff)
                {
                    postTime = sim.SetTimePool.BehindReserveValue - tmpDiff;
                }
            }

            return postTime;


        }
        /// <summary>
        /// GetNextTimeSegmentFrontReserve
        /// </summary>
        /// <param name="currTs"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public virtual double GetNextTimeSegmentFrontReserve(TimeSegment currTs, Solution solution)
        {
            double frontTime = 0;
            var sim = solution.Sim;

            // the setTime module is not available
            if (sim.SetTimePool.FrontReserveValue <= 0d) return frontTime;
            var jsPool = solution.JobResultPool;
            if (jsPool.DicJobSolution.TryGetValue(currTs.JobId, out var tmpJs))
            {
                // The same idea applies at the leading edge: the built-in gap from start to
                // product start is subtracted from FrontReserveValue, and only a positive
                // remainder is returned.
                var tmpDiff = tmpJs.ToProductStart - tmpJs.ToStart;
                if (sim.SetTimePool.FrontReserveValue > tmpDiff)
                {
                    frontTime = sim.SetTimePool.FrontReserveValue - tmpDiff;
                }
            }

            return frontTime;
        }

        /// <summary>
        /// 排除所給TimeSegment和相同資源的TimeSegment的重疊時間
        /// </summary>
        /// <param name="ts">原時間，为最大时间</param>
        /// <param name="duration">需要的时间</param>
        /// <param name="frontReserve">需要保留前置時間(這裡指製品前置時間(移台時間))</param>
        /// <param name="postReserve">需要保留後置時間(這裡指製品後置時間(移台時間))</param>
        /// <param name="solution">SolutionClass</param>
        /// <param name="endIndex">Timelist的endIndex</param>
        /// <returns></returns>
        public List<TimeSegment> ExcludeTimeSegmentAndSameRes(TimeSegment ts, double duration, double frontReserve, double postReserve, Solution solution, int? endIndex = null)
        {
            // Segments booked on ts's own resource never block; only segments of other resources
            // cut the window. Gaps are collected from the latest one back to the leading one.
            var timeList = LstUsed;
            var sim = solution.Sim;
            var availableTsList = new List<TimeSegment>();
            // 判斷是否使用過
            if (timeList.Count == 0)
            {
                // With nothing booked, ts itself is returned as the single candidate, without
                // reserve trimming.
                availableTsList.Add(ts);
                return availableTsList;
            }
            // 有重疊時間的TS
            TimeSegment tmpTs = null;
            // 是否為第一個重疊TS
            var isFirst = true;

            // 有傳遞endIndex使用，否則為list.Count - 1
            if (endIndex == null || endIndex > timeList.Count - 1)
            {
                // A missing or too large end index falls back to the last entry.
                endIndex = timeList.Count - 1;
            }
            // 因為timeList是按From排序，ToTime會比較大，索引結尾開始搜索效能好
            int index;
            // Example on a calendar where every hour is working time: ts is 08:00-17:00, duration
            // is 2 hours, and other-resource segments sit at 09:00-10:00 and 13:00-14:00. The scan
            // meets 13:00-14:00 first and yields 14:00-17:00, then meets 09:00-10:00 and yields
            // 10:00-13:00. The leading 08:00-09:00 holds one hour and is dropped.
            for (index = endIndex.Value; index >= 0; index--)
            {
                var pTs = timeList[index];
                // 判斷是否為相同資源和有重疊時間
                if (pTs.ResourceID != ts.ResourceID && pTs.FromTime < ts.ToTime && ts.FromTime < pTs.ToTime)
                {
                    // A later overlap was already seen. If this segment ends before the earliest
                    // start seen so far, and the working hours between them cover duration, that
                    // inner gap becomes a candidate.
                    if (!isFirst && pTs.ToTime < tmpTs.FromTime && sim.CalPool.CalculateWorkHours(ts.ResourceID, pTs.ToTime, tmpTs.FromTime, false) - duration > -AccuracyValue)
                    {
                        var fromTime = pTs.ToTime;
                        var toTime = tmpTs.FromTime;
                        var timeSegment =
                            GetReserveAvailableTime(solution, ts, pTs, tmpTs, frontReserve, postReserve, duration,
                                ref fromTime, ref toTime);
                        if (timeSegment != null)
                        {
                            availableTsList.Add(timeSegment);
                        }
                    }
                    // 相同資源的時間，可用時間要重新考慮1，需要判斷是否真的重疊
                    else if (isFirst && pTs.ToTime < ts.ToTime && sim.CalPool.CalculateWorkHours(ts.ResourceID, pTs.ToTime, ts.ToTime, false) - duration > -AccuracyValue)
                    {
                        // For the first overlap found, the stretch from its end to ts.ToTime is
                        // the trailing gap. Its following neighbour for the reserve check is the
                        // next other-resource segment after it.
                        var fromTime = pTs.ToTime;
                        var toTime = ts.ToTime;
                        var preTs = GetNextNotSameResTimeSegment(timeList, index + 1, ts.ResourceID);
                        var timeSegment =
                            GetReserveAvailableTime(solution, ts, pTs, preTs, frontReserve, postReserve, duration,
                                ref fromTime, ref toTime);
                        if (timeSegment != null)
                        {
                            availableTsList.Add(timeSegment);
                        }
                    }

                    // tmpTs tracks the overlapping segment with the earliest start, which bounds
                    // the next inner gap and the leading gap.
                    if (tmpTs == null || tmpTs.FromTime > pTs.FromTime) tmpTs = pTs;
                    isFirst = false;
                }
                else if (pTs.ToTime <= ts.FromTime) break;
            }


            // 沒有重疊時間的TS
            if (tmpTs == null)
            {
                // No other-resource segment overlaps ts, so the whole window is used, trimmed by
                // the nearest other-resource neighbours on both sides. Here index is where the
                // scan stopped, or -1 when it ran past the first entry.
                var tmpFromTime = ts.FromTime;
                var tmpToTime = ts.ToTime;
                var prevTsFrontReserve = this.GetPreNotSameResTimeSegment(timeList, index, ts.ResourceID);
                var nextTsPostReserve = this.GetNextNotSameResTimeSegment(timeList, index + 1, ts.ResourceID);
                var tmpTimeSegment = this.GetReserveAvailableTime(solution, ts, prevTsFrontReserve, nextTsPostReserve, frontReserve, postReserve, duration,
                    ref tmpFromTime, ref tmpToTime);
                if (tmpTimeSegment != null)
                {
                    availableTsList.Add(tmpTimeSegment);
                }
            }
            // 判斷一開始是否存在時間
            else if (tmpTs.FromTime > ts.FromTime && sim.CalPool.CalculateWorkHours(ts.ResourceID, ts.FromTime, tmpTs.FromTime, false) - duration > -AccuracyValue)
            {
                // The leading gap runs from ts.FromTime to the earliest overlapping start. Its
                // preceding neighbour is the nearest other-resource segment at or before the stop
                // index.
                var tmpFromTime = ts.FromTime;
                var tmpToTime = tmpTs.FromTime;
                var prevTsFrontTs = this.GetPreNotSameResTimeSegment(timeList, index, ts.ResourceID);
                var tmpTimeSegment = this.GetReserveAvailableTime(solution, ts, prevTsFrontTs, tmpTs, frontReserve, postReserve, duration,
                    ref tmpFromTime, ref tmpToTime);
                if (tmpTimeSegment != null)
                {
                    availableTsList.Add(tmpTimeSegment);
                }
            }
            return availableTsList;
        }

        /// <summary>
        /// 取得人員等待優先保留時間
        /// </summary>
        /// <param name="solution">SolutionClass</param>
        /// <param name="avaTs">原時間(為可用空間)</param>
        /// <param name="preTs">前個Ts</param>
        /// <param name="nextTs">後個Ts</param>
        /// <param name="frontReserve">需要保留前置時間(這裡指製品前置時間(移台時間))</param>
        /// <param name="postReserve">需要保留後置時間(這裡指製品後置時間(移台時間))</param>
        /// <param name="duration">時段</param>
        ///  <param name="newFromTime">需要變更的開始時間</param>
        ///  <param name="newToTime">需要變動的結束時間</param>
        /// <returns></returns>
        protected TimeSegment GetReserveAvailableTime(Solution solution, TimeSegment avaTs, TimeSegment preTs, TimeSegment nextTs, double frontReserve, double postReserve, double duration,
            ref DateTime newFromTime, ref DateTime newToTime)
        {
            TimeSegment ret = null;
            var sim = solution.Sim;
            
            // The start can only move later. The preceding segment's owed trailing reserve plus
            // this product's front reserve is added to that segment's end through the calendar,
            // and the later of that time and the current start wins.
            if (preTs != null)
            {
                var postTime = this.GetPreTimeSegmentPostReserve(preTs, solution);
                // 加上這筆製品需要的設定時間
                postTime += frontReserve;
                if (postTime > 0)
                {
                    var newFromTimeTemp = sim.CalPool.CalculateOffsetDateTime(avaTs.ResourceID, preTs.ToTime, postTime, true);
                    if (newFromTimeTemp > newFromTime)
                    {
                        newFromTime = newFromTimeTemp;
                    }
                }
            }

            if (nextTs != null)
            {
                var frontTime = this.GetNextTimeSegmentFrontReserve(nextTs, solution);
                // 加上這筆製品需要的設定時間
                frontTime += postReserve;
                if (frontTime > 0)
                {
                    // The end can only move earlier: it is offset back from the next segment's
                    // start by that segment's owed front reserve plus postReserve.
                    var newToTimeTemp = sim.CalPool.CalculateOffsetDateTime(avaTs.ResourceID, nextTs.FromTime, -1 * frontTime, true);
                    if (newToTimeTemp < newToTime)
                    {
                        newToTime = newToTimeTemp;
                    }
                }
            }

            // The trimmed window must still hold duration working hours, within AccuracyValue, or
            // null is returned. newFromTime and newToTime stay changed either way, since they are
            // ref.
            if (sim.CalPool.CalculateWorkHours(avaTs.ResourceID, newFromTime, newToTime, false) - duration > -AccuracyValue)
            {
                ret = avaTs.DeepCopySetTime(sim, newFromTime, newToTime);
            }

            return ret;
        }

        /// <summary>
        /// GetNextNotSameResTimeSegment
        /// </summary>
        /// <param name="timeList"></param>
        /// <param name="index"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        protected TimeSegment GetNextNotSameResTimeSegment(List<TimeSegment> timeList, int index, double resId)
        {
            TimeSegment ret = null;
            // Returns the first entry at or after index that belongs to a different resource, or
            // null when there is none or index is past the end.
            for (var tmpIndex = index; tmpIndex < timeList.Count; tmpIndex++)
            {
                if (timeList[tmpIndex].ResourceID != resId)
                {
                    ret = timeList[tmpIndex];
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// GetPreNotSameResTimeSegment
        /// </summary>
        /// <param name="timeList"></param>
        /// <param name="index"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        protected TimeSegment GetPreNotSameResTimeSegment(List<TimeSegment> timeList, int index, double resId)
        {
            TimeSegment ret = null;
            // Searches backward starting at index itself; an index of -1 yields null.
            for (var tmpIndex = index; tmpIndex >= 0; tmpIndex--)
            {
                if (timeList[tmpIndex].ResourceID != resId)
                {
                    ret = timeList[tmpIndex];
                    break;
                }
            }

            return ret;
        }

        #endregion

        #region general method
        /// <summary>
        /// 驗證排序清單是否正常
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateSortList()
        {
            var result = true;

            if (LstUsed != null)
            {
                // A handle whose list was released by ClearMemoryData reports true.
                result = LstUsed.ValidateSortList();
            }

            return result;
        }

        /// <summary>
        /// 釋放記憶體
        /// </summary>
        public void ClearMemoryData()
        {
            if (LstUsed != null)
            {
                LstUsed.Clear();
                // After this call, the handle keeps no booked segments at all.
                LstUsed = null;
            }
        }

        #endregion

    }

}
