/*
 * Scores how alike two production tasks are by the item ids in the BOMs of their process tech
 * orders. Load or LoadByOrderId first fills a cache that maps each process tech order id to its
 * item ids in ascending order. Both overloads of CalOrderBomSimilar merge the cached lists for
 * each side into one sorted list with InsertList, inside GetBomItemInfos. Intersect then walks the
 * two sorted lists together, and the result is matching items over distinct items, rounded to
 * three decimals. When IsRun is false nothing is loaded and every score is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations
{
    public class OrderBomSimilarPool
    {
        protected DateTime StartDate { get; set; }
        protected DateTime EndDate { get; set; }

        protected bool IsRun { get; set; }
        /// <summary>
        /// Maps a process tech order id to its item ids. Each list must be sorted ascending,
        /// because Intersect and InsertList both do a single forward merge walk that relies on this
        /// order.
        /// </summary>
        protected Dictionary<double, List<double>> DicOrderBomItem { get; set; }
        /// <summary>
        /// Pass isRun as false to make both loads do nothing and every similarity call return 1.
        /// </summary>
        public OrderBomSimilarPool(DateTime startDate,DateTime endDate,bool isRun)
        {
            StartDate = startDate;
            EndDate = endDate;
            IsRun = isRun;
            DicOrderBomItem = new Dictionary<double, List<double>>();
        }

        /// <summary>
        /// Replaces the whole cache with the BOM items of orders planned between StartDate and
        /// EndDate. faIds is handed on as given, so null is passed through.
        /// </summary>
        public void Load(List<double> faIds =null)
        {
            if (!IsRun)
                return;
            var orderBomItems =  AppRuntime.Service.Resolve<PlanTaskController>().GetOrderBomItemInfosByPlan(StartDate,EndDate, faIds);
            DicOrderBomItem = orderBomItems.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.Select(q => q.ItemId).OrderBy(q => q).ToList());
        }

        /// <summary>
        /// Adds orders to the existing cache instead of replacing it. An order id that is already
        /// cached keeps its earlier item list.
        /// </summary>
        public void LoadByOrderId(List<double> poIds)
        {
            if (!IsRun)
                return;
           var orderBomItems =  AppRuntime.Service.Resolve<PlanTaskController>().GetOrderBomItemInfosByOrder(poIds);
            var dic = orderBomItems.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.Select(q => q.ItemId).OrderBy(q => q).ToList());
            foreach (var data in dic)
            {
                if (!DicOrderBomItem.ContainsKey(data.Key))
                {
                    DicOrderBomItem.Add(data.Key, data.Value);
                }
            }
        }

        /// <summary>
        /// A task with the same ItemCode as the one before it scores 1 even when IsRun is false. A
        /// null preTask counts as an empty item set. nextTask is dereferenced here, so it must not
        /// be null.
        /// </summary>
        public double CalOrderBomSimilar(ProductionTask preTask,ProductionTask nextTask)
        {
            List<double> prePTOrderIdList = null;
            if (preTask != null)
            {
                if (preTask.ItemCode == nextTask.ItemCode)
                    return 1;
                prePTOrderIdList = preTask.ProcessTechOrderIds;
            }
            return CalOrderBomSimilar(prePTOrderIdList,nextTask.ProcessTechOrderIds);
        }
        /// <summary>
        /// Example: items [1,2,3] before and [2,3,4] after give 2 shared out of 4 distinct items,
        /// so the result is 0.5.
        /// </summary>
        public double CalOrderBomSimilar(List<double> prePTOrderIdList, List<double> nextPTOrderIdList)
        {
            if (!IsRun)
            {
                return 1;
            }
            List<double> preBomItemList = GetBomItemInfos(prePTOrderIdList);
            List<double> nextBomItemList = GetBomItemInfos(nextPTOrderIdList);
            double total = 0;
            double intersect = Intersect(preBomItemList, nextBomItemList, out total);
            // Both sides empty, or no cached orders on either side, gives 0 rather than dividing
            // by zero.
            if (total == 0)
                return 0;
            return Math.Round( intersect / total,3);
        }

        /// <summary>
        /// Returns the count of matching values and puts the count of distinct values across both
        /// sorted lists into total. For [1,2,3] and [2,3,4], the steps 1&lt;2, 2=2 and 3=3 make
        /// total 3, the leftover 4 makes it 4, and intersect is 2.
        /// </summary>
        protected double Intersect(List<double> list1, List<double> list2, out double total)
        {
            total = 0;
            double intersect = 0;
            int i = 0;
            int j = 0;
            if (list1 == null)
            {
                total = list2.Count;
                return intersect;
            }
            else if (list1.Count == 0 || list2.Count == 0 || list1[0] > list2[list2.Count - 1] || list2[0] > list1[list1.Count - 1])
            {
                total = list1.Count + list2.Count;
                return intersect;
            }
            while (i < list1.Count && j < list2.Count)
            {
                double x = list1[i];
                double y = list2[j];
                if (x == y)
                {
                    i++;
                    j++;
                    intersect += 1;
                }
                else if(x>y)
                {
                    j++;
                }
                else
                {
                    i++;
                }
                // Each step adds one to total, so a matched pair is counted once and the sum
                // becomes the size of the union.
                total += 1;
            }
            if (i < list1.Count)
                total += list1.Count - i;
            if (j < list2.Count)
                total += list2.Count - j;
            return intersect;
        }

        /// <summary>
        /// Builds one sorted item list from several orders. Order ids with no cache entry add
        /// nothing, and a null list gives an empty result.
        /// </summary>
        protected List<double> GetBomItemInfos(List<double> ptOrderIdList)
        {
            if(ptOrderIdList==null)
                return new List<double>();
            List<double> list = new List<double>();
            foreach (double ptOrderId in ptOrderIdList)
            {
                List<double> orderBomItems = null;
                if (DicOrderBomItem.TryGetValue(ptOrderId, out orderBomItems))
                {
                    InsertList(orderBomItems, list);
                }
            }
            return list;
        }
        /// <summary>
        /// Merges the sorted list sources into the sorted list targets in place. A source value
        /// equal to the target value at the merge point is skipped. Example: targets [2,5] with
        /// sources [1,5,7] become [1,2,5,7]. sources must not be empty, because its last element is
        /// read.
        /// </summary>
        protected void InsertList(List<double> sources, List<double> targets)
        {
            int i = 0;
            int j = 0;
            if (targets.Count == 0)
                targets.AddRange(sources);
            // These shortcuts copy sources in whole, and the loop below then meets the copied
            // values as equal pairs and adds nothing more.
            if (sources[sources.Count - 1] < targets[0])
                targets.InsertRange(0,sources);
            if (targets[targets.Count - 1] < sources[0])
                targets.AddRange(sources);
            while (i < sources.Count && j < targets.Count)
            {
                double x = sources[i];
                double y = targets[j];
                if (x == y)
                {
                    i++;
                    j++;
                }
                else if (x > y)
                {
                    j++;
                }   
                else
                {
                    targets.Insert(j, x);
                    i++;
                }
            }
            if (i < sources.Count)
                targets.AddRange(sources.GetRange(i, sources.Count - i));
        }

        /// <summary>
        /// 清除内存数据
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // Sets the cache to null. Load must run again before LoadByOrderId or before a
            // similarity call with IsRun set, since both read the dictionary.
            if (DicOrderBomItem != null)
            {
                DicOrderBomItem.Clear();
                DicOrderBomItem = null;
            }
        }
    }
}
