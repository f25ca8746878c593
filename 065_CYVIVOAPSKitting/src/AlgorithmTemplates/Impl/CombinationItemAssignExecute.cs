/*
 * Assigns supply to demand details through combination replacement, where a group of replacement
 * items stands in together for a set of demand items. ExecuteData takes each demand once per call,
 * looks up its combination setting and detail groups, and keeps only the groups whose every source
 * item appears among the demand's open details. It then hands those groups to
 * AssignItemByComReplaceSupply. That method walks the groups in priority order, asks
 * GetEffectiveSupplyInfo how many complete sets each group's supply can cover, and takes supply
 * item by item through the inherited AssignItemBySupplyInfo. KittingManager must be set before the
 * helper methods run, and ExecuteData sets it first.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.CombinationReplaces.Models;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 组合替代物料分配服务
    /// </summary>
    [Serializable]
    [MonitorPoint("组合替代物料分配", "对配置了组合替代物料的需求进行供给分配", InterfaceType.Executing, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class CombinationItemAssignExecute : ItemAssignExecute
    {
        /// <summary>
        /// 当前分配类型
        /// </summary>
        protected override AssignMode CurrAssignMode
        {
            get
            {
                // Fixed mode value this executor reports through the inherited CurrAssignMode
                // property.
                return AssignMode.CombinationItemAssignProcess;
            }
        }

        /// <summary>
        /// 具体执行
        /// </summary>
        /// <param name="demandDetailList"></param>
        /// <param name="dicSupply"></param>
        /// <param name="kittingManager"></param>
        public override void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            // Stored on the instance because GetEffectiveSupplyInfo reads SupplyPool from it
            // rather than taking it as a parameter.
            KittingManager = kittingManager;

            var comReplacePool = KittingManager.ComReplacePool;

            // Incoming details are grouped by demand so that each demand is looked up and marked
            // at most once in this call.
            var groupDetailList = (from p in demandDetailList
                                   group p by p.GetDemandKey()).ToList();

            foreach (var groupDetail in groupDetailList)
            {
                DemandInfo demand = KittingManager.DemandPool.GetDemandInfo(groupDetail.Key);
                // A demand already flagged as assigned is not touched again.
                if (demand.AssignMarking)
                    continue;

                // The combination setting is found by factory, customer, product and product
                // properties, and a demand without one is skipped.
                ComReplaceInfo comReplaceInfo = comReplacePool.GetComReplaceInfo(demand.FactoryId, demand.CustomerId, demand.ProductId, demand.ProductPropertyInfoList);
                if (comReplaceInfo == null)
                    continue;

                var comReplaceDetailInfos = comReplacePool.GetComReplaceDetailList(demand.FactoryId, demand.CustomerId, comReplaceInfo);
                if (comReplaceDetailInfos.IsNullOrEmpty())
                    continue;

                // The pool may hold more details of the demand than this call received, so only
                // those with open quantity that are also in the incoming group are kept. A detail
                // absent from the batch is therefore never assigned here.
                List<DemandDetailInfo> demandDetailInfos = KittingManager.DemandMaterialPool.GetDemandDetailInfos(demand.GetKey());
                demandDetailInfos = demandDetailInfos.Where(p => p.RemainQty > 0).ToList();
                demandDetailInfos = demandDetailInfos.Where(p => groupDetail.Any(a => a.GetDemandDetailKey() == p.GetDemandDetailKey())).ToList();

                // Groups naming a source item with no open detail are dropped here, which also
                // lets AssignItemByComReplaceSupply find a matching detail with First without
                // failing.
                comReplaceDetailInfos = GetEffectiveReplaceDetailInfo(comReplaceDetailInfos, demandDetailInfos);
                if (comReplaceDetailInfos.IsNullOrEmpty())
                    continue;

                AssignItemByComReplaceSupply(demand, demandDetailInfos, comReplaceInfo, comReplaceDetailInfos, dicSupply);
                // The demand counts as assigned only when every kept detail carries its own flag.
                // The list is never empty at this point, because an empty list would have dropped
                // every group above.
                demand.AssignMarking = demandDetailInfos.All(p => p.AssignMarking);
            }
        }

        /// <summary>
        /// 获取有效的组合替代明细(所有组合替代品中都存在对应物料,否则则不是有效的组合替代)
        /// </summary>
        /// <param name="comReplaceDetailInfos"></param>
        /// <param name="detailList"></param>
        /// <returns></returns>
        protected virtual List<ComReplaceDetailInfo> GetEffectiveReplaceDetailInfo(List<ComReplaceDetailInfo> comReplaceDetailInfos, List<DemandDetailInfo> detailList)
        {
            List<ComReplaceDetailInfo> effectiveDetailInfo = new List<ComReplaceDetailInfo>();
            // Null or empty input yields an empty list rather than null.
            if (comReplaceDetailInfos.IsNullOrEmpty())
                return effectiveDetailInfo;

            List<string> forbidGroups = new List<string>();
            //提取组合替代物料在需求明细中不存在的组合明细无效
            List<IGrouping<string, ComReplaceDetailInfo>> groupComReplaceDetailInfos = (from p in comReplaceDetailInfos
                                                                                        group p by p.CombinationGroup).ToList();
            foreach (var comReplaceDetailInfo in groupComReplaceDetailInfos)
            {
                List<ComReplaceDetailInfo> groupDetail = comReplaceDetailInfo.ToList();
                foreach (ComReplaceDetailInfo comReplaceDetail in groupDetail)
                {
                    // Example: group A lists source items X and Y; if the demand details contain X
                    // but not Y, A is forbidden and none of its rows survive.
                    bool isExist = detailList.Any(p => p.IsSameItem(comReplaceDetail.ItemId, comReplaceDetail.PropertyInfoList));
                    if (!isExist)
                    {
                        //不能匹配则整组被禁用
                        forbidGroups.Add(comReplaceDetail.CombinationGroup);
                        // One missing item is enough to forbid the group, so the rest of it is not
                        // checked.
                        break;
                    }
                }
            }

            //扣除被禁用的组
            effectiveDetailInfo.AddRange(comReplaceDetailInfos.Where(p => !forbidGroups.Contains(p.CombinationGroup)).ToList());

            // Surviving rows keep their input order.
            return effectiveDetailInfo;
        }

        /// <summary>
        /// For each combination group, collects every supply of each replacement item looked up
        /// against requireStartDate and works out how many complete sets the group can cover.
        /// Groups that cover more than zero get their set count written to dicGroupDemandQty under
        /// the group key and their supplies added to the result; groups with zero coverage add
        /// nothing. Adding a key already present in dicGroupDemandQty throws, so callers pass a
        /// fresh dictionary.
        /// </summary>
        protected virtual List<ReplaceSupplyInfo> GetEffectiveSupplyInfo(
            List<ComReplaceDetailInfo> comReplaceDetailInfos,
            Dictionary<double, List<SupplyInfo>> dicSupply,
            DateTime requireStartDate,
            ref Dictionary<string, decimal> dicGroupDemandQty)
        {
            List<ReplaceSupplyInfo> replaceSupplyInfos = new List<ReplaceSupplyInfo>();

            var groupDetailInfos = (from p in comReplaceDetailInfos
                                    group p by p.CombinationGroup).ToList();
            foreach (var groupDetail in groupDetailInfos)
            {
                List<ReplaceSupplyInfo> groupSupplyInfos = new List<ReplaceSupplyInfo>();

                //全部匹配组,取最小的比率匹配
                List<decimal> qtyList = new List<decimal>();
                List<ComReplaceDetailInfo> detailList = groupDetail.ToList();
                for (int i = 0; i < detailList.Count; i++)
                {
                    List<ReplaceSupplyInfo> supplyInfos = new List<ReplaceSupplyInfo>();
                    ComReplaceDetailInfo comReplaceDetail = detailList[i];

                    List<SupplyInfo> supplyList = KittingManager.SupplyPool.GetSupplyInfo(
                        comReplaceDetail.ReplaceItemId, comReplaceDetail.ReplacePropertyInfoList, requireStartDate, dicSupply);
                    foreach (var supplyInfo in supplyList)
                    {
                        ReplaceSupplyInfo replaceSupplyInfo = new ReplaceSupplyInfo();
                        replaceSupplyInfo.SupplyInfo = supplyInfo;
                        replaceSupplyInfo.ItemStyles = supplyInfo.GetItemStyle();
                        replaceSupplyInfo.ReplaceRate = comReplaceDetail.ReplaceRate;
                        // Rate and priority are copied onto each wrapper so later steps can
                        // convert supply quantity without going back to the detail row.
                        replaceSupplyInfo.Prority = comReplaceDetail.Priority;

                        supplyInfos.Add(replaceSupplyInfo);
                    }
                    // Each supply's remaining quantity divided by the rate gives the sets it can
                    // cover; for rate 2 and remaining quantities 6 and 4, the item covers 5.
                    decimal qty = supplyInfos.Sum(p => p.SupplyInfo.RemainSupplyQty / comReplaceDetail.ReplaceRate);
                    qtyList.Add(qty);

                    groupSupplyInfos.AddRange(supplyInfos);
                }

                // A set needs every member, so the scarcest item limits the group: if X covers 5
                // and Y covers 3, the group covers 3.
                decimal minQty = qtyList.Min();
                if (minQty > 0)
                {
                    dicGroupDemandQty.Add(groupDetail.Key, minQty);
                    replaceSupplyInfos.AddRange(groupSupplyInfos);
                }
            }

            return replaceSupplyInfos;
        }

        /// <summary>
        /// 尝试通过组合替代进行供给占用
        /// </summary>
        /// <param name="demand"></param>
        /// <param name="detailList"></param>
        /// <param name="comReplaceInfo"></param>
        /// <param name="comReplaceDetailInfos"></param>
        /// <param name="dicSupply"></param>
        protected virtual void AssignItemByComReplaceSupply(DemandInfo demand, List<DemandDetailInfo> detailList, ComReplaceInfo comReplaceInfo, List<ComReplaceDetailInfo> comReplaceDetailInfos, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            //按组合优先级排序
            List<IGrouping<string, ComReplaceDetailInfo>> groupDetailInfo = (from p in comReplaceDetailInfos
                                                                             group p by p.CombinationGroup
                                                                        into g
                                                                             orderby g.Sum(p => p.Priority)
                                                                             select g).ToList();
            // Only groups that actually have supply are counted, so groups skipped for lack of
            // supply do not use up MaxItemCount.
            int count = 0;
            foreach (var groupDetail in groupDetailInfo)
            {
                List<ComReplaceDetailInfo> detailList2 = groupDetail.ToList();
                Dictionary<string, decimal> dicGroupDemandQty = new Dictionary<string, decimal>();
                // Only this group's rows are passed, so the dictionary ends up holding either this
                // group's key or nothing.
                List<ReplaceSupplyInfo> effectiveSupplys = GetEffectiveSupplyInfo(detailList2, dicSupply, demand.RequireStartDate, ref dicGroupDemandQty);
                if (dicGroupDemandQty.Count == 0)
                    continue;

                //取得配置数量上限
                count++;
                // Once more groups with supply than MaxItemCount have been reached, the groups
                // later in the priority order are not tried.
                if (count > comReplaceInfo.MaxItemCount)
                    break;

                decimal needQty = dicGroupDemandQty[groupDetail.Key];
                List<DemandDetailInfo> matchDemandDetailList = new List<DemandDetailInfo>();
                foreach (ComReplaceDetailInfo comReplaceDetailInfo in groupDetail)
                {
                    // Each group row is matched to its open demand detail by source item and
                    // properties.
                    DemandDetailInfo demandInfo = detailList.First(p => p.IsSameItem(comReplaceDetailInfo.ItemId, comReplaceDetailInfo.PropertyInfoList));
                    matchDemandDetailList.Add(demandInfo);
                }
                // The set count is also capped by the smallest open quantity among the matched
                // details: supply for 3 sets with a detail that has 2 open limits needQty to 2.
                decimal minDemandQty = matchDemandDetailList.Min(p => p.RemainQty);
                if (needQty > minDemandQty)
                    needQty = minDemandQty;

                foreach (var comReplaceDetailInfo in detailList2)
                {
                    DemandDetailInfo matchDemandDetailInfo = matchDemandDetailList.First(p => p.IsSameItem(comReplaceDetailInfo.ItemId, comReplaceDetailInfo.PropertyInfoList));

                    List<ReplaceSupplyInfo> supplyInfos = effectiveSupplys.Where(p => p.SupplyInfo.IsSameItem(comReplaceDetailInfo.ReplaceItemId, comReplaceDetailInfo.ReplacePropertyInfoList)).ToList();
                    // Each replacement item draws needQty independently from its own supplies.
                    decimal execQty = needQty;
                    foreach (ReplaceSupplyInfo replaceSupplyInfo in supplyInfos)
                    {
                        SupplyInfo supplyInfo = replaceSupplyInfo.SupplyInfo;

                        // Example: remaining 10 at rate 2 covers 5; with execQty 3 it is cut to 3,
                        // demandQty becomes 6, and execQty drops to 0.
                        decimal supplyQty = supplyInfo.RemainSupplyQty / replaceSupplyInfo.ReplaceRate;
                        if (supplyQty > execQty)
                            supplyQty = execQty;

                        decimal demandQty = supplyQty * replaceSupplyInfo.ReplaceRate;
                        execQty -= supplyQty;

                        // The inherited method performs the actual occupation, and a true return
                        // stops taking further supplies for this item.
                        bool isEnd = AssignItemBySupplyInfo(demand, matchDemandDetailInfo, supplyInfo, demandQty, replaceSupplyInfo.ReplaceRate);
                        if (isEnd)
                            break;
                    }
                }
            }
        }
    }
}
