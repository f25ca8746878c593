/*
 * Schedules the process-tech items of one AssignData into a single factory and spreads the chosen
 * times along their predecessor and successor relations. AssignOrder places the bottleneck items
 * first through ResourceGroupWorker, and may retry them in the opposite direction under the ATC
 * execution modes. Only if that succeeds does it lay out the non-bottleneck items, each on its
 * shortest-duration resource group. Each placement is written back to the item, stored as a
 * temporary assignment in AssignHelper.Collection, and pushed recursively to linked items so their
 * times follow the finish-to-start or start-to-start relation and interval days. Start and end
 * windows come from plan bounds, material and delivery dates, relation chains and the committed or
 * temporary times of related orders, all shifted on the capacity calendar in AssignHelper.Pool.
 * Later items read the item times and temporary times written by earlier ones, so the NodeNumber
 * walk order, reversed for SuggestEnd, affects the result.
 */
using CYVIVO.APS.AdvancePlan;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// Derived classes add Sort. The shared flow below dereferences AssignHelper,
    /// ResourceGroupWorker and ExecutionOption without null checks, so all three must be set before
    /// AssignOrder or any assignment method runs.
    /// </summary>
    public abstract class AbstractScorer
    {
        /// <summary>
        /// 資源分派
        /// </summary>
        public ResourceGroupWorker ResourceGroupWorker { get; set; }
        /// <summary>
        /// Gives access to the plan settings (Property), the capacity calendar used for every date
        /// offset (Pool.CapacityPool), and the store of relations plus committed and temporary
        /// assignment times (Collection).
        /// </summary>
        public AssignHelper AssignHelper { get; set; }

        public AssignDirection AssignDirection { get; set; }


        /// <summary>
        /// 比重因子
        /// </summary>
        public double Weightfactor { get; set; }
        /// <summary>
        /// 層級分數 每少一層或多一層就遞減或遞增相同值
        /// </summary>
        public double Levelscore { get; set; }
        /// <summary>
        /// ATC 方法需要
        /// </summary>
        public ExecutionOptionModel ExecutionOption { get; set; }

        public abstract List<double> Sort(AssignData assignData, List<double> factorys);

        /// <summary>
        /// Returns true only when the bottleneck pass succeeds, directly or after a turnaround
        /// retry, and the non-bottleneck pass then reports success as well. Items are changed in
        /// place either way, so warnings and times left by a failed pass stay on data.
        /// </summary>
        public bool AssignOrder(double factoryid, AssignData data, AssignDirection direction)
        {
            bool result = false;

            // Bottleneck items are placed first in the requested direction; the non-bottleneck
            // pass below runs only if this pass, or a turnaround retry, succeeds.
            result = AssignItemDatas(factoryid, data, true, direction);
            if (!result)
            {
                //bottleneck is ATC
                if (direction == AssignDirection.SuggestEnd && (ExecutionOption.EarliestMode == AssignMode.ATC || ExecutionOption.AssignStartMode == AssignMode.ATC))
                {
                    // Backward placement failed while the earliest or start mode is ATC; when the
                    // latest mode allows a follow-up after ATC, the bottleneck items are retried
                    // forward. Items already timed by the first try are filtered out by
                    // AssignItemDatas, so only the remaining ones are retried.
                    if (ExecutionOption.LatestMode == AssignMode.ManualAfterATC || ExecutionOption.LatestMode == AssignMode.AutoAfterATC)
                    {
                        data.IsTurnAround = true; //FFT need known is turnaround
                        result = AssignItemDatas(factoryid, data, true, AssignDirection.SuggestStart);
                    }
                    // With the latest mode set to OnlyATC, the condition above cannot hold, so no
                    // retry is made and the order fails outright.
                    if (ExecutionOption.LatestMode == AssignMode.OnlyATC)
                    {
                        return false;
                    }
                }

                // Mirror case: forward placement failed while the latest or end mode is ATC, so
                // the bottleneck items may be retried backward.
                if (direction == AssignDirection.SuggestStart && (ExecutionOption.LatestMode == AssignMode.ATC || ExecutionOption.AssignEndMode == AssignMode.ATC))
                {
                    if (ExecutionOption.EarliestMode == AssignMode.ManualAfterATC || ExecutionOption.AssignStartMode == AssignMode.AutoAfterATC)
                    {
                        data.IsTurnAround = true; //FFT need known is turnaround
                        result = AssignItemDatas(factoryid, data, true, AssignDirection.SuggestEnd);
                    }
                    // OnlyATC on the earliest side fails the order even if a retry just ran above,
                    // whatever that retry returned.
                    if (ExecutionOption.EarliestMode == AssignMode.OnlyATC)
                    {
                        return false;
                    }
                }
            }

            // If neither ATC branch applied, a failed bottleneck pass leaves result false and the
            // non-bottleneck items are not touched.
            if (result)
                result = AssignItemDatasNotBottleneck(factoryid, data, direction);


            return result;
        }

        /// <summary>
        /// 分派AssignItemData
        /// </summary>
        /// <param name="factoryid"></param>
        /// <param name="data"></param>
        /// <param name="isBottleneck"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool AssignItemDatas(double factoryid, AssignData data, bool isBottleneck, AssignDirection direction)
        {
            bool result = false;
            // Only items of the requested kind that have no start time yet are taken; an empty
            // selection counts as success so AssignOrder can move on.
            List<AssignItemData> assignItems = data.AssignItemDatas.Where(x => x.IsBottleneck == isBottleneck && !x.AssignProcessTechStartTime.HasValue).ToList();
            if (assignItems.Count == 0)
                return true;

            // SuggestEnd walks from the highest NodeNumber down, SuggestStart from the lowest up,
            // so items are handled in the direction of travel.
            if (direction == AssignDirection.SuggestEnd)
                assignItems = assignItems.OrderByDescending(x => x.NodeNumber).ToList();
            else
                assignItems = assignItems.OrderBy(x => x.NodeNumber).ToList();

            for (int i = 0; i < assignItems.Count; i++)
            {
                var assignItem = assignItems[i];
                // During the loop, relation propagation from an earlier item can give a
                // non-bottleneck item both times; such an item counts as done and is not placed
                // again.
                if (assignItem.AssignProcessTechStartTime.HasValue && assignItem.AssignProcessTechEndTime.HasValue && !isBottleneck)
                {
                    result = true;
                    continue;
                }

                // A bottleneck item that already holds a suggestion for this factory is treated as
                // placed.
                if (assignItem.FactorySuggests.ContainsKey(factoryid) && isBottleneck)
                {
                    result = true;
                    continue;
                }

                // est is the earliest start, possibly rounded up to a midnight, and let is the
                // latest allowed end; both are stored on the item before a resource group is
                // chosen.
                DateTime est = GetCalculatedEarliestStartingTime(assignItem, factoryid);
                DateTime let = GetCalculatedLatestEndTime(data, assignItem, factoryid);

                assignItem.SetCalculatedLeft(est);
                assignItem.SetCalculatedRight(let);

                var resource_groups = assignItem.ResGroupDatas.Where(x => x.FactoryId == factoryid).Select(x => x.ResourceGroup).ToList();
                // Unless the plan lets resource groups be chosen freely, an item that already
                // names a group is limited to that group. If this factory does not offer it, the
                // list becomes empty.
                if (!AssignHelper.Property.IsChooseResourceGroup && assignItem.ResourceGroupId.HasValue)
                {
                    resource_groups = resource_groups.Where(x => x.Id == assignItem.ResourceGroupId.Value).ToList();
                }

                // With no candidate group, a warning suggestion keyed "-1" is attached and the
                // whole pass stops, leaving the later items in the list unassigned.
                if (resource_groups.Count == 0)
                {
                    SuggestViewModel warningSuggest = new SuggestViewModel();  //2021/12/6資源組中不存在，請重新選擇
                    warningSuggest.ErrorMessage = "未找到可用资源组".L10N();
                    warningSuggest.ResourceGroupId = -1;
                    warningSuggest.ProcessTechOrderId = assignItem.ProcessTechOrderId;
                    Dictionary<string, SuggestViewModel> dic = new Dictionary<string, SuggestViewModel>();
                    dic.Add("-1", warningSuggest);
                    assignItem.AddItemDataSuggestView(dic);
                    return false;
                }

                // ResourceGroupWorker returns a keyed set of suggestions for the candidate groups
                // in the given direction.
                var resource_suggests = ResourceGroupWorker.CalculatedResourceGroup(resource_groups, data, assignItem, direction);

                // Under OnlyATC, suggestions outside the hard bound are dropped. With the latest
                // mode, any suggestion whose end date is after RequireDelivery is removed. With
                // the earliest mode, checked only when the latest mode is not OnlyATC, any
                // suggestion starting on a date before est is removed.
                if (ExecutionOption.LatestMode == AssignMode.OnlyATC)
                    resource_suggests = resource_suggests.Where(p => p.Value.SuggestValue.SuggestEnd.Date <= data.RequireDelivery).ToDictionary(p => p.Key, p => p.Value);
                else if (ExecutionOption.EarliestMode == AssignMode.OnlyATC)
                    resource_suggests = resource_suggests.Where(p => p.Value.SuggestValue.SuggestStart.Date >= est).ToDictionary(p => p.Key, p => p.Value);//最早开工为ATC不能排在可开工之前


                // If filtering leaves nothing, the item gets a warning and the pass stops, as in
                // the no-group case.
                if (resource_suggests.Count == 0)
                {
                    SuggestViewModel warningSuggest = new SuggestViewModel();
                    warningSuggest.ErrorMessage = "执行选项配置了小于最早可开工时间或者大于最晚完工时间不进行分派！".L10N();
                    warningSuggest.ResourceGroupId = -1;
                    warningSuggest.ProcessTechOrderId = assignItem.ProcessTechOrderId;
                    Dictionary<string, SuggestViewModel> dic = new Dictionary<string, SuggestViewModel>();
                    dic.Add("-1", warningSuggest);
                    assignItem.AddItemDataSuggestView(dic);
                    return false;
                }

                // All remaining suggestions are attached for display before one is picked by
                // efficiency; a null pick or a pick carrying an error message fails the pass.
                assignItem.AddItemDataSuggestView(resource_suggests);
                var dirEfficencySuggestVM = ResourceGroupWorker.ChooseResourceGroupByEfficiency(resource_suggests, direction);

                if (dirEfficencySuggestVM == null || !string.IsNullOrEmpty(dirEfficencySuggestVM.ErrorMessage))
                    return false;

                // Every other path through the loop either sets result as well or returns false,
                // so the method returns true exactly when no item failed.
                result = true;
                //賦值
                SetSuggestValue(assignItem, dirEfficencySuggestVM);
            }
            return result;
        }

        /// <summary>
        /// Places the non-bottleneck items without ResourceGroupWorker. Each one takes the
        /// shortest-duration group offered in this factory and is fitted against its window on that
        /// group's calendar. The result is then propagated like a bottleneck result.
        /// </summary>
        public bool AssignItemDatasNotBottleneck(double factoryid, AssignData data, AssignDirection direction)
        {
            bool result = false;
            List<AssignItemData> assignItems = data.AssignItemDatas.Where(x => !x.IsBottleneck && !x.AssignProcessTechStartTime.HasValue).Select(x => x).ToList();
            if (assignItems.Count == 0)
                return true;

            if (direction == AssignDirection.SuggestEnd)
                assignItems = assignItems.OrderByDescending(x => x.NodeNumber).ToList();
            else
                assignItems = assignItems.OrderBy(x => x.NodeNumber).ToList();

            for (int i = 0; i < assignItems.Count; i++)
            {
                var plandata = assignItems[i];

                // Items timed earlier in this loop by propagation, and items already holding a
                // suggestion for this factory, are skipped without touching result.
                if (plandata.AssignProcessTechStartTime.HasValue && plandata.AssignProcessTechEndTime.HasValue)
                    continue;

                if (plandata.FactorySuggests.ContainsKey(factoryid))
                    continue;

                DateTime est = GetCalculatedEarliestStartingTime(plandata, factoryid);
                DateTime let = GetCalculatedLatestEndTime(data, plandata, factoryid);

                plandata.SetCalculatedLeft(est);
                plandata.SetCalculatedRight(let);

                var resourceGroupIds = plandata.ResGroupDatas.Where(x => x.FactoryId == factoryid).Select(x => x.ResourceGroup).ToList();
                // Unlike the bottleneck pass, a missing group only adds a warning keyed by an
                // empty string and moves on to the next item instead of failing.
                if (resourceGroupIds.Count == 0)
                {
                    var warningSuggest = new SuggestViewModel();
                    warningSuggest.ErrorMessage = "未找到可用资源组".L10N();
                    plandata.AddItemDataSuggestView("", warningSuggest);
                    continue;
                }

                // The shortest Duration wins; OrderBy is stable, so among equal durations the
                // first listed group is used.
                var resGrpData = plandata.ResGroupDatas.Where(x => x.FactoryId == factoryid).OrderBy(x => x.Duration).FirstOrDefault();
                double duration = resGrpData.Duration;

                // Backward: the start l is duration calendar units before let, and the end r is
                // recomputed forward from l rather than taken as let. Duration is truncated to
                // int, so 7.9 counts as 7.
                if (direction == AssignDirection.SuggestEnd)
                {
                    DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(let, -1 * (int)duration, resGrpData.ResourceGroupId, true);
                    DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(l, (int)duration, resGrpData.ResourceGroupId, true);
                    plandata.SetSuggestValue(l, r);
                }

                // Forward: the item starts at est and ends duration units later on the group's
                // calendar.
                if (direction == AssignDirection.SuggestStart)
                {
                    DateTime l = est;
                    DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(est, (int)duration, resGrpData.ResourceGroupId, true);
                    plandata.SetSuggestValue(l, r);
                }

                // The suggestion is rebuilt from the item's new times so SetSuggestValue can copy
                // them back, record the temporary assignment and push the times on to linked
                // items.
                SuggestViewModel suggestVM = new SuggestViewModel();
                suggestVM.FactoryId = factoryid;
                suggestVM.ResourceGroupId = resGrpData.ResourceGroupId;
                suggestVM.ResourceGroupName = resGrpData.ResourceGroupName;
                suggestVM.SuggestValue = new SuggestValue();
                suggestVM.SuggestValue.SuggestStart = plandata.AssignProcessTechStartTime.Value;
                suggestVM.SuggestValue.SuggestEnd = plandata.AssignProcessTechEndTime.Value;
                suggestVM.SuggestValue.Duration = duration;

                SetSuggestValue(plandata, suggestVM);

                // result becomes true only once every item in data, bottleneck or not, has a start
                // time. It is never reset, and it stays false if no iteration reaches this check
                // with all items timed, for example when every item is skipped.
                int count = data.AssignItemDatas.Count(x => x.AssignProcessTechStartTime.HasValue);
                if (count == data.AssignItemDatas.Count)
                {
                    result = true;
                }
            }

            return result;
        }

        //賦值推荐值 用於分派完賦值表格中 賦值比較值
        private void SetSuggestValue(AssignItemData plandata, SuggestViewModel suggest)
        {
            // Copies the chosen suggestion onto the item, storing the mandatory flag as 1 or 0. It
            // then records the suggestion in the temporary assignment store under the suggestion's
            // factory and group, where later window calculations for related orders read it.
            plandata.SetSuggestValue(suggest.SuggestValue.SuggestStart, suggest.SuggestValue.SuggestEnd);
            plandata.LoadingDetails = suggest.LoadingDetails;
            plandata.ResourceGroupName = suggest.ResourceGroupName;
            plandata.ResourceGroupId = suggest.ResourceGroupId;
            plandata.IsMandatoryAssign = suggest.MandatoryAssign ? 1 : 0; //2021/12/28 资源组强制排
            DateTime sdate = plandata.AssignProcessTechStartTime.Value;
            DateTime edate = plandata.AssignProcessTechEndTime.Value;
            //暂存分派结果
            AssignHelper.Collection.AddTempAssignTimes(suggest.FactoryId, suggest.ResourceGroupId, plandata.ProcessTechTypeId, plandata.ProcessTechId, plandata.IntervalDays, plandata.ProcessTechOrderCode, sdate, edate, suggest.LoadingDetails, plandata.ProductRelation);

            // Predecessors are scheduled backward from this item's times and successors forward.
            // Each uses this item's IntervalDays and the relation under which it is listed. This
            // recursion is what gives linked non-bottleneck items their times.
            plandata.PrevRelationOrder.ForEach(x => x.Value.ForEach(y => SetSuggestValue(suggest.FactoryId, x.Key, y, sdate, edate, AssignDirection.SuggestEnd, plandata.IntervalDays)));
            plandata.PostRelationOrder.ForEach(x => x.Value.ForEach(y => SetSuggestValue(suggest.FactoryId, x.Key, y, sdate, edate, AssignDirection.SuggestStart, plandata.IntervalDays)));
        }


        /// <summary>
        /// 賦值推荐值
        /// </summary>
        /// <param name="factoryid"></param>
        /// <param name="productRelation"></param>
        /// <param name="plandata"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="direction"></param>
        public void SetSuggestValue(double factoryid, ProductRelation productRelation, AssignItemData plandata, DateTime startTime, DateTime endTime, AssignDirection direction, decimal? intervalDays)
        {
            // Propagation never moves a bottleneck item; it keeps whatever the bottleneck pass
            // gave it.
            if (plandata.IsBottleneck) return;


            // Uses the shortest-duration group for this factory. An item with no group here gets
            // no times, and propagation stops at it.
            ResGroupData resGrpData = plandata.ResGroupDatas.Where(x => x.FactoryId == factoryid).OrderBy(x => x.Duration).FirstOrDefault();
            if (resGrpData == null)
            {
                return;
            }

            double duration = resGrpData.Duration;

            // The group is written even when the item already has times, so a later propagation
            // can change the recorded group of a placed item without moving it.
            plandata.ResourceGroupId = resGrpData.ResourceGroupId;
            plandata.ResourceGroupName = resGrpData.ResourceGroupName;
            // Times are filled in only when missing. Because an item is given times before
            // AssignProcessTechTime recurses from it, this check is what stops the recursion from
            // bouncing between linked items.
            if (!plandata.AssignProcessTechStartTime.HasValue || !plandata.AssignProcessTechEndTime.HasValue)
            {
                //往前
                if (direction == AssignDirection.SuggestEnd)
                {
                    // Backward case: plandata precedes the placed item whose times are startTime
                    // to endTime, and intervalDays is the placed item's value. For start-to-start
                    // with interval days, startAt moves back that many days on the process type's
                    // calendar. The end r is then duration units forward from the day before
                    // startAt, and the start l is taken back from r.
                    if (productRelation == ProductRelation.StartToStart)
                    {
                        if (intervalDays.HasValue)
                        {
                            DateTime startAt = AssignHelper.Pool.CapacityPool.CaculateOffsetDate(startTime, -1 * (int)intervalDays.Value, plandata.ProcessTechTypeId, factoryid, resGrpData.ResourceGroupId);
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(startAt.AddDays(-1), 1 * duration, resGrpData.ResourceGroupId, true);

                            DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, -1 * duration, resGrpData.ResourceGroupId, false);
                            // CheckEndTime pulls r back to the last second of l's day whenever r
                            // falls on a later date than l.
                            r = CheckEndTime(startTime, l, r);

                            plandata.SetSuggestValue(l, r);
                        }
                        else
                        {
                            // Without interval days the item ends duration units after startTime
                            // but no later than endTime; when clamped, l is recomputed back from
                            // endTime.
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(startTime, 1 * duration, resGrpData.ResourceGroupId, true);
                            DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, -1 * duration, resGrpData.ResourceGroupId, false);

                            if (r > endTime)
                            {
                                r = endTime;
                                l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, -1 * duration, resGrpData.ResourceGroupId, false);
                            }

                            r = CheckEndTime(startTime, l, r);

                            plandata.SetSuggestValue(l, r);
                        }
                    }
                    else
                    {
                        // Other relations: here r is the start and l the end, as the call
                        // SetSuggestValue(r, l) shows. With interval days, the start is duration
                        // units before the day after startAt.
                        if (intervalDays.HasValue)
                        {
                            DateTime startAt = AssignHelper.Pool.CapacityPool.CaculateOffsetDate(startTime, -1 * (int)intervalDays.Value, plandata.ProcessTechTypeId, factoryid, resGrpData.ResourceGroupId);
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(startAt.AddDays(1), -1 * duration, resGrpData.ResourceGroupId, false);
                            DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, 1 * duration, resGrpData.ResourceGroupId, false);

                            l = CheckEndTime(startTime, r, l);
                            plandata.SetSuggestValue(r, l);
                        }
                        else
                        {
                            // Without interval days, the start is duration units before startTime.
                            // The end is recomputed forward from it and then trimmed by
                            // CheckEndTime to the start's day.
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(startTime, -1 * duration, resGrpData.ResourceGroupId, false);
                            DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, 1 * duration, resGrpData.ResourceGroupId, false);

                            l = CheckEndTime(startTime, r, l);
                            plandata.SetSuggestValue(r, l);
                        }
                    }
                }

                //往后
                if (direction == AssignDirection.SuggestStart)
                {
                    // Forward, start-to-start with interval days: the successor starts at endAt,
                    // which is interval days after startTime on the calendar, and its end r is
                    // duration units from the day before endAt.
                    if (productRelation == ProductRelation.StartToStart)
                    {
                        if (intervalDays.HasValue)
                        {
                            DateTime endAt = AssignHelper.Pool.CapacityPool.CaculateOffsetDate(startTime, (int)intervalDays.Value, plandata.ProcessTechTypeId, factoryid, resGrpData.ResourceGroupId);
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(endAt.AddDays(-1), duration, resGrpData.ResourceGroupId, true);
                            DateTime l = endAt;
                            plandata.SetSuggestValue(l, r);

                        }
                        else
                        {
                            // Without interval days, l is duration units after the day before
                            // startTime, raised to the plan date if earlier. The successor is then
                            // given l as its start and startTime as its end.
                            DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(startTime.AddDays(-1), 1 * duration, resGrpData.ResourceGroupId, true);
                            if (l < AssignHelper.Property.PlanDateTime.Date)
                            {
                                l = AssignHelper.Property.PlanDateTime.Date;
                            }
                            plandata.SetSuggestValue(l, startTime);
                        }
                    }

                    else
                    {
                        // Finish-to-start with interval days: endAt is interval days after
                        // endTime, r is duration units after endAt, and the start is recomputed
                        // back from r.
                        if (intervalDays.HasValue)
                        {
                            DateTime endAt = AssignHelper.Pool.CapacityPool.CaculateOffsetDate(endTime, (int)intervalDays.Value, plandata.ProcessTechTypeId, factoryid, resGrpData.ResourceGroupId);
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(endAt, duration, resGrpData.ResourceGroupId, false);
                            DateTime l = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, -1 * duration, resGrpData.ResourceGroupId, false);

                            plandata.SetSuggestValue(l, r);
                        }
                        else
                        {
                            // Without interval days the successor is laid out from endTime: r is
                            // duration units later, and the start k is recomputed back from r.
                            DateTime l = endTime;
                            DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(l, 1 * duration, resGrpData.ResourceGroupId, false);
                            DateTime k = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(r, -1 * duration, resGrpData.ResourceGroupId, false);

                            plandata.SetSuggestValue(k, r);
                        }
                    }
                }

                // Now that it is placed, the item records its own temporary times and passes them
                // on to its own predecessors and successors.
                AssignProcessTechTime(plandata, factoryid, resGrpData);
            }
        }

        /// <summary>
        /// Keeps a span inside a single day. Whenever correct_end_time falls on a later date than
        /// sdate, every branch ends at the last second of sdate's day, for example sdate at 08:00
        /// and an end at 10:00 two days later give 23:59:59 on sdate's day. Otherwise the end is
        /// returned unchanged; startTime only selects which branch computes the value.
        /// </summary>
        private static DateTime CheckEndTime(DateTime startTime, DateTime sdate, DateTime correct_end_time)
        {
            if (sdate.Date < correct_end_time.Date)
            {
                if (correct_end_time.Date == startTime.Date)
                {
                    correct_end_time = startTime.Date.AddSeconds(-1);
                    if (sdate.Date < correct_end_time.Date)
                    {
                        correct_end_time = sdate.Date.AddDays(1).AddSeconds(-1);
                    }
                }
                else
                {
                    correct_end_time = sdate.Date.AddDays(1).AddSeconds(-1);
                }
            }

            return correct_end_time;
        }

        /// <summary>
        /// 在分派其他单据的時候 根据分派结果 修改前后置工艺 因為其他单据的相关产线发生了变化
        /// </summary>
        /// <param name="plandata"></param>
        /// <param name="factoryid"></param>
        public void AssignProcessTechTime(AssignItemData plandata, double factoryid, ResGroupData resourceGroup)
        {
            // Does nothing for an item without both times. Otherwise it records them as temporary
            // times under the given group and propagates recursively to linked items, each using
            // this item's IntervalDays.
            if (plandata.AssignProcessTechStartTime.HasValue && plandata.AssignProcessTechEndTime.HasValue)
            {
                DateTime edate = plandata.AssignProcessTechEndTime.Value;
                DateTime sdate = plandata.AssignProcessTechStartTime.Value;

                //暂存分派结果
                AssignHelper.Collection.AddTempAssignTimes(factoryid, resourceGroup.ResourceGroupId, plandata.ProcessTechTypeId, plandata.ProcessTechId, plandata.IntervalDays, plandata.ProcessTechOrderCode, sdate, edate, plandata.LoadingDetails, plandata.ProductRelation);
                plandata.PrevRelationOrder.ForEach(x => x.Value.ForEach(y => SetSuggestValue(factoryid, x.Key, y, sdate, edate, AssignDirection.SuggestEnd, plandata.IntervalDays)));
                plandata.PostRelationOrder.ForEach(x => x.Value.ForEach(y => SetSuggestValue(factoryid, x.Key, y, sdate, edate, AssignDirection.SuggestStart, plandata.IntervalDays)));
            }
        }

        /// <summary>
        /// 取得前置關係訂單
        /// </summary>
        /// <param name="processTechOrderIds"></param>
        /// <returns></returns>
        public List<SimpleTechOrderViewModel> GetPrevProcessTechOrder(List<double> processTechOrderIds)
        {
            // A null relation map yields an empty list. Each id's down-relation list is appended
            // in turn, so an order reachable from several ids appears once per id.
            if (AssignHelper.Collection.PTODownRealtions == null) return new List<SimpleTechOrderViewModel>();
            var results = new List<SimpleTechOrderViewModel>();

            //关系
            foreach (var id in processTechOrderIds)
            {
                if (AssignHelper.Collection.PTODownRealtions.ContainsKey(id))
                {
                    results.AddRange(AssignHelper.Collection.PTODownRealtions[id]);
                }
            }
            return results;
        }

        /// <summary>
        /// 取得前置關係時間
        /// </summary>
        /// <param name="factoryid"></param>
        /// <param name="processTechOrderIds"></param>
        /// <returns></returns>
        private DateTime GetProcessTechOrderPrevTime(double factoryid, List<double> processTechOrderIds)
        {
            // Seeding with DateTime.MinValue keeps Max defined and makes MinValue the answer when
            // no predecessor order has a time.
            List<DateTime> currentTimes = new List<DateTime>();
            currentTimes.Add(DateTime.MinValue);

            var prev_order = GetPrevProcessTechOrder(processTechOrderIds);
            var prev_order_codes = AssignHelper.Collection.GetProcessTechOrderIdAndCode(prev_order.Select(x => x.ProcessTechOrderId).ToList());
            foreach (var code in prev_order_codes)
            {
                // A committed assignment contributes its end.
                if (AssignHelper.Collection.PTOAssignTimes.ContainsKey(code))
                {
                    currentTimes.Add(AssignHelper.Collection.PTOAssignTimes[code].SuggestEnd);
                }

                // A temporary assignment in this factory contributes its end, or its start under
                // start-to-start. With interval days, that date moved forward by the interval on
                // the order's calendar is added too, and Max picks the larger of the two.
                if (AssignHelper.Collection.PTOTempAssignTimes.ContainsKey(code) && AssignHelper.Collection.PTOTempAssignTimes[code].ContainsKey(factoryid))
                {
                    ProcessTechOrderSuggest order = AssignHelper.Collection.PTOTempAssignTimes[code][factoryid];
                    DateTime s_end = order.SuggestEnd;
                    if (order.ProductRelation == ProductRelation.StartToStart)
                        s_end = order.SuggestStart;
                    if (order.IntervalDays.HasValue)
                    {
                        var env = AssignHelper.Pool.CapacityPool.CaculateOffsetDate(s_end, (int)order.IntervalDays.Value, order.ProcessTechTypeId, factoryid, order.ResourceGroupId);
                        currentTimes.Add(env);
                    }
                    currentTimes.Add(s_end);
                }
            }
            DateTime result = currentTimes.Max();

            return result;
        }

        /// <summary>
        /// 取得後置關係訂單id
        /// </summary>
        /// <param name="processTechOrderIds"></param>
        /// <returns></returns>
        public List<SimpleTechOrderViewModel> GetPostProcessTechOrder(List<double> processTechOrderIds)
        {
            // Unlike the predecessor lookup, each id maps to a single up relation, which is added
            // once per matching id.
            if (AssignHelper.Collection.PTOUpRealtions == null) return new List<SimpleTechOrderViewModel>();
            var results = new List<SimpleTechOrderViewModel>();

            //关系
            foreach (var id in processTechOrderIds)
            {
                if (AssignHelper.Collection.PTOUpRealtions.ContainsKey(id))
                {
                    results.Add(AssignHelper.Collection.PTOUpRealtions[id]);
                }
            }
            return results;
        }

        /// <summary>
        /// 取得後置關係訂單時間
        /// </summary>
        /// <param name="factoryid"></param>
        /// <param name="originalProcessTechOrderIds"></param>
        /// <returns></returns>
        private DateTime GetProcessTechOrderPostTime(double factoryid, List<double> originalProcessTechOrderIds)
        {
            // Seeded with DateTime.MaxValue, so MaxValue means no successor constraint; the caller
            // ignores that value.
            List<DateTime> currentTimes = new List<DateTime>();
            currentTimes.Add(DateTime.MaxValue);

            var post_order = GetPostProcessTechOrder(originalProcessTechOrderIds);
            var post_order_codes = AssignHelper.Collection.GetProcessTechOrderIdAndCode(post_order.Select(x => x.ProcessTechOrderId).ToList());
            foreach (var code in post_order_codes)
            {
                // A committed assignment contributes its start.
                if (AssignHelper.Collection.PTOAssignTimes.ContainsKey(code))
                {
                    currentTimes.Add(AssignHelper.Collection.PTOAssignTimes[code].SuggestStart);
                }

                if (AssignHelper.Collection.PTOTempAssignTimes.ContainsKey(code) && AssignHelper.Collection.PTOTempAssignTimes[code].ContainsKey(factoryid))
                {
                    ProcessTechOrderSuggest order = AssignHelper.Collection.PTOTempAssignTimes[code][factoryid];

                    // A temporary assignment contributes its start, or its end when the successor
                    // is listed with a start-to-start relation. The relation is read from
                    // post_order by code, not from the stored temporary entry.
                    DateTime s_start = order.SuggestStart;
                    var ro = post_order.FirstOrDefault(x => x.ProcessTechOrderCode == code);
                    if (ro != null && ro.ProductRelation.HasValue && ro.ProductRelation.Value == ProductRelation.StartToStart)
                        s_start = order.SuggestEnd;
                    currentTimes.Add(s_start);
                }
            }
            DateTime result = currentTimes.Min();

            return result;
        }


        /// <summary>
        /// Moves date by plus times a duration on each of the item's groups in this factory and
        /// returns the latest result; plus is 1 forward and -1 backward. Finish-to-start adds
        /// IntervalDays to the group duration, while start-to-start uses IntervalDays in its place
        /// when present. Duration is truncated to int, so 2.5 plus an interval of 1 gives an offset
        /// of 3. Max is used for both signs, so backward it picks the group whose offset lands
        /// latest.
        /// </summary>
        private DateTime GetConstraintResGroupTime(double factoryid, AssignItemData plandata, DateTime date, int plus, ProductRelation relation)
        {
            List<DateTime> targetDateList = new List<DateTime>();

            var r_groups = plandata.ResGroupDatas.Where(x => x.FactoryId == factoryid).ToList();

            foreach (var item in r_groups)
            {
                if (relation == ProductRelation.FinishToStart)
                {
                    double duration = item.Duration;
                    if (plandata.IntervalDays.HasValue) duration += (double)(double)plandata.IntervalDays.Value;
                    DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(date, plus * (int)duration, item.ResourceGroupId, true);
                    targetDateList.Add(r);
                }
                else
                {
                    //这是时间的问题 如果资源组本身是24小时稼动 那么例如那些装配 没有后贴工艺的 两个对接的时间来源就是product intervalday
                    double duration = item.Duration;
                    if (plandata.IntervalDays.HasValue) duration = (double)(double)plandata.IntervalDays.Value;
                    DateTime r = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(date, plus * (int)duration, item.ResourceGroupId, true);
                    targetDateList.Add(r);
                }
            }

            DateTime result;
            if (targetDateList.Count > 0)
            {
                result = targetDateList.Max();
            }
            else
            {
                // With no group in this factory, the date is pushed ten years in the plus
                // direction; for example plus -1 gives ten years earlier. In callers taking Max
                // forward or Min backward, this value then dominates.
                result = date.AddYears(plus * 10);
            }

            return result;
        }



        /// <summary>
        /// 確認PLAN是否有資料庫已分派製令的前置或後置，並對其進行時間重置(正常情況下是誰有誰沒有)
        /// 目前的狀況是 所有水位必須有分派物料日期
        /// </summary>
        /// <param name="factoryid"></param>
        /// <param name="plandata"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private DateTime GetConstraintPrevTime(double factoryid, AssignItemData plandata, DateTime date)
        {
            // With no predecessors, date passes through unchanged.
            if (plandata.PrevRelationOrder.Count == 0) return date;
            List<DateTime> processTechDateList = new List<DateTime>();
            if (plandata.PrevRelationOrder.ContainsKey(ProductRelation.FinishToStart))
            {
                var FSRealtionOrders = plandata.PrevRelationOrder[ProductRelation.FinishToStart];
                foreach (var preRelation in FSRealtionOrders)
                {
                    // A bottleneck predecessor with groups shifts date forward by 24 on its first
                    // group's calendar, then through that predecessor's successor constraints.
                    // date itself is overwritten, so later predecessors, the start-to-start loop
                    // and the fallback result all start from the shifted value.
                    if (preRelation.IsBottleneck && preRelation.ResGroupDatas.IsNotEmpty())
                    {
                        date = AssignHelper.Pool.CapacityPool.CaculateOffsetDateTime(date, 24, preRelation.ResGroupDatas.FirstOrDefault().ResourceGroupId, true);
                        date = GetConstraintPostTime(factoryid, preRelation, date);
                        processTechDateList.Add(date);
                    }
                    else if (preRelation.AssignProcessTechEndTime.HasValue)
                    {
                        //如果是編輯 依當前的結束時間往後排
                        DateTime dt = preRelation.AssignProcessTechEndTime.Value;
                        // An already timed predecessor allows a start its duration, plus interval
                        // days, after its end.
                        DateTime expt = GetConstraintResGroupTime(factoryid, preRelation, dt, 1, ProductRelation.FinishToStart);
                        processTechDateList.Add(expt);
                    }
                    else
                    {
                        // An untimed predecessor is first resolved recursively through its own
                        // predecessors, then its duration is added on top.
                        DateTime r = GetConstraintPrevTime(factoryid, preRelation, date);
                        DateTime l = GetConstraintResGroupTime(factoryid, preRelation, r, 1, ProductRelation.FinishToStart);
                        processTechDateList.Add(l);
                    }
                }
            }

            if (plandata.PrevRelationOrder.ContainsKey(ProductRelation.StartToStart))
            {
                var ssRealtionOrders = plandata.PrevRelationOrder[ProductRelation.StartToStart];
                foreach (var preRelation in ssRealtionOrders)
                {
                    // Bottleneck start-to-start predecessors are ignored. The others are resolved
                    // recursively and offset by their interval days, or by their duration when
                    // they have none.
                    if (preRelation.IsBottleneck)
                        continue;

                    DateTime r = GetConstraintPrevTime(factoryid, preRelation, date);
                    DateTime l = GetConstraintResGroupTime(factoryid, preRelation, r, 1, ProductRelation.StartToStart);
                    processTechDateList.Add(l);
                }
            }
            // The latest of all constraints wins; with none, date is returned, possibly shifted
            // above.
            DateTime result = date;
            if (processTechDateList.Count > 0)
                result = processTechDateList.Max();

            return result;
        }

        /// <summary>
        /// 确认PLAN是否有资料库已分派制令的flow关系，并对其进行时间重置(正常状况下是编辑某一个预排，那么他的前后置应该是已分派的制令关系)
        /// </summary>
        /// <param name="factoryid"></param>
        /// <param name="plandata"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private DateTime GetConstraintPostTime(double factoryid, AssignItemData plandata, DateTime date)
        {
            // With no successors, date passes through unchanged; otherwise this mirrors
            // GetConstraintPrevTime, working backward and taking the minimum.
            if (plandata.PostRelationOrder.Count == 0) return date;

            List<DateTime> processTechDateList = new List<DateTime>();
            if (plandata.PostRelationOrder.ContainsKey(ProductRelation.FinishToStart))
            {
                var FSRealtionOrders = plandata.PostRelationOrder[ProductRelation.FinishToStart];
                foreach (var preRelation in FSRealtionOrders)
                {
                    //20/06/16 前道工序實際加工狀態下需要加工數量以每天為單位進行排程，即前面是瓶頸 下一個工藝可以一起排
                    if (preRelation.IsBottleneck)
                    {
                        // A bottleneck successor with groups moves date back one day on its
                        // process type's calendar, then through its own successors. As in
                        // GetConstraintPrevTime, date is overwritten for the rest of the method.
                        if (preRelation.ResGroupDatas.IsNotEmpty())
                        {
                            date = AssignHelper.Pool.CapacityPool.CaculateOffsetDate(date, -1, preRelation.ProcessTechTypeId, factoryid, preRelation.ResGroupDatas.FirstOrDefault().ResourceGroupId);
                            date = GetConstraintPostTime(factoryid, preRelation, date);
                            processTechDateList.Add(date);
                        }
                        else
                        {
                            // Without any groups, GetConstraintResGroupTime falls back to ten
                            // years before the date, and Min keeps that value.
                            if (preRelation.AssignProcessTechEndTime.HasValue)
                            {
                                //如果是編輯 依當前的結束時間往前排
                                DateTime dt = preRelation.AssignProcessTechEndTime.Value;
                                DateTime expt = GetConstraintResGroupTime(factoryid, preRelation, dt, -1, ProductRelation.FinishToStart);
                                processTechDateList.Add(expt);
                            }
                            else
                            {
                                DateTime r = GetConstraintPostTime(factoryid, preRelation, date);
                                DateTime l = GetConstraintResGroupTime(factoryid, preRelation, r, -1, ProductRelation.FinishToStart);
                                processTechDateList.Add(l);
                            }
                        }
                    }
                    else if (preRelation.AssignProcessTechEndTime.HasValue)
                    {
                        //如果是編輯 依當前的結束時間往後排
                        DateTime dt = preRelation.AssignProcessTechEndTime.Value;
                        // A timed non-bottleneck successor is measured back from its assigned end
                        // by its duration plus interval days.
                        DateTime expt = GetConstraintResGroupTime(factoryid, preRelation, dt, -1, ProductRelation.FinishToStart);
                        processTechDateList.Add(expt);
                    }
                    else
                    {
                        // An untimed successor is first resolved through its own successors, then
                        // moved back by its duration plus interval days.
                        DateTime r = GetConstraintPostTime(factoryid, preRelation, date);
                        DateTime l = GetConstraintResGroupTime(factoryid, preRelation, r, -1, ProductRelation.FinishToStart);
                        processTechDateList.Add(l);
                    }
                }
            }

            if (plandata.PostRelationOrder.ContainsKey(ProductRelation.StartToStart))
            {
                var ssRealtionOrders = plandata.PostRelationOrder[ProductRelation.StartToStart];
                foreach (var preRelation in ssRealtionOrders)
                {
                    // Bottleneck start-to-start successors are ignored; the others are offset back
                    // by their interval days, or by their duration when they have none.
                    if (preRelation.IsBottleneck)
                        continue;

                    DateTime r = GetConstraintPostTime(factoryid, preRelation, date);
                    DateTime l = GetConstraintResGroupTime(factoryid, preRelation, r, -1, ProductRelation.StartToStart);
                    processTechDateList.Add(l);
                }
            }
            // Min is taken because each entry is a latest-end limit; with none, date is returned.
            DateTime result = date;
            if (processTechDateList.Count > 0)
            {
                result = processTechDateList.Min();
            }

            return result;
        }



        /// <summary>
        /// 計算可開工時間
        /// </summary>
        /// <param name="plandata"></param>
        /// <param name="factoryid"></param>
        /// <returns></returns>
        private DateTime GetCalculatedEarliestStartingTime(AssignItemData plandata, double factoryid)
        {
            // Drag mode uses the fixed left bound as is, without rounding.
            if (AssignHelper.Property.IsDragPlan) return AssignHelper.Property.LeftDateTime;

            List<DateTime> currentDates = new List<DateTime>();
            // The start is the latest of: the left bound, the plan date, the day after the
            // raw-material date, the predecessor-relation constraint, and the assigned times of
            // predecessor orders.
            currentDates.Add(AssignHelper.Property.LeftDateTime);
            currentDates.Add(AssignHelper.Property.PlanDateTime.Date);


            // An item without a material date contributes MinValue plus one day.
            var processMaterialDate = DateTime.MinValue;
            if (plandata.ProcessRawMaterialDate.HasValue)
                processMaterialDate = plandata.ProcessRawMaterialDate.Value;

            currentDates.Add(processMaterialDate.AddDays(1));

            // The relation constraint is seeded with the current maximum, so linked chains are
            // measured from the bounds already known.
            DateTime prevRelation = GetConstraintPrevTime(factoryid, plandata, currentDates.Max());
            if (prevRelation != DateTime.MinValue)
                currentDates.Add(prevRelation);

            if (plandata.OriginalProcessTechOrderIds != null)
            {
                DateTime prevTechOrder = GetProcessTechOrderPrevTime(factoryid, plandata.OriginalProcessTechOrderIds);
                // When no predecessor order has a time, the helper returns MinValue; that value is
                // added but cannot raise the maximum.
                if (prevTechOrder != DateTime.MaxValue)
                {
                    currentDates.Add(prevTechOrder);
                }
            }

            DateTime result = currentDates.Max();

            // Any time with a nonzero hour is rounded up to the next midnight, so 14:30 becomes
            // 00:00 of the following day. 00:45 is kept, because only Hour is tested.
            if (result.Hour > 0)
            {
                result = result.AddDays(1).Date;
            }

            return result;
        }

        /// <summary>
        /// 可完工時間
        /// </summary>
        /// <param name="data"></param>
        /// <param name="plandata"></param>
        /// <param name="factoryid"></param>
        /// <returns></returns>
        private DateTime GetCalculatedLatestEndTime(AssignData data, AssignItemData plandata, double factoryid)
        {
            // Drag mode uses the fixed right bound as is.
            if (AssignHelper.Property.IsDragPlan) return AssignHelper.Property.RightDateTime;

            List<DateTime> currentDates = new List<DateTime>();
            currentDates.Add(AssignHelper.Property.RightDateTime);

            // The delivery date is moved one day earlier and cut to its date, so a delivery at
            // 10:00 on some day gives midnight of the previous day. A delivery at or below
            // MinValue plus one day adds nothing.
            var targetDate = plandata.RequireDelivery;
            targetDate = targetDate > DateTime.MinValue.AddDays(1) ? targetDate.AddDays(-1) : DateTime.MinValue; //20/10/18 降低前移時間 將可完工時間提前一天
            //排程判斷的規則是結束時間前移一天 這裡修改為將可完工時間提前一天
            if (targetDate > DateTime.MinValue)
                currentDates.Add(targetDate.Date);

            // Successor relations are measured back from the tightest bound found so far.
            if (plandata.PostRelationOrder.Count > 0)
            {
                DateTime postTime = GetConstraintPostTime(factoryid, plandata, currentDates.Min());
                currentDates.Add(postTime);
            }

            // GetProcessTechOrderPostTime returns MaxValue when no successor order has a time, and
            // that value is skipped.
            if (plandata.OriginalProcessTechOrderIds != null)
            {
                DateTime postTime = GetProcessTechOrderPostTime(factoryid, plandata.OriginalProcessTechOrderIds);
                if (postTime != DateTime.MaxValue)
                {
                    currentDates.Add(postTime);
                }
            }

            // A positive offset for this factory adds one more bound: the current minimum moved
            // that many days earlier, which therefore always becomes the result. For example, a
            // minimum at midnight of day 20 with an offset of 3 gives midnight of day 17.
            if (data.OffsetDays.ContainsKey(factoryid))
                if (data.OffsetDays[factoryid] > 0)
                {
                    currentDates.Add(currentDates.Min().AddDays(-data.OffsetDays[factoryid]));
                }

            return currentDates.Min();
        }
    }
}
