/*
 * Decides where and how much to refill warehouse picking locations, and serves the data behind
 * that. It reads replenishment rules, their item lines and settings, and links those lines to item
 * in/out limits. A rule run goes ReplenishRuleRun → SetReplenishRunData → ReplenishRuleRunItem,
 * which calls ConfirmTargetLocation, then GetPreStoreQty, then GetFinalReplenishQty. Each item
 * line with a non-zero quantity becomes a replenish plan. GetReplenishPlanDetailViewModels runs
 * the same three steps from item in/out limits to build preview rows without creating plans.
 * Within one run or preview, a dictionary keyed by pick process type caches candidate locations,
 * and the plan details are loaded once and reused for every item.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using LotLpnOnhandState = CYVIVO.Inventory.Onhands.OnhandState;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货规则[领域服务]
    /// </summary>
    public class ReplenishRuleController : DomainController
    {
        /// <summary>
        /// 获取补货规则
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<ReplenishRule> GetReplenishRules(List<double> ids)
        {
            // Returns the rules whose Id is in the list; ids that match nothing are simply absent
            // from the result.
            return this.Query<ReplenishRule>().Where(p => ids.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 按查询条件获取补货规则
        /// </summary>
        public virtual EntityList<ReplenishRule> GetReplenishRules(ReplenishRuleCriteria criteria)
        {
            // Each filter below is applied only when its criterion is filled in, and a WarehouseId
            // of zero or less means any warehouse.
            var query = this.Query<ReplenishRule>();
            if (!string.IsNullOrEmpty(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.WarehouseId > 0) query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.State.HasValue)
            {
                // The criteria enum is mapped onto the entity's own state enum before comparing.
                var state = criteria.State.Value == CriteriaState.Enable ? State.Enable : State.Disable;
                query.Where(p => p.State == state);
            }
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 物料在补货物料行上
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                // The item code is stored on the rule's item lines, not on the rule, so matching
                // lines are loaded first and reduced to distinct rule ids. The rule query is then
                // limited to those ids.
                var ruleIds = this.Query<ReplenishItem>().Where(p => p.Item.Code.Contains(criteria.ItemCode)).ToList()
                    .Select(p => p.ReplenishRuleId).Distinct().ToList();
                query.Where(p => ruleIds.Contains(p.Id));
            }
            query.OrderBy(criteria.OrderInfoList);
            // Sorting and paging come from the criteria, and view properties are eager loaded for
            // display.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取补货规则（执行任务）
        /// </summary>
        public virtual EntityList<ReplenishRule> GetReplenishRulesForJob()
        {
            // Only enabled rules are returned for the job, sorted by LastTime and Priority,
            // unpaged and with view properties loaded. ReplenishRuleRun stamps LastTime after each
            // run.
            return this.Query<ReplenishRule>().Where(p => p.State == State.Enabled).OrderBy(p => p.LastTime).OrderBy(p => p.Priority).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取补货规则编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetReplenishRuleCode()
        {
            // The code comes from the number rule configured for ReplenishRule. A missing config,
            // or a config with no barcode rule, stops with a ValidationException.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(ReplenishRule));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到补货规则编码生成规则,请检查规则配置".L10N());
            // Only the first generated segment is used; if none is generated the result is null.
            var bacodeRule = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id).FirstOrDefault();
            return bacodeRule;
        }

        /// <summary>
        /// 删除补货明细
        /// </summary>
        /// <param name="ids"></param>
        public virtual void DeleteReplenishItem(List<double> ids)
        {
            // Deletes the lines directly in the database by Id, without loading them first.
            DB.Delete<ReplenishItem>().Where(p => ids.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 获取补货明细
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        public virtual EntityList<ReplenishItem> GetReplenishItems(double ruleId)
        {
            // Only lines with IsRun false are returned, so these are the lines a rule run will
            // process.
            return this.Query<ReplenishItem>().Where(p => p.ReplenishRuleId == ruleId && p.IsRun == false).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取补货明细（根据物料Id和额外属性）
        /// </summary>
        /// <param name="ruleId">规则Id</param>
        /// <param name="itemId">物料Id</param>
        /// <param name="itemExtProp">额外物料属性</param>
        /// <returns></returns>
        public virtual ReplenishItem CheckReplenishItems(double ruleId, double itemId, string itemExtProp)
        {
            // Looks for an existing line of the rule with this item and extra property, for
            // example to detect a duplicate. It returns null when there is none and the first
            // match otherwise.
            return this.Query<ReplenishItem>().Where(p => p.ReplenishRuleId == ruleId && p.ItemId == itemId && p.ItemExtProp == itemExtProp).FirstOrDefault();
        }

        #region 补货设置

        /// <summary>
        /// 获取补货设置
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        public virtual ReplenishSetting GetReplenishSetting(double ruleId)
        {
            // Each rule is expected to have at most one setting; the first match is returned, or
            // null.
            return this.Query<ReplenishSetting>().Where(p => p.ReplenishRuleId == ruleId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 补货运行设置

        /// <summary>
        /// 获取补货运行设置
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        public virtual ReplenishRunSetting GetReplenishRunSetting(double ruleId)
        {
            return this.Query<ReplenishRunSetting>().Where(p => p.ReplenishRuleId == ruleId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取补货运行设置List
        /// </summary>
        /// <param name="ruleIdList"></param>
        /// <returns></returns>
        public virtual EntityList<ReplenishRunSetting> GetReplenishRunSettingList(List<double> ruleIdList)
        {
            // SplitContains passes groups of the given rule ids to the lambda, and each group is
            // queried for its run settings.
            return ruleIdList.SplitContains((ruleIds) =>
            {
                var qy = this.Query<ReplenishRunSetting>().Where(p => ruleIds.Contains(p.ReplenishRuleId));
                return qy.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        #endregion

        #region 补货规则运行

        /// <summary>
        /// Runs one rule over all its unrun item lines and returns the item failures as text, one
        /// line per item; an empty string means no item reported an error.
        /// </summary>
        public virtual string ReplenishRuleRun(ReplenishRule rule)
        {
            string rst = string.Empty;

            // A rule with no unrun item lines is rejected before any location or plan data is
            // loaded.
            var items = AppRuntime.Service.Resolve<ReplenishRuleController>().GetReplenishItems(rule.Id);
            if (items.Count == 0)
            {
                throw new ValidationException("当前补货规则没有适用物料".L10N());
            }
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var controller = AppRuntime.Service.Resolve<ReplenishPlanController>();

            var storageLocations = warehouseController.GetEnableNotPickStorageLocations(rule.WarehouseId);
            // Shared with ConfirmTargetLocation for every item in this run, so the candidate
            // locations for each pick process type are fetched only once.
            var dic = new Dictionary<PickProcessType, EntityList<StorageLocation>>();
            //获取补货的明细数据
            var planDetail = controller.GetReplenishPlanDetailsForRuleRun(rule.WarehouseId);
            // Item lines not marked IsReplenish take their values from this rule-level setting, so
            // such lines need it to exist.
            var replenishSetting = GetReplenishSetting(rule.Id);

            //生成的补货计划的Id列表
            List<double> planIds = new List<double>();
            // Failures are handled per item: a message is collected and the loop goes on with the
            // next item.
            items.ForEach(p =>
            {
                string errMsg = string.Empty;
                ReplenishRunData runData = SetReplenishRunData(rule.WarehouseId, p, replenishSetting);
                var rstTuple = ReplenishRuleRunItem(runData, planDetail, storageLocations, dic, false, out errMsg);

                // Messages are joined with CRLF; for example, two failing items give two lines,
                // each naming the item code.
                if (errMsg.IsNotEmpty())
                {
                    if (rst.IsNotEmpty()) rst += "\r\n";
                    rst += ("执行物料[{0}]失败：" + errMsg).L10nFormat(p.ItemCode);
                }
                // A null tuple means no target location was found. A zero quantity means the
                // quantity step returned 0 with a message. In both cases no plan is created.
                if (rstTuple != null)
                {
                    if (rstTuple.Item2 != 0)
                    {
                        var location = rstTuple.Item1;
                        var replenQty = rstTuple.Item2;
                        var id = controller.CreateReplenishPlan(runData, rule, p.ItemId, location.Id, replenQty, false);
                        if (id > 0) planIds.Add(id);
                    }
                }
            });

            // Auto-run rules go on to run and release the new plans. Any exception from those two
            // calls is discarded, so the rule's LastTime is still saved.
            if (rule.IsAutoRun)
            {
                if (planIds.Count > 0)
                {
                    try
                    {
                        controller.RunReplenishPlanData(planIds);
                        controller.ReleaseReplenishPlan(planIds);
                    }
                    catch { }
                }
            }
            // Stamped on every finished run, even when no plan was created.
            rule.LastTime = DateTime.Now;
            Domain.RepositoryFactory.Save(rule);
            return rst;
        }

        /// <summary>
        /// Builds the run parameters for one item line. IsReplenish picks whether they come from
        /// the line's own limit values or from the rule-level setting.
        /// </summary>
        private ReplenishRunData SetReplenishRunData(double warehouseId, ReplenishItem p, ReplenishSetting replenishSetting)
        {
            var data = new ReplenishRunData();
            data.WarehouseId = warehouseId;
            data.ItemId = p.ItemId;

            // On the line path, PickLocType is read with .Value, so a line marked IsReplenish with
            // no PickLocType throws.
            data.PickLocType = p.IsReplenish ? p.PickLocType.Value : replenishSetting.PickLocType;
            data.PickProcessType = p.IsReplenish ? p.PickProcessType : replenishSetting.PickProcessType;
            data.FixTargetLocationId = p.IsReplenish ? p.FiexdPickingLocationId : replenishSetting.StorageLocationId;
            data.IsAlotInvInOperation = p.IsReplenish ? p.IsAlotInvInOperation : replenishSetting.IsAlotInvInOperation;

            if (p.IsReplenish)
            {
                data.ReplenishBasis = p.ReplenishBasis;
                data.PickLocQtyUpLimit = p.PickLocPkgQtyUpLimit;
                data.ItemExtProp = p.ItemIOLimitItemExtProp;

                // Line limits are counts of packages, and a package unit name is required before
                // converting to base units. For example, a low limit of 2 packages with
                // PackDetailQty 12 gives 24.
                if (p.PickLocPkgQtyLowLimit != null)
                {
                    if (String.IsNullOrEmpty(p.ItemPackageRuleDetailUnitName))
                        throw new ValidationException("物料收发控制补货包装单位不能为空！".L10N());
                    //注意：此处物料收发控制上限下限为包装数量，所以要乘以物料包装属性的笛卡尔数
                    data.PickLocQtyLowLimit = p.PickLocPkgQtyLowLimit * p.PackDetailQty;
                }
                else
                {
                    // With no low limit, the limit is 0, so an Output-basis line refills only when
                    // expected stock is 0 or below.
                    data.PickLocQtyLowLimit = 0;
                }

                // When the upper limit is null it stays null from the assignment above, and the
                // Output basis then gives an error message for the item.
                if (p.PickLocPkgQtyUpLimit != null)
                {
                    if (String.IsNullOrEmpty(p.ItemPackageRuleDetailUnitName))
                        throw new ValidationException("物料收发控制补货包装单位不能为空！".L10N());
                    //注意：此处物料收发控制上限下限为包装数量，所以要乘以物料包装属性的笛卡尔数
                    data.PickLocQtyUpLimit = p.PickLocPkgQtyUpLimit * p.PackDetailQty;
                }

                // The minimum refill is also given in packages and is converted the same way; when
                // none is set it is 0.
                data.MinReplenishQty = p.MinReplenishQty == null ? 0 : p.MinReplenishQty.Value * p.PackDetailQty;
                data.IsEnableReplenByWarehouse = p.IsEnableReplenByWarehouse;
                data.AllotWarehouseId = p.ReplenishWarehouseId;
                data.AllotOrderType = p.OrderType;
            }
            else
            {
                // Rule-level limits and minimum are used as stored, with no package conversion.
                data.ReplenishBasis = replenishSetting.ReplenishBasis;
                data.PickLocQtyLowLimit = replenishSetting.PickLocQtyLowLimit;
                data.PickLocQtyUpLimit = replenishSetting.PickLocQtyUpLimit;
                data.MinReplenishQty = replenishSetting.MinReplenishQty == null ? 0 : replenishSetting.MinReplenishQty.Value;
                data.IsEnableReplenByWarehouse = replenishSetting.IsEnableReplenByWarehouse;
                data.AllotWarehouseId = replenishSetting.WarehouseId;
                data.AllotOrderType = replenishSetting.OrderType;
            }

            return data;
        }

        /// <summary>
        /// 补货规则行执行
        /// </summary>
        /// <param name="runParam">补货规则明细运行相关数据</param>
        /// <param name="IsApp">是否是APP</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>Tuple<StorageLocation, decimal></returns>
        public virtual Tuple<StorageLocation, decimal> ReplenishRuleRunItem(ReplenishRunData runParam,
            EntityList<ReplenishPlanDetail> planDetail, EntityList<StorageLocation> storageLocations,
            Dictionary<PickProcessType, EntityList<StorageLocation>> dic, bool IsApp, out string errMsg)
        {
            // These sums are needed only by the preview view model; a rule run discards them.
            decimal sumAvailableQty = 0, sumAllottedQty = 0;
            // A null location ends the item with the message set by ConfirmTargetLocation. The
            // message is then replaced by the quantity step's message.
            var location = this.ConfirmTargetLocation(runParam.WarehouseId, runParam.ItemId, runParam.PickLocType, runParam.PickProcessType
                , runParam.FixTargetLocationId, dic, out errMsg);
            if (location == null) return null;
            // Expected stock is what the pick location will hold: on-hand quantity plus
            // replenishment already planned or moving for this item and extra property.
            var prestoreQty = GetPreStoreQty(runParam.ItemId, runParam.IsAlotInvInOperation, planDetail, runParam.WarehouseId,
                runParam.ItemExtProp, runParam.AllotOrderType, out sumAvailableQty, out sumAllottedQty);
            decimal needQty = 0;
            var replenishQty = GetFinalReplenishQty(runParam.WarehouseId, runParam.ReplenishBasis,
                runParam.ItemId, runParam.PickLocQtyLowLimit, runParam.PickLocQtyUpLimit, prestoreQty
                , runParam.MinReplenishQty, runParam.ItemExtProp, out needQty, out errMsg);

            // The quantity may be 0 with errMsg set; the caller treats 0 as "no plan".
            return Tuple.Create(location, replenishQty);
        }

        /// <summary>
        /// 获取补货明细数据
        /// </summary>
        /// <param name="itemIOLimits"></param>
        /// <returns></returns>
        public virtual EntityList<ReplenishPlanDetailViewModel> GetReplenishPlanDetailViewModels(EntityList<ItemIOLimit> itemIOLimits)
        {
            // Preview rows are computed from item in/out limits, using the same location, expected
            // stock and quantity steps as a rule run.
            if (itemIOLimits.Count == 0) return new EntityList<ReplenishPlanDetailViewModel>();
            // The first limit's warehouse is used for location lookup and plan details for every
            // row. WarehouseId is read with .Value, so a null there throws.
            var warehouseId = itemIOLimits.FirstOrDefault().WarehouseId.Value;
            var dic = new Dictionary<PickProcessType, EntityList<StorageLocation>>();
            //获取补货的明细数据
            var planDetail = AppRuntime.Service.Resolve<ReplenishPlanController>().GetReplenishPlanDetailsForRuleRun(warehouseId);
            var rst = new EntityList<ReplenishPlanDetailViewModel>();
            itemIOLimits.ForEach(p =>
            {
                var model = new ReplenishPlanDetailViewModel();
                SetReplenishPlanDetailViewModel(model, p);

                var limit = p;
                //包装换算数量，未维护时按1计算
                decimal packDetailQty = 1;
                // A pack quantity of zero or less counts as 1. For example, a low limit of 3
                // packages with PackDetailQty 0 gives 3.
                if (limit.PackDetailQty > 0) packDetailQty = limit.PackDetailQty;
                //物料收发控制上限下限为包装数量，需乘以包装换算数量
                decimal? pickLocQtyLowLimit = limit.PickLocPkgQtyLowLimit.HasValue ? limit.PickLocPkgQtyLowLimit * packDetailQty : 0;
                // Unlike SetReplenishRunData, no package unit name is required here. A null upper
                // limit stays null, and the Output basis then reports it in the quantity step.
                decimal? pickLocQtyUpLimit = limit.PickLocPkgQtyUpLimit * packDetailQty;
                decimal minReplenishQty = limit.MinReplenishQty == null ? 0 : limit.MinReplenishQty.Value * packDetailQty;

                string errMsg = string.Empty;
                // The same cache is reused for all limits in this call, shared by limits with the
                // same pick process type.
                var location = this.ConfirmTargetLocation(warehouseId, p.ItemId, limit.PickLocType, limit.PickProcessType
                    , limit.FiexdPickingLocationId, dic, out errMsg);
                // When no target location is found, that limit gets no preview row and its message
                // is dropped.
                if (location == null) return;
                decimal sumAvailableQty = 0, sumAllottedQty = 0;
                //预期可用量
                var prestoreQty = GetPreStoreQty(p.ItemId, limit.IsAlotInvInOperation, planDetail, warehouseId,
                    p.ItemExtProp, p.OrderType, out sumAvailableQty, out sumAllottedQty);
                decimal requireQty = 0;
                // The quantity step uses each limit's own warehouse, while location and expected
                // stock above use the first limit's warehouse.
                var mustReplenQty = GetFinalReplenishQty(p.WarehouseId.Value, limit.ReplenishBasis,
                    p.ItemId, pickLocQtyLowLimit, pickLocQtyUpLimit, prestoreQty
                    , minReplenishQty, p.ItemExtProp, out requireQty, out errMsg);

                //补货明细视图的目标库位
                model.TargetStorageLocationId = location.Id;
                model.TargetStorageLocationName = location.Name;

                //补货明细视图的需求数量
                model.RequireQty = requireQty;
                //补货明细视图的补货数量
                model.ReplenishQty = mustReplenQty;

                //拣货库位可用量
                model.PickLocAvailableQty = sumAvailableQty;
                //拣货库位已分量
                model.PickLocAllottedQty = sumAllottedQty;

                //物料额外属性
                model.ItemExtProp = p.ItemExtProp;
                //物料额外属性名称
                model.ItemExtPropName = p.ItemExtPropName;

                rst.Add(model);
            });
            return rst;
        }

        private void SetReplenishPlanDetailViewModel(ReplenishPlanDetailViewModel model, ItemIOLimit limit)
        {
            model.ItemId = limit.ItemId;
            model.ItemCode = limit.ItemCode;
            model.ItemName = limit.ItemName;
            model.ItemSpec = limit.ItemSpec;
            model.ItemType = limit.ItemType;
            model.UnitName = limit.UnitName;

            //出入库控制
            model.PickLocType = limit.PickLocType;

            model.FiexdPickingLocationId = limit.FiexdPickingLocationId;
            model.FixPickLocName = limit.FixPickLocName;
            model.PickProcessType = limit.PickProcessType;
            model.ReplenishBasis = limit.ReplenishBasis;
            model.IsAlotInvInOperation = limit.IsAlotInvInOperation;
            model.MinReplenishQty = limit.MinReplenishQty;
            model.PickLocPkgQtyLowLimit = limit.PickLocPkgQtyLowLimit;
            model.PickLocPkgQtyUpLimit = limit.PickLocPkgQtyUpLimit;
            model.PackageUnitName = limit.PackageUnitName;

            model.IsEnableReplenByWarehouse = limit.IsEnableReplenByWarehouse;

            model.IsReplenish = limit.IsReplenish;
            model.ReplenishWarehouseName = limit.ReplenishWarehouseName;
            model.OrderType = limit.OrderType; 
            model.TurnOverRuleId = limit.TurnOverRuleId;
            model.AssignRuleId = limit.AssignRuleId;
            model.ItemPackageRuleDetailId = limit.ItemPackageRuleDetailId;

            model.ItemExtProp = limit.ItemExtProp;
            model.ItemExtPropName = limit.ItemExtPropName;
            if (limit.ItemPackageRuleId.HasValue)
                model.ItemPackageRuleId = limit.ItemPackageRuleId.Value;
        }

        /// <summary>
        /// 确认目标库位
        /// </summary>
        /// <param name="wareHouseId"></param>
        /// <param name="itemId"></param>
        /// <param name="pickLocType"></param>
        /// <param name="pickProcessType"></param>
        /// <param name="fixTargetLocationId"></param>
        /// <param name="dic"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private StorageLocation ConfirmTargetLocation(double wareHouseId, double itemId, PickLocType pickLocType, PickProcessType? pickProcessType, double? fixTargetLocationId,
             Dictionary<PickProcessType, EntityList<StorageLocation>> dic, out string errMsg)
        {
            // Picks the target pick location for one item. For Dynamic pick locations it picks
            // from candidates; otherwise the location must be fixed. A null result comes with
            // errMsg, except when the dynamic candidate list is empty.
            EntityList<StorageLocation> storageLocations = null;
            errMsg = string.Empty;
            StorageLocation location = null;
            // For Dynamic, candidates are read from the cache by pick process type, or looked up
            // and added to the cache. With no process type, effective pick locations are fetched
            // on every call.
            if (pickLocType == PickLocType.Dynamic)
            {
                if (pickProcessType.HasValue)
                {
                    if (!dic.TryGetValue(pickProcessType.Value, out storageLocations))
                    {
                        storageLocations = AppRuntime.Service.Resolve<WarehouseController>().GetEnableNotPickStorageLocations(wareHouseId, pickProcessType.Value);
                        dic.Add(pickProcessType.Value, storageLocations);
                    }
                }
                else
                {
                    storageLocations = AppRuntime.Service.Resolve<WarehouseController>().GetEffectivePickLocations(wareHouseId, new List<string>());
                }
                StorageLocation lastAvaiableLoc = null;//第一个可用库位
                var locIds = storageLocations.Select(f => f.Id).Distinct().ToList();
                // Location-level on-hand records for all candidates decide whether any candidate
                // already holds stock.
                var locationOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLocOnhands(locIds);

                if (locationOnhands.Count > 0)
                {
                    // A candidate already holding available stock of this item (qty above zero)
                    // wins, so the item stays together in one location.
                    var lotOnHands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotOnhandForAutoScan(wareHouseId, q =>
                        q.Where(q1 => q1.ItemId == itemId && locIds.Contains(q1.StorageLocationId) && q1.Qty > 0 && q1.State == LotLpnOnhandState.Available));
                    if (lotOnHands.Count > 0)
                    {
                        lastAvaiableLoc = lotOnHands.FirstOrDefault().StorageLocation;//拿已有物料的拣料库位为首个可用库位
                    }
                    else
                    {
                        // Otherwise candidates are scanned in list order, and the first one with
                        // no on-hand record or a quantity of 0 or less is taken. Occupied
                        // candidates are collected.
                        var availableLocs = new List<StorageLocation>();//存储可用库位
                        foreach (var location2 in storageLocations)
                        {
                            var locOn = locationOnhands.FirstOrDefault(q => q.StorageLocationId == location2.Id);
                            if (locOn == null)//无库存记录直接分配
                            {
                                lastAvaiableLoc = location2;//拿无库存的拣料库位为首个可用库位
                                break;
                            }
                            if (locOn.Qty <= 0)//库存记录数量为0直接分配
                            {
                                lastAvaiableLoc = locOn.StorageLocation;//拿无物料的拣料库位为首个可用库位
                                break;
                            }
                            availableLocs.Add(locOn.StorageLocation);
                        }
                        // All candidates being occupied by other stock ends with an error message
                        // and no location.
                        if (lastAvaiableLoc == null && availableLocs.Count > 0)
                        {
                            errMsg = "动态拣货的候选补货目标库位没有可选库位".L10N();
                            return null;
                        }
                    }
                }
                else
                {
                    // With no on-hand records at all, the first candidate is used. An empty
                    // candidate list gives null with no message.
                    lastAvaiableLoc = storageLocations.FirstOrDefault();  //没有库存记录的情况下，取第一个拣货库位分配
                }
                location = lastAvaiableLoc;
            }
            else
            {
                // For the fixed type, the location id must be set and must pass the warehouse
                // lookup; otherwise a message naming the id is returned.
                if (fixTargetLocationId.HasValue)
                {
                    location = AppRuntime.Service.Resolve<WarehouseController>().GetEnableNotPickStorageLocation(fixTargetLocationId.Value);
                    if (location == null)
                    {
                        errMsg = "固定拣货库位[Id={0}]没有符合要求（可用、未冻结、是拣货）".FormatArgs(fixTargetLocationId.Value);
                        return null;
                    }
                }
                else
                {
                    errMsg = "固定拣货库位没有值";
                    return null;
                }
            }
            return location;
        }

        /// <summary>
        /// 获取预期库存数
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="isAlotInvInOperation"></param>
        /// <param name="planDetail"></param>
        /// <param name="warehouseId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="orderType"></param>
        /// <param name="sumAvailableQty"></param>
        /// <param name="sumAllottedQty"></param>
        /// <returns></returns>
        private decimal GetPreStoreQty(double itemId, bool isAlotInvInOperation,
            EntityList<ReplenishPlanDetail> planDetail,
            double warehouseId, string itemExtProp, OrderType orderType, out decimal sumAvailableQty, out decimal sumAllottedQty)
        {
            // Expected stock is on-hand at lot/LPN level plus in-transit and waiting replenishment
            // from planDetail. Both on-hand sums are also returned for display.
            decimal prestoreQty;

            //可用量为当前物料所有报工可用的数量之和（可报工的操作，预留和可用量均大于0）
            var lpnOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandsForReplenish(itemId,
                warehouseId, itemExtProp);

            // Available quantity of the item in the warehouse, filtered by the extra property.
            sumAvailableQty = lpnOnhands.Sum(f => f.AvailableQty);

            sumAllottedQty = 0;
            // When allotted stock counts as present, it is added. For example, available 40 and
            // allotted 10 give 50; without the flag it stays 40.
            if (isAlotInvInOperation)
            {
                //所有预留量之和
                sumAllottedQty = lpnOnhands.Sum(f => f.AllottedQty);
                prestoreQty = sumAvailableQty + sumAllottedQty;
            }
            else
            {
                prestoreQty = sumAvailableQty;
            }

            //检索补货明细
            var tmpPlanDetail = planDetail.Where(f => f.ItemId == itemId && f.ItemExtProp == itemExtProp).AsEntityList();
            decimal allotPlanOnwayStockQty = 0;
            // Details still in Created state add their ConfirmQty as waiting replenishment,
            // whatever the order type.
            var awaitReplen = tmpPlanDetail.Where(f => f.ReplenishState == ReplenishState.Created).Sum(f => f.ConfirmQty);
            // For the two outbound allocation order types, only the unfinished quantity of
            // allotted or partly finished details counts as in transit.
            if (orderType == OrderType.OutAllotPlan | orderType == OrderType.OutAllotShip)
            {
                //取得出库配货单，出库配货发运的补货明细已分配或者部分完成的待下架量+待补
                var forTakeDown = tmpPlanDetail.Where(f => f.ReplenishState == ReplenishState.Alloted || f.ReplenishState == ReplenishState.PartFinished).Sum(f => f.UnFinishQty);
                allotPlanOnwayStockQty = forTakeDown + awaitReplen;
            }
            else
            {
                //取得拣货库位所有补货明细已分配或者已完成或者部分完成的待上架量+已完成量
                var forPutAway = tmpPlanDetail.Where(f =>f.ReplenishState == ReplenishState.Finished
                                                        || f.ReplenishState == ReplenishState.Alloted
                                                        || f.ReplenishState == ReplenishState.PartFinished)
                                                        .Sum(f => f.UnFinishQty + f.FinishQty);
                // For other order types, finished quantity also counts, for finished, allotted and
                // partly finished details. For example, one allotted detail with 8 unfinished and
                // 2 finished plus 5 waiting gives 15. With on-hand 50 the result is 65.
                allotPlanOnwayStockQty = forPutAway +awaitReplen;
            }

            //预估库存量=拣货库位库存量 + 在途量
            return prestoreQty + allotPlanOnwayStockQty;
        }

        /// <summary>
        /// 获取最终补货数
        /// </summary>
        /// <param name="wareHouseId"></param>
        /// <param name="replenishBasis"></param>
        /// <param name="itemId"></param>
        /// <param name="pickLocQtyLowLimit"></param>
        /// <param name="pickLocQtyUpLimit"></param>
        /// <param name="preStoreQty"></param>
        /// <param name="minReplenishQty"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="needQty"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private decimal GetFinalReplenishQty(double wareHouseId, ReplenishBasis? replenishBasis, double itemId,
            decimal? pickLocQtyLowLimit, decimal? pickLocQtyUpLimit, decimal preStoreQty,
            decimal minReplenishQty, string itemExtProp, out decimal needQty, out string errMsg)
        {
            decimal replenishQty;

            needQty = 0;
            errMsg = string.Empty;
            // Output basis refills up to the upper limit when expected stock drops to the lower
            // limit. Other bases compare demand with expected stock: ship order ExpectQty plus the
            // Qty of wave plan details in Created state. needQty stays 0 on the Output path.
            if (replenishBasis == ReplenishBasis.Output)
            {
                // Limit-based refill only runs when the expected stock is at or below the lower
                // limit. The lower limit is read with .Value, so a null lower limit throws
                // InvalidOperationException here; a null upper limit gives an error message.
                if (preStoreQty > pickLocQtyLowLimit.Value)
                {
                    errMsg = "预期库存数[{0}]大于拣货库位数量下限[{1}]！".FormatArgs(preStoreQty, pickLocQtyLowLimit.Value);
                    return 0;
                }
                if (!pickLocQtyUpLimit.HasValue)
                {
                    errMsg = "拣货库位数量上限未设置！".L10N();
                    return 0;
                }
                // The refill must reach the minimum. For example, upper 100, expected 15, minimum
                // 30 gives 85; expected 25 with lower 20 already stopped above.
                if (pickLocQtyUpLimit.Value - preStoreQty >= minReplenishQty)
                {
                    replenishQty = pickLocQtyUpLimit.Value - preStoreQty;
                }
                else
                {
                    errMsg = "拣货库位数量上限[{2}]-预期库存数[{0}]小于最小补货数[{1}]！".FormatArgs(preStoreQty, minReplenishQty, pickLocQtyUpLimit.Value);
                    return 0;
                }
            }
            else
            {
                #region - 可指派发运单明细 - shipOrderDetails -
                //直接取得明细待发运的补货明细需要的数据
                var shipOrderDetails = AppRuntime.Service.Resolve<ShippingOrderController>().GetShippingOrderDetailsForReplenish(itemId, wareHouseId, itemExtProp);
                //取待发运明细的需求数量总和：用于判断是否需要补货
                var totalAwaitShip = shipOrderDetails.Sum(f => f.ExpectQty);
                #endregion

                #region - 波次计划明细 wavePlans -
                //直接取得波次计划明细取需求数量
                var wavePlans = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanDetailListForReplenish(itemId, wareHouseId, itemExtProp);
                //波次计划的需求数量：用于判断是否需要补货
                var waveDtl = wavePlans.Where(f => f.WaveState == WaveState.Created).Sum(f => f.Qty);
                #endregion

                //计划以及待发运需求数量总和：用于判断是否需要补货
                needQty = totalAwaitShip + waveDtl;

                //判断需求量是否大于预期库存数
                if (needQty - preStoreQty > 0)
                {
                    //如果是规则中设置了拣货库位数量上限，那么以拣货库位数量上限-预期库存数量为补货数量。
                    if (pickLocQtyUpLimit.HasValue)
                    {
                        // With an upper limit, demand only decides whether to refill, and the
                        // amount fills the location up to the limit. Upper 100, expected 45,
                        // minimum 24 gives 55; a gap below the minimum is an error.
                        if (pickLocQtyUpLimit.Value - preStoreQty >= minReplenishQty)
                        {
                            replenishQty = pickLocQtyUpLimit.Value - preStoreQty;
                        }
                        else
                        {
                            errMsg = "拣货库位数量上限[{2}]-预期库存数[{0}]小于最小补货数[{1}]！".FormatArgs(preStoreQty, minReplenishQty, pickLocQtyUpLimit.Value);
                            return 0;
                        }
                    }
                    else
                    {
                        // Without an upper limit, the refill covers the demand gap but is at least
                        // the minimum. For example, need 60, expected 45, minimum 24 gives 24,
                        // because the gap of 15 is smaller.
                        var replenQty = needQty - preStoreQty;
                        if (replenQty > minReplenishQty)
                        {
                            replenishQty = replenQty;
                        }
                        else
                        {
                            replenishQty = minReplenishQty;
                        }
                    }
                }
                else
                {
                    // Demand at or below expected stock means no refill; the message states both
                    // figures.
                    errMsg = "预期库存数[{0}]大于等于需求数量[{1}]，库存充足！".FormatArgs(preStoreQty, needQty);
                    return 0;
                }
            }
            return replenishQty;
        }

        #endregion

        /// <summary>
        /// 编辑补货规则验证
        /// </summary>
        /// <param name="replenishRules">提交的</param>
        /// <param name="delIdList">删除的</param>
        public virtual void ValidateSaveSowReplenishRule(EntityList<ReplenishRule> replenishRules, List<ReplenishRule> delIdList)
        {
            // Only the deleted rules are checked here, and the submitted list is not inspected.
            // Any deleted rule still enabled rejects the whole save.
            if (delIdList.Count == 0)
                return;
            if (delIdList.Any(p => p.State == State.Enabled))
                throw new ValidationException("被删除的数据必须是禁用状态");
        }

        /// <summary>
        /// 编辑或取消更新物料收发控制修改
        /// </summary>
        /// <param name="wareHouseId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="itemIoId"></param>
        /// <param name="isUpdate"></param>
        public virtual void UpdateReplenishItem(double? wareHouseId, double itemId, string itemExtProp, double itemIoId, bool isUpdate = false)
        {
            // Every line of this item with the same extra property, in rules of the given
            // warehouse, is linked to the in/out limit.
            var items = this.Query<ReplenishItem>().Where(p => p.ItemId == itemId && p.ReplenishRule.WarehouseId == wareHouseId && p.ItemExtProp == itemExtProp).ToList();
            items.ForEach(p =>
            {
                p.ItemIOLimitId = itemIoId;
            });
            Domain.RepositoryFactory.Save(items);
            // On update, lines still linked to this limit but with a different extra property are
            // unlinked. Null counts as different from a non-empty value.
            if (isUpdate)
            {
                var items2 = this.Query<ReplenishItem>().Where(p => p.ItemIOLimitId == itemIoId);
                // For a non-empty property "A", lines with null or "B" are unlinked. For an empty
                // or null property, only lines with a non-null value other than it are unlinked.
                if (itemExtProp.IsNotEmpty())
                    items2.Where(p => p.ItemExtProp == null || p.ItemExtProp != itemExtProp);
                else
                    items2.Where(p => p.ItemExtProp != null && p.ItemExtProp != itemExtProp);
                var items3 = items2.ToList();
                items3.ForEach(p => p.ItemIOLimitId = null);
                Domain.RepositoryFactory.Save(items3);
            }
        }

        /// <summary>
        /// 取消编辑或删除物料收发控制修改
        /// </summary>
        /// <param name="itemIoId"></param>
        public virtual void DelUpdateReplenishItem(double itemIoId)
        {
            // Clears the link from every line that points to this in/out limit, leaving the lines
            // themselves in place.
            var items = this.Query<ReplenishItem>().Where(p => p.ItemIOLimitId == itemIoId).ToList();
            items.ForEach(p => p.ItemIOLimitId = null);
            Domain.RepositoryFactory.Save(items);
        }
    }
}
