/*
 * Finds wave rules and their option records, issues new rule codes, deletes disabled rules, and
 * runs one rule to turn shipping orders into wave plans. ExecuteWaveRule loads the rule's limit,
 * order-selection and run-setting records, then visits its enabled warehouses until one has orders
 * left after SelectShippingOrderDatas. Those orders go to GetWaveLimitDatas, which groups them and
 * then either asks the solver for subsets or checks a whole group with GetRuleLimitDatas. Both
 * paths create plans through WavePlanController. The filter stages each take a list and return a
 * new, narrower one, and weight and volume come from each item's default package rule and its
 * master-unit detail. Plan creation and the rule's LastTime update share one "WMS" transaction
 * scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Data;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Common;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.Data;
using CYVIVO.WMS.Shipment;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;
using CYVIVO.Resources;
using CYVIVO.Common.Configs;


using WaveRuleState = CYVIVO.Domain.State;
namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次规则
    /// </summary>
    public class WaveRuleController: DomainController
    {
        /// <summary>
        /// 按查询条件获取波次规则
        /// </summary>
        public virtual EntityList<WaveRule> GetWaveRuleDatas(WaveRuleCriteria criteria)
        {
            // Each criterion adds a condition only when it is set, so an empty criteria object
            // returns every rule, subject to paging; Code and Name match as substrings.
            var query = Query<WaveRule>();
            if (!string.IsNullOrEmpty(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.OrderType.HasValue) query.Where(p => p.OrderType == criteria.OrderType.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // The creation-date range may be open at either end, and both bounds are inclusive.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 仓库在规则明细上
            if (criteria.WarehouseId.HasValue)
            {
                // Warehouses are stored on detail rows, so the matching rows are read into memory
                // first and their distinct rule ids become an id filter; if no detail matches, the
                // list is empty and no rule is returned.
                var ruleIds = Query<WaveRuleDetail>().Where(p => p.WarehouseId == criteria.WarehouseId.Value).ToList().Select(p => p.WaveRuleId).Distinct().ToList();
                query.Where(p => ruleIds.Contains(p.Id));
            }
            // 单据类型、客户在选单条件上
            if (criteria.ShippingOrderType.HasValue || criteria.CustomerId.HasValue)
            {
                var selQuery = Query<WaveRuleSelOrder>();
                if (criteria.ShippingOrderType.HasValue) selQuery.Where(p => p.OrderType == criteria.ShippingOrderType.Value);
                if (criteria.CustomerId.HasValue) selQuery.Where(p => p.CustomerId == criteria.CustomerId.Value);
                // When both the order type and the customer are given, a single selection row must
                // match both; rows without a rule id are ignored.
                var ruleIds = selQuery.ToList().Where(p => p.WaveRuleId.HasValue).Select(p => p.WaveRuleId.Value).Distinct().ToList();
                query.Where(p => ruleIds.Contains(p.Id));
            }
            // Sort order and paging come from the criteria, and view properties are loaded with
            // the results.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取波次规则编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetWaveRuleCode()
        {
            // The code comes from the number rule configured for WaveRule; a missing config or a
            // missing rule on it stops the call with a validation error.
            var commonConfig = ConfigService.GetConfig(new CYVIVO.Common.Configs.CommonConfigs.NoConfig(), typeof(WaveRule));
            if (commonConfig == null || commonConfig.BacodeRule == null)
                throw new ValidationException("未找到波次规则编码生成规则,请检查规则配置".L10N());
            // Requests a single segment from the configured rule and returns the first, or null if
            // the generator returns nothing.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(commonConfig.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 查询波次规则筛选数据通过波次规则ID
        /// </summary>
        /// <param name="waveRuleId">波次规则ID</param>
        /// <returns></returns>
        public virtual WaveRuleSelOrder GetWaveRuleSelOrderData(double waveRuleId)
        {
            // Returns the first selection row for the rule, or null when there is none;
            // ExecuteWaveRule treats null as an error.
            return Query<WaveRuleSelOrder>().Where(p => p.WaveRuleId == waveRuleId)
                                            .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询波次规则限制数据通过波次规则ID
        /// </summary>
        /// <param name="waveRuleId">波次规则ID</param>
        /// <returns></returns>
        public virtual WaveRuleLimit GetWaveRuleLimitData(double waveRuleId)
        {
            // Returns the first limit row for the rule, or null; ExecuteWaveRule requires it, and
            // the grouping and limit checks all read from it.
            return Query<WaveRuleLimit>().Where(p => p.WaveRuleId == waveRuleId)
                                         .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询波次规则运行设置通过波次规则ID
        /// </summary>
        public virtual WaveRuleRunSetting GetWaveRuleRunSettingData(double waveRuleId)
        {
            // Returns the first run-setting row for the rule, or null; its WaveQtyUpLimit caps how
            // many plans one run may create.
            return Query<WaveRuleRunSetting>().Where(p => p.WaveRuleId == waveRuleId)
                                              .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询波次规则运行设置
        /// </summary>
        /// <param name="ruleIdList"></param>
        /// <returns></returns>
        public virtual EntityList<WaveRuleRunSetting> GetWaveRuleRunSettingList(List<double> ruleIdList)
        {
            // Duplicate ids are removed before SplitContains hands id lists to the lambda, and
            // each list becomes a Contains filter on WaveRuleId.
            return ruleIdList.Distinct().SplitContains(ruleIds => {
                return
                    Query<WaveRuleRunSetting>().Where(p =>
                        ruleIds.Contains(p.WaveRuleId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
             });
        }

        /// <summary>
        /// 获取波次规则集合通过规则ID列表
        /// </summary>
        /// <param name="ruleIdList">规则ID列表</param>
        /// <returns></returns>
        public virtual EntityList<WaveRule> GetWaveRules(List<double> ruleIdList)
        {
            // Unlike GetWaveRuleRunSettingList, the ids are passed on as given, without removing
            // duplicates.
            return ruleIdList.SplitContains(ids => {
                return
                    Query<WaveRule>().Where(p =>
                        ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取波次规则定时任务波次规则
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<WaveRule> GetWaveRulesForJob()
        {
            // Only rules in the Enable state are offered to the scheduled job.
            return Query<WaveRule>().Where(p => p.State == WaveRuleState.Enable)
                                    .OrderBy(p => p.LastTime)
                                    .OrderBy(p => p.Priority)
                                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询波次规则明细
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public virtual EntityList<WaveRuleDetail> GetWaveRuleDetails(List<double> idlist)
        {
            // Takes detail-row ids, not rule ids; an empty list matches nothing.
            return Query<WaveRuleDetail>().Where(p => idlist.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 执行发运规则
        /// </summary>
        /// <param name="ruleIdList">规则ID列表</param>
        public virtual void ExecuteWaveRule(List<double> ruleIdList)
        {
            // Only the first id in the list is run; any other ids are ignored.
            var waveRule = RF.GetById<WaveRule>(ruleIdList.FirstOrDefault());
            var shippingOrderCtl = AppRuntime.Service.Resolve<ShippingOrderService>();
            // Holds the filtered orders of whichever warehouse matched, for handing to
            // GetWaveLimitDatas.
            var tempShippOrders = new List<ShippingOrder>();
            // Number of wave plans created in this run; it is checked only after the transaction
            // scope closes.
            int createPlanQty = 0;//生计划量

            // Reads, plan creation and the LastTime save all run in one "WMS" scope; any exception
            // before Complete leaves the scope uncompleted.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                WaveRuleLimit ruleLimit = GetWaveRuleLimitData(waveRule.Id);
                if (ruleLimit == null)
                    throw new ValidationException("未找到波次规则下的波次限制数据".L10N());

                WaveRuleSelOrder selOrder = GetWaveRuleSelOrderData(waveRule.Id);
                if (selOrder == null)
                    throw new ValidationException("未找到波次规则下的订单筛选数据".L10N());

                // The limit row was fetched by waveRule.Id, so its WaveRuleId points at the same
                // rule.
                WaveRuleRunSetting runSettingData = GetWaveRuleRunSettingData(ruleLimit.WaveRuleId);
                if (runSettingData == null)
                    throw new ValidationException("未找到波次规则下的运行设置数据".L10N());

                // At least one warehouse detail is required; the warehouse Enable state is checked
                // only in the loop below.
                if (waveRule.WaveRuleDetailList.Count == 0)
                    throw new ValidationException("未找到波次规则下的适用仓库数据".L10N());

                bool isFindItem = false;
                // Only details whose warehouse is enabled are visited, in list order; once
                // isFindItem is true, the rest are passed over without work even though ForEach
                // keeps iterating.
                waveRule.WaveRuleDetailList.Where(p => p.Warehouse.State == State.Enable).ForEach(dtl => {
                    if (!isFindItem)
                    {
                        //获取仓库中的发运单
                        var soList = shippingOrderCtl.GetShippingOrderByWarehouses(dtl.WarehouseId).ToList();
                        //判断是否勾选 出库单已生成过波次计划的发运单
                        if (ruleLimit != null && ruleLimit.IsHasWave)
                        {
                            var soids = soList.Select(s => s.Id).ToList();
                            // Asks the wave plan controller which of this warehouse's orders are
                            // already linked to a plan.
                            var waveSharppingLists = AppRuntime.Service.Resolve<WavePlanController>().GetWaveShippingOrderList(soids);
                            if (waveSharppingLists.Count > 0)
                            {
                                var tempIdList = waveSharppingLists.Select(p => p.ShippingOrderId).ToList();
                                // Example: orders 1, 2 and 3 with order 2 already on a plan leave
                                // orders 1 and 3.
                                soList = soList.Where(p => tempIdList.Contains(p.Id) == false).ToList();
                            }
                        }
                        //筛选发运单
                        tempShippOrders = SelectShippingOrderDatas(soList, selOrder);
                        if (tempShippOrders.Count > 0)
                        {
                            // The warehouse counts as found as soon as filtering leaves any
                            // orders, even if no plan is then created, so later warehouses are not
                            // tried.
                            createPlanQty = GetWaveLimitDatas(tempShippOrders, ruleLimit, runSettingData, dtl);
                            isFindItem = true;
                        }
                    }
                });

                // No enabled warehouse yielded a filtered order, so the run fails and the scope is
                // left uncompleted.
                if (!isFindItem)
                {
                    throw new ValidationException("筛选不到合适的发运单".L10N());
                }

                // LastTime is stamped only when some warehouse produced candidate orders.
                waveRule.LastTime = System.DateTime.Now;
                RepositoryFactory.Save(waveRule);

                tran.Complete();
            }

            // Raised outside the scope, after Complete has been called, so it reports that no plan
            // was made without undoing the LastTime save.
            if (createPlanQty == 0)
                throw new ValidationException("生成波次计划失败!".L10N());
        }

        /// <summary>
        /// 删除波次规则数据
        /// </summary>
        /// <param name="ruleIdList">规则ID列表</param>
        public virtual void DeleteWaveRuleData(List<double> ruleIdList)
        {
            // All listed rules are checked and deleted in one scope, so either the whole batch
            // goes or none of it does.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                var delWaveRuleList = GetWaveRules(ruleIdList);

                // A single rule that is not Disable blocks the whole batch; the message joins the
                // codes of every such rule with commas.
                if (delWaveRuleList.Any(p => p.State != WaveRuleState.Disable))
                    throw new ValidationException("波次规则编码:{0}状态不是禁用不能删除!"
                        .L10nFormat(string.Join(",", delWaveRuleList.Where(p => p.State != WaveRuleState.Disable).Select(p => p.Code).ToList())));

                // Rules are only marked Deleted here; the Save call below writes the change.
                delWaveRuleList.ForEach(p => { p.PersistenceStatus = PersistenceStatus.Deleted; });

                RepositoryFactory.Save(delWaveRuleList);
                tran.Complete();
            }
        }

        /// <summary>
        /// 筛选发运单
        /// </summary>
        /// <param name="shippingOrders">发运单</param>
        /// <param name="selOrder">筛选规则</param>
        /// <returns></returns>
        private List<ShippingOrder> SelectShippingOrderDatas(List<ShippingOrder> shippingOrders, WaveRuleSelOrder selOrder)
        {
            // A null selection yields no orders; after this, the stages run in a fixed order and
            // each works on the previous stage's output.
            if (selOrder == null) return new List<ShippingOrder>();
            //筛选基础条件
            shippingOrders = this.SelectBaseCondition(shippingOrders, selOrder);
            //筛选规则条件
            shippingOrders = this.SelectRuleCondition(shippingOrders, selOrder);
            //筛选订单限制
            shippingOrders = this.SelectOrderLimitCondition(shippingOrders, selOrder);
            //筛选重量体积
            shippingOrders = this.SelectWeightAndVolumeLimitCondition(shippingOrders, selOrder);
            //筛选日期
            shippingOrders = this.SelectDayLimitCondition(shippingOrders, selOrder);

            //筛选所含订单编号
            if (!selOrder.OrderNo.IsNullOrEmpty())
            {
                var tmpShippingOrderList = new List<ShippingOrder>();
                // An order stays only if every one of its lines carries exactly this order number;
                // an order with no lines passes, since All is true on an empty set.
                tmpShippingOrderList.AddRange(shippingOrders.Where(o => o.ShippingOrderDetailList.All(d=>d.OrderNo == selOrder.OrderNo)));
                shippingOrders = tmpShippingOrderList;
            }

            //筛选所含货品
            if (!selOrder.Items.IsNullOrEmpty())
            {
                var tmpShippingOrderList = new List<ShippingOrder>();
                // Items is split on commas and compared as text with each line's ItemId; the order
                // must contain every listed item and may contain others. Example: "5,7" keeps an
                // order with items 5, 7 and 9 but drops one with items 5 and 9.
                var itemIdList = selOrder.Items.Split(',').ToList();
                shippingOrders.ForEach(o =>
                {
                    var oItemIdList = o.ShippingOrderDetailList.Select(c => c.ItemId.ToString()).ToList();
                    if (itemIdList.All(t => oItemIdList.Any(c => c == t)) == true)
                    {
                        tmpShippingOrderList.Add(o);
                    }
                });
                shippingOrders = tmpShippingOrderList;
            }

            //筛选不含序列号物料
            if (selOrder.IsNotSN)
            {
                var tmpShippingOrderList = new List<ShippingOrder>();
                // The controller is resolved once here and used for every order checked below.
                var itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();
                shippingOrders.ForEach(o =>
                {
                    var oItemIdList = o.ShippingOrderDetailList.Select(s => s.ItemId).Distinct().ToList();
                    // Stock data is read once per order and keyed by ItemId, so one stock row per
                    // item is expected.
                    var itemIsSNDic = itemExtCtl.GetItemStockData(oItemIdList).ToDictionary(p => p.ItemId, p => p.IsSerialNumber);
                    // A null IsSerialNumber counts as not serial, and items with no stock row are
                    // not counted; the order is kept only if none of its items is serial.
                    if (itemIsSNDic.Any(p => p.Value.GetValueOrDefault()) == false) tmpShippingOrderList.Add(o);
                });
                shippingOrders = tmpShippingOrderList;
            }

            return shippingOrders; 
        }

        /// <summary>
        /// 发运筛选基础条件
        /// </summary>
        /// <param name="shippingOrders">发运单集合</param>
        /// <param name="selOrder">筛选条件</param>
        /// <returns></returns>
        private List<ShippingOrder> SelectBaseCondition(List<ShippingOrder> shippingOrders, WaveRuleSelOrder selOrder)
        {
            // Each condition narrows the list only when it is set; unset conditions leave it as it
            // is.
            var tmpShippingOrderList = new List<ShippingOrder>();
            //客户
            if (selOrder.CustomerId.HasValue)
            {
                shippingOrders = shippingOrders.Where(o => o.CustomerId == selOrder.CustomerId.Value).ToList();
            }
            //公司
            if (selOrder.EnterpriseId.HasValue)
            {
                shippingOrders = shippingOrders.Where(o => o.EnterpriseId == selOrder.EnterpriseId.Value).ToList();
            }
            //发运类型
            if (selOrder.OrderType.HasValue)
            {
                shippingOrders = shippingOrders.Where(o => o.OrderType == selOrder.OrderType.Value).ToList();
            }
            //发运事务类型
            if (selOrder.TransactionId.HasValue)
            {
                shippingOrders = shippingOrders.Where(o => o.TransactionId == selOrder.TransactionId.Value).ToList();
            }
            //承运公司
            if (!selOrder.TransportCompany.IsNullOrEmpty())
            {
                shippingOrders = shippingOrders.Where(o => o.TransportCompany == selOrder.TransportCompany).ToList();
            }
            //优先级
            if (selOrder.PriorityType.HasValue)
            {
                shippingOrders = shippingOrders.Where(o => o.PriorityType == selOrder.PriorityType.Value).ToList();
            }

            // The result is copied into a new list, so the caller never gets the list it passed
            // in.
            tmpShippingOrderList.AddRange(shippingOrders);

            return tmpShippingOrderList;
        }

        /// <summary>
        /// 发运筛选规则条件
        /// </summary>
        /// <param name="shippingOrders">发运单集合</param>
        /// <param name="selOrder">筛选条件</param>
        /// <returns></returns>
        private List<ShippingOrder> SelectRuleCondition(List<ShippingOrder> shippingOrders, WaveRuleSelOrder selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();
            //周转规则
            if (selOrder.TurnOverRuleId.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    // Every line must carry the turnover rule for the order to stay; an order with
                    // no lines passes.
                    if (so.ShippingOrderDetailList.All(d => d.TurnOverRuleId == selOrder.TurnOverRuleId.Value) == false)
                        continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }
            //分配规则
            if (selOrder.AssignRuleId.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    // Same all-lines test for the assignment rule, applied to the orders that
                    // passed the turnover step.
                    if (so.ShippingOrderDetailList.All(d => d.AssignRuleId == selOrder.AssignRuleId.Value) == false)
                        continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }

            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// 发运筛选订单限制条件
        /// </summary>
        /// <param name="shippingOrders">发运单集合</param>
        /// <param name="selOrder">筛选条件</param>
        /// <returns></returns>
        private List<ShippingOrder> SelectOrderLimitCondition(List<ShippingOrder> shippingOrders, WaveRuleSelOrder selOrder)
        {
            // Lower and upper bounds are inclusive on both line count and quantity, and each bound
            // applies only when it is set.
            var tmpShippingOrderList = new List<ShippingOrder>();
            //订单行下限
            if (selOrder.LineLowLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    // Line count is the number of detail lines, not distinct items; an order
                    // exactly at the lower limit stays.
                    if (so.ShippingOrderDetailList.Count < selOrder.LineLowLimit.Value) continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }
            //订单行上限
            if (selOrder.LineUpLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    if (so.ShippingOrderDetailList.Count > selOrder.LineUpLimit.Value)
                        continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }
            //订单数量下限
            if (selOrder.QtyLowLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    // Quantity is the sum of ExpectQty over all lines. Example: lines of 3 and 4
                    // make 7, which passes a lower limit of 5 and an upper limit of 7.
                    if (so.ShippingOrderDetailList.Sum(s=>s.ExpectQty) >= selOrder.QtyLowLimit.Value)
                    {
                        shippingOrderDatas.Add(so);
                    }
                }
                shippingOrders = shippingOrderDatas;
            }
            //订单数量上限
            if (selOrder.QtyUpLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    if (so.ShippingOrderDetailList.Sum(s=>s.ExpectQty) <= selOrder.QtyUpLimit.Value)
                    {
                        shippingOrderDatas.Add(so);
                    }
                }
                shippingOrders = shippingOrderDatas;
            }

            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// 发运筛选重量体积条件
        /// </summary>
        /// <param name="shippingOrders">发运单集合</param>
        /// <param name="selOrder">筛选条件</param>
        /// <returns></returns>
        private List<ShippingOrder> SelectWeightAndVolumeLimitCondition(List<ShippingOrder> shippingOrders, WaveRuleSelOrder selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();

            // Item ids from all orders are collected once, so package rules and details are loaded
            // once and reused for every order below.
            var itemIds = shippingOrders.SelectMany(p => p.ShippingOrderDetailList.Select(q => q.ItemId).Distinct().ToList()).Distinct().ToList();
            // Each item's default package rule is fetched, and its master-unit detail below
            // supplies per-unit weight and volume.
            var itemPkgRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemIds(itemIds);
            var itemPkgRuleIds = itemPkgRules.Select(p => p.Id).ToList();
            var itemPackageRuleMasterDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(itemPkgRuleIds);

            //重量下限
            if (selOrder.WeightLowLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    var sumWeight = this.GetSumWeight(itemPkgRules, itemPackageRuleMasterDtls, so.ShippingOrderDetailList);
                    // Weight limits are compared with the computed sum as they stand; the volume
                    // limits below are scaled first.
                    if (sumWeight < selOrder.WeightLowLimit.Value) continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }
            //重量上限
            if (selOrder.WeightUpLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    var sumWeight = this.GetSumWeight(itemPkgRules, itemPackageRuleMasterDtls, so.ShippingOrderDetailList);
                    if (sumWeight > selOrder.WeightUpLimit.Value) continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }
            //体积下限
            if (selOrder.VolumeLowLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    var sumVolume = this.GetSumVolume(itemPkgRules, itemPackageRuleMasterDtls, so.ShippingOrderDetailList);
                    // Volume limits are multiplied by 1,000,000 before the comparison. Example: a
                    // lower limit of 2 keeps orders whose summed volume is at least 2,000,000.
                    if (sumVolume < selOrder.VolumeLowLimit.Value * 1000000) continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }
            //体积上限
            if (selOrder.VolumeUpLimit.HasValue)
            {
                var shippingOrderDatas = new List<ShippingOrder>();
                foreach (var so in shippingOrders)
                {
                    var sumVolume = this.GetSumVolume(itemPkgRules, itemPackageRuleMasterDtls, so.ShippingOrderDetailList);
                    // Upper volume bound, scaled the same way and inclusive.
                    if (sumVolume > selOrder.VolumeUpLimit.Value * 1000000) continue;
                    shippingOrderDatas.Add(so);
                }
                shippingOrders = shippingOrderDatas;
            }

            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// For each package rule, the first master-unit detail with that rule's id is taken, and
        /// the order's ExpectQty for the rule's item is multiplied by that detail's Weight.
        /// Example: lines of 3 and 2 units of an item weighing 1.5 add 7.5. Items without a rule or
        /// detail add nothing.
        /// </summary>
        private decimal GetSumWeight(EntityList<ItemPackageRule> itemPkgRules, EntityList<ItemPackageRuleDetail> itemPkgRuleDtls, EntityList<ShippingOrderDetail> soDtls)
        {
            decimal sumWeight = 0;
            itemPkgRules.ForEach(i =>
            {
                var itemPkgDtl = itemPkgRuleDtls.FirstOrDefault(t => t.ItemPackageRuleId == i.Id);
                if (itemPkgDtl != null)
                {
                    sumWeight += soDtls.Where(p => p.ItemId == i.ItemId).Sum(s => s.ExpectQty) * itemPkgDtl.Weight;
                }
            });

            return sumWeight;
        }

        /// <summary>
        /// Same walk as GetSumWeight, but multiplies by the detail's Volume, still unscaled;
        /// callers scale the limits instead.
        /// </summary>
        private decimal GetSumVolume(EntityList<ItemPackageRule> itemPkgRules, EntityList<ItemPackageRuleDetail> itemPkgRuleDtls, EntityList<ShippingOrderDetail> soDtls)
        {
            decimal sumVolume = 0;
            itemPkgRules.ForEach(i =>
            {
                var itemPkgDtl = itemPkgRuleDtls.FirstOrDefault(t => t.ItemPackageRuleId == i.Id);
                if (itemPkgDtl != null)
                {
                    sumVolume += soDtls.Where(p => p.ItemId == i.ItemId).Sum(s => s.ExpectQty) * itemPkgDtl.Volume;
                }
            });

            return sumVolume;
        }

        /// <summary>
        /// 发运筛选日期限制条件
        /// </summary>
        /// <param name="shippingOrders">发运单集合</param>
        /// <param name="selOrder">筛选条件</param>
        /// <returns></returns>
        private List<ShippingOrder> SelectDayLimitCondition(List<ShippingOrder> shippingOrders, WaveRuleSelOrder selOrder)
        {
            // Day limits are offsets from today's midnight, so 0 means today, 1 tomorrow and a
            // negative value a past day.
            var tmpShippingOrderList = new List<ShippingOrder>();
            //要求发运日下限
            if (selOrder.DeliveryDayLowLimit.HasValue)
            {
                // A lower bound without a time starts at 00:00. Example: DeliveryDayLowLimit 1
                // with time 08:30 keeps orders due at or after 08:30 tomorrow.
                var tmpdt = System.DateTime.Now.Date.AddDays(selOrder.DeliveryDayLowLimit.Value);
                if (selOrder.DeliveryTimeLowLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.DeliveryTimeLowLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.DeliveryTimeLowLimit.Value.Minute);
                }
                // Orders without a delivery date are dropped whenever a delivery bound is set.
                shippingOrders = shippingOrders.Where(p =>
                    p.DeliveryDate.HasValue &&
                    p.DeliveryDate.GetValueOrDefault() >= tmpdt).ToList();
            }
            //要求发运日上限
            if (selOrder.DeliveryDayUpLimit.HasValue)
            {
                // An upper bound without a time is pushed to 23:59:59 so the whole day is
                // included. Example: DeliveryDayUpLimit 2 allows up to 23:59:59 on the day after
                // tomorrow.
                var tmpdt = System.DateTime.Now.Date.AddDays(selOrder.DeliveryDayUpLimit.Value);
                if (selOrder.DeliveryTimeUpLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.DeliveryTimeUpLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.DeliveryTimeUpLimit.Value.Minute);
                }
                else
                {
                    tmpdt = tmpdt.AddHours(23);
                    tmpdt = tmpdt.AddMinutes(59);
                    tmpdt = tmpdt.AddSeconds(59);
                }
                shippingOrders = shippingOrders.Where(p =>
                    p.DeliveryDate.HasValue &&
                    p.DeliveryDate.GetValueOrDefault() <= tmpdt).ToList();
            }
            //创建日下限
            if (selOrder.CreateDayLowLimit.HasValue)
            {
                // The creation-date bounds follow the same pattern, but CreateDate is compared
                // directly, with no missing-value check.
                var tmpdt = System.DateTime.Now.Date.AddDays(selOrder.CreateDayLowLimit.Value);
                if (selOrder.CreateTimeLowLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.CreateTimeLowLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.CreateTimeLowLimit.Value.Minute);
                }

                shippingOrders = shippingOrders.Where(p => p.CreateDate >= tmpdt).ToList();
            }
            //创建日上限
            if (selOrder.CreateDayUpLimit.HasValue)
            {
                // Upper creation bound; it also defaults to the end of the day when no time is
                // given.
                var tmpdt = System.DateTime.Now.Date.AddDays(selOrder.CreateDayUpLimit.Value);
                if (selOrder.CreateTimeUpLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.CreateTimeUpLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.CreateTimeUpLimit.Value.Minute);
                }
                else
                {
                    tmpdt = tmpdt.AddHours(23);
                    tmpdt = tmpdt.AddMinutes(59);
                    tmpdt = tmpdt.AddSeconds(59);
                }
                shippingOrders = shippingOrders.Where(p => p.CreateDate <= tmpdt).ToList();
            }

            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// /获取波次计划数据
        /// </summary>
        /// <param name="shippOrders"></param>
        /// <param name="ruleLimit"></param>
        /// <param name="runSettingData"></param>
        /// <param name="waveRuleDetail"></param>
        /// <returns></returns>
        private int GetWaveLimitDatas(List<ShippingOrder> shippOrders, WaveRuleLimit ruleLimit, WaveRuleRunSetting runSettingData, WaveRuleDetail waveRuleDetail)
        {
            // Counts plans across all groups; the loop below stops once this reaches
            // runSettingData.WaveQtyUpLimit.
            int createPlanQty = 0;//生成计划量
            string errorMsg = string.Empty;
            if (ruleLimit != null)
            {
                Dictionary<string, List<ShippingOrder>> dicGroupData = new Dictionary<string, List<ShippingOrder>>();
                //是否按出库单匹配 发运达到生成执行条件
                if (ruleLimit.IsMatch)
                {
                    // In match mode, only orders whose lines share exactly one distinct order
                    // number are grouped, keyed by that number followed by ShipperCode. Example:
                    // "A1" and "S2" give key "A1S2". Orders with zero or several numbers are
                    // dropped.
                    shippOrders.ForEach(o =>
                    {
                        // tmpList becomes the group's list only when the key is new; otherwise the
                        // order is appended to the existing group.
                        var tmpList = new List<ShippingOrder>();
                        var count = o.ShippingOrderDetailList.Select(p => p.OrderNo).Distinct().Count();
                        if (count == 1)
                        {
                            tmpList.Add(o);

                            var key = o.ShippingOrderDetailList.Select(p => p.OrderNo).Distinct().FirstOrDefault() + o.ShipperCode;
                            if (dicGroupData.ContainsKey(key))
                            {
                                dicGroupData[key].Add(o);
                            }
                            else
                            {
                                dicGroupData.Add(key, tmpList);
                            }
                        }
                    });
                }
                else
                {
                    // Without match mode, orders are grouped by shipper code alone.
                    dicGroupData = shippOrders.GroupBy(p => p.ShipperCode)
                                          .ToDictionary(p => p.Key, p => p.ToList());

                }
                // Each group's key is passed on as the shipper code, so in match mode
                // CreateWavePlan receives the combined order-number-and-shipper key.
                dicGroupData.ForEach(p =>
                {
                    string shipperCode = p.Key;
                    List<ShippingOrder> shippOrderList = p.Value;

                    // Ids of the orders the solver picks for the current plan.
                    var waveShippingNo = new List<double>();
                    //循环计算 波次计划是否符合要求
                    for (int planQty = 1; planQty <= runSettingData.WaveQtyUpLimit; planQty++)
                    {
                        //达到或超过生成数量
                        if (createPlanQty >= runSettingData.WaveQtyUpLimit)
                            return;
                        //发运单数量不足发运单数量下限时break
                        if (shippOrderList.Count < ruleLimit.ShippOrderQtyLowLimt)
                            return;
                        //波次计划汇总量大于行上限需要求解 
                        if (shippOrderList.Count > ruleLimit.WaveStandardOrderNum)
                        {
                            // A group larger than WaveStandardOrderNum goes to the solver. Its
                            // chosen ids form one plan and are removed from the group, and the
                            // loop repeats on the rest; an empty choice ends this group. A return
                            // inside this lambda ends only the current group, and the next group
                            // still runs.
                            waveShippingNo = AppRuntime.Service.Resolve<WavePlanSolverController>().WavePlanSolvers<WaveRuleLimit>(ruleLimit, shippOrderList);
                            if (waveShippingNo.Count > 0)
                            {
                                AppRuntime.Service.Resolve<WavePlanController>().CreateWavePlan(waveShippingNo, ruleLimit.WaveRuleId, waveRuleDetail.Id, shipperCode);
                                shippOrderList = shippOrderList.Where(c => !waveShippingNo.Contains(c.Id)).ToList();
                                createPlanQty += 1;
                            }
                            else return;
                        }
                        else
                        {

                            // A group at or under WaveStandardOrderNum is checked as a whole.
                            // GetRuleLimitDatas creates the plan itself when every limit holds, so
                            // an empty message here means a plan was made; either way the group
                            // ends.
                            errorMsg = GetRuleLimitDatas(shippOrderList, ruleLimit, waveRuleDetail, shipperCode);

                            if (errorMsg.IsNullOrEmpty())
                                createPlanQty += 1;

                            return;
                        }

                    }
                });

            }

            // Returns the total number of plans created, which ExecuteWaveRule treats as failure
            // when it is 0.
            return createPlanQty;
        }

        /// <summary>
        /// 获取波次限制数据
        /// </summary>
        /// <param name="shippOrders"></param>
        /// <param name="ruleLimit"></param>
        /// <param name="waveRuleDetail"></param>
        /// <returns></returns>
        private String GetRuleLimitDatas(List<ShippingOrder> shippOrders, WaveRuleLimit ruleLimit, WaveRuleDetail waveRuleDetail, string ShipperCode="")
        {
            string errorMsg = string.Empty;
            int lineNoSum = 0;
            decimal qtySum = 0;
            decimal weightSum = 0;
            decimal volumeSum = 0;
            // Sum over all orders of each order's distinct item count; it is the numerator of the
            // overlap ratio below.
            long sumDiffValue = 0; //明细物料总值

            // Package data is loaded once for the whole group; the loop then adds up lines,
            // quantity, weight and volume across all orders.
            var itemIds = shippOrders.SelectMany(p => p.ShippingOrderDetailList.Select(q => q.ItemId).Distinct().ToList()).Distinct().ToList();
            var itemPkgRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemIds(itemIds);
            var itemPkgRuleIds = itemPkgRules.Select(p => p.Id).ToList();
            var itemPackageRuleMasterDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(itemPkgRuleIds);
            shippOrders.ForEach(p =>
            {
                sumDiffValue += p.ShippingOrderDetailList.Select(d => d.ItemId).Distinct().Count();
                lineNoSum += p.ShippingOrderDetailList.Count();
                qtySum += p.ShippingOrderDetailList.Sum(s => s.ExpectQty);
                weightSum += this.GetSumWeight(itemPkgRules, itemPackageRuleMasterDtls, p.ShippingOrderDetailList);//重量汇总
                volumeSum += this.GetSumVolume(itemPkgRules, itemPackageRuleMasterDtls, p.ShippingOrderDetailList);//体积汇总
            });

            if (ruleLimit != null)
            {
                // Each failed check overwrites errorMsg, so when several limits fail only the
                // message of the last failed check is returned.
                if (ruleLimit.LineLowLimit.HasValue && lineNoSum < ruleLimit.LineLowLimit.Value)
                {
                    errorMsg = "所选发运单明细行数:[{0}]小于订单行下限:[{1}]".L10nFormat(lineNoSum, ruleLimit.LineLowLimit.Value);
                }
                if (ruleLimit.LineUpLimit.HasValue && lineNoSum > ruleLimit.LineUpLimit.Value)
                {
                    errorMsg = "所选发运单明细行数:[{0}]大于订单行上限:[{1}]".L10nFormat(lineNoSum, ruleLimit.LineUpLimit.Value);
                }
                if (ruleLimit.QtyLowLimit.HasValue && qtySum < ruleLimit.QtyLowLimit.Value)
                {
                    errorMsg = "所选发运单明细行汇总订货数:[{0}]小于订货数下限:[{1}]".L10nFormat(qtySum, ruleLimit.QtyLowLimit.Value);
                }
                if (ruleLimit.QtyUpLimit.HasValue && qtySum > ruleLimit.QtyUpLimit.Value)
                {
                    errorMsg = "所选发运单明细行汇总订货数:[{0}]大于订货数上限:[{1}]".L10nFormat(qtySum, ruleLimit.QtyUpLimit.Value);
                }
                if (ruleLimit.WeightLowLimit.HasValue && weightSum < ruleLimit.WeightLowLimit.Value)
                {
                    errorMsg = "所选发运单明细行汇总订货重量:[{0}]小于重量下限:[{1}]".L10nFormat(weightSum, ruleLimit.WeightLowLimit.Value);
                }
                if (ruleLimit.WeightUpLimit.HasValue && weightSum > ruleLimit.WeightUpLimit.Value)
                {
                    errorMsg = "所选发运单明细行汇总订货重量:[{0}]大于重量上限:[{1}]".L10nFormat(weightSum, ruleLimit.WeightUpLimit.Value);
                }
                // Volume limits are scaled by 1,000,000 as in the filter stage, but the messages
                // show the unscaled limit next to the raw sum.
                if (ruleLimit.VolumeLowLimit.HasValue && volumeSum < ruleLimit.VolumeLowLimit.Value * 1000000)
                {
                    errorMsg = "所选发运单明细行汇总订货体积:[{0}]小于体积下限:[{1}]".L10nFormat(volumeSum, ruleLimit.VolumeLowLimit.Value);
                }
                if (ruleLimit.VolumeUpLimit.HasValue && volumeSum > ruleLimit.VolumeUpLimit.Value * 1000000)
                {
                    errorMsg = "所选发运单明细行汇总订货体积:[{0}]大于体积上限:[{1}]".L10nFormat(volumeSum, ruleLimit.VolumeUpLimit.Value);
                }
                // Distinct items across the whole group.
                int itemCount = itemIds.Distinct().Count();//物料种类
                decimal redundancy = 0;//物料重合度
                if (itemCount > 0)
                {
                    // Example: two orders with items {A,B} and {A,C} give 4 / 3 / 2 × 100 ≈ 66.67.
                    // It reaches 100 only when every order holds all of the group's items.
                    redundancy = ((decimal)sumDiffValue / itemCount / shippOrders.Count) * 100;//明细行中不同物料的数量/（订单中包含的物料种类的数量/发运单数量）*100
                }
                // With no items, redundancy stays 0 and fails any positive Redundancy limit.
                if (redundancy < ruleLimit.Redundancy)
                {
                    errorMsg = "所选发运单明细行物料重合度:[{0}]小于物料重合度下限:[{1}]".L10nFormat(redundancy.ToString("0.00"), ruleLimit.Redundancy);
                }
                if (errorMsg.IsNullOrEmpty())
                {
                    //生成波次计划
                    var soIdList = shippOrders.Select(p => p.Id).ToList();
                    // The plan is created with every order in the group, and only when no check
                    // failed.
                    AppRuntime.Service.Resolve<WavePlanController>().CreateWavePlan(soIdList, ruleLimit.WaveRuleId, waveRuleDetail.Id,ShipperCode);
                }
            }

            return errorMsg;
        }
    }
}
