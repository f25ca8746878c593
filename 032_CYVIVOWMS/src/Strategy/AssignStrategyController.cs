/*
 * Allocates on-hand stock rows (LotLpnOnhand) to demand lines (AssignParam) according to their
 * assign, turnover and package rules. GetAssignOnhands and GetDefaultAssignOnhands call
 * GetAssignLotLpnOnhand. That method loads candidate rows, applies the caller's quantity
 * overrides, checks total supply and narrows rows by each param's appointed conditions. It then
 * runs HandleAutoOnhandList when any row is in an automated area, and HandleAssignOnhandList
 * otherwise. Both walk rule details in order, sorting and filtering through
 * GetAssignLotLpnOnhandList and consuming rows through the SetEffect and SetOnhand methods. Row
 * AvailableQty, lot fields, p.Qty, p.OnhandUseData and the caller's assignOnhandDic all change in
 * place, so the order of params and details matters.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using SC = System.StringExtension;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using System.Threading;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// Keeps no fields of its own; everything passed between steps travels in the lists,
    /// dictionaries and params handed along, and in controllers resolved from AppRuntime.Service
    /// each time they are needed.
    /// </summary>
    public class AssignStrategyController : DomainController
    {
        #region 自动化库位
        /// <summary>
        /// Allocation used when at least one candidate row is in an automated area. Rows are split
        /// by StorageAreaId and every param is run against each area group in turn, so one param
        /// may draw from several areas. assignOnhandList collects the chosen rows across all
        /// groups. Within a group, rows are put into route order before each detail is applied.
        /// SetEffectOnhandsByRuleAuto then takes them one at a time and rotates the route order
        /// when it uses a row at maximum depth.
        /// </summary>
        private List<LotLpnOnhand> HandleAutoOnhandList(List<AssignParam> paramList, List<LotLpnOnhand> lotLpnOnhandList, List<Lot> lotList, Dictionary<double, EntityList<ItemPackageRuleDetail>> dicRules, bool isAllowLess = false)
        {
            var assignOnhandList = new List<LotLpnOnhand>();
            // The route key and CheckIsSecondAssign both read the group's first row, so every
            // later step in the group goes by that row's WarehouseCode, AreaCode and
            // StorageAreaId.
            lotLpnOnhandList.GroupBy(f => f.StorageAreaId).ForEach(s =>
            {
                // Declared per area group, not per param. Each detail replaces it with the
                // route-sorted list, which omits rows whose RouteNo is neither listed for the
                // route key nor 0. That narrowed list carries over to the next detail and to the
                // next param in the same group.
                var lotLpnOnhandListTemp = s.ToList();
                foreach (var p in paramList)
                {
                    // Looked up before the skip checks but validated only after them, so a param
                    // without rule ids or with an obsolete rule never raises the missing package
                    // rule error.
                    var ruleDetail = dicRules.GetValue(p.ItemId);
                    if (p.AssignRuleId == null || p.TurnOverRuleId == null)
                    {
                        continue;
                    }

                    // An obsolete assign rule leaves the param unassigned in this group, and the
                    // continue also skips the final no-effect check, so no exception is raised for
                    // it.
                    var assignRule = RF.GetById<AssignRule>(p.AssignRuleId.Value);
                    if (assignRule.State == State.Obsolete)
                    {
                        continue;
                    }
                    if (ruleDetail == null || ruleDetail.Count == 0)
                        throw new ValidationException("物料没有包装规则".L10N());
                    // Either validation failure aborts the whole allocation for every param, not
                    // just this one.
                    if (assignRule.AssignRuleDetailList.Count == 0)
                        throw new ValidationException("分配规则明细不能为空".L10nFormat(assignRule.Code));
                    // Before allocating, earlier package-based use already recorded on p is
                    // subtracted from this group's rows. Use records tagged with this group's area
                    // are then dropped so the details below can record them afresh. The boolean
                    // result is not used on this path.
                    CheckIsSecondAssign(p, lotLpnOnhandListTemp);
                    var turnOverRule = RF.GetById<TurnOverRule>(p.TurnOverRuleId.Value);
                    bool hasEffect = false;
                    // Route orders cached by key for this param only. SetEffectOnhandsByRuleAuto
                    // may replace an entry with a rotated order, and the cooperation branch reads
                    // that entry back for later details.
                    Dictionary<string, int[]> dic = new Dictionary<string, int[]>();
                    // break, not continue: a param with null or zero demand ends the param loop
                    // for this whole area group. Params after it in paramList are not handled in
                    // this group, and the final no-effect check is not reached for it.
                    if (p.Qty == null || p.Qty == 0) break;//需求数为0是不进入分配
                    if (assignRule.RelationType == RelationType.Independence)
                    {
                        // i counts details so the last one can be recognised; qty keeps the demand
                        // as it was before any detail ran.
                        var i = 0;
                        var qty = p.Qty.Value;
                        foreach (var q in assignRule.AssignRuleDetailList)
                        {
                            // Each independent detail starts again from the full demand, because a
                            // failed earlier detail may have lowered p.Qty while consuming rows.
                            p.Qty = qty;
                            i++;
                            var turnLotList = new List<Lot>();
                            // A detail that sorts by turnover but gets no qualifying lots is
                            // skipped outright rather than tried without the turnover order.
                            if (q.Sort1 == AssignSortType.TurnOver || q.Sort2 == AssignSortType.TurnOver || q.Sort3 == AssignSortType.TurnOver)//先计算周转批次列表再来分配，以免先消耗了库存后缺少指定条件库存
                            {
                                turnLotList = this.GetTurnLotList(p, turnOverRule, lotList);
                                if (turnLotList.Count == 0)
                                {
                                    continue;
                                }
                            }
                            // Key format Routeway_{WarehouseCode}_{AreaCode}, built from the
                            // group's first row. SetEffectOnhandsByRuleAuto rebuilds the same
                            // format to find the cached order again.
                            string caName = "Routeway_" + lotLpnOnhandListTemp.First().WarehouseCode + "_" + lotLpnOnhandListTemp.First().AreaCode;
                            var routList = AppRuntime.Service.Resolve<WarehouseController>().GetRouteList(caName);
                            // Here the freshly fetched order is always used for sorting, and the
                            // cache is filled only when the key is absent. A rotation stored by a
                            // previous detail therefore stays in dic but is not applied to this
                            // detail's first sort.
                            if (!dic.ContainsKey(caName)) dic.Add(caName, routList);
                            // The sorted result replaces the group list itself for the rest of
                            // this group's processing.
                            lotLpnOnhandListTemp = this.LotLpnOnhandSortByAuto(routList, q, lotLpnOnhandListTemp);
                            if (lotLpnOnhandListTemp.Count == 0) continue;
                            // Applies the detail's sorts and its area, pick process, LPN type and
                            // automated stock filters to the route-ordered rows. Rows flagged
                            // IsFirstUse end up in front.
                            var assignLotLpnOnhandList = GetAssignLotLpnOnhandList(p, q, lotLpnOnhandListTemp, turnLotList);
                            if (!assignLotLpnOnhandList.Any()) continue;
                            bool isLast = i == assignRule.AssignRuleDetailList.Count;//是否当前是规则的最后一个
                            //如果当前已是规则的最后一个规则，并且不允许部分分配，库存不足时记录日志
                            //否则，运行到最后一个规则但不允许部分分配，满足不了不进行分配
                            if (assignLotLpnOnhandList.Sum(a => a.AvailableQty) < p.Qty && (!isAllowLess || !isLast))
                            {
                                //在未配置自动匹配巷道进时计算分配库存库位数，所以匹配库存库位后需判断当前库存量是否满足要求
                                if (isLast && !isAllowLess)
                                {
                                    // Reached only on the last detail with partial allocation off;
                                    // the log records the remaining demand and the supply this
                                    // detail could see. Example: demand 10 and rows summing to 6.
                                    // With isAllowLess false every detail is skipped and only the
                                    // last one logs; with isAllowLess true the last detail goes on
                                    // to take the 6.
                                    AddLog("相互独立,已运行到最后一个规则,不允许部分分配,当前库存不足,需求数" + p.Qty.Value +
                                           ",库存数" + assignLotLpnOnhandList.Sum(f => f.AvailableQty));
                                }
                                // An under-supplied detail is skipped without touching any row, so
                                // the next detail starts from the same stock.
                                continue;
                            }

                            // lotList is passed in the callee's turnLotList slot, where it is used
                            // only to re-filter rows after a route rotation. The return value
                            // tells whether this detail consumed anything.
                            hasEffect = SetEffectOnhandsByRuleAuto(assignOnhandList, p, q, assignLotLpnOnhandList, isAllowLess, ruleDetail, assignRule.RelationType, isLast, lotList, dic);
                            // On the last detail with partial allocation allowed, any row
                            // collected so far counts as success, even one collected for an
                            // earlier param or area group.
                            if (isLast && isAllowLess && assignOnhandList.Count > 0) hasEffect = true;
                            if (hasEffect)
                            {
                                //按基数规则进行分配判断是否满足需求量不是判断hasEffect，
                                //因为一个明细包装量大可能不满足生单，下一个明细包装量小可以满足生单
                                if (q.AssignBase == AssignBase.Package && p.OnhandUseData.Sum(f => f.UseQty) < qty && (!isAllowLess || !isLast))
                                {
                                    // Package allocation must cover the original demand qty, not
                                    // the reduced p.Qty. Example: package size 6, demand 10 and
                                    // only one package available give UseQty 6 < 10, so the
                                    // attempt is discarded and the next detail is tried. Both
                                    // result collections are emptied in full.
                                    assignOnhandList.Clear();
                                    p.OnhandUseData.Clear();
                                    hasEffect = false;
                                    continue;
                                }

                                // When package use was recorded, each chosen row's AvailableQty is
                                // overwritten with the quantity used from it, so the row now
                                // carries the amount to take.
                                SetActualyUseQty(p, assignOnhandList);
                                // The first successful detail ends the detail loop for this param.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Cooperation: details run in sequence, each taking what it can of the
                        // remaining demand, so p.Qty is not reset between them.
                        var x = 0;
                        foreach (var m in assignRule.AssignRuleDetailList)
                        {
                            x++;
                            var turnLotList = new List<Lot>();
                            if (p.Qty > 0)//需求量大于0时进行计算，避免不产生影响导致需求数一直为0影响结果
                            {
                                if (m.Sort1 == AssignSortType.TurnOver || m.Sort2 == AssignSortType.TurnOver || m.Sort3 == AssignSortType.TurnOver)//先计算周转批次列表再来分配，以免先消耗了库存后缺少指定条件库存
                                {
                                    turnLotList = this.GetTurnLotList(p, turnOverRule, lotList);
                                    if (turnLotList.Count == 0)
                                    {
                                        continue;
                                    }
                                }
                                int[] routList;
                                string caName = "Routeway_" + lotLpnOnhandListTemp.First().WarehouseCode + "_" + lotLpnOnhandListTemp.First().AreaCode;
                                // Unlike the independent branch, a cached order, possibly rotated
                                // by an earlier detail, is reused here. The route list is fetched
                                // only for the first detail that needs the key.
                                if (!dic.TryGetValue(caName, out routList))
                                {
                                    routList = AppRuntime.Service.Resolve<WarehouseController>().GetRouteList(caName);
                                    dic.Add(caName, routList);
                                }
                                lotLpnOnhandListTemp = this.LotLpnOnhandSortByAuto(routList, m, lotLpnOnhandListTemp);
                                if (lotLpnOnhandListTemp.Count == 0) continue;
                                var assignLotLpnOnhandList = GetAssignLotLpnOnhandList(p, m, lotLpnOnhandListTemp, turnLotList);
                                bool isLast = x == assignRule.AssignRuleDetailList.Count;//是否当前是规则的最后一个
                                // Only the last detail checks its supply against the remaining
                                // demand; earlier details consume whatever they can even when
                                // short.
                                if (isLast && !isAllowLess &&
                                    assignLotLpnOnhandList.Sum(a => a.AvailableQty) < p.Qty)//如果当前已是规则的最后一个规则，并且不允许部分分配，库存不足时记录日志
                                {

                                    AddLog("相互配合,运行到最后一个规则，库存仍不足,最后需求数" + p.Qty.Value +
                                           ",库存数" + assignLotLpnOnhandList.Sum(f => f.AvailableQty));
                                    // This continue ends the loop because the detail is the last
                                    // one, and rows taken by earlier details stay recorded.
                                    continue;
                                }

                                hasEffect = SetEffectOnhandsByRuleAuto(assignOnhandList, p, m, assignLotLpnOnhandList, isAllowLess, ruleDetail, assignRule.RelationType, isLast, lotList, dic);
                                if (isLast && isAllowLess && assignOnhandList.Count > 0) hasEffect = true;
                            }
                        }
                        // Runs once after all details, so the use records of every detail are
                        // folded into the chosen rows' AvailableQty.
                        SetActualyUseQty(p, assignOnhandList);
                    }
                    // Checked per param and per area group. In the cooperation branch it reflects
                    // only the last detail that reached SetEffectOnhandsByRuleAuto. With
                    // isAllowLess false, a param that gets nothing from one group aborts the whole
                    // allocation.
                    if (!hasEffect && !isAllowLess) throw new ValidationException("符合明细指定条件的可用库存不足分配！".L10N());
                }
            });
            // Each row appears here at most once per Id, because every add on this path checks the
            // Id first.
            return assignOnhandList;
        }


        /// <summary>
        /// 巷道排序LotLpnOnhand列表
        /// </summary>
        /// <param name="routList"></param>
        /// <param name="q"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> LotLpnOnhandSortByAuto(int[] routList, AssignRuleDetail q, List<LotLpnOnhand> lotLpnOnhandList)
        {
            // Visits routes in routList order; inside a route, rows go by ColumnNo descending,
            // then by LayerNo, RowNo and Depth ascending. Example: routList [3, 1] with rows
            // (route 1, column 5), (route 3, column 2), (route 3, column 7) and one row on route
            // 0. The result is route 3 column 7, route 3 column 2, route 1 column 5, then the
            // route 0 row.
            var preSortList = new List<LotLpnOnhand>();
            routList.ForEach(b =>
            {
                var tempLotLpnOnhandList = lotLpnOnhandList.Where(a => a.RouteNo == b).ToList();
                preSortList.AddRange(tempLotLpnOnhandList.OrderByDescending(a => a.ColumnNo).ThenBy(a => a.LayerNo).ThenBy(a => a.RowNo).ThenBy(a => a.Depth).ToList());
            });
            //以防非巷道的库位存在
            var notInRouteLotLpnOnhandList = lotLpnOnhandList.Where(a => a.RouteNo == 0).ToList();
            // Rows with RouteNo 0 go last, in their incoming order. Rows on any other route
            // missing from routList are left out of the result.
            preSortList.AddRange(notInRouteLotLpnOnhandList.ToList());

            //无巷道均分值库存可用库存不足分配
            if (preSortList.Count == 0)
            {
                // Only logs; the empty list is returned and each caller decides what to do with
                // it.
                AddLog("库存库位没有匹配到巷道均分值[规则明细行号{0}]".L10nFormat(q.LineNo));
            }
            return preSortList;
        }
        /// <summary>
        /// 自动化库位设置有效库存
        /// </summary>
        /// <param name="assignOnhandList"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="assignLotLpnOnhandList"></param>
        /// <param name="isAllowLess"></param>
        /// <param name="ruleDetail"></param>
        /// <param name="relationType"></param>
        /// <param name="isLast"></param>
        /// <param name="turnLotList"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private bool SetEffectOnhandsByRuleAuto(List<LotLpnOnhand> assignOnhandList, AssignParam p, AssignRuleDetail q, List<LotLpnOnhand> assignLotLpnOnhandList, bool isAllowLess, EntityList<ItemPackageRuleDetail> ruleDetail, RelationType relationType, bool isLast, List<Lot> turnLotList, Dictionary<string, int[]> dic)
        {
            // Takes one row per call and, while demand remains, calls itself on the rest, so rows
            // are consumed strictly in list order. onhand holds the row taken this round; its
            // RouteNo and IsMaxDepth drive the route rotation at the end.
            LotLpnOnhand onhand;
            bool hasEffect = false;
            if (q.AssignBase == AssignBase.Package)
            {
                //基数为基数
                var o = new List<LotLpnOnhand>();
                // Package base: the first row holding at least one whole package of the detail's
                // level is chosen. If there is no package detail for that level, the first row is
                // taken.
                var rDtl = ruleDetail.FirstOrDefault(f => f.PackageUnitType == q.PackageLevel);
                if (rDtl != null)
                    onhand = assignLotLpnOnhandList.FirstOrDefault(f => f.AvailableQty >= rDtl.Qty);
                else
                    onhand = assignLotLpnOnhandList.FirstOrDefault();
                // No usable row means this round took nothing; results of earlier rounds stay in
                // the collections.
                if (onhand == null) return false;
                o.Add(onhand);
                // In independent mode the chosen row is removed from the candidates whatever was
                // taken, because SetOnhandByPackageAssignByIndependenceAuto records use without
                // lowering AvailableQty.
                if (relationType == RelationType.Independence)
                {
                    //独立
                    hasEffect = SetOnhandByPackageAssignByIndependenceAuto(assignOnhandList, p, q, o, ruleDetail);
                    assignLotLpnOnhandList.Remove(onhand);
                }
                else
                {
                    //相互配合
                    hasEffect = SetOnhandByPackageAssignByCooperation(assignOnhandList, p, q, o, isAllowLess, ruleDetail, isLast);
                    // Cooperation lowers AvailableQty as it consumes, so the row stays a candidate
                    // while stock is left on it.
                    if (onhand.AvailableQty == 0) assignLotLpnOnhandList.Remove(onhand);
                }
            }
            else
            {
                //始终从第一个取数 行过滤去掉已过滤的onhand
                onhand = assignLotLpnOnhandList.FirstOrDefault();
                if (onhand == null) return false;
                var assignList = new List<LotLpnOnhand> { onhand };
                if (relationType == RelationType.Independence)
                {
                    //独立
                    if (p.Qty > 0)
                    {
                        // Independent unit-based use takes the smaller of p.Qty and AvailableQty
                        // but leaves the row's AvailableQty unchanged; the row is removed from the
                        // candidates instead. Example: demand 10 and a row of 4 record 4 and leave
                        // demand 6 for the next round.
                        decimal qty = 0;
                        if (p.Qty > onhand.AvailableQty)
                        {
                            p.Qty -= onhand.AvailableQty;
                            qty = onhand.AvailableQty;
                        }
                        else
                        {
                            qty = p.Qty.Value;
                            p.Qty = 0;
                        }

                        // A row is listed once per Id even when several rounds or params use it,
                        // and each use becomes a separate OnhandUseData record.
                        if (!assignOnhandList.Any(v => v.Id == onhand.Id)) assignOnhandList.Add(onhand);
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = onhand.Id, AreaId = onhand.StorageAreaId, IsPack = false, UseQty = qty });
                        hasEffect = true;
                        assignLotLpnOnhandList.Remove(onhand);
                    }
                }
                else
                {
                    assignList.ForEach(f =>
                    {
                        decimal qty = 0;
                        if (p.Qty > 0)
                        {
                            // Cooperation unit-based use lowers the row's AvailableQty as well as
                            // p.Qty. Example: demand 10 and a row of 15 record 10 and leave 5 on
                            // the row, which stays a candidate.
                            if (f.AvailableQty >= p.Qty)
                            {
                                qty = p.Qty.Value;
                                f.AvailableQty -= qty;
                            }
                            else
                            {
                                qty = f.AvailableQty;
                                f.AvailableQty = 0;
                            }
                            p.Qty -= qty;
                            if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                            p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, IsPack = false, UseQty = qty });
                            hasEffect = true;
                            // Only drained rows leave the candidate list.
                            if (f.AvailableQty == 0) assignLotLpnOnhandList.Remove(f);
                        }
                    });
                }
            }

            // Recursion step: while demand is left and this round took something, go on with the
            // remaining rows. A round that took nothing returns its result as it is.
            if (p.Qty > 0 && hasEffect)
            {
                if (assignLotLpnOnhandList.Count == 0)
                    return hasEffect;
                //设置需求量没满足继续分配,排序方式可控制，需求量较小时可再次从头开始取对应巷道
                string key = "Routeway_" + assignLotLpnOnhandList.First().WarehouseCode + "_" + assignLotLpnOnhandList.First().AreaCode;
                int[] routList = dic.GetValue(key);
                // After taking a row at maximum depth, the route order is rotated so the routes
                // after this row's route come first. The rotated order is stored back in dic for
                // later details, and the remaining rows are re-sorted and re-filtered by the
                // detail.
                if (onhand.IsMaxDepth == true)
                {
                    routList = GetNewRoutList(routList, onhand.RouteNo);
                    dic[key] = routList;
                    assignLotLpnOnhandList = LotLpnOnhandSortByAuto(routList, q, assignLotLpnOnhandList);
                    if (assignLotLpnOnhandList.Count == 0)
                        return false;
                    assignLotLpnOnhandList = GetAssignLotLpnOnhandList(p, q, assignLotLpnOnhandList, turnLotList);
                }
                // Rows not at maximum depth keep the current order, and the next row in line is
                // taken.
                return SetEffectOnhandsByRuleAuto(assignOnhandList, p, q, assignLotLpnOnhandList, isAllowLess, ruleDetail, relationType, isLast, turnLotList, dic);
            }

            return hasEffect;
        }
        /// <summary>
        /// 设置有效库存，按基数
        /// </summary>
        /// <param name="assignOnhandList"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="assignLotLpnOnhandList"></param>
        /// <param name="ruleDetail"></param>
        /// <returns></returns>
        private bool SetOnhandByPackageAssignByIndependenceAuto(List<LotLpnOnhand> assignOnhandList, AssignParam p, AssignRuleDetail q, List<LotLpnOnhand> assignLotLpnOnhandList, EntityList<ItemPackageRuleDetail> ruleDetail)
        {
            // Package-based independent use over the rows given; SetEffectOnhandsByRuleAuto passes
            // one row. It records use with IsPack true and lowers p.Qty but leaves AvailableQty
            // untouched; SetActualyUseQty later replaces AvailableQty with the recorded use.
            var hasOne = false;
            if (q.PackageLevel == null)
            {
                // Without a package level, every row touched while needQty is positive is recorded
                // with its whole AvailableQty. needQty only decides whether the next row is
                // touched, and what is left of it becomes p.Qty.
                var needQty = p.Qty.Value;
                assignLotLpnOnhandList.ForEach(f =>
                {
                    if (needQty > 0)
                    {
                        decimal qty = 0;
                        if (needQty > f.AvailableQty)
                        {
                            needQty -= f.AvailableQty;
                            qty = f.AvailableQty;
                        }
                        else
                        {
                            needQty = 0;
                            qty = f.AvailableQty;
                        }
                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, IsPack = true, UseQty = qty });
                        hasOne = true;
                    }
                });
                p.Qty = needQty;
            }
            else
            {
                var rDtl = ruleDetail.FirstOrDefault(f => f.PackageUnitType == q.PackageLevel);
                if (rDtl == null)
                {
                    AddLog("子规则包装层级[" + q.PackageLevel.Value.ToLabel() + "]没有对应包装明细");
                    return false;
                }
                // Demand is rounded up to whole packages. Example: package 6 and demand 10 give
                // Math.Ceiling(10 / 6) = 2, so needQty is 12.
                var needQty = rDtl.Qty * Math.Ceiling(p.Qty.Value / rDtl.Qty);
                assignLotLpnOnhandList.ForEach(f =>
                {
                    // Rows holding less than one package are passed over.
                    if (needQty > 0 && f.AvailableQty >= rDtl.Qty)
                    {
                        decimal qty = 0;
                        // temp is the largest whole-package amount the row holds. Example: a row
                        // of 15 with package 6 gives Math.Floor(15 / 6) * 6 = 12, which covers
                        // needQty 12, so 12 is recorded.
                        var temp = rDtl.Qty * Math.Floor(f.AvailableQty / rDtl.Qty);
                        if (temp >= needQty)
                        {
                            qty = needQty;
                            needQty = 0;
                        }
                        else
                        {
                            qty = temp;
                            needQty -= temp;
                        }

                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, IsPack = true, UseQty = qty });
                        hasOne = true;
                        // Subtracting the rounded-up amount can take p.Qty below zero: demand 10
                        // with 12 recorded leaves -2, which stops the recursion in
                        // SetEffectOnhandsByRuleAuto.
                        p.Qty -= qty;
                    }
                });
            }
            return hasOne;
        }
        /// <summary>
        /// Rotates a route order so the routes numbered above actualRoutyNo come first, followed by
        /// the rest from the lowest. Example: [1, 2, 3, 4] with route 2 becomes [3, 4, 1, 2].
        /// </summary>
        private int[] GetNewRoutList(int[] routList, int actualRoutyNo)
        {
            var newList = new int[routList.Length];
            for (int i = 0; i < routList.Length; i++)
            {
                // Routes at or below the current one are lifted by 100000 so they sort after the
                // others. This also writes into the routList array passed in.
                if (routList[i] > actualRoutyNo) continue;
                routList[i] = routList[i] + 100000;
            }
            int j = 0;
            // The result is ascending within each part, so any custom ordering of the incoming
            // array is not kept.
            routList.OrderBy(p => p).ForEach(p =>
            {
                if (p > 100000)
                {
                    // Undoes the lift after sorting.
                    p = p - 100000;
                }
                newList[j] = p;
                j++;
            });
            return newList;
        }
        /// <summary>
        /// 入驻点用的可被外部调用
        /// </summary>
        /// <param name="paramList">分配参数</param>
        /// <param name="assignOnhandDic">允许使用的Onhnad可用量,如：生单、超配、上架推荐</param>
        /// <param name="isLayIn">是否为上架，为上架时，取货过滤条件中忽略LPN的条件，用于入驻点上架</param>
        /// <param name="isAllowLess">超配量：前端全部有效物料没有下过单的||已经申报出库单，针对其它情况全是0</param>
        /// <returns></returns>
        public virtual List<LotLpnOnhand> GetAssignOnhands(List<AssignParam> paramList, Dictionary<double, decimal> assignOnhandDic, bool? isLayIn = null, bool isAllowLess = false, bool? isAllowGroup = null)
        {
            //先取出有用的Onhand，通过GetAssignLotLpnOnhand计算后，判断数量是否足够分配，如不足直接抛异常，然后对有用的Onhands循环分配
            var Onhands = GetAssignLotLpnOnhand(paramList, assignOnhandDic, isLayIn, isAllowLess, isAllowGroup);
            // The caller's assignOnhandDic may come back changed, because GetAssignLotLpnOnhand
            // writes remaining quantities into it when package-based use was recorded.
            return Onhands;
        }

        /// <summary>
        /// 取得可供分配的实物集合 包括辅助过滤验证
        /// </summary>
        /// <param name="paramList">分配策略参数列表</param>
        /// <param name="assignOnhandDic">传入的允许使用的量，因为有些工单或入库单通过分配的实物会全部或部分使用,上架的配置推荐实物不存在库存、出库单</param>
        /// <param name="isLayIn">是否为上架，仅建议上架传入，默认false</param>
        /// <param name="isAllowLess">超配时允许使用Onhandmap里的无效库存</param>
        /// <param name="isAllowGroup">超配时允许使用yesOnhandmap里的无效库存</param>
        /// <returns>可供分配的实物集合</returns>
        private List<LotLpnOnhand> GetAssignLotLpnOnhand(List<AssignParam> paramList, Dictionary<double, decimal> assignOnhandDic, bool? isLayIn = null, bool isAllowLess = false, bool? isAllowGroup = null)
        {
            //拆分成2个方法，原来的GetAssignLotLpnOnhand做为总控方法，因为UI层推荐的时候需要返回Onhand列表，需求没有在CreateOtherOut
            //时，其它Controller会过往库存且先分配再生单，分配库存时如果有此单则取到了此单的数据，配置的超配量会无效
            InvOnhandController onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // Candidates come from InvOnhandController; isLayIn and isAllowGroup only shape that
            // query.
            var lotLpnOnhandList = onhandController.GetAssignLotLpnOnhand(paramList, isLayIn, isAllowGroup);
            // An empty candidate set returns at once with no demand check, even when isAllowLess
            // is false.
            if (!lotLpnOnhandList.Any()) return lotLpnOnhandList;
            //根据前端传入的assignOnhandDic重新设置可用量，对于工单扣除分配数再发料等
            lotLpnOnhandList.Where(p => assignOnhandDic.ContainsKey(p.Id)).ForEach(p =>
            {
                // Every row whose Id is a key in assignOnhandDic gets that value as its
                // AvailableQty, replacing the stored figure.
                p.AvailableQty = assignOnhandDic[p.Id];
            });
            // Rows left at zero, including those zeroed by the override, are dropped before any
            // total is taken.
            lotLpnOnhandList.RemoveAll(p => p.AvailableQty == 0);
            // Params with a null Qty add nothing to the total. Example: demands 10 and 5 against
            // rows of 8 and 4 give 15 > 12, which throws unless isAllowLess is set.
            var needQty = paramList.Sum(p => p.Qty);
            var lotFlyAvailableQty = lotLpnOnhandList.Sum(p => p.AvailableQty);
            if (needQty > lotFlyAvailableQty && !isAllowLess)
            {
                throw new ValidationException("符合明细指定条件的可用库存不足分配！".L10N());
            }
            // Reached when the demand check let a zero supply through, such as with isAllowLess
            // set; a fresh empty list is returned.
            if (lotFlyAvailableQty == 0) return new List<LotLpnOnhand>();
            var onhandDic = new Dictionary<double, decimal>();
            // Snapshot of AvailableQty per Id, taken before allocation changes the rows. It is
            // used at the end to work out what is left of each row.
            lotLpnOnhandList.GroupBy(p => p.Id).ForEach(p =>
            {
                onhandDic.Add(p.Key, p.Sum(a => a.AvailableQty));
            });
            var ruleView = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemIds(paramList.Select(f => f.ItemId).ToList());
            var dicRules = new Dictionary<double, EntityList<ItemPackageRuleDetail>>();
            // Package rule details per item; if several rules come back for one item, the first
            // one kept wins.
            ruleView.ForEach(p =>
            {
                if (!dicRules.ContainsKey(p.ItemId))
                {
                    dicRules.Add(p.ItemId, p.ItemPackageRuleDetailList);
                }
            });
            // Rows that meet every appointed condition of at least one param.
            var whereOnhads = FilterAppointConditionOnhands(lotLpnOnhandList, paramList);

            //指定过滤条件过滤后如满足总需求则做优先处理
            //不满足时全部onhand数据参与分配，指定条件的Onhand标记为优先使用
            if (whereOnhads.Count > 0)
            {
                // Example: total demand 20 against appointed rows holding 12 falls short, so all
                // rows stay in play and the appointed ones are flagged IsFirstUse. Appointed rows
                // holding 25 would replace the candidate list instead.
                decimal totleQty = whereOnhads.Sum(p => p.AvailableQty);
                var needTotleQty = paramList.Sum(p => p.Qty);
                //先使用过滤条件优先处理，处理后可能无剩余，剩余则需要取除此次取到的所有数据处理
                if (totleQty >= needTotleQty)
                {
                    lotLpnOnhandList = whereOnhads;
                }
                else
                {
                    var hasFileOnhandDic = whereOnhads.Select(f => f.Id).Distinct().ToDictionary(p => p);
                    // IsFirstUse is read at the end of GetAssignLotLpnOnhandList to move these
                    // rows ahead of the others.
                    lotLpnOnhandList.Where(p => hasFileOnhandDic.ContainsKey(p.Id)).ForEach(p => p.IsFirstUse = true);
                }
                //匹配条件只要存在一个参数有IsAllow都返回true
                if (paramList.Any(q => q.IsAllow))
                {
                    // If any param has IsAllow, the matched rows are returned as they are. No
                    // rule-based allocation, package check or write-back to assignOnhandDic
                    // happens.
                    return whereOnhads;
                }
            }
            else
            {
                // When no row meets the appointed conditions, the empty list is returned and
                // nothing is allocated.
                return whereOnhads;
            }

            // Builds the distinct lot list, with normalised dates and per-lot totals, for turnover
            // filtering and sorting.
            var lotList = this.FilterLotData(lotLpnOnhandList);
            List<LotLpnOnhand> assignOnhandList;
            // A single automated row sends the whole list, non-automated rows included, down the
            // automated path.
            if (lotLpnOnhandList.Any(f => f.IsAutomatedArea))
            {
                assignOnhandList = this.HandleAutoOnhandList(paramList, lotLpnOnhandList, lotList, dicRules, isAllowLess);
            }
            else
            {
                assignOnhandList = this.HandleAssignOnhandList(paramList, lotLpnOnhandList, lotList, dicRules, isAllowLess);
            }
            // Only the first param's use records are written back, and only when at least one of
            // them is package based. Example: a row with snapshot total 50 and uses of 12 and 6
            // gets 32 in assignOnhandDic.
            if (paramList.First().OnhandUseData.Any(f => f.IsPack))
            {
                paramList.First().OnhandUseData.GroupBy(a => a.Id).ForEach(a =>
                {
                    decimal total = onhandDic[a.Key];
                    decimal used = a.Sum(b => b.UseQty);
                    if (assignOnhandDic.ContainsKey(a.Key))
                        assignOnhandDic[a.Key] = total - used;
                    else
                        assignOnhandDic.Add(a.Key, total - used);
                });
            }

            // For package-based allocations, the returned rows' AvailableQty holds the amount to
            // take, as set by SetActualyUseQty.
            return assignOnhandList;  //最终分配的库存
        }

        /// <summary>
        /// 过滤前端传入的批次属性
        /// </summary>
        /// <param name="lotLpnOnhandList"></param>
        /// <returns></returns>
        private List<Lot> FilterLotData(List<LotLpnOnhand> lotLpnOnhandList)
        {
            // Collects each distinct Lot once by Id, in order of first appearance among the rows.
            var lotList = new List<Lot>();
            lotLpnOnhandList.Select(p => p.Lot).ForEach(p =>
            {
                if (!lotList.Any(a => a.Id == p.Id))
                {
                    lotList.Add(p);
                }
            });
            lotList.ForEach(p =>
            {
                if (p.LotAtt01 != null)
                {
                    // Each date is rewritten through the DateTimeFormat.YYYMMdd2 string format.
                    // GetLotSortField applies the same format to the current time, so lot dates
                    // and day bounds are compared at the same precision.
                    p.LotAtt01 = DateTime.Parse(p.LotAtt01.Value.ToString(DateTimeFormat.YYYMMdd2));

                }
                if (p.LotAtt02 != null)
                {
                    p.LotAtt02 = DateTime.Parse(p.LotAtt02.Value.ToString(DateTimeFormat.YYYMMdd2));

                }
                if (p.LotAtt03 != null)
                {
                    p.LotAtt03 = DateTime.Parse(p.LotAtt03.Value.ToString(DateTimeFormat.YYYMMdd2));
                }
                if (p.LotAtt12 != null)
                {
                    p.LotAtt12 = DateTime.Parse(p.LotAtt12.Value.ToString(DateTimeFormat.YYYMMdd2));
                }

                // A lot's Qty becomes the summed AvailableQty of its rows. LotListSortData orders
                // lots by it, largest first, before applying the configured sort fields.
                p.Qty = lotLpnOnhandList.Where(l => l.LotId == p.Id).Sum(s => s.AvailableQty);
            });
            return lotList;
        }

        /// <summary>
        /// 提取符合前端指定条件的库存
        /// </summary>
        /// <param name="lotLpnOnhandList"></param>
        /// <param name="paramList"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> FilterAppointConditionOnhands(List<LotLpnOnhand> lotLpnOnhandList, List<AssignParam> paramList)
        {
            // A row is kept when all of a single param's conditions hold for it; conditions from
            // different params are not mixed. Null or empty conditions are ignored, and a
            // ProjectNo or TaskNo of "*" accepts any value. Example: one param for lot A and
            // another for LPN L keep rows of lot A and rows with LPN L.
            var whereOnhads = lotLpnOnhandList.Where(p => paramList.Any(q =>
            {
                if (q.AppointLotId != null && p.LotId != q.AppointLotId.Value) return false;
                if (!SC.IsNullOrEmpty(q.AppointLpn) && p.Lpn != q.AppointLpn) return false;
                if (q.AppointStorageLocationId != null && q.AppointStorageLocationId.Value != p.StorageLocationId) return false;
                if (q.AppointStorageAreaId != null && q.AppointStorageAreaId.Value != p.StorageAreaId) return false;
                if (SC.IsNotEmpty(q.ProjectNo) && q.ProjectNo != p.ProjectNo && q.ProjectNo != "*") return false;
                if (SC.IsNotEmpty(q.TaskNo) && q.TaskNo != p.TaskNo && q.TaskNo != "*") return false;
                var isValidLotAttr = HandleFilterLotAttOnhand(p, q);
                if (!isValidLotAttr) return false;
                return true;
            })).ToList();
            return whereOnhads;
        }
        /// <summary>
        /// 处理过滤批次属性库存
        /// </summary>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        private bool HandleFilterLotAttOnhand(LotLpnOnhand p, AssignParam q)
        {
            // Each lot attribute on the param filters by exact match only when set: LotAtt01-03,
            // 05 and 12 are tested with != null, the others with SC.IsNotEmpty. This runs on the
            // row's own attribute fields, before FilterLotData rewrites any dates.
            if (q.LotAtt01 != null && q.LotAtt01 != p.LotAtt01) return false;
            if (q.LotAtt02 != null && q.LotAtt02 != p.LotAtt02) return false;
            if (q.LotAtt03 != null && q.LotAtt03 != p.LotAtt03) return false;
            if (SC.IsNotEmpty(q.LotAtt04) && q.LotAtt04 != p.LotAtt04) return false;
            if (q.LotAtt05 != null && q.LotAtt05 != p.LotAtt05) return false;
            if (SC.IsNotEmpty(q.LotAtt06) && q.LotAtt06 != p.LotAtt06) return false;
            if (SC.IsNotEmpty(q.LotAtt07) && q.LotAtt07 != p.LotAtt07) return false;
            if (SC.IsNotEmpty(q.LotAtt08) && q.LotAtt08 != p.LotAtt08) return false;
            if (SC.IsNotEmpty(q.LotAtt09) && q.LotAtt09 != p.LotAtt09) return false;
            if (SC.IsNotEmpty(q.LotAtt10) && q.LotAtt10 != p.LotAtt10) return false;
            if (SC.IsNotEmpty(q.LotAtt11) && q.LotAtt11 != p.LotAtt11) return false;
            if (q.LotAtt12 != null && q.LotAtt12 != p.LotAtt12) return false;
            return true;
        }

        /// <summary>
        /// 多明细还使用同一个LOT+LPN的库存时，关联明细剩余待使用的库存来自于其余明细分配的库存，需要进行处理1.近效库存2.普通排序库存3.溢出库存
        /// </summary>
        /// <param name="p"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <returns></returns>
        private bool CheckIsSecondAssign(AssignParam p, List<LotLpnOnhand> lotLpnOnhandList)
        {
            // Returns true when p already carries use records from an earlier pass. Package-based
            // records are summed per Id and taken off the matching rows, so stock already recorded
            // for p is not offered again. Example: uses of 6 and 6 on a row of 20 leave it at 8.
            // Records whose AreaId equals the first row's area are then removed so this pass can
            // record them afresh.
            bool result = false;
            if (p.OnhandUseData.Count > 0)
                result = true;
            p.OnhandUseData.Where(f => f.IsPack).GroupBy(f => f.Id).ForEach(f =>
            {
                var onhand = lotLpnOnhandList.FirstOrDefault(a => a.Id == f.Key);
                if (onhand != null)
                    onhand.AvailableQty = onhand.AvailableQty - f.Sum(a => a.UseQty);
            });
            // In HandleAssignOnhandList the list spans all areas, so only the records of the first
            // row's area are removed there.
            p.OnhandUseData.RemoveAll(f => f.AreaId == lotLpnOnhandList.First().StorageAreaId);

            return result;
        }
        /// <summary>
        /// 设置实际使用库存，因为超配会无法使用满，
        /// 做完超配后只对最后面的一个明细进行有效计算，其它明细未受影响，但前面明细所计算的量已入有效库存
        /// 需将有效库存改成当前结果集合的库存
        /// </summary>
        /// <param name="p"></param>
        /// <param name="assignOnhandList"></param>
        private void SetActualyUseQty(AssignParam p, List<LotLpnOnhand> assignOnhandList)
        {
            // Acts only when at least one record is package based. Then every Id in
            // p.OnhandUseData, package based or not, has its row's AvailableQty set to the summed
            // use. Example: a row of 20 used for 6 and 6 ends with AvailableQty 12.
            if (p.OnhandUseData.Any(f => f.IsPack))
            {
                p.OnhandUseData.GroupBy(f => f.Id).ForEach(f =>
                {
                    var onhand = assignOnhandList.FirstOrDefault(a => a.Id == f.Key);
                    // Every use record must point at a row in assignOnhandList; otherwise a
                    // ValidationException is thrown.
                    if (onhand == null) throw new ValidationException("找不到集合的库存Id，请检查逻辑".L10N());
                    onhand.AvailableQty = f.Sum(a => a.UseQty);
                });
            }
        }

        private void AddLog(string message)
        {
            // The managed thread id is added so log lines from allocations running at the same
            // time can be told apart.
            string threadId = Thread.CurrentThread.ManagedThreadId.ToString();
            AppRuntime.Logger.Info("分配策略,线程Id:" + threadId + "," + message);
        }

        /// <summary>
        /// 获取周转后的批次列表
        /// </summary>
        /// <param name="p"></param>
        /// <param name="turnOverRule"></param>
        /// <param name="lotList"></param>
        /// <returns></returns>
        private List<Lot> GetTurnLotList(AssignParam p, TurnOverRule turnOverRule, List<Lot> lotList)
        {
            // Picks the first turnover rule detail that applies to p and yields at least one lot.
            // A detail applies when each of its OrderType, TransactionId, CustomerId and
            // DepartmentId is null or equals p's value. Its field limits, up to five, filter the
            // lots, and LotListSortData orders them. An empty result means no detail produced any
            // lots.
            List<Lot> turnLotList = new List<Lot>();
            // Item stock data is resolved before the null check, and only LotListSortData uses it,
            // to place the default lot.
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(p.ItemId);
            if (turnOverRule == null) throw new ValidationException("没有配置周转规则".L10N());
            foreach (var t in turnOverRule.DetailList)
            {
                // Each detail filters from the full lot list, not from the previous detail's
                // result.
                List<Lot> tempLot = lotList;
                if (t.OrderType != null && t.OrderType != p.OrderType) continue;
                if (t.TransactionId != null && t.TransactionId != p.TransactionId) continue;
                if (t.CustomerId != null && t.CustomerId != p.CustomerId) continue;
                if (t.DepartmentId != null && t.DepartmentId != p.DepartmentId) continue;
                // A limit applies only when both the field and its sort type are set.
                if (t.SortField1 != null && t.SortType1 != null) tempLot = GetLotSortField(t.SortField1.Value, tempLot, t.EqualValue1, t.LowerLimit1, t.UpperLimit1, t.LowerLimitDay1, t.UpperLimitDay1, t.LotCountUpperLimit1);
                if (t.SortField2 != null && t.SortType2 != null) tempLot = GetLotSortField(t.SortField2.Value, tempLot, t.EqualValue2, t.LowerLimit2, t.UpperLimit2, t.LowerLimitDay2, t.UpperLimitDay2, t.LotCountUpperLimit2);
                if (t.SortField3 != null && t.SortType3 != null) tempLot = GetLotSortField(t.SortField3.Value, tempLot, t.EqualValue3, t.LowerLimit3, t.UpperLimit3, t.LowerLimitDay3, t.UpperLimitDay3, t.LotCountUpperLimit3);
                if (t.SortField4 != null && t.SortType4 != null) tempLot = GetLotSortField(t.SortField4.Value, tempLot, t.EqualValue4, t.LowerLimit4, t.UpperLimit4, t.LowerLimitDay4, t.UpperLimitDay4, t.LotCountUpperLimit4);
                if (t.SortField5 != null && t.SortType5 != null) tempLot = GetLotSortField(t.SortField5.Value, tempLot, t.EqualValue5, t.LowerLimit5, t.UpperLimit5, t.LowerLimitDay5, t.UpperLimitDay5, t.LotCountUpperLimit5);
                // LotListSortData also writes SeqNo onto the Lot objects of lotList, so the
                // numbering from the last detail tried stays on them.
                turnLotList = this.LotListSortData(t, tempLot, itemStockData);
                if (turnLotList.Count != 0)
                {
                    break;
                }
            }
            return turnLotList;
        }

        /// <summary>
        /// 获取正式的可供分配库存排序集合
        /// </summary>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <param name="turnLotList"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> GetAssignLotLpnOnhandList(AssignParam p, AssignRuleDetail q, List<LotLpnOnhand> lotLpnOnhandList, List<Lot> turnLotList)
        {
            // Sorts are applied from least to most significant, Sort3, then Sort2, then Sort1, so
            // Sort1's order dominates wherever a step keeps the relative order of ties. An LpnQty
            // sort with EqualDemand filters rather than orders, so it is held back until after
            // Sort1 and trims the ordered list.
            List<LotLpnOnhand> assignLotLpnOnhandList = new List<LotLpnOnhand>();

            if (q.Sort3 != null && (q.Sort3.Value != AssignSortType.LpnQty || (q.LpnQtyMatchType != null && q.LpnQtyMatchType.Value != LpnQtyMatchType.EqualDemand)))
            {
                // Each step works on the previous result, but when that result is empty it starts
                // again from the unfiltered input. A step that removes every row, such as a
                // turnover sort with no matching lots, is therefore overridden by the next step.
                if (assignLotLpnOnhandList.Count > 0)
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort3.Value, q.LpnQtyMatchType, assignLotLpnOnhandList, turnLotList, p.Qty);
                else
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort3.Value, q.LpnQtyMatchType, lotLpnOnhandList, turnLotList, p.Qty);
            }

            if (q.Sort2 != null && (q.Sort2.Value != AssignSortType.LpnQty || (q.LpnQtyMatchType != null && q.LpnQtyMatchType.Value != LpnQtyMatchType.EqualDemand)))
            {
                if (assignLotLpnOnhandList.Count > 0)
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort2.Value, q.LpnQtyMatchType, assignLotLpnOnhandList, turnLotList, p.Qty);
                else
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort2.Value, q.LpnQtyMatchType, lotLpnOnhandList, turnLotList, p.Qty);
            }
            if (q.Sort1 != null)
            {
                if (assignLotLpnOnhandList.Count > 0)
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort1.Value, q.LpnQtyMatchType, assignLotLpnOnhandList, turnLotList, p.Qty);
                else
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort1.Value, q.LpnQtyMatchType, lotLpnOnhandList, turnLotList, p.Qty);
            }
            // EqualDemand compares each row with p.Qty, which in cooperation mode may already have
            // been lowered by earlier details.
            if (q.Sort2 != null && q.Sort2.Value == AssignSortType.LpnQty && q.LpnQtyMatchType != null && q.LpnQtyMatchType.Value == LpnQtyMatchType.EqualDemand)
            {
                if (assignLotLpnOnhandList.Count > 0)
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort2.Value, q.LpnQtyMatchType, assignLotLpnOnhandList, turnLotList, p.Qty);
                else
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort2.Value, q.LpnQtyMatchType, lotLpnOnhandList, turnLotList, p.Qty);
            }
            if (q.Sort3 != null && q.Sort3.Value == AssignSortType.LpnQty && q.LpnQtyMatchType != null && q.LpnQtyMatchType.Value == LpnQtyMatchType.EqualDemand)
            {
                if (assignLotLpnOnhandList.Count > 0)
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort3.Value, q.LpnQtyMatchType, assignLotLpnOnhandList, turnLotList, p.Qty);
                else
                    assignLotLpnOnhandList = this.GetSortLotLpnOnhand(q.Sort3.Value, q.LpnQtyMatchType, lotLpnOnhandList, turnLotList, p.Qty);
            }
            //响应 指定库区
            if (q.StorageAreaId != null)
                assignLotLpnOnhandList = assignLotLpnOnhandList.Where(x => x.StorageAreaId == q.StorageAreaId).ToList();

            //库位拣货类型
            if (q.PickProcessType != null)
            {
                List<LotLpnOnhand> tempLotLpnOnhandList = new List<LotLpnOnhand>();
                assignLotLpnOnhandList.ForEach(a =>
                {
                    // Rows whose location has no operation record, or whose pick process differs
                    // from the detail's, are dropped. The location is resolved once per row.
                    StorageLocationOperation location = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationOperation(a.StorageLocationId);
                    if (location != null && location.PickProcess == q.PickProcessType.Value)
                    {
                        tempLotLpnOnhandList.Add(a);
                    }
                });
                assignLotLpnOnhandList = tempLotLpnOnhandList;
            }

            //获取Lpn/无Lpn库存
            if (q.WithLpnType != null)
                assignLotLpnOnhandList = GetWithLpnTypeOnhand(q.WithLpnType.Value, assignLotLpnOnhandList);

            //获取自动化/非自动化库存
            if (q.AutomatedStock != null)
                assignLotLpnOnhandList = GetWithLpnTypeOnhandByAuto(q.AutomatedStock.Value, assignLotLpnOnhandList);

            // The final ordering puts IsFirstUse rows first and keeps the sort order within each
            // part. A detail with none of Sort1 to Sort3 set reaches this point with an empty
            // list, because the filters above only narrow the result.
            return assignLotLpnOnhandList.OrderByDescending(f => f.IsFirstUse).ToList();
        }
        /// <summary>
        /// 周转批次排序
        /// </summary>
        /// <param name="t"></param>
        /// <param name="lotList"></param>
        /// <param name="itemStockData"></param>
        /// <returns></returns>
        private List<Lot> LotListSortData(TurnOverRuleDetail t, List<Lot> lotList, ItemStockData itemStockData)
        {
            // Starts from lots ordered by Qty descending, then applies sort fields 5 down to 1, so
            // field 1 is applied last. SeqNo is then numbered 1, 2, 3 in the final order, and the
            // TurnOver sort in GetSortLotLpnOnhand follows that numbering.
            List<Lot> tempLotlist = new List<Lot>();
            tempLotlist = lotList.OrderByDescending(p => p.Qty).ToList();
            if (t.SortField5 != null && t.SortType5 != null) tempLotlist = GetLotListData(tempLotlist, t.SortField5.Value, t.SortType5.Value);
            if (t.SortField4 != null && t.SortType4 != null) tempLotlist = GetLotListData(tempLotlist, t.SortField4.Value, t.SortType4.Value);
            if (t.SortField3 != null && t.SortType3 != null) tempLotlist = GetLotListData(tempLotlist, t.SortField3.Value, t.SortType3.Value);
            if (t.SortField2 != null && t.SortType2 != null) tempLotlist = GetLotListData(tempLotlist, t.SortField2.Value, t.SortType2.Value);
            if (t.SortField1 != null && t.SortType1 != null) tempLotlist = GetLotListData(tempLotlist, t.SortField1.Value, t.SortType1.Value);
            int index = 0;
            tempLotlist.ForEach(p =>
            {
                // The lot coded LotDefault gets a special SeqNo: -1 puts it first when the item is
                // batch managed, and Count + 999 puts it last otherwise. Example: with 3 lots, a
                // non-batch default lot gets 1002.
                p.SeqNo = index + 1;
                if (itemStockData?.IsBatch == true)
                {
                    if (p.Code == "LotDefault")
                        p.SeqNo = -1;
                }
                else
                {
                    if (p.Code == "LotDefault")
                        p.SeqNo = tempLotlist.Count + 999;//如果是默认批次并且是非批次管理,排序最大,放最后
                }
                index = index + 1;
            });
            return tempLotlist;
        }

        /// <summary>
        /// 排序批次，过滤批次属性
        /// </summary>
        /// <param name="lotlist"></param>
        /// <param name="sortField"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        private List<Lot> GetLotListData(List<Lot> lotlist, SortField sortField, SortType sortType)
        {
            // Delegates to StrategyCommonController.GetDynamicSortList with the name of the
            // property to sort on: the literal Code, or the enum member's name for the other
            // fields. A field not listed in the switch returns an empty list, which empties the
            // turnover lot list.
            var sortService = AppRuntime.Service.Resolve<StrategyCommonController>();
            List<Lot> sortlist = new List<Lot>();
            switch (sortField)
            {
                case SortField.Code:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, "Code");
                    break;
                case SortField.ProductDate:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.ProductDate.ToString());
                    break;
                case SortField.EffectiveDate:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.EffectiveDate.ToString());
                    break;
                case SortField.ExpirationDate:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.ExpirationDate.ToString());
                    break;
                case SortField.LotAtt04:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt04.ToString());
                    break;
                case SortField.LotAtt05:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt05.ToString());
                    break;
                case SortField.LotAtt06:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt06.ToString());
                    break;
                case SortField.LotAtt07:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt07.ToString());
                    break;
                case SortField.LotAtt08:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt08.ToString());
                    break;
                case SortField.LotAtt09:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt09.ToString());
                    break;
                case SortField.LotAtt10:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt10.ToString());
                    break;
                case SortField.LotAtt11:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt11.ToString());
                    break;
                case SortField.LotAtt12:
                    sortlist = sortService.GetDynamicSortList(lotlist, sortType, SortField.LotAtt12.ToString());
                    break;
            }

            return sortlist;
        }

        /// <summary>
        /// 过滤批次属性
        /// </summary>
        /// <param name="sortField"></param>
        /// <param name="lotList"></param>
        /// <param name="equalValue"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <param name="lowerLimitDay"></param>
        /// <param name="upperLimitDay"></param>
        /// <param name="lotCountUpperLimit"></param>
        /// <returns></returns>
        private List<Lot> GetLotSortField(SortField sortField, List<Lot> lotList, string equalValue, decimal? lowerLimit, decimal? upperLimit, decimal? lowerLimitDay, decimal? upperLimitDay, int? lotCountUpperLimit)
        {
            var tempLotlist = lotList;
            // Today's date goes through the same DateTimeFormat.YYYMMdd2 round trip as the lot
            // dates in FilterLotData, so day limits are measured at the same precision.
            var nowDateTime = DateTime.Parse(DateTime.Now.ToString(DateTimeFormat.YYYMMdd2));
            // Code and LotAtt04 use the equal value and the lot count limit. The date fields,
            // LotAtt12 included, use day limits relative to today. LotAtt05 uses numeric limits,
            // and LotAtt06-11 use only the equal value. Any other field passes the list through
            // unchanged.
            switch (sortField)
            {
                case SortField.Code:
                case SortField.LotAtt04:
                    tempLotlist = HandleLotSortField(tempLotlist, equalValue, lotCountUpperLimit, sortField);
                    break;
                case SortField.ProductDate:
                case SortField.EffectiveDate:
                case SortField.ExpirationDate:
                case SortField.LotAtt12:
                    tempLotlist = HandleLimitDaySortField(tempLotlist, lowerLimitDay, upperLimitDay, nowDateTime, sortField);
                    break;
                case SortField.LotAtt05:
                    tempLotlist = HandleDecimalSortField(tempLotlist, lowerLimit, upperLimit, sortField);
                    break;
                case SortField.LotAtt06:
                case SortField.LotAtt07:
                case SortField.LotAtt08:
                case SortField.LotAtt09:
                case SortField.LotAtt10:
                case SortField.LotAtt11:
                    tempLotlist = HandleEqualValueSortField(tempLotlist, equalValue, sortField);
                    break;
            }
            return tempLotlist;
        }

        /// <summary>
        /// 处理批次属性批次/属性04
        /// </summary>
        /// <param name="tempLotlist"></param>
        /// <param name="equalValue"></param>
        /// <param name="lotCountUpperLimit"></param>
        /// <param name="sortField"></param>
        /// <returns></returns>
        private List<Lot> HandleLotSortField(List<Lot> tempLotlist, string equalValue, int? lotCountUpperLimit, SortField sortField)
        {
            // Code: when a value is set, only lots with that exact code are kept. Then the first
            // lotCountUpperLimit lots are kept in the current order, which here is the order of
            // first appearance among rows, since LotListSortData runs afterwards.
            List<Lot> result = new List<Lot>();
            if (sortField == SortField.Code)
            {
                if (!SC.IsNullOrEmpty(equalValue))
                {
                    tempLotlist = tempLotlist.Where(p => p.Code == equalValue).ToList();
                }
                if (lotCountUpperLimit != null)
                {
                    tempLotlist = tempLotlist.Take(lotCountUpperLimit.Value).ToList();
                }
            }
            if (sortField == SortField.LotAtt04)
            {
                if (!SC.IsNullOrEmpty(equalValue))
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt04 == equalValue).ToList();
                }
                if (lotCountUpperLimit != null)
                {
                    // For LotAtt04 the limit counts distinct values, not lots. Example: limit 2
                    // with lots valued A, A, B, C keeps both A lots and the B lot.
                    var prodLotAtt04List = tempLotlist.Select(p => p.LotAtt04).Distinct().Take(lotCountUpperLimit.Value).ToList();
                    tempLotlist = tempLotlist.Where(p => prodLotAtt04List.Contains(p.LotAtt04)).ToList();
                }
            }
            result.AddRange(tempLotlist);
            return result;
        }

        /// <summary>
        /// 按限定天数处理时间
        /// </summary>
        /// <param name="tempLotlist"></param>
        /// <param name="lowerLimitDay"></param>
        /// <param name="upperLimitDay"></param>
        /// <param name="dt"></param>
        /// <param name="sortField"></param>
        /// <returns></returns>
        private List<Lot> HandleLimitDaySortField(List<Lot> tempLotlist, decimal? lowerLimitDay, decimal? upperLimitDay, DateTime dt, SortField sortField)
        {
            // Bounds are today plus a number of days, both inclusive, and either may be negative.
            // Example: lower -30 and upper 0 on ProductDate keep lots produced in the last 30
            // days; lower 90 alone on ExpirationDate keeps lots expiring at least 90 days from
            // today. Lots with a null date fail any set bound and are dropped.
            List<Lot> result = new List<Lot>();
            if (sortField == SortField.ProductDate)
            {
                if (lowerLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt01 >= dt.AddDays((double)lowerLimitDay.Value)).ToList();
                }
                if (upperLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt01 <= dt.AddDays((double)upperLimitDay.Value)).ToList();
                }
            }
            if (sortField == SortField.EffectiveDate)
            {
                if (lowerLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt02 >= dt.AddDays((double)lowerLimitDay.Value)).ToList();
                }
                if (upperLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt02 <= dt.AddDays((double)upperLimitDay.Value)).ToList();
                }
            }
            if (sortField == SortField.ExpirationDate)
            {
                if (lowerLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt03 >= dt.AddDays((double)lowerLimitDay.Value)).ToList();
                }
                if (upperLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt03 <= dt.AddDays((double)upperLimitDay.Value)).ToList();
                }
            }
            if (sortField == SortField.LotAtt12)
            {
                if (lowerLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt12 >= dt.AddDays((double)lowerLimitDay.Value)).ToList();
                }
                if (upperLimitDay != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt12 <= dt.AddDays((double)upperLimitDay.Value)).ToList();
                }
            }
            result.AddRange(tempLotlist);
            return result;
        }

        /// <summary>
        /// 让批次属性为数值类型的进行过滤
        /// </summary>
        /// <param name="tempLotlist"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <param name="sortField"></param>
        /// <returns></returns>
        private List<Lot> HandleDecimalSortField(List<Lot> tempLotlist, decimal? lowerLimit, decimal? upperLimit, SortField sortField)
        {
            // Inclusive numeric range on LotAtt05. Example: lower 5 and upper 10 keep lots valued
            // 5 to 10. Lots with no value are dropped whenever a bound is set.
            List<Lot> result = new List<Lot>();
            if (sortField == SortField.LotAtt05)
            {
                if (lowerLimit != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt05 >= lowerLimit && p.LotAtt05 != null).ToList();
                }
                if (upperLimit != null)
                {
                    tempLotlist = tempLotlist.Where(p => p.LotAtt05 <= upperLimit && p.LotAtt05 != null).ToList();
                }

            }
            result.AddRange(tempLotlist);
            return result;
        }

        /// <summary>
        /// 批次属性根据条件过滤批次
        /// </summary>
        /// <param name="tempLotlist"></param>
        /// <param name="equalValue"></param>
        /// <param name="sortField"></param>
        /// <returns></returns>
        private List<Lot> HandleEqualValueSortField(List<Lot> tempLotlist, string equalValue, SortField sortField)
        {
            // A blank equal value leaves the list unchanged; otherwise only exact string matches
            // on the chosen attribute remain. A new list is always returned.
            List<Lot> result = new List<Lot>();
            if (sortField == SortField.LotAtt06 && !SC.IsNullOrEmpty(equalValue))
            {
                tempLotlist = tempLotlist.Where(p => p.LotAtt06 == equalValue).ToList();
            }
            if (sortField == SortField.LotAtt07 && !SC.IsNullOrEmpty(equalValue))
            {
                tempLotlist = tempLotlist.Where(p => p.LotAtt07 == equalValue).ToList();
            }
            if (sortField == SortField.LotAtt08 && !SC.IsNullOrEmpty(equalValue))
            {
                tempLotlist = tempLotlist.Where(p => p.LotAtt08 == equalValue).ToList();
            }
            if (sortField == SortField.LotAtt09 && !SC.IsNullOrEmpty(equalValue))
            {
                tempLotlist = tempLotlist.Where(p => p.LotAtt09 == equalValue).ToList();
            }
            if (sortField == SortField.LotAtt10 && !SC.IsNullOrEmpty(equalValue))
            {
                tempLotlist = tempLotlist.Where(p => p.LotAtt10 == equalValue).ToList();
            }
            if (sortField == SortField.LotAtt11 && !SC.IsNullOrEmpty(equalValue))
            {
                tempLotlist = tempLotlist.Where(p => p.LotAtt11 == equalValue).ToList();
            }
            result.AddRange(tempLotlist);
            return result;
        }

        /// <summary>
        /// 过滤有Lpn还是无Lpn的库存
        /// </summary>
        /// <param name="withLpnType"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> GetWithLpnTypeOnhand(WithLpnType withLpnType, List<LotLpnOnhand> lotLpnOnhandList)
        {
            // An Lpn of "*" marks a row without an LPN. Any WithLpnType value other than the two
            // listed gives an empty list.
            List<LotLpnOnhand> result = new List<LotLpnOnhand>();
            switch (withLpnType)
            {
                case WithLpnType.WithLpn:
                    result = lotLpnOnhandList.Where(p => p.Lpn != "*").ToList();//有LPN
                    break;
                case WithLpnType.WithoutLpn:
                    result = lotLpnOnhandList.Where(p => p.Lpn == "*").ToList();//无LPN
                    break;
            }
            return result;
        }

        /// <summary>
        /// 获取自动化库位
        /// </summary>
        /// <param name="withLpnType"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> GetWithLpnTypeOnhandByAuto(WithLpnType withLpnType, List<LotLpnOnhand> lotLpnOnhandList)
        {
            // Reuses WithLpnType for automated stock: WithLpn keeps rows in automated areas and
            // WithoutLpn keeps the rest.
            List<LotLpnOnhand> result = new List<LotLpnOnhand>();
            switch (withLpnType)
            {
                case WithLpnType.WithLpn:
                    //有自动化库存
                    result = lotLpnOnhandList.Where(p => p.IsAutomatedArea == true).ToList();
                    break;
                case WithLpnType.WithoutLpn:
                    result = lotLpnOnhandList.Where(p => p.IsAutomatedArea != true).ToList();
                    break;
            }
            return result;
        }
        /// <summary>
        /// 根据数量匹配排序
        /// </summary>
        /// <param name="lpnQtyMatchType"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> GetLpnQtySortOnhand(LpnQtyMatchType? lpnQtyMatchType, List<LotLpnOnhand> lotLpnOnhandList, decimal? qty)
        {
            // Returns null when no match type is given or the type is not one of those listed.
            // Example with demand 10 and rows of 8, 12 and 15: OnlySmall orders 8, 12, 15;
            // EqualDemand keeps none; OverDemand keeps 12, 15; OnlyLarge orders 15, 12, 8.
            List<LotLpnOnhand> tempOnhandList = null;
            if (lpnQtyMatchType != null)
            {
                switch (lpnQtyMatchType.Value)
                {
                    case LpnQtyMatchType.OnlySmall:
                        tempOnhandList = lotLpnOnhandList.OrderBy(p => p.AvailableQty).ToList();//优先取小单位数量的Lpn库位
                        break;
                    case LpnQtyMatchType.EqualDemand:
                        tempOnhandList = lotLpnOnhandList.Where(p => p.AvailableQty == qty).ToList();//取与需求量相同的Lpn库位
                        break;
                    case LpnQtyMatchType.OverDemand:
                        tempOnhandList = lotLpnOnhandList.Where(p => p.AvailableQty >= qty).OrderBy(p => p.AvailableQty).ToList();//优先取比需求量大且最接近需求量的Lpn库位
                        break;
                    case LpnQtyMatchType.OnlyLarge:
                        tempOnhandList = lotLpnOnhandList.OrderByDescending(p => p.AvailableQty).ToList();
                        break;

                }
            }

            return tempOnhandList;
        }

        /// <summary>
        /// 指定库存排序规则
        /// </summary>
        /// <param name="sortType"></param>
        /// <param name="lpnQtyMatchType"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <param name="turnLotList"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> GetSortLotLpnOnhand(AssignSortType sortType, LpnQtyMatchType? lpnQtyMatchType, List<LotLpnOnhand> lotLpnOnhandList, List<Lot> turnLotList, decimal? qty)
        {
            // Each sort type builds a new list. TurnOver also filters: rows are grouped by lot in
            // SeqNo order, and rows of lots absent from turnLotList are left out, so an empty
            // turnLotList yields no rows.
            List<LotLpnOnhand> tempOnhandList = new List<LotLpnOnhand>();
            switch (sortType)
            {
                //周转批次排序
                case AssignSortType.TurnOver:
                    if (turnLotList.Count > 0)
                    {
                        // Lots are visited by ascending SeqNo, so the LotDefault lot of a
                        // batch-managed item, numbered -1, comes first.
                        turnLotList.OrderBy(t => t.SeqNo).ForEach(t =>
                        {
                            lotLpnOnhandList.Where(p => p.LotId == t.Id).ForEach(p =>
                            {
                                tempOnhandList.Add(p);
                            });
                        });
                    };
                    break;
                //先入库先出库
                case AssignSortType.FirstIn:
                    var tempLotLpnOnhandList = new List<LotLpnOnhand>();
                    lotLpnOnhandList.ForEach(p =>
                    {

                        // FirstIn orders rows by their location's PickOrderIndex, written into the
                        // row's SeqNo. Rows without location data are dropped.
                        StorageLocationOperation location = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationOperation(p.StorageLocationId);
                        if (location != null)
                        {
                            p.SeqNo = location.PickOrderIndex;
                            tempLotLpnOnhandList.Add(p);
                        }
                    });
                    tempOnhandList = tempLotLpnOnhandList.OrderBy(p => p.SeqNo).ToList();
                    break;
                //Lpn数量匹配排序
                case AssignSortType.LpnQty:
                    tempOnhandList = GetLpnQtySortOnhand(lpnQtyMatchType, lotLpnOnhandList, qty);
                    break;
                //自动化库存
                case AssignSortType.AreaAutomated:
                    // Ordering the boolean descending puts automated rows first, and
                    // NonAreaAutomated below does the reverse. Both keep the previous order within
                    // each part.
                    tempOnhandList = lotLpnOnhandList.OrderByDescending(p => p.IsAutomatedArea).ToList();
                    break;
                //非自动化库存
                case AssignSortType.NonAreaAutomated:
                    tempOnhandList = lotLpnOnhandList.OrderBy(p => p.IsAutomatedArea).ToList();
                    break;
                //有Lpn优先
                case AssignSortType.LpnFirst:
                    var firstList = new List<LotLpnOnhand>();
                    // LpnFirst and NoneLpnFirst split rows into those with a real LPN and those
                    // whose LPN is "*" or blank. Each part keeps its previous order.
                    firstList.AddRange(lotLpnOnhandList.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()));
                    firstList.AddRange(lotLpnOnhandList.Where(p => p.Lpn == "*" || p.Lpn.IsNullOrEmpty()));
                    tempOnhandList = firstList;
                    break;
                //无Lpn优先
                case AssignSortType.NoneLpnFirst:
                    var lastList = new List<LotLpnOnhand>();
                    lastList.AddRange(lotLpnOnhandList.Where(p => p.Lpn == "*" || p.Lpn.IsNullOrEmpty()));
                    lastList.AddRange(lotLpnOnhandList.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()));
                    tempOnhandList = lastList;
                    break;
            }

            return tempOnhandList;
        }
        #endregion

        /// <summary>
        /// 按默认参数取得可供分配的库存
        /// </summary>
        /// <param name="paramList">分配参数</param>
        /// <param name="assignOnhandDic">允许使用的Onhand可用量</param>
        /// <returns></returns>
        public virtual List<LotLpnOnhand> GetDefaultAssignOnhands(List<AssignParam> paramList, Dictionary<double, decimal> assignOnhandDic)
        {
            // Same as GetAssignOnhands with no lay-in or grouping options and partial allocation
            // off, so a demand above total supply throws.
            var onhands = GetAssignLotLpnOnhand(paramList, assignOnhandDic, null, false, null);
            return onhands;
        }

        /// <summary>
        /// 非自动化库位分配库存
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="lotLpnOnhandList"></param>
        /// <param name="lotList"></param>
        /// <param name="dicRules"></param>
        /// <param name="isAllowLess"></param>
        /// <returns></returns>
        private List<LotLpnOnhand> HandleAssignOnhandList(List<AssignParam> paramList, List<LotLpnOnhand> lotLpnOnhandList, List<Lot> lotList, Dictionary<double, EntityList<ItemPackageRuleDetail>> dicRules, bool isAllowLess = false)
        {
            // Allocation used when no candidate row is in an automated area. All rows are handled
            // as one list in the order the detail sorts give, with no route ordering. Each param
            // runs its rule details much as in HandleAutoOnhandList.
            var assignOnhandList = new List<LotLpnOnhand>();
            foreach (var p in paramList)
            {
                var ruleDetail = dicRules.GetValue(p.ItemId);
                if (p.AssignRuleId == null || p.TurnOverRuleId == null)
                {
                    continue;
                }

                // Params without both rule ids, or with an obsolete assign rule, are skipped
                // before any validation and never reach the final check.
                var assignRule = RF.GetById<AssignRule>(p.AssignRuleId.Value);
                if (assignRule.State == State.Obsolete)
                {
                    continue;
                }
                // Missing package rule details, or an assign rule with no details, abort the whole
                // allocation rather than just this param.
                if (ruleDetail == null || ruleDetail.Count == 0)
                    throw new ValidationException("物料没有包装规则".L10N());
                if (assignRule.AssignRuleDetailList.Count == 0)
                    throw new ValidationException("分配规则明细不能为空".L10nFormat(assignRule.Code));
                // Unlike the automated path, the second-assign flag is kept here. It relaxes the
                // final no-effect check for params that already carried use records.
                var isSecondAssign = CheckIsSecondAssign(p, lotLpnOnhandList);
                var turnOverRule = RF.GetById<TurnOverRule>(p.TurnOverRuleId.Value);
                bool hasEffect = false;
                if (assignRule.RelationType == RelationType.Independence)
                {
                    var i = 0;
                    // Independent details here do not restore p.Qty between attempts.
                    foreach (var q in assignRule.AssignRuleDetailList)
                    {
                        i++;
                        var turnLotList = new List<Lot>();
                        if (q.Sort1 == AssignSortType.TurnOver || q.Sort2 == AssignSortType.TurnOver || q.Sort3 == AssignSortType.TurnOver)//先计算周转批次列表再来分配，以免先消耗了库存后缺少指定条件库存
                        {
                            turnLotList = this.GetTurnLotList(p, turnOverRule, lotList);
                            if (turnLotList.Count == 0)
                            {
                                continue;
                            }
                        }
                        // Works on the full candidate list each time. Rows are never removed from
                        // it on this path; only their AvailableQty changes.
                        var assignLotLpnOnhandList = GetAssignLotLpnOnhandList(p, q, lotLpnOnhandList, turnLotList);
                        bool isLast = i == assignRule.AssignRuleDetailList.Count;//是否当前是规则的最后一个
                        // A detail whose rows cannot cover the demand is skipped, unless it is the
                        // last one and partial allocation is allowed.
                        if (assignLotLpnOnhandList.Sum(a => a.AvailableQty) < p.Qty && (!isAllowLess || !isLast))
                        {
                            if (isLast && !isAllowLess)
                            {
                                AddLog("相互独立,已运行到最后一个规则,不允许部分分配,当前库存不足,需求数" + p.Qty.Value +
                                       ",库存数" + assignLotLpnOnhandList.Sum(f => f.AvailableQty));
                            }
                            continue;
                        }

                        // Independent package use in SetOnhandByPackageAssignByIndependence does
                        // not lower p.Qty, so the check below compares the recorded use against
                        // the full demand.
                        hasEffect = SetEffectOnhandsByRule(assignOnhandList, p, q, assignLotLpnOnhandList, isAllowLess, ruleDetail, assignRule.RelationType, isLast);
                        if (isLast && isAllowLess && assignOnhandList.Count > 0) hasEffect = true;
                        if (hasEffect)
                        {
                            //按基数分配时包装量不满足需求则清空结果，继续下一个明细
                            if (q.AssignBase == AssignBase.Package && p.OnhandUseData.Sum(f => f.UseQty) < p.Qty && (!isAllowLess || !isLast))
                            {
                                // Example: package 6, demand 10 and a single row of 8 record 6 <
                                // 10, so everything collected is cleared and the next detail is
                                // tried.
                                hasEffect = false;
                                assignOnhandList.Clear();
                                p.OnhandUseData.Clear();
                                continue;
                            }

                            SetActualyUseQty(p, assignOnhandList);
                            // Once a detail succeeds the remaining independent details are not
                            // tried, and allocation goes on with the next line.
                            break;
                        }
                    }
                }
                else
                {
                    var x = 0;
                    foreach (var m in assignRule.AssignRuleDetailList)
                    {
                        x++;
                        var turnLotList = new List<Lot>();
                        if (p.Qty > 0)//需求量大于0时进行计算
                        {
                            if (m.Sort1 == AssignSortType.TurnOver || m.Sort2 == AssignSortType.TurnOver || m.Sort3 == AssignSortType.TurnOver)//先计算周转批次列表再来分配，以免先消耗了库存后缺少指定条件库存
                            {
                                turnLotList = this.GetTurnLotList(p, turnOverRule, lotList);
                                if (turnLotList.Count == 0)
                                {
                                    continue;
                                }
                            }
                            var assignLotLpnOnhandList = GetAssignLotLpnOnhandList(p, m, lotLpnOnhandList, turnLotList);
                            bool isLast = x == assignRule.AssignRuleDetailList.Count;//是否当前是规则的最后一个
                            // Earlier details consume whatever they find; only the last one checks
                            // its supply against the remaining demand.
                            if (isLast && !isAllowLess &&
                                assignLotLpnOnhandList.Sum(a => a.AvailableQty) < p.Qty)
                            {
                                AddLog("相互配合,运行到最后一个规则，库存仍不足,最后需求数" + p.Qty.Value +
                                       ",库存数" + assignLotLpnOnhandList.Sum(f => f.AvailableQty));
                                continue;
                            }

                            hasEffect = SetEffectOnhandsByRule(assignOnhandList, p, m, assignLotLpnOnhandList, isAllowLess, ruleDetail, assignRule.RelationType, isLast);
                            if (isLast && isAllowLess && assignOnhandList.Count > 0) hasEffect = true;
                        }
                    }
                    SetActualyUseQty(p, assignOnhandList);
                }
                // Thrown only when nothing took effect and either this is p's first pass or
                // partial allocation is off. A param that already had use records and runs with
                // isAllowLess may come away with nothing.
                if (!hasEffect && (!isSecondAssign || !isAllowLess)) throw new ValidationException("符合明细指定条件的可用库存不足分配！".L10N());
            }
            return assignOnhandList;
        }

        /// <summary>
        /// 设置有效库存
        /// </summary>
        /// <param name="assignOnhandList"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="assignLotLpnOnhandList"></param>
        /// <param name="isAllowLess"></param>
        /// <param name="ruleDetail"></param>
        /// <param name="relationType"></param>
        /// <param name="isLast"></param>
        /// <returns></returns>
        private bool SetEffectOnhandsByRule(List<LotLpnOnhand> assignOnhandList, AssignParam p, AssignRuleDetail q, List<LotLpnOnhand> assignLotLpnOnhandList, bool isAllowLess, EntityList<ItemPackageRuleDetail> ruleDetail, RelationType relationType, bool isLast)
        {
            // Package bases go to the package methods, whose result is returned. Otherwise the
            // method returns true even when no row was used.
            if (q.AssignBase == AssignBase.Package)
            {
                if (relationType == RelationType.Independence)
                    return SetOnhandByPackageAssignByIndependence(assignOnhandList, p, q, assignLotLpnOnhandList, ruleDetail);
                else
                    return SetOnhandByPackageAssignByCooperation(assignOnhandList, p, q, assignLotLpnOnhandList, isAllowLess, ruleDetail, isLast);
            }

            if (relationType == RelationType.Independence)
            {
                // Independent unit-based allocation adds every candidate row as it is, with no use
                // records, no change to p.Qty and no check for rows already in the list.
                assignOnhandList.AddRange(assignLotLpnOnhandList);
            }
            else
            {
                // Cooperation consumes rows in order until demand is met. Example: demand 10 with
                // rows of 4 and 8 takes 4 and leaves that row at 0, then takes 6 from the second,
                // leaving it at 2 and p.Qty at 0.
                assignLotLpnOnhandList.ForEach(f =>
                {
                    decimal qty = 0;
                    if (p.Qty > 0)
                    {
                        if (f.AvailableQty >= p.Qty)
                        {
                            qty = p.Qty.Value;
                            f.AvailableQty -= qty;
                            p.Qty = 0;
                        }
                        else
                        {
                            qty = f.AvailableQty;
                            p.Qty -= qty;
                            f.AvailableQty = 0;
                        }
                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, IsPack = false, UseQty = qty });
                    }
                });
            }
            return true;
        }

        /// <summary>
        /// 设置有效库存，按基数，相互独立
        /// </summary>
        /// <param name="assignOnhandList"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="assignLotLpnOnhandList"></param>
        /// <param name="ruleDetail"></param>
        /// <returns></returns>
        private bool SetOnhandByPackageAssignByIndependence(List<LotLpnOnhand> assignOnhandList, AssignParam p, AssignRuleDetail q, List<LotLpnOnhand> assignLotLpnOnhandList, EntityList<ItemPackageRuleDetail> ruleDetail)
        {
            // Builds use records the same way as SetOnhandByPackageAssignByIndependenceAuto, over
            // all candidate rows. p.Qty is never changed, and AvailableQty is left for
            // SetActualyUseQty to overwrite.
            var hasOne = false;
            if (q.PackageLevel == null)
            {
                // Without a package level, each touched row is recorded with its whole
                // AvailableQty until needQty reaches zero.
                var needQty = p.Qty.Value;
                assignLotLpnOnhandList.ForEach(f =>
                {
                    if (needQty > 0)
                    {
                        decimal qty = 0;
                        if (needQty > f.AvailableQty)
                        {
                            needQty -= f.AvailableQty;
                            qty = f.AvailableQty;
                        }
                        else
                        {
                            qty = f.AvailableQty;
                            needQty = 0;
                        }
                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, IsPack = true, UseQty = qty });
                        hasOne = true;
                    }
                });
            }
            else
            {
                var rDtl = ruleDetail.FirstOrDefault(f => f.PackageUnitType == q.PackageLevel);
                if (rDtl == null)
                {
                    AddLog("子规则包装层级[" + q.PackageLevel.Value.ToLabel() + "]没有对应包装明细");
                    return false;
                }
                // Rounded up to whole packages as in the automated version: package 6 and demand
                // 10 give needQty 12, and a row of 15 supplies 12.
                var needQty = rDtl.Qty * Math.Ceiling(p.Qty.Value / rDtl.Qty);
                assignLotLpnOnhandList.ForEach(f =>
                {
                    if (needQty > 0 && f.AvailableQty >= rDtl.Qty)
                    {
                        decimal qty = 0;
                        var temp = rDtl.Qty * Math.Floor(f.AvailableQty / rDtl.Qty);
                        if (temp >= needQty)
                        {
                            qty = needQty;
                            needQty = 0;
                        }
                        else
                        {
                            qty = temp;
                            needQty -= temp;
                        }

                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, IsPack = true, UseQty = qty });
                        hasOne = true;
                    }
                });
            }
            return hasOne;
        }

        /// <summary>
        /// 设置有效库存，按基数，相互配合
        /// </summary>
        /// <param name="assignOnhandList"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="assignLotLpnOnhandList"></param>
        /// <param name="isAllowLess"></param>
        /// <param name="ruleDetail"></param>
        /// <param name="isLast"></param>
        /// <returns></returns>
        private bool SetOnhandByPackageAssignByCooperation(List<LotLpnOnhand> assignOnhandList, AssignParam p, AssignRuleDetail q, List<LotLpnOnhand> assignLotLpnOnhandList, bool isAllowLess, EntityList<ItemPackageRuleDetail> ruleDetail, bool isLast)
        {
            // Package-based cooperation consumes stock, lowering both AvailableQty and p.Qty, so
            // later details see what is left. On the last detail with partial allocation allowed,
            // it reports success whatever it took.
            var hasOne = false;
            if (q.PackageLevel == null)
            {
                // Without a package level, each touched row is drained to 0 and recorded with its
                // whole previous AvailableQty. Once needQty reaches zero, every later row in the
                // list has its AvailableQty set to 0 as well.
                var needQty = p.Qty.Value;
                assignLotLpnOnhandList.ForEach(f =>
                {
                    if (needQty > 0)
                    {
                        decimal qty = 0;
                        if (needQty > f.AvailableQty)
                        {
                            needQty -= f.AvailableQty;
                            qty = f.AvailableQty;
                        }
                        else
                        {
                            qty = f.AvailableQty;
                            needQty = 0;
                        }
                        f.AvailableQty -= qty;
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, UseQty = qty, IsPack = true });
                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        hasOne = true;
                    }
                    else
                    {
                        f.AvailableQty = 0;
                    }
                });
                // p.Qty becomes the demand still left, which is zero once the drained rows covered
                // it.
                p.Qty = needQty;
                if (isAllowLess && isLast) hasOne = true;
            }
            else
            {
                var rDtl = ruleDetail.FirstOrDefault(f => f.PackageUnitType == q.PackageLevel);
                if (rDtl == null)
                {
                    AddLog("子规则包装层级[" + q.PackageLevel.Value.ToLabel() + "]没有对应包装明细");
                    return false;
                }
                // Demand below one package takes nothing here and returns false, leaving the
                // remainder to a later detail.
                if (p.Qty < rDtl.Qty) return false;
                // Demand is rounded down to whole packages, and the rest stays in p.Qty. Example:
                // package 6 and demand 15 give needQty 12. A row of 20 holds Math.Floor(20 / 6) *
                // 6 = 18, of which 12 is taken, leaving the row at 8 and p.Qty at 3.
                var needQty = rDtl.Qty * Math.Floor(p.Qty.Value / rDtl.Qty);
                assignLotLpnOnhandList.ForEach(f =>
                {
                    if (needQty > 0 && f.AvailableQty >= rDtl.Qty)
                    {
                        decimal qty = 0;
                        var temp = rDtl.Qty * Math.Floor(f.AvailableQty / rDtl.Qty);
                        if (temp >= needQty)
                        {
                            qty = needQty;
                            needQty = 0;
                        }
                        else
                        {
                            qty = temp;
                            needQty -= temp;
                        }
                        p.Qty -= qty;
                        f.AvailableQty -= qty;
                        p.OnhandUseData.Add(new LotLpnOnhandAssignData { Id = f.Id, AreaId = f.StorageAreaId, UseQty = qty, IsPack = true });
                        if (!assignOnhandList.Any(v => v.Id == f.Id)) assignOnhandList.Add(f);
                        hasOne = true;
                    }
                });
                if (isAllowLess && isLast) hasOne = true;
            }
            return hasOne;
        }
    }
}
