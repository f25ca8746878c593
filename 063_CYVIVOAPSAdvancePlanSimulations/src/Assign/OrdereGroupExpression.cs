/*
 * Merges orders that share an order group into one assignment job before scheduling, and spreads
 * the scheduled result back over the original orders afterwards. PlanOrderGroup returns the jobs
 * to schedule and, through its out dictionary, the original orders of each merged group.
 * SplitPlanOrderGroup must later be called with that same dictionary for each scheduled job. It
 * copies factory, sequence, marking, error, resource group and time window onto the originals, and
 * uses GetDateFragments to divide a bottleneck item's daily load between them. Because
 * GetDateFragments reduces the fragments it is given, orders earlier in a group's list receive the
 * earliest load.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Assign;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.ProcessTechs;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class OrdereGroupExpression
    {
        /// <summary>
        /// Returns the job alone when its group was never merged, because it was a single order or
        /// was removed as a failed group. Otherwise it updates the group's original orders in place
        /// and returns them.
        /// </summary>
        public static List<AssignData> SplitPlanOrderGroup(this AssignData megreAssignData, Dictionary<string, List<AssignData>> dicAssignDataGroup)
        {
            if (!dicAssignDataGroup.ContainsKey(megreAssignData.OrderGroup))
            {
                return new List<AssignData>() { megreAssignData };
            }

            List<AssignData> luiOrders = dicAssignDataGroup[megreAssignData.OrderGroup];
            foreach (AssignData order in luiOrders)
            {
                order.SetErrorMessage(megreAssignData.ErrorMessage);
                order.SetAssignMarking(megreAssignData.AssignMarking);
                order.AssignSeq = megreAssignData.AssignSeq;
                // A merged job that got no factory leaves the order's factory unset.
                if (megreAssignData.AssignFactoryId.HasValue)
                    order.SetAssignFactory(megreAssignData.AssignFactoryId.Value, megreAssignData.AssignFactoryName, megreAssignData.AssignBasis);
                foreach (AssignItemData assignItem in order.AssignItemDatas)
                {
                    // Items are matched to the merged job by ProcessTechId, and the first match is
                    // used. Only items that the merged job actually scheduled, meaning those with
                    // a start time, receive results.
                    AssignItemData assignItemTmp = megreAssignData.AssignItemDatas.FirstOrDefault(x => x.ProcessTechId == assignItem.ProcessTechId);
                    if (assignItemTmp != null && assignItemTmp.AssignProcessTechStartTime != null)
                    {
                        assignItem.DefaultFacilityId = assignItemTmp.DefaultFacilityId;
                        assignItem.ResourceGroupId = assignItemTmp.ResourceGroupId;
                        assignItem.ResourceGroupName = assignItemTmp.ResourceGroupName;
                        if (assignItem.IsBottleneck && assignItemTmp.AssignSam > 0)
                        {
                            // The merged item's LoadingDetails list is passed in, and
                            // GetDateFragments reduces its entries' LoadingValue. Each later order
                            // in luiOrders therefore takes only the load left over by earlier
                            // ones.
                            assignItem.LoadingDetails = GetDateFragments(assignItem.ProcessTechOrderId, assignItem.Amount, assignItemTmp.AssignSam, assignItemTmp.LoadingDetails);
                            // Min and Max throw on an empty sequence, so this step needs at least
                            // one positive fragment to be returned.
                            assignItem.SetSuggestValue(assignItem.LoadingDetails.Min(x => x.LoadingDate), assignItem.LoadingDetails.Max(x => x.LoadingDate));
                        }
                        else
                        {
                            // Non-bottleneck items, and items whose SAM is zero or less, take the
                            // merged item's whole start and end window unchanged.
                            assignItem.SetSuggestValue(assignItemTmp.AssignProcessTechStartTime.Value, assignItemTmp.AssignProcessTechEndTime.Value);
                        }
                    }
                }
            }
            return luiOrders;
        }


        /// <summary>
        /// 预处理日排程处理同一订单号合单问题-订单合并 
        /// </summary>
        /// <param name="currentAssignDatas"></param>
        /// <param name="orderGroupCodeQty"></param>
        /// <returns></returns>
        public static List<AssignData> PlanOrderGroup(this List<AssignData> currentAssignDatas, Dictionary<string, int> orderGroupCodeQty, out Dictionary<string, List<AssignData>> dicAssignDataGroup)
        {
            // The out dictionary is filled only for groups that have more than one order;
            // single-order groups are passed through as they are.
            dicAssignDataGroup = new Dictionary<string, List<AssignData>>();
            List<string> eror = new List<string>();
            List<AssignData> orders = new List<AssignData>();
            // Orders with a blank OrderGroup are given their ProductOrderCode, so orders with the
            // same code fall into one group. This changes the input objects.
            currentAssignDatas.Where(x => string.IsNullOrEmpty(x.OrderGroup)).ForEach(x => x.OrderGroup = x.ProductOrderCode);
            var dicOrderGroup = currentAssignDatas.GroupBy(x => x.OrderGroup).ToDictionary(x => x.Key, y => y.ToList());
            foreach (string key in dicOrderGroup.Keys)
            {
                int orderGroupCount = dicOrderGroup[key].Count;
                // When an expected count is given for a group and the count differs, every order
                // of the group gets an error. None of them is returned or recorded for splitting.
                // A null orderGroupCodeQty skips this check.
                if (orderGroupCodeQty != null && orderGroupCodeQty.ContainsKey(key) && orderGroupCodeQty[key] != orderGroupCount)
                {
                    //不允许不完整的订单组进排程
                    dicOrderGroup[key].ForEach(x =>
                    {
                        x.SetErrorMessage("同订单号必须一起分派");
                    });
                    continue;
                }
                else if (dicOrderGroup[key].Count == 1)
                {
                    //记录原始的订单Id，返回时候需要分组派工结果
                    AssignData ord = dicOrderGroup[key].FirstOrDefault();
                    // A single order records its own IDs as originals, so its results map back the
                    // same way as those of a merged job.
                    ord.OriginalOrderIds.Add(ord.ProductOrderId);
                    ord.AssignItemDatas.ForEach(x =>
                    {
                        x.OriginalProcessTechOrderIds.Add(x.ProcessTechOrderId);
                        if (x.NextProcessTechOrderId.HasValue) { x.OriginalNextProcessTechOrderIds.Add(x.NextProcessTechOrderId.Value); }
                    });
                    orders.Add(ord);
                }
                else
                {
                    //记录对应需要分组的序列
                    if (!dicAssignDataGroup.ContainsKey(key)) dicAssignDataGroup.Add(key, dicOrderGroup[key]);

                    // The first order of the group is cloned as the base of the merge, and its
                    // OriginalOrderIds starts with only its own ID.
                    AssignData mergeOrder = dicOrderGroup[key].FirstOrDefault().Clone();
                    mergeOrder.OriginalOrderIds = new List<double>() { mergeOrder.ProductOrderId };
                    mergeOrder.AssignItemDatas.ForEach(x =>
                    {
                        x.OriginalProcessTechOrderIds.Add(x.ProcessTechOrderId);
                        if (x.NextProcessTechOrderId.HasValue) { x.OriginalNextProcessTechOrderIds.Add(x.NextProcessTechOrderId.Value); }
                    });
                    List<AssignData> ords = dicOrderGroup[key];
                    var dicOrders = ords.GroupBy(x => new { x.ItemId, x.ProcessTechRouteId }).ToDictionary(x => x.Key, y => y.ToList());
                    //同一物料和工艺路线才能合单
                    if (dicOrders.Count != 1)
                    {
                        // Groups with more than one ItemId and ProcessTechRouteId pair are not
                        // merged. Because the group was already added to dicAssignDataGroup,
                        // ErrorOrderRemove later marks its orders and removes the group.
                        eror.Add(key);
                        continue;
                    }
                    bool ifErrorSet = false;
                    foreach (AssignData ass in ords)
                    {
                        //合单处理
                        if (ass.ProductOrderId == mergeOrder.ProductOrderId)
                        {
                            continue;
                        }
                        // The merge keeps the latest RequireDelivery and sums Qty. For example,
                        // orders of Qty 100 and 50 due on days 5 and 8 give Qty 150, due on day 8.
                        if (mergeOrder.RequireDelivery < ass.RequireDelivery)
                            mergeOrder.RequireDelivery = ass.RequireDelivery;
                        mergeOrder.Qty += ass.Qty;
                        ifErrorSet = true;
                        mergeOrder.OriginalOrderIds.Add(ass.ProductOrderId);
                        foreach (AssignItemData assignItem in ass.AssignItemDatas)
                        {
                            // An incoming item is added to the base item with the same
                            // ProcessTechId. Items with no match in the base order are not carried
                            // into the merge.
                            var currentAssignItem = mergeOrder.AssignItemDatas.FirstOrDefault(x => x.ProcessTechId == assignItem.ProcessTechId);
                            if (currentAssignItem != null)
                            {
                                currentAssignItem.Amount += assignItem.Amount;
                                currentAssignItem.OriginalProcessTechOrderIds.Add(assignItem.ProcessTechOrderId);
                                if (assignItem.NextProcessTechOrderId.HasValue)
                                {
                                    currentAssignItem.OriginalNextProcessTechOrderIds.Add(assignItem.NextProcessTechOrderId.Value);
                                }
                            }
                        }
                    }
                    // The merged job is returned only when at least one other order was folded
                    // into it. A group whose orders all share one ProductOrderId is not returned,
                    // but it stays in the dictionary.
                    if (ifErrorSet) orders.Add(mergeOrder);
                }
            }
            //移除错误订单组
            ErrorOrderRemove(dicAssignDataGroup, eror);

            return orders;
        }
        #region 派工组

        /// <summary>
        /// 移除合单错误的订单组对应结果
        /// </summary>
        /// <param name="dicAssignDataGroup"></param>
        /// <param name="ErrorStr"></param>
        private static void ErrorOrderRemove(Dictionary<string, List<AssignData>> dicAssignDataGroup, List<string> ErrorStr)
        {
            // Each failed key is in the dictionary, because groups are registered before the merge
            // checks. Its orders are marked with an error and the key is then removed.
            foreach (string key in ErrorStr)
            {
                if (dicAssignDataGroup.ContainsKey(key))
                {
                    dicAssignDataGroup[key].ForEach(x => x.SetErrorMessage("合单失败;请检查数据"));
                }
                dicAssignDataGroup.Remove(key);
            }
        }
        #endregion


        /// <summary>
        /// 获取负荷分布信息
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="assignSam"></param>
        /// <param name="dateFragments"></param>
        /// <returns></returns>
        public static List<APLoadingDetail> GetDateFragments(double processTechOrderId, decimal amount, decimal assignSam, List<APLoadingDetail> dateFragments)
        {
            var list = new List<APLoadingDetail>();

             // The total load to place is amount times SAM. For example, amount 10 and SAM 2 give
             // a total of 20.
             decimal totalValue = amount * assignSam;

            // Only fragments with positive load are used, and they are consumed in date order. A
            // new list is built, but it holds the same fragment objects, so the changes below
            // reach the caller's fragments.
            dateFragments = dateFragments.Where(x => x.LoadingValue > 0).OrderBy(x => x.LoadingDate).ToList();
            for (int i = 0; i < dateFragments.Count; i++)
            {
                if (totalValue <= 0)
                {
                    break;
                }
                // When a fragment holds more than the remaining load, only the remainder is taken
                // and the fragment keeps the rest. Continuing the example with fragments of 8 and
                // 15: the first gives 8, leaving 12 to place; the second gives 12 and is left with
                // 3.
                if (dateFragments[i].LoadingValue > totalValue)
                {
                    APLoadingDetail date = new APLoadingDetail();
                    date.LoadingDate = dateFragments[i].LoadingDate;
                    date.LoadingValue =  totalValue;
                    date.ProcessTechOrderId = processTechOrderId;
                    date.ResourceGroupId = dateFragments[i].ResourceGroupId;
                    date.SubResourceId = dateFragments[i].SubResourceId;
                    dateFragments[i].LoadingValue -= totalValue;
                    list.Add(date);
                    totalValue = 0;
                    break;
                }
                else
                {
                    // When a fragment holds no more than the remaining load, it is used up
                    // entirely and set to zero. If the total is larger than all fragments
                    // together, the result holds less load than the total.
                    APLoadingDetail date = new APLoadingDetail();
                    date.LoadingDate = dateFragments[i].LoadingDate;
                    date.LoadingValue = dateFragments[i].LoadingValue;
                    date.ProcessTechOrderId = processTechOrderId;
                    date.ResourceGroupId = dateFragments[i].ResourceGroupId;
                    date.SubResourceId = dateFragments[i].SubResourceId;
                    totalValue = totalValue - dateFragments[i].LoadingValue;
                    dateFragments[i].LoadingValue = 0;
                    list.Add(date);
                }
            }
            return list;
        }

        /// <summary>
        /// Adds pairs to dict in place and returns the same dictionary for chaining.
        /// </summary>
        public static Dictionary<TKey, TValue> AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dict, IEnumerable<KeyValuePair<TKey, TValue>> values, bool replaceExisted)
        {
            foreach (var item in values)
            {
                // With replaceExisted false the existing value is kept, including the first of any
                // duplicate keys within values. With replaceExisted true the last value wins.
                if (!dict.ContainsKey(item.Key) || replaceExisted)
                    dict[item.Key] = item.Value;

            }
            return dict;
        }

       
    }
}
