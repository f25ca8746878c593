/*
 * Keeps tasks sorted by time and searches them by a DateTime through the comparer classes below.
 * Insert moves a new task back to the start of the run of equal tasks just before the found index.
 * RemoveAt picks the exact task by ID among equal neighbours, since time comparers often tie. The
 * time-based GetPreData and GetNextData find the nearest usable neighbour, skipping excluded IDs
 * and, going forward, finished tasks. Both return null unless PreComparer and NextComparer
 * implement ICustomComparer<T, DateTime>, which the three comparer classes here do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Common.BinarySorts
{
    public class BaseTaskBinarySort<D, R, T> : BSortTypeList<T, DateTime>
           where D : BaseTaskDetail where R : BaseTaskSubRes where T : BaseTask<D, R, T>
    {
        #region override

        protected override int Insert(List<T> dataList, int refIndex, T data)
        {
            // Walks left from refIndex while tasks compare equal and inserts at the first equal
            // one. Example with keys [1,3,3,3,5] and data 3: the search returns 2, index 1 is
            // equal, index 0 differs, so the task goes in at 1. If every earlier task is equal,
            // the loop never breaks and refIndex is used.
            int existIndex = -1;
            for (int i = refIndex - 1; i >= 0; i--)
            {
                if (OperationComparer.Compare(data, dataList[i]) != 0)//不一样
                {
                    existIndex = i + 1;
                    break;
                }
            }
            if (existIndex == -1)
                existIndex = refIndex;
            dataList.Insert(existIndex, data);
            return existIndex;
        }

        protected override int RemoveAt(List<T> dataList, int refIndex, T data)
        {
            // A quick hit removes the task at the found index; otherwise the equal run is
            // searched, first to the left and then to the right, and the first task with the same
            // ID is removed. The result is -1 when no ID matches, which the base Remove ignores.
            if (dataList[refIndex].ID == data.ID)
            {
                dataList.RemoveAt(refIndex);
                return refIndex;
            }
            else
            {
                int existIndex = -1;
                for (int i = refIndex - 1; i >= 0; i--)
                {
                    if (OperationComparer.Compare(data, dataList[i]) != 0)//不一样
                    {
                        break;
                    }
                    else
                    {
                        //0证明找到搜索的数据
                        if (dataList[i].ID == data.ID)
                        {
                            existIndex = i;
                            dataList.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (existIndex != -1)
                    return existIndex;

                for (int i = refIndex + 1; i < dataList.Count; i++)
                {
                    if (OperationComparer.Compare(data, dataList[i]) != 0)//不一样
                    {
                        break;
                    }
                    else
                    {
                        //0证明找到搜索的数据
                        if (dataList[i].ID == data.ID)
                        {
                            existIndex = i;
                            dataList.RemoveAt(i);
                            break;
                        }
                    }
                }

                return existIndex;
            }
        }

        public override T GetPreData(T data)
        {
            // The base neighbour is only a starting point; GetPreDataEx refines it from
            // data.StartTime. Index -1 makes it locate the candidate with IndexOf, and the exclude
            // list is empty.
            T ret = base.GetPreData(data);
            if (ret != null)
            {
                ret = GetPreDataEx(ret, data.StartTime, -1, new List<string>());
            }
            return ret;
        }

        public T GetPreData(DateTime stdTime, List<string> excludeIds)
        {
            T ret = null;
            List<T> dataList = this;
            if (dataList.Count == 0)
                return ret;

            // The time search needs the key-based comparer interface; without it the method
            // returns null instead of throwing.
            ICustomComparer<T, DateTime> com = this.PreComparer as ICustomComparer<T, DateTime>;
            if (com == null)
                return ret;
            int index = this.LocationIndex(stdTime, com);
            if (index < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            if (index == 0)
            {
                return ret;
            }

            // The task just before the insertion point is the first candidate; passing its index
            // spares GetPreDataEx a linear IndexOf.
            ret = dataList[index - 1];
            if (ret != null)
                ret = GetPreDataEx(ret, stdTime, index - 1, excludeIds);

          
            return ret;
        }

        protected T GetPreDataEx(T preData, DateTime stdTime, int index, List<string> excludeIds)
        {
            // The 2.5 s shift matches BaseTaskPreComparer, so a task ending within 2.5 s after the
            // reference time still counts as before it. DateTime.Now is read once and used in
            // every test below.
            stdTime = stdTime.AddSeconds(2.5);
            DateTime dt = DateTime.Now;
            List<T> dataList = this;
            //需要除去已经做完的数据而取前工序在制品不理想的数据
            if (index == -1)
                index = dataList.IndexOf(preData);
            // A finished candidate is kept only if it started before now, its production ended
            // before the shifted time, and it is not excluded. Otherwise the walk goes backwards
            // from index, rechecking the candidate itself.
            if (preData.Status == TaskPlanStatus.Finished)
            {
                if (preData.StartTime < dt && preData.ProductionEndTime < stdTime && !excludeIds.Contains(preData.ID))
                    return preData;
                preData = null;
                for (int i = index; i >= 0; i--)
                {
                    T p = dataList[i];
                    if (excludeIds.Contains(p.ID))
                        continue;
                    // Backward walk: the first unfinished task starting before the reference time
                    // is accepted even if it ends after it; failing that, a task that started
                    // before now and ended before the reference time is accepted. Excluded IDs are
                    // skipped, and null is returned when nothing qualifies.
                    if (p.Status != TaskPlanStatus.Finished && p.StartTime < stdTime)
                    {
                        preData = p;
                        break;
                    }
                    if (p.StartTime < dt && p.ProductionEndTime < stdTime)
                    {
                        preData = p;
                        break;
                    }

                }
            }
            else
            {
                // Same tests as the finished branch, except that the fallback inside the loop
                // compares EndTime rather than ProductionEndTime.
                if (preData.ProductionEndTime < stdTime && !excludeIds.Contains(preData.ID))
                    return preData;
                preData = null;
                for (int i = index; i >= 0; i--)
                {
                    T p = dataList[i];
                    if (excludeIds.Contains(p.ID))
                        continue;
                    if (p.Status != TaskPlanStatus.Finished && p.StartTime < stdTime)
                    {
                        preData = p;
                        break;
                    }
                    else
                    {
                        if (p.StartTime < dt && p.EndTime < stdTime)
                        {
                            preData = p;
                            break;
                        }
                    }

                }
                
            }

            return preData;
        }

        public T GetNextData(DateTime stdTime, List<string> excludeIds)
        {
            T ret = null;
            List<T> dataList = this;
            if (dataList.Count == 0)
                return ret;

            ICustomComparer<T, DateTime> com = this.NextComparer as ICustomComparer<T, DateTime>;
            if (com == null)
                return ret;
            int index = this.LocationIndex(stdTime, com);
            if (index < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            if (index == dataList.Count)
            {
                return ret;
            }
            //需要除去已经做完的数据而取后工序在制品不理想的数据
            for (int i = index; i < dataList.Count; i++)
            {
                T p = dataList[i];
                if (p.Status == TaskPlanStatus.Finished || excludeIds.Contains(p.ID))
                    continue;
                ret = p;
                break;
            }

            if (ret != null && (ret.Status == TaskPlanStatus.Finished || excludeIds.Contains(ret.ID)))
                return null;

            return ret;
        }
        #endregion
    }

    #region 此部分仅适用于定位 子类一般不用管
    /// <summary>
    /// Orders tasks by ProductionStartTime; tasks with identical times compare 0, which is why
    /// BaseTaskBinarySort resolves ties by ID.
    /// </summary>
    public class BaseTaskComparer<D, R, M> : ICustomComparer<M, DateTime>
          where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
    {
        public int Compare(M x, M y)
        {
            //不可用 x.EndTime
            int ret = CompareData(x.ProductionStartTime, y);
            return ret;
        }

        public int CompareData(DateTime x, M y)
        {
            int ret = 0;
            if (x > y.ProductionStartTime)
                ret = 1;
            else if (x < y.ProductionStartTime)
                ret = -1;
            return ret;

        }
    }

    public class BaseTaskPreComparer<D, R, M> : ICustomComparer<M, DateTime>
        where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
    {

        public int Compare(M x, M y)
        {
            // Compare of a task with itself returns 1, never 0, because the key side is shifted
            // 2.5 s later.
            return CompareData(x.StartTime, y);
        }
        public int CompareData(DateTime x, M y)
        {
            // The key is pushed 2.5 s later. Example: key 10:00:00 against a task starting
            // 10:00:02 gives 10:00:02.5 > start → 1, so that task sorts before the key.
            x = x.AddSeconds(2.5);
            int ret = 0;
            if (x > y.StartTime)
                ret = 1;
            else if (x < y.StartTime)
                ret = -1;
            return ret;
        }
    }

    public class BaseTaskNextComparer<D, R, M> : ICustomComparer<M, DateTime>
       where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
    {
        public int Compare(M x, M y)
        {
            // The key is a task's EndTime, compared against the other task's ProductionStartTime.
            return CompareData(x.EndTime, y);
        }

        public int CompareData(DateTime x, M y)
        {
            // The key is pulled 2.5 s earlier. Example: key 10:00:00 against a task starting
            // 09:59:58 gives 09:59:57.5 < start → -1, so that task still counts as coming after
            // the key.
            x = x.AddSeconds(-2.5);
            int ret = 0;
            if (x > y.ProductionStartTime)
                ret = 1;
            else if (x < y.ProductionStartTime)
                ret = -1;
            return ret;
        }
    }
    #endregion
}
