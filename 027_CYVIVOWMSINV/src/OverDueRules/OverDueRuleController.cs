/*
 * Queries overdue rules, their details and execution logs, generates rule codes, and runs rules
 * against lot/LPN onhand stock. ExecuteOverDueRules loads enabled rules by id and passes each to
 * ExecuteOverRule. ExecuteOverRule collects the onhands in the warehouses named by the rule's
 * details and, inside a WMS transaction scope, handles them according to LoseProcessMode. In one
 * mode it raises inspection orders, plus freeze orders for stock that is already frozen; in the
 * other it raises freeze orders. Both paths build an execution log per handled onhand through
 * CreateOverDueRuleExecLog, batch-insert the logs, and then stamp and save the rule's
 * LastDateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Frozen;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;


namespace CYVIVO.WMS.INV.OverDueRules
{
    public partial class OverDueRuleController : DomainController
    {
        /// <summary>
        /// 查询超期管理规则
        /// </summary>
        /// <param name="criteria">条件</param>
        public virtual EntityList<OverDueRule> GetOverDueRules(OverDueRuleCriteria criteria)
        {
            var eq = Query<OverDueRule>();

            // Each filter is added only when its criterion is set, so an empty criteria object
            // returns every rule, paged. Code and Name match as substrings.
            if (criteria.Code.IsNotEmpty())
                eq.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty())
                eq.Where(p => p.Name.Contains(criteria.Name));
            // Both sides are cast to int, so the criterion's State is compared with the entity
            // State by numeric value.
            if (criteria.State != null)
                eq.Where(p => (int)p.State == (int)criteria.State.Value);
            if (criteria.LoseProcessMode != null)
                eq.Where(p => p.LoseProcessMode == criteria.LoseProcessMode.Value);
            // Both date bounds are inclusive, and either bound may be given without the other.
            if (criteria.CreateDate.BeginValue.HasValue)
                eq.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue)
                eq.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.CreateById.HasValue)
                eq.Where(p => p.CreateBy == criteria.CreateById.Value);

            // Sort order and paging both come from the criteria, and view properties are
            // eager-loaded for display.
            eq.OrderBy(criteria.OrderInfoList);
            return eq.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual string GetOverDueRuleCode()
        {
            // The numbering configuration for OverDueRule must carry a BacodeRule. Without one, a
            // ValidationException is thrown and no code is generated.
            var numberRuleConfig = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(OverDueRule));
            if (numberRuleConfig == null || numberRuleConfig.BacodeRule == null)
                throw new ValidationException("未找到超期管理规则编码生成规则,请检查规则配置".L10N());

            var numberRuleCtrl = Service.Resolve<NumberRuleController>();
            // Asks for a single segment and returns the first one, or null if the number rule
            // yields nothing.
            return numberRuleCtrl.GenerateSegment(numberRuleConfig.BacodeRule.Id, 1).FirstOrDefault();
        }

        public virtual EntityList<OverDueRule> GetOverDueRuleList(List<double> ruleIds, bool? isDisabel = null)
        {
            return ruleIds.SplitContains<OverDueRule, double>(ids =>
            {
                var eq = Query<OverDueRule>();
               
                // Only true selects DisEnable rules. Both null and false select Enable rules, so
                // ids whose rule is in the other state are silently left out.
                if (isDisabel != null && isDisabel == true)
                    eq.Where(p => p.State == OverDueListState.DisEnable);
                else
                    eq.Where(p => p.State == OverDueListState.Enable);
                return eq.Where(p => ids.Contains(p.Id)).ToList();
            });
        }

        /// <summary>
        /// Returns only Enable rules, ordered by Priority and then LastDateTime, with view
        /// properties eager-loaded.
        /// </summary>
        public virtual EntityList<OverDueRule> GetOverDueRulesForJob()
        {
            return Query<OverDueRule>().Where(p => p.State == OverDueListState.Enable).OrderBy(p => p.Priority).OrderBy(p=>p.LastDateTime).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取规则明细数据
        /// </summary>
        /// <param name="overRuleId"></param>
        /// <returns></returns>
        public virtual EntityList<OverDueRuleDetail> GetOverDueRuleDetailList(double overRuleId)
        {
            return Query<OverDueRuleDetail>().Where(p => p.OverDueRuleId == overRuleId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取超期规则执行日志
        /// </summary>
        /// <param name="billId">单据id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<OverDueRuleExecLog> GetOverDueRuleExecLogs(double billId, PagingInfo pagingInfo)
        {
            // billId is matched against OverDueRuleId, so callers must pass a rule's Id.
            return Query<OverDueRuleExecLog>().Where(p => p.OverDueRuleId == billId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取数据库时间sql
        /// </summary>
        private string GetDateSql()
        {
            // Picks the current-time expression for the database behind OverDueRule: GETDATE() for
            // SQL Server, NOW() for MySQL or PostgreSQL, and SYSDATE for any other server.
            var rdb = RdbDataProvider.Get(RepositoryFactory.Find<OverDueRule>()).DbSetting;

            var dateSql = "";
            if (rdb.IsSqlserverDbServer())
            {
                dateSql = "GETDATE()";
            }
            else if (rdb.IsMysqlDbServer() || rdb.IsPostgreSqlServer())
            {
                dateSql = "NOW()";
            }
            else
            {
                dateSql = "SYSDATE";
            }
            return dateSql;
        }

        /// <summary>
        /// 按超期规则顺序执行
        /// </summary>
        public virtual void ExecuteOverDueRules(List<double> ruleIds)
        {
            // Uses the default isDisabel, so only enabled rules among ruleIds are executed. Each
            // rule opens its own transaction scope in ExecuteOverRule.
            var overRules = GetOverDueRuleList(ruleIds);
            overRules.ForEach(rule =>
            {
                ExecuteOverRule(rule);
            });
        }

        /// <summary>
        /// 按超期规则执行
        /// </summary>
        /// <param name="overDueRule"></param>
        public virtual void ExecuteOverRule(OverDueRule overDueRule)
        {
            // The warehouse ids come from the rule's detail lines, with duplicates removed. If the
            // rule has no details, the list is empty.
            var whIds = overDueRule.OverDueRuleDetailList.Select(p => p.WarehouseId).Distinct().ToList();
            var onhands = GetLotLpnOnhandListByOverRule(whIds, overDueRule.IsLostLeadTime, overDueRule.ItemType);

            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Any LoseProcessMode other than these two does nothing, but the scope is still
                // completed.
                if (overDueRule.LoseProcessMode == LoseProcessMode.OnhandInsp)  // 按库存复检
                    ExecOnhandInspection(overDueRule, onhands);
                else if (overDueRule.LoseProcessMode == LoseProcessMode.OnhandFreeze) //按库存冻结
                    ExecOnhandFreeze(overDueRule, onhands);

                // This is reached only if the chosen branch returns without throwing. A missing
                // reason record, for example, throws first.
                ts.Complete();
            }
        }

        /// <summary>
        /// 按库存复检执行
        /// </summary>
        private void ExecOnhandInspection(OverDueRule overDueRule, EntityList<LotLpnOnhand> onhands)
        {
            var labelSnService = Service.Resolve<PackingLabelSnService>();

            var frozenCtl = Service.Resolve<InventoryFrozenController>();
            var itemIdList = onhands.Select(p => p.ItemId).Distinct().ToList();
            var itemExtController = Service.Resolve<ItemExtController>();
            // Stock data is keyed by ItemId. Items with no stock data get null below, and the null
            // case skips every item-based check.
            var itemStockDataDict = itemExtController.GetItemStockData(itemIdList, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p=>p.ItemId);
            var whIds = onhands.Select(p => p.WarehouseId).Distinct().ToList();
            var ruleExecLogs = new EntityList<OverDueRuleExecLog>();

            var succRes = "成功".L10N();
            var failRes = "失败".L10N();
            var failMsg = string.Empty;
            //冻结原因
            var reasonData = Service.Resolve<ReasonController>().GetReasonData("超期复检解冻", ReasonType.FrozenRelease);
            // Both reason lookups run before any onhand is examined, so a missing reason aborts
            // the rule even when there are no onhands.
            if (reasonData == null)
                throw new ValidationException("未维护[超期冻结]事务原因".L10N());

            //复检原因
            var inspReasonData = Service.Resolve<ReasonController>().GetReasonData("超期复检", ReasonType.QualityInspection);
            if (inspReasonData == null)
                throw new ValidationException("未维护[超期复检]事务原因".L10N());
            // Collects the ids of onhands that fail any check. Those onhands are excluded from
            // both the freeze and the inspection orders and get a failure log instead.
            var errOnhandIds = new List<double>();
            whIds.ForEach(t =>
            {
                var onhandList = onhands.Where(p => p.WarehouseId == t).ToList();
                foreach (var onhand in onhandList)
                {
                    itemStockDataDict.TryGetValue(onhand.ItemId, out var itemStockData);
                    //物料带序列号库存不允许复检
                    if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Inspection)
                    {
                        // The checks run in a fixed order and the first failure wins, so each
                        // rejected onhand gets exactly one failure log.
                        failMsg = "库存物料启用了收发验证模式序列号管理".L10N();
                        ruleExecLogs.Add(CreateOverDueRuleExecLog(overDueRule, onhand, failRes, failMsg, string.Empty));
                        errOnhandIds.Add(onhand.Id);
                        continue;
                    }
                    // Rejects the onhand when the item has no recheck program, or when LotAtt05
                    // has reached ItemRecheckProgramCount. For example, LotAtt05 2 with a count of
                    // 2 fails because 2 >= 2.
                    if (itemStockData != null && (itemStockData.ItemRecheckProgramId == null || onhand.LotAtt05 >= itemStockData.ItemRecheckProgramCount))
                    {
                        failMsg = "库存没有物料复检方案或超过最大复检次数".L10N();
                        ruleExecLogs.Add(CreateOverDueRuleExecLog(overDueRule, onhand, failRes, failMsg, string.Empty));
                        errOnhandIds.Add(onhand.Id);
                        continue;
                    }
                    //库存已被分配，不允许复检
                    if (onhand.AllottedQty > 0)
                    {
                        // Any allotted quantity rejects the whole onhand, even when part of it is
                        // still unallotted.
                        failMsg = "库存已经被分配".L10N();
                        ruleExecLogs.Add(CreateOverDueRuleExecLog(overDueRule, onhand, failRes, failMsg, string.Empty));
                        errOnhandIds.Add(onhand.Id);
                        continue;
                    }
                    // 如果是序列号管理非物料属性管理，需要校验库存下的序列号的数量与库存数是否一致
                    if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.NoInspection)
                    {
                        var serials = labelSnService.GetLabelSnLocationDatas(onhand.WarehouseId, onhand.ItemId, onhand.LotCode,
                            onhand.StorageLocationId, onhand.Lpn, onhand.StorerCode, onhand.ProjectNo, onhand.TaskNo,
                            onhand.ItemExtProp, SNState.InStock, onhand.State);
                        // For example, AvailableQty 8 and FreezingQty 2 require serial quantities
                        // totalling 10. Any other total rejects the onhand.
                        if (serials.Sum(p=>p.Qty) != onhand.AvailableQty+ onhand.FreezingQty)
                        {
                            failMsg = "序列号汇总数量与库存数不一致".L10N();
                            ruleExecLogs.Add(CreateOverDueRuleExecLog(overDueRule, onhand, failRes, failMsg, string.Empty));
                            errOnhandIds.Add(onhand.Id);
                            continue;
                        }
                    }
                }
                // 处理库存已冻结的库存，进行冻结
                var frozenOnhands = onhandList.Where(p => p.FreezingQty > 0 && !errOnhandIds.Contains(p.Id)).ToList();
                // A quantity is passed only when exactly one onhand is frozen; for example, a
                // single onhand with FreezingQty 5 gives 5. With two or more, 0 is passed.
                var freezingQty = frozenOnhands.Count == 1 ? frozenOnhands.FirstOrDefault()?.FreezingQty ?? 0 : 0;
                //生成冻结单 
                if (frozenOnhands.Any())
                    frozenCtl.CreateInvFrozen(frozenOnhands.Select(p => p.Id).ToList(), reasonData.Id, freezingQty, OrderType.OverdueInspection);
                
                // 生成复检单
                var inspOnhands = onhandList.Where(p => !errOnhandIds.Contains(p.Id)).ToList();
                // Every onhand in this warehouse that passed the checks, frozen or not, goes into
                // one inspection order for the warehouse. Each of them is then logged as a success
                // with that order's number.
                if (inspOnhands.Any())
                {
                    var inspController = Service.Resolve<InspectionController>();
                    var inspNo = inspController.CreateInspectionData(inspOnhands.Select(p => p.Id).ToList(), t, inspReasonData.Id);
                    inspOnhands.ForEach((onhand) =>
                    {
                        ruleExecLogs.Add(CreateOverDueRuleExecLog(overDueRule, onhand, succRes, string.Empty, inspNo));
                    });
                }
            });
         
            // 创建日志
            Service.Resolve<CommonController>().BatchInsertSave(ruleExecLogs);
            // The rule is stamped and saved even when every onhand failed or none were found.
            overDueRule.LastDateTime = DateTime.Now;
            RepositoryFactory.Save(overDueRule);
        }

        /// <summary>
        /// 按库存冻结执行
        /// </summary>
        private void ExecOnhandFreeze(OverDueRule overDueRule, EntityList<LotLpnOnhand> onhands)
        {
            var frozenCtl = Service.Resolve<InventoryFrozenController>();
            // Only onhands with AvailableQty above zero are considered, so warehouses where
            // nothing is available get no freeze order and no log.
            var whIds = onhands.Where(p => p.AvailableQty > 0).Select(p => p.WarehouseId).Distinct().ToList();

            //冻结原因
            var reasonData = Service.Resolve<ReasonController>().GetReasonData("超期冻结", ReasonType.Frozen);
            // The reason is looked up before the loop, so a missing reason throws even when no
            // onhand qualifies.
            if (reasonData == null)
                throw new ValidationException("未维护[超期冻结]事务原因".L10N());

            var ruleExecLogs = new EntityList<OverDueRuleExecLog>();
            var result = "成功".L10N();
            whIds.ForEach(t =>
            {
                var onhandList = onhands.Where(q => q.WarehouseId == t && q.AvailableQty > 0).ToList();
                var onhandIds = onhandList.Select(q => q.Id).ToList();
                // For a single onhand, its AvailableQty is passed; for example, 8 available gives
                // 8. For several onhands, 0 is passed. The ?? 0 below covers a null AvailableQty.
                var freezingQty = onhandIds.Count == 1 ? onhandList.FirstOrDefault()?.AvailableQty : 0;
                //生成冻结单 
                var frozenNo = frozenCtl.CreateInvFrozen(onhandIds, reasonData.Id, freezingQty ?? 0, OrderType.OverduePick);
                onhandList.Where(p => p.AvailableQty > 0).ForEach((onhand) =>
                {
                    ruleExecLogs.Add(CreateOverDueRuleExecLog(overDueRule, onhand, result, string.Empty, frozenNo));
                });
            });

            // All onhands are logged as successes with the freeze order number; this path has no
            // failure logs.
            Service.Resolve<CommonController>().BatchInsertSave(ruleExecLogs);
            overDueRule.LastDateTime = DateTime.Now;
            RepositoryFactory.Save(overDueRule);
        }

        /// <summary>
        /// Copies the onhand's lot, LPN, storer, project, task, item, warehouse, area, location and
        /// state onto a new log entry linked to the rule. ExecuteDate comes from the application
        /// clock, not the database.
        /// </summary>
        private OverDueRuleExecLog CreateOverDueRuleExecLog(OverDueRule overDueRule, LotLpnOnhand onhand, string result, string failMsg, string orderNo)
        {
            var ruleExecLog = new OverDueRuleExecLog()
            {
                ExecuteDate = DateTime.Now,
                ExecuteResult = result,
                FailReasonDesc = failMsg,
                OrderNo = orderNo,
                LotCode = onhand.LotCode,
                Lpn = onhand.Lpn,
                StorerCode = onhand.StorerCode,
                ProjectNo = onhand.ProjectNo,
                TaskNo = onhand.TaskNo,
                ItemId = onhand.ItemId,
                WarehouseId = onhand.WarehouseId,
                StorageAreaId = onhand.StorageAreaId,
                StorageLocationId = onhand.StorageLocationId,
                OnhandState = onhand.State,
                OverDueRuleId = overDueRule.Id
            };
            return ruleExecLog;
        }
    }
}
