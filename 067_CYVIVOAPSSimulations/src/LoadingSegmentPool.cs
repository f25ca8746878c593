/*
 * Keeps a time-ordered load profile: non-overlapping segments keyed by start time, each carrying
 * the summed load of the intervals it covers. InitData builds the profile from tasks at load 1
 * each, so a segment's load is the number of tasks running then. InsertTimeSegment cuts out the
 * segments a new interval touches and re-splits them together with it, while RemoveTimeSegment
 * only lowers loads in place. GetOverloadSegment reports the segments at or above a threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 负荷池
    /// </summary>
    public class LoadingSegmentPool
    {
        public LoadingSegmentPool()
        {
            LstData = new SortedList<DateTime, LoadingSegment>();
        }
        /// <summary>
        /// 数据池
        /// </summary>
        SortedList<DateTime, LoadingSegment> LstData { set; get; }
        /// <summary>
        /// 获取负荷池过载段
        /// </summary>
        /// <param name="loading"></param>
        /// <returns></returns>
        public List<LoadingSegment> GetOverloadSegment(double loading)
        {
            // The comparison is >=, so with task load 1 a threshold of 2 reports every span where
            // two or more tasks overlap.
            return LstData.Where(x => x.Value.Loading >= loading).Select(x => x.Value).ToList();
        }
        /// <summary>
        /// 查找交叉的项
        /// </summary>
        private List<LoadingSegment> GetOverlapping(LoadingSegment newTs)
        {
            // Intervals are half-open, so a segment ending exactly at newTs.From or starting at
            // newTs.To is not counted. The scan stops at the first segment starting at or after
            // newTs.To, because all later ones start later.
            List<LoadingSegment> lstOverlapping = new List<LoadingSegment>();
            foreach (var ts in LstData.Values)
            {
                if (ts.From >= newTs.To)
                {
                    break;   //ts begins too late   
                }
                if (ts.To <= newTs.From)
                {
                }
                else
                {
                    lstOverlapping.Add(ts);
                }
            }
            return lstOverlapping;
        }

        /// <summary>
        /// 插入时间段
        /// </summary>
        /// <param name="newTs"></param>
        public void InsertTimeSegment(LoadingSegment newTs)
        {
            // Example: existing [8,12) at load 1 plus a new [10,14) at load 1 are replaced by
            // [8,10) at 1, [10,12) at 2 and [12,14) at 1.
            var lstOverlapping = GetOverlapping(newTs);
            foreach (var item in lstOverlapping)
                LstData.Remove(item.From);
            lstOverlapping.Add(newTs);
            //生成新的时间段
            var lstNewTs = GenNewTimesegments(lstOverlapping);
            foreach (var item in lstNewTs)
                LstData.Add(item.Key, item.Value);
        }

        /// <summary>
        /// 移除时间段
        /// </summary>
        /// <param name="delTs"></param>
        public void RemoveTimeSegment(LoadingSegment delTs)
        {
            // Unlike insertion, nothing is split. Each touching segment loses the whole delTs load
            // even if it only partly overlaps, and loads stop at zero.
            var lstOverlapping = GetOverlapping(delTs);
            foreach (var item in lstOverlapping)
            {
                item.Loading -= delTs.Loading;
                if (item.Loading < 0)
                    item.Loading = 0;
            }
        }

        /// <summary>
        /// 生成新的时间段
        /// </summary>
        /// <param name="lstOverlapping"></param>
        /// <returns></returns>
        private SortedList<DateTime, LoadingSegment> GenNewTimesegments(List<LoadingSegment> lstOverlapping)
        {
            // The start and end of every input longer than two seconds become cut points. One
            // segment is built per pair of neighbouring cut points, carrying the sum of all inputs
            // that intersect it. Shorter inputs add no cut points but still add their load where
            // they intersect.
            lstOverlapping = lstOverlapping.OrderBy(x => x.From).ToList();
            List<DateTime> lstTime = new List<DateTime>();
            foreach (var item in lstOverlapping)
            {
                if ((item.To - item.From).TotalSeconds > 2)
                {
                    lstTime.Add(item.From);
                    lstTime.Add(item.To);
                }
            }

            lstTime = lstTime.Distinct().OrderBy(x => x).ToList();
            SortedList<DateTime, LoadingSegment> lstNewTimeS = new SortedList<DateTime, LoadingSegment>();
            for (int i = 0; i < lstTime.Count; i++)
            {
                // Gaps between inputs still become segments with load 0: inputs [8,10) and [12,14)
                // also produce [10,12) at 0.
                if (i + 1 >= lstTime.Count)
                    break;
                var subTimQueue = new LoadingSegment() { From = lstTime[i], To = lstTime[i + 1], Loading = 0 };
                //遍历和这个交叉的区间 计算负荷
                var lstRm = new List<LoadingSegment>();
                foreach (var item in lstOverlapping)
                {
                    // Inputs are sorted by From, so once one starts at or after this piece's end,
                    // no later input can overlap it.
                    if (item.From >= subTimQueue.To)
                    {
                        break;
                    }
                    //我只与有交集的相加
                    if (subTimQueue.From < item.To && subTimQueue.To > item.From)
                        subTimQueue.Loading += item.Loading;

                    // Inputs ending at or before this piece's start cannot touch any later piece,
                    // so they are dropped to shorten later scans.
                    if (item.To <= subTimQueue.From) lstRm.Add(item);
                }
                lstRm.ForEach(x => lstOverlapping.Remove(x));
                lstNewTimeS.Add(subTimQueue.From, subTimQueue);
            }
            return lstNewTimeS;
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="tasks"></param>
        public void InitData(IEnumerable<ProductionTask> tasks)
        {
            List<LoadingSegment> lstTmpSeg = new List<LoadingSegment>();
            foreach (var item in tasks)
            {
                // Load 1 per task makes each segment's load the count of tasks active in it.
                LoadingSegment seg = new LoadingSegment() { From = item.StartTime, To = item.EndTime, Loading = 1 };
                lstTmpSeg.Add(seg);
            }
            // The rebuilt profile replaces whatever the pool held before.
            LstData = GenNewTimesegments(lstTmpSeg);

        }


    }

    /// <summary>
    /// 负荷时间段
    /// </summary>
    public class LoadingSegment
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime From { set; get; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime To { set; get; }

        /// <summary>
        /// 负荷
        /// </summary>
        public double Loading { set; get; }
        /// <summary>
        /// Renders as "from *** to *** load", with both times to the second.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(From.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append(" *** ");
            sb.Append(To.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append(" *** ");
            sb.Append(Loading);
            return sb.ToString();
        }


    }

}
