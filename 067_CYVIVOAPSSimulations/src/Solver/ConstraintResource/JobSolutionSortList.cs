/*
 * Orders scheduled job solutions by production time and keeps them in a sorted list that supports
 * lookups with a time tolerance. JobSolutionComparer gives a strict ordering by start time and
 * then end time. The two custom comparers instead shift a probe time by 2.5 seconds before
 * comparing it with a job's production start, so that lookups treat jobs very close to the probe
 * as on the wanted side. JobSolutionSortList overrides Insert and RemoveAt to act within the run
 * of entries that the operation comparer rates equal. GetPreData and GetNextData walk outward from
 * the index that LocationIndex returns and skip excluded job IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.BinarySorts;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;

namespace CYVIVO.APS.Simulations.Solver.ConstraintResource
{
    /// <summary>
    /// 二分法排序时对作业解决方案对象的比较，按生产开始、结束时间顺序，从小到大
    /// </summary>
    public class JobSolutionComparer : IComparer<JobSolution>
    {
        public int Compare(JobSolution x, JobSolution y)
        {
            // A null x sorts before anything, including another null; a null y sorts after a
            // non-null x.
            if (x == null) return -1;
            if (y == null) return 1;

            if (x.ToProductStartTime < y.ToProductStartTime)
            {
                return -1;
            }
            else if (x.ToProductStartTime > y.ToProductStartTime)
            {
                return 1;
            }
            else
            {
                // When production start times are equal, production end time decides, so 0 comes
                // back only when both times match.
                if (x.ToProductEndTime < y.ToProductEndTime)
                {
                    return -1;
                }
                else if (x.ToProductEndTime > y.ToProductEndTime)
                {
                    return 1;
                }
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// 工序预排序方法
    /// </summary>
    public class JobSolutionPreComparer : ICustomComparer<JobSolution, DateTime>
    {
        public int Compare(JobSolution x, JobSolution y)
        {
            // Delegates to CompareData with x's production start as the probe.
            return CompareData(x.ToProductStartTime, y);
        }
        public int CompareData(DateTime x, JobSolution y)
        {
            // The probe is moved 2.5 seconds later. For example, a probe of 10:00:00 against a
            // start of 10:00:02 becomes 10:00:02.5 and returns 1, so y counts as earlier. Only a
            // start exactly 2.5 seconds after the probe compares equal.
            x = x.AddSeconds(2.5);
            int result = 0;
            if (x > y.ToProductStartTime)
                result = 1;
            else if (x < y.ToProductStartTime)
                result = -1;
            return result;
        }
    }

    /// <summary>
    /// 工序获取后续工序的方法
    /// </summary>
    public class JobSolutionNextComparer : ICustomComparer<JobSolution, DateTime>
    {
        public int Compare(JobSolution x, JobSolution y)
        {
            // Delegates to CompareData with x's production end as the probe.
            return CompareData(x.ToProductEndTime, y);
        }
        public int CompareData(DateTime x, JobSolution y)
        {
            // The probe is moved 2.5 seconds earlier. For example, an end of 10:00:02 against a
            // next start of 10:00:00 becomes 09:59:59.5 and returns -1, so a job starting up to
            // 2.5 seconds before the end still counts as following.
            x = x.AddSeconds(-2.5);
            int result = 0;
            if (x > y.ToProductStartTime)
                result = 1;
            else if (x < y.ToProductStartTime)
                result = -1;
            return result;
        }
    }

    public class JobSolutionSortList<T> : BSortTypeList<T, DateTime> where T : JobSolution
    { 
        /// <summary>
        /// Steps back from refIndex over entries the operation comparer rates equal to data, and
        /// inserts data right after the first entry that differs, which puts it at the front of
        /// that equal run. If no earlier entry differs, including when refIndex is 0, data goes at
        /// refIndex. Returns the index used.
        /// </summary>
        protected override int Insert(List<T> dataList, int refIndex, T data)
        {
            int result = -1;
            for (var i = refIndex - 1; i >= 0; i--)
            {
                if (this.OperationComparer.Compare(data, dataList[i]) != 0)
                {
                    result = i + 1; break;
                }
            }
            if (result == -1)
                result = refIndex;
            dataList.Insert(result, data);
            return result;
        }
        /// <summary>
        /// Removes the entry with data's ID. It checks refIndex first, then searches backward, then
        /// forward. Each search stops at the first entry the operation comparer does not rate equal
        /// to data. Returns the removed index, or -1 if the ID is not within that equal run.
        /// </summary>
        protected override int RemoveAt(List<T> dataList, int refIndex, T data)
        {
            if (dataList[refIndex].ID == data.ID)
            {
                dataList.RemoveAt(refIndex);
                return refIndex;
            }

            //根据数排除节点
            //向前查找
            int result = -1;
            for (var i = refIndex - 1; i >= 0; i--)
            {
                if (this.OperationComparer.Compare(data, dataList[i]) != 0)
                {
                    break;
                }
                if (dataList[i].ID == data.ID)
                {
                    result = i;
                    dataList.RemoveAt(i);
                    break;
                }
            }
            if (result != -1) return result;

            //向后查找
            for (var i = refIndex + 1; i < dataList.Count; i++)
            {
                if (this.OperationComparer.Compare(data, dataList[i]) != 0)
                {
                    break;
                }
                if (dataList[i].ID == data.ID)
                {
                    result = i;
                    dataList.RemoveAt(i);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取指定时间排序数据的前一个作业，通用方法(代价相对偏高)
        /// </summary>
        /// <param name="stdTime"></param>
        /// <param name="lstExclusive"></param>
        /// <returns></returns>
        public T GetPreData(DateTime stdTime, List<string> lstExclusive)
        {
            T job = null;
            // With no PreComparer of the matching type, or with an empty list, the result is null
            // rather than an error.
            ICustomComparer<T, DateTime> comparer = this.PreComparer as ICustomComparer<T, DateTime>;
            if (comparer == null)
                return job;
            var lstData = this;
            if (lstData.Count == 0)
                return job;

            var index = LocationIndex(stdTime, comparer);
            // A negative index from LocationIndex is treated as a failed lookup and raised as a
            // validation error with the localized _ErrMsg text.
            if (index < 0)
            {
                throw new ValidationException(_ErrMsg.L10N());
            }

            if (index == 0)
            {
                //(1)等于0，那么无任何数据
                return job;
            }
            // Walks back from the entry just before index and returns the first one whose ID is
            // not in lstExclusive, or null if every earlier entry is excluded.
            for (int i = index - 1; i >= 0; i--)
            {
                var tempJob = lstData[i];
                if (lstExclusive.Contains(tempJob.ID))//排除数据
                    continue;
                job = tempJob; break;
            }
            return job;
        }
        /// <summary>
        /// 获取指定时间排序数据的后一个作业，通用方法(代价相对偏高)
        /// </summary>
        /// <param name="stdTime"></param>
        /// <param name="lstExclusive"></param>
        /// <returns></returns>
        public T GetNextData(DateTime stdTime, List<string> lstExclusive)
        {
            T job = null;
            ICustomComparer<T, DateTime> comparer = this.NextComparer as ICustomComparer<T, DateTime>;
            if (comparer == null)
                return job;
            var lstData = this;
            if (lstData.Count == 0)
                return job;
            // Locates stdTime with the NextComparer, which shifts it 2.5 seconds earlier, so a job
            // starting just before stdTime can still be found.
            var index = LocationIndex(stdTime, comparer);
            if (index < 0)
            {
                throw new ValidationException(_ErrMsg.L10N());
            }
            if (index == lstData.Count)
            {
                //(2)等于Length，那么无任何数据
                return job;
            }
            // Walks forward from index itself and returns the first entry not in lstExclusive, or
            // null if all remaining entries are excluded.
            for (int i = index; i < lstData.Count; i++)
            {
                var tempJob = lstData[i];
                if (lstExclusive.Contains(tempJob.ID))//排除数据
                    continue;
                job = tempJob; break;
            }
            return job;
        }
    }
}
