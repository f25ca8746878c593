/*
 * Builds a day-by-day expected stock balance for each item that appears in a plan list.
 * GetExpectItemInventoryList collects the distinct item ids and gets stock rows for the window
 * through GetItemInventory, which resolves ItemRequirementController from AppRuntime.Service. It
 * then walks each item one day at a time, carrying a running balance. Only ItemId, StockDate and
 * Qty of the plan rows are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    public class ItemInventory
    {
        public double ItemId { get; set; }
        public DateTime StockDate { get; set; }
        public decimal Qty { get; set; }
    }

    public class PlanItemInventory : ItemInventory
    { 
        public string PlanTaskId { get; set; }
        public string PlanTaskDetailId { get; set; }
    }


    public class ItemInventoryPool
    {

        /// <summary>
        /// An empty plan list gives an empty result. Days are matched as exact DateTime keys
        /// stepped from beginTime, so stock and plan dates must share beginTime's time of day to be
        /// counted.
        /// </summary>
        public virtual List<ItemInventory> GetExpectItemInventoryList(DateTime beginTime, DateTime endTime, List<PlanItemInventory> planInventoryList)
        {
            List<double> itemIdList = planInventoryList.Select(p => p.ItemId).Distinct().ToList();

            List<ItemInventory> itemInventoryList = GetItemInventory(beginTime, endTime, itemIdList);

            List<ItemInventory> outList = new List<ItemInventory>();

            var planGrouplist = planInventoryList.GroupBy(p => p.ItemId);

            foreach (var itemGroup in planGrouplist)
            {
                //庫存有交集
                Dictionary<DateTime, decimal> planInventoryDayDic = itemGroup.GroupBy(p => p.StockDate)
                    .ToDictionary(p => p.Key, p => p.Sum(q => q.Qty));

                // Each item may have at most one stock row per date, because ToDictionary throws
                // on a repeated key; plan rows, by contrast, are summed per day above.
                Dictionary<DateTime, decimal> itemInventoryDayDic = itemInventoryList.Where(p => p.ItemId == itemGroup.Key)
                    .ToDictionary(p => p.StockDate, p => p.Qty);

                //取得結束的index
                //取得現有庫存最後的時間, 與預計最大時間left join輸出
                DateTime planMaxDay = planInventoryDayDic.Keys.Max();
                DateTime itemMaxDay = itemInventoryDayDic.Count == 0 ? DateTime.MinValue : itemInventoryDayDic.Keys.Max();
                DateTime maxDay = planMaxDay >= itemMaxDay ? planMaxDay : itemMaxDay;
                // The last day is the later of the last plan day and the last stock day, but never
                // beyond endTime.
                maxDay = maxDay > endTime ? endTime : maxDay;

                decimal lastInventory = 0, useInventory = 0;

                // Example with beginTime on day 1, stock 10 on day 1, and plan 3 on day 1 and 4 on
                // day 2: day 1 is 0 - 0 + 10 = 10, day 2 is 10 - 3 = 7, and the loop stops at the
                // last plan day.
                for (DateTime loopDay = beginTime; loopDay <= maxDay; loopDay = loopDay.AddDays(1))
                {
                    ItemInventory newInventory = new ItemInventory
                    {
                        ItemId = itemGroup.Key,
                        StockDate = loopDay
                    };

                    decimal qty = lastInventory - useInventory;
                    if (itemInventoryDayDic.TryGetValue(loopDay, out decimal inventory))
                        qty += inventory;

                    newInventory.Qty = qty;
                    lastInventory = qty;
                    outList.Add(newInventory);

                    // A day's plan use is subtracted from the next day's balance; a day without
                    // plan rows resets it to 0.
                    if (!planInventoryDayDic.TryGetValue(loopDay, out useInventory)) useInventory = 0;
                }
            }

            return outList;
        }

        public virtual List<ItemInventory> GetItemInventory(DateTime beginTime, DateTime endTime, List<double> itemIdList)
        {
            List<ItemInventory> itemInventoryList = AppRuntime.Service.Resolve<ItemRequirementController>().GetItemInventoryList(beginTime, endTime, itemIdList);

            return itemInventoryList;
        }
    }
}
