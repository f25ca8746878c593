/*
 * Generates stock count bills from configured stock count rules, either for a list of rule ids or
 * for one rule under its run setting's daily create and close times and weekly calendar. For each
 * rule, the first range row supplies the date window and filters. The matching on-hand records are
 * grouped into detail lines by the range's count dimension, then narrowed for random or recurring
 * rules. Each bill with lines is saved with a copy of the range and its count tasks. Rule fields
 * such as LastStockCountNo, LastTime and StockCountPlanNo carry state between runs and drive later
 * closing, once-a-day checks and carry-over.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Domain;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.CalendarSchemes;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;

using StockCountOrderType = CYVIVO.Core.Enums.OrderType;
namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点规则控制器
    /// </summary>
    public partial class StockCountRuleController : DomainController
    {
        /// <summary>
        /// 获取盘点规则编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetStockCountRuleCode()
        {
            // Reads the numbering configuration registered for StockCountRule; a missing config,
            // or one without BacodeRule, stops with a validation error instead of returning a null
            // code.
            var noConfig = ConfigService.GetConfig(new NoConfig(), typeof(StockCountRule));
            if (noConfig == null || noConfig.BacodeRule == null)
                throw new ValidationException("未找到盘点规则编码生成规则,请检查规则配置".L10N());
            // Requests a segment of one number from the configured rule and returns its first
            // entry, so each call uses up one code; an empty segment gives null.
            return Resolve<NumberRuleController>().GenerateSegment(noConfig.BacodeRule.Id,
                1).FirstOrDefault();
        }
        /// <summary>
        /// 获取库存规则集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<StockCountRule> GetStockCountRulesForJob()
        {
            // Only rules in the Enable state are returned, with view properties eagerly loaded.
            return Query<StockCountRule>().Where(p => p.State == StockCountRuleState.Enable).OrderBy(p => p.LastTime).OrderBy(p => p.Priority)
                .ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取盘点规则集合
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        public virtual EntityList<StockCountRule> GetStockCountRuleList(List<double> billIds)
        {
            // Ids are matched through SplitContains with a Contains query, and the rules come back
            // with view properties loaded; ids that match no rule are simply absent from the
            // result.
            return billIds.SplitContains(ids => Query<StockCountRule>().Where(p => ids.Contains(p.Id))
               .ToList(options: new EagerLoadOptions().LoadWithViewProperty()));
        }
        /// <summary>
        /// 执行库存盘点
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void ExecuteStockCountRule(List<double> billIds)
        {
            // errMsg is overwritten for every rule, so after the loop it reflects only the last
            // rule processed, and a later rule that produces a bill clears an earlier rule's
            // message.
            var errMsg = string.Empty;
            var stockCountRuleList = GetStockCountRuleList(billIds);
            // Bills, plan updates and rule state for every rule in the list are written in one
            // "WMS" transaction scope, and none of it is committed unless Complete is reached.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Each rule uses only its first range row as filter and date window, and its run
                // setting is looked up by rule id and may be null.
                stockCountRuleList.ForEach(p =>
                {
                    //盘点规则范围
                    var countRuleRange = p.StockCountRuleRangeList.FirstOrDefault();
                    var countRuleRunSetting = GetStockCountRuleRunSetting(p.Id);
                    // Periodic rules recompute their window from today's midnight on every run:
                    // StartDay and EndDay are day offsets and the time parts come from
                    // StartDateTime and EndDateTime. Run on the 15th with StartDay -7 at 08:00 and
                    // EndDay 0 at 18:00, the window is the 8th 08:00 to the 15th 18:00. All four
                    // values must be set, or the cast or Value access throws.
                    if (p.OrderType == StockCountOrderType.Periodic)
                    {
                        //计划盘点
                        countRuleRange.BeginDate = DateTime.Now.Date.AddDays((double)countRuleRange.StartDay).Add(countRuleRange.StartDateTime.Value.TimeOfDay);
                        countRuleRange.EndDate = DateTime.Now.Date.AddDays((double)countRuleRange.EndDay).Add(countRuleRange.EndDateTime.Value.TimeOfDay);
                    }
                    //获取库存
                    var lotLpnOnhands = GetLotLpnOnhands(p, countRuleRange, countRuleRunSetting);
                    //获取有库存才创建盘点单据
                    if (lotLpnOnhands.Count > 0)
                    {
                        //生成盘点单据
                        var countBill = CreateStockCountBill(p);
                        //数据范围
                        var countDtlRange = CreateStockCountRangeData(countBill, countRuleRange);
                        //根据库存明细和规则对象,分组生成盘点明细
                        var countDtlList = GroupByOnhands(countBill, p, countDtlRange, countRuleRunSetting, lotLpnOnhands);
                        //盘点明细为空代表当前范围没有需要盘点的物料
                        if (countDtlList.Count == 0)
                        {
                            // No lines survived grouping and filtering. The bill is not saved, and
                            // clearing LastStockCountNo keeps later runs from closing or
                            // accumulating from an older bill.
                            p.LastStockCountNo = string.Empty;
                            errMsg = "当前盘点范围没有可盘点的库存明细!".L10N();
                        }
                        else
                        {
                            // The bill header is saved first; CreateStockCountData then attaches
                            // the lines and range and saves it again.
                            RF.Save(countBill);
                            CreateStockCountData(countBill, countDtlRange, countDtlList);
                            // Keeping the new bill number lets ExecuteRule close this bill later,
                            // and lets the next run add to its range or random line count once it
                            // is closed.
                            p.LastStockCountNo = countBill.No;
                            errMsg = string.Empty;
                        }
                    }
                    else
                    {
                        // There is no on-hand stock in range, which is handled like an empty
                        // detail list: no bill and a cleared last bill number.
                        p.LastStockCountNo = string.Empty;
                        errMsg = "当前没有物料可盘点!".L10N();
                    }
                    //保存盘点规则状态
                    p.LastOperate = LastOperate.Created;
                    p.LastTime = DateTime.Now;
                });
                // All rules are saved together after the loop, inside the same transaction.
                RF.Save(stockCountRuleList);
                tran.Complete();
            }
            // Raised after the transaction has completed, so bills and rule state from this call
            // are already committed when the caller sees the error.
            if (errMsg.IsNotEmpty()) throw new ValidationException(errMsg);
        }
        /// <summary>
        /// 生成盘点单据
        /// </summary>
        /// <returns></returns>
        private StockCount CreateStockCountBill(StockCountRule countRule)
        {
            // The bill starts as Audit with urgent task level, is stamped with the current
            // identity and time, and points back to the rule through SourceBillNo.
            var countBill = new StockCount
            {
                No = Resolve<StockCountController>().GetCountNo(),
                AuditById = AppRuntime.IdentityId,
                AuditDate = DateTime.Now,
                OrderType = countRule.OrderType,
                SourceBillNo = countRule.Code,
                State = CountState.Audit,
                TaskLevel = TaskLevel.Urgent,
                TransactionDate = DateTime.Now
            };
            // The id is assigned before any save so the range and detail lines can carry
            // StockCountId in memory.
            countBill.GenerateId();

            return countBill;
        }
        /// <summary>
        /// 生成盘点数据范围
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="countRuleRange"></param>
        /// <returns></returns>
        private StockCountRange CreateStockCountRangeData(StockCount bill, StockCountRuleRange countRuleRange)
        {
            // Copies the rule range's filters, flags and cycle settings into a range row for this
            // bill. The dates are whatever the rule range holds at this point, so a periodic
            // window computed in ExecuteStockCountRule is copied as is; OrderType comes from the
            // bill, not the range.
            var stockCountRange = new StockCountRange
            {
                AccountDateType = AccountDateType.UserDefined,
                Warehouses = countRuleRange.Warehouses,
                WarehousesIds = countRuleRange.WarehousesIds,
                AreaIds = countRuleRange.AreaIds,
                Areas = countRuleRange.Areas,
                Loacations = countRuleRange.Loacations,
                LocationIds = countRuleRange.LocationIds,
                BeginDate = countRuleRange.BeginDate,
                EndDate = countRuleRange.EndDate,
                CountDimension = countRuleRange.CountDimension,
                IsBlindCount = countRuleRange.IsBlindCount,
                IsContainZeroOnhand = countRuleRange.IsContainZeroOnhand,
                IsDynamicOnhand = countRuleRange.IsDynamicOnhand,
                ItemCategorys = countRuleRange.ItemCategorys,
                Items = countRuleRange.Items,
                OrderType = bill.OrderType,
                ProjectNos = countRuleRange.ProjectNos,
                RandomRecordes = countRuleRange.RandomRecordes,
                IsConfirmQty = countRuleRange.IsConfirmQty,
                IsForceScan = countRuleRange.IsForceScan,
                AbcType = countRuleRange.AbcType,
                ConsumeMode = countRuleRange.ConsumeMode,
                StartDate = countRuleRange.StartDate,
                StockCountCycle = countRuleRange.StockCountCycle,
                StockCountId = bill.Id
            };
            return stockCountRange;
        }
        /// <summary>
        /// 生成盘点数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="stockCountRange"></param>
        /// <param name="dtlList"></param>
        private void CreateStockCountData(StockCount bill, StockCountRange stockCountRange, List<StockCountDetail> dtlList)
        {
            // Lines and range are attached to the bill's child lists before numbering.
            bill.StockCountDetailList.AddRange(dtlList);
            bill.StockCountRangeList.Add(stockCountRange);
            // Line numbers start at 1 and follow the list order produced by GroupByOnhands, stored
            // as text, for example "1", "2", "3".
            int lineNo = 1;
            bill.StockCountDetailList.ForEach(dtl =>
            {
                //行号
                dtl.LineNo = lineNo.ToString();
                // Each line takes the same Audit state as the header.
                dtl.State = CountState.Audit;
                lineNo++;
            });
            //保存盘点数据明细
            bill.StockCountDetailList.Save();
            // The lines are saved, then the bill, and task creation runs last with the bill and
            // its range.
            RF.Save(bill);
            //生成盘点任务
            Resolve<StockCountController>().CreateTask(bill, stockCountRange);
        }
        /// <summary>
        /// 获取记账日期
        /// </summary>
        /// <param name="countRule"></param>
        /// <param name="range"></param>
        /// <param name="runSetting"></param>
        private void GetAccountCountDate(StockCountRule countRule, StockCountRuleRange range, StockCountRuleRunSetting runSetting)
        {
            // Both bounds start from the current moment and are shifted by the day offset plus the
            // hour and minute of the configured time; when either part of a bound is null, that
            // bound stays at the current moment.
            var beginDate = DateTime.Now;
            var endDate = DateTime.Now;
            if (range.StartDay.HasValue && range.StartDateTime.HasValue)
            {
                beginDate = beginDate.AddDays((double)range.StartDay);
                beginDate = beginDate.AddHours(range.StartDateTime.Value.Hour);
                beginDate = beginDate.AddMinutes(range.StartDateTime.Value.Minute);
                beginDate = beginDate.AddSeconds(0);
            }
            if (range.EndDay.HasValue && range.EndDateTime.HasValue)
            {
                endDate = endDate.AddDays((double)range.EndDay);
                endDate = endDate.AddHours(range.EndDateTime.Value.Hour);
                endDate = endDate.AddMinutes(range.EndDateTime.Value.Minute);
                endDate = endDate.AddSeconds(59);
            }
            //动账取值
            if (runSetting != null && runSetting.CloseStockCountHandle != null)
            {
                //累积范围
                if (!string.IsNullOrEmpty(countRule.LastStockCountNo))
                {
                    //上次盘点数据
                    var lastStockCount = Resolve<StockCountController>().GetStockCount(countRule.LastStockCountNo);
                    if (lastStockCount != null && lastStockCount.State == CountState.Close)
                    {
                        // Uses the first range row of the last bill, whose BeginDate and EndDate
                        // must both be set.
                        var lastCountRange = lastStockCount.StockCountRangeList.FirstOrDefault();
                        var lastBeginDate = lastCountRange.BeginDate.Value;
                        var lastEndtDate = lastCountRange.EndDate.Value;

                        // The new window is the union of the computed and the last windows. For
                        // example, a computed window of 1–10 Mar and a last window of 20–25 Feb
                        // give 20 Feb–10 Mar.
                        var beginDate2 = DateTime.Compare(beginDate, lastBeginDate) > 0 ? lastBeginDate : beginDate;
                        var endDate2 = DateTime.Compare(endDate, lastEndtDate) > 0 ? endDate : lastEndtDate;

                        //盘点规则的时间范围默认3个月最长时间
                        if (endDate2.Subtract(beginDate2).Days > 90)
                        {
                            beginDate2 = endDate2.AddDays(-90);
                        }
                        range.BeginDate = beginDate2;
                        range.EndDate = endDate2;
                    }
                }
            }
            else
            {
                // With no close handle, the computed bounds are used directly.
                range.BeginDate = beginDate;
                range.EndDate = endDate;
            }

        }
        /// <summary>
        /// 按盘点范围生成盘点明细
        /// </summary>
        /// <returns></returns>
        private List<StockCountDetail> GroupByOnhands(StockCount bill, StockCountRule countRule, StockCountRange range, StockCountRuleRunSetting runSetting, EntityList<LotLpnOnhand> onhandList)
        {
            // Groups on-hand records into detail lines by the dimension's keys. For example, two
            // records for the same warehouse and item with 5 and 3 give one Item line with Qty 8,
            // or 0 when IsDynamicOnhand is set.
            List<StockCountDetail> countDtlList;
            var onhand = onhandList.ToList();
            switch (range.CountDimension)
            {
                //按仓库 + 物料
                case CountDimension.Item:
                    {
                        // Item dimension keys are warehouse and item only.
                        countDtlList = onhand.GroupBy(p => new { p.WarehouseId, p.ItemId }).Select(t => new StockCountDetail
                        {
                            StockCountId = bill.Id,
                            WarehouseId = t.Key.WarehouseId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    }
                    break;
                //按仓库 + 货区 + 物料
                case CountDimension.StorageArea:
                    {
                        // Storage area dimension adds the area to the key.
                        countDtlList = onhand.GroupBy(p => new { p.WarehouseId, p.StorageAreaId, p.ItemId }).Select(t => new StockCountDetail
                        {
                            StockCountId = bill.Id,
                            WarehouseId = t.Key.WarehouseId,
                            StorageAreaId = t.Key.StorageAreaId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    }
                    break;
                //按仓库 + 货区 + 货位 + 物料
                case CountDimension.StorageLocation:
                    {
                        // Location dimension keys on warehouse, area, location and item.
                        countDtlList = onhand.GroupBy(p => new { p.WarehouseId, p.StorageAreaId, p.StorageLocationId, p.ItemId }).Select(t => new StockCountDetail
                        {
                            StockCountId = bill.Id,
                            WarehouseId = t.Key.WarehouseId,
                            StorageAreaId = t.Key.StorageAreaId,
                            StorageLocationId = t.Key.StorageLocationId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    }
                    break;
                //仓库 + 物料 + 批次
                case CountDimension.Lot:
                    {
                        // Lot dimension keys on warehouse, lot and item, without area or location.
                        countDtlList = onhand.GroupBy(p => new { p.WarehouseId, p.LotId, p.ItemId }).Select(t => new StockCountDetail
                        {
                            StockCountId = bill.Id,
                            WarehouseId = t.Key.WarehouseId,
                            LotId = t.Key.LotId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    }
                    break;
                //仓库 + 货区 + 货位 + 物料 + 批次
                case CountDimension.StorageLot:
                    {
                        // StorageLot dimension uses the full key of warehouse, area, location, lot
                        // and item.
                        countDtlList = onhand.GroupBy(p => new { p.WarehouseId, p.StorageAreaId, p.StorageLocationId, p.LotId, p.ItemId }).Select(t => new StockCountDetail
                        {
                            StockCountId = bill.Id,
                            WarehouseId = t.Key.WarehouseId,
                            StorageAreaId = t.Key.StorageAreaId,
                            StorageLocationId = t.Key.StorageLocationId,
                            LotId = t.Key.LotId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    }
                    break;
                //按LPN库存导入（明细级）
                default:
                    {
                        // Any other dimension gives one line per on-hand record, also carrying
                        // LPN, storer, project, task number, on-hand state and extended
                        // properties.
                        countDtlList = onhand.Select(t => new StockCountDetail
                        {
                            StockCountId = bill.Id,
                            WarehouseId = t.WarehouseId,
                            StorageAreaId = t.StorageAreaId,
                            StorageLocationId = t.StorageLocationId,
                            LotId = t.LotId,
                            ItemId = t.ItemId,
                            Lpn = t.Lpn,
                            StorerCode = t.StorerCode,
                            ProjectNo = t.ProjectNo,
                            TaskNo = t.TaskNo,
                            OnhandState = t.State,
                            Qty = range.IsDynamicOnhand ? 0 : t.Qty,
                            CountDimension = range.CountDimension,
                            ItemExtProp = t.ItemExtProp,
                            ItemExtPropName = t.ItemExtPropName
                        }).ToList();
                    }
                    break;
            }
            //随机盘点
            if (countRule.OrderType == StockCountOrderType.RandomRange) {
                countDtlList = GetRandomCountData(countDtlList, countRule, range, runSetting);
            }
            //循环盘点
            if (countRule.OrderType == StockCountOrderType.Recurring)
            {
                countDtlList = GetCycleCountData(bill,countDtlList, countRule, range,runSetting);
            }
            // This sort sets the order in which CreateStockCountData assigns line numbers.
            return countDtlList.OrderBy(p => p.WarehouseId)
                .ThenBy(p => p.StorageAreaId)
                .ThenBy(p => p.StorageLocationId)
                .ThenBy(p => p.Lpn)
                .ThenBy(p => p.ItemId)
                .ThenBy(p => p.LotId)
                .ToList();
        }
        /// <summary>
        /// 获取需要循环盘点的数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="countDtlList"></param>
        /// <param name="countRule"></param>
        /// <param name="range"></param>
        /// <param name="runSetting"></param>
        /// <returns></returns>
        private List<StockCountDetail> GetCycleCountData(StockCount bill,List<StockCountDetail> countDtlList, StockCountRule countRule, StockCountRange range, StockCountRuleRunSetting runSetting)
        {
            var tempDtlList = new List<StockCountDetail>();
            var currentDate = DateTime.Now.Date;

            // The exception leaves ExecuteStockCountRule's transaction scope without Complete, so
            // nothing from that call is committed.
            if(countDtlList.Count==0)
                throw new ValidationException("执行失败，没有找到需要盘点的物料".L10N());
            //开始时间
            if (currentDate >= range.StartDate)
            {
                // Before the range's StartDate nothing is selected and an empty list is returned.
                // From then on, an open plan is reused, while a closed, finished or absent plan is
                // replaced by a new one built from the current lines, and its code is stored on
                // the rule.
                var stockCountPlan = new StockCountPlan();
                if (!string.IsNullOrEmpty(countRule.StockCountPlanNo))
                {
                    // A plan number on the rule that finds no plan stops the run.
                    var lastStockCountNo = Resolve<StockCountPlanController>().GetStockCountPlanData(countRule.StockCountPlanNo);
                    if(lastStockCountNo is null)
                        throw new ValidationException("盘点计划:[{0}]不存在!".L10nFormat(countRule.StockCountPlanNo));
                    if (lastStockCountNo.CountPlanState == CountPlanState.Closed || lastStockCountNo.CountPlanState == CountPlanState.Finished)
                    {
                        stockCountPlan = Resolve<StockCountPlanController>().CreateStockCountPlanData(countRule, countDtlList);
                        countRule.StockCountPlanNo = stockCountPlan.Code;
                    }
                    else
                    {
                        stockCountPlan = lastStockCountNo;
                    }
                        
                }
                else
                {
                    stockCountPlan = Resolve<StockCountPlanController>().CreateStockCountPlanData(countRule, countDtlList);
                    countRule.StockCountPlanNo = stockCountPlan.Code;
                }
                // Uncounted plan rows are spread over the cycles still left. With StockCountCycle
                // 10 and CountNum 4 there are 6 left, and 25 undated rows give ceil(25/6) = 5. The
                // first five distinct uncounted item ids by ItemId are taken.
                var nowDay = stockCountPlan.StockCountCycle - stockCountPlan.CountNum;
                var nullCount = stockCountPlan.StockCountPlanDetailList.Count(p => p.CountDate == null);
                var takeNum = (int)Math.Ceiling((decimal)nullCount / (decimal)nowDay);
                var takeItemIds = stockCountPlan.StockCountPlanDetailList.Where(p => p.CountDate == null).OrderBy(p => p.ItemId).Select(p => p.ItemId).Distinct().ToList();
                takeItemIds = takeItemIds.Take(takeNum).ToList();
                //动账，获取上次还未盘点的数据一起盘点
                var handItemIds = GetCycleCountLastData(countRule, runSetting, stockCountPlan);
                if (handItemIds.Count > 0) {
                    takeItemIds.AddRange(handItemIds);
                }
                
                // Only lines whose item was selected are kept; a selected item with no stock in
                // this run contributes no line.
                tempDtlList.AddRange(countDtlList.Where(p => takeItemIds.Contains(p.ItemId)).ToList());
                // CountNum is raised before the rows are stamped, so rows counted for the first
                // time record the new round number.
                stockCountPlan.CountNum += 1;
                // Each selected plan row gets today's count date. First-count fields are set only
                // once, and the bill number is recorded only when this run has lines.
                stockCountPlan.StockCountPlanDetailList.Where(p => takeItemIds.Contains(p.ItemId)).ForEach(p =>
                {
                    p.CountDate = DateTime.Now;
                    if(p.CountNum == 0)  p.CountNum = stockCountPlan.CountNum;
                    if (tempDtlList.Count > 0) p.StockCountNo = bill.No;
                    if (string.IsNullOrEmpty(p.FirstStockCountNo) && tempDtlList.Count > 0) p.FirstStockCountNo = bill.No;
                    if (p.FirstCountDate == null) p.FirstCountDate = DateTime.Now;
                });
                // When every plan row has a count date, the plan is Finished, so the next run
                // builds a fresh plan.
                if(stockCountPlan.StockCountPlanDetailList.All(p => p.CountDate != null))
                {
                    stockCountPlan.CountPlanState= CountPlanState.Finished;
                }
               
                // The plan, with its round count, row stamps and any Finished state, is saved
                // inside the caller's transaction.
                RF.Save(stockCountPlan);
            }
            countDtlList = tempDtlList;
            return countDtlList;
        }
        /// <summary>
        /// 在上还未循环盘点的数据
        /// </summary>
        /// <returns></returns>
        private List<double> GetCycleCountLastData(StockCountRule countRule,StockCountRuleRunSetting runSetting, StockCountPlan stockCountPlan)
        {
            // Returns item ids only when the handle is Accumulation, the rule has a last bill
            // number, the plan has rows for that bill, and that bill is Closed; in every other
            // case the list is empty.
            var tempDtlList = new List<double>();
            if (runSetting!=null && runSetting.CloseStockCountHandle!=null && runSetting.CloseStockCountHandle == CloseStockCountHandle.Accumulation && !string.IsNullOrEmpty(countRule.LastStockCountNo)&& stockCountPlan.StockCountPlanDetailList.Any(p=>p.StockCountNo== countRule.LastStockCountNo))
            {
                var stockCountData = Resolve<StockCountController>().GetStockCount(countRule.LastStockCountNo);
                if(stockCountData.State==CountState.Close)
                {
                    // Rows are matched with a substring test on StockCountNo, then reduced to
                    // distinct item ids.
                    tempDtlList = stockCountPlan.StockCountPlanDetailList.Where(p => p.StockCountNo.Contains(countRule.LastStockCountNo)).Select(p => p.ItemId).Distinct().ToList();
                }
            }
            return tempDtlList;
        }
        /// <summary>
        /// 获取需要随机盘点的数据
        /// </summary>
        /// <param name="countDtlList"></param>
        /// <param name="countRule"></param>
        /// <param name="range"></param>
        /// <param name="runSetting"></param>
        /// <returns></returns>
        private List<StockCountDetail> GetRandomCountData(List<StockCountDetail> countDtlList, StockCountRule countRule, StockCountRange range, StockCountRuleRunSetting runSetting)
        {
            var tempDtlList = new List<StockCountDetail>();//临时存储获取数据
            var everyItemRecordsDict = new Dictionary<string, int>();//物料记录
            //动账，条数累加
            if (runSetting != null && runSetting.CloseStockCountHandle != null && !string.IsNullOrEmpty(countRule.LastStockCountNo))
            {
                //上次盘点数据
                var lastStockCount = Resolve<StockCountController>().GetStockCount(countRule.LastStockCountNo);
                // Under accumulation, a closed last bill's random line count is added to this
                // range's count, for example 10 plus 10 giving 20. The increase is stored on the
                // new bill's range, so it carries into later runs.
                if (lastStockCount != null && lastStockCount.State == CountState.Close)
                {
                    var lastCountRange = lastStockCount.StockCountRangeList.FirstOrDefault();
                    range.RandomRecordes += lastCountRange.RandomRecordes;
                }
            }
            // RandomRecordes must have a value here, or Value throws.
            var records = range.RandomRecordes.Value;
            var itemCount = 0;
            // Items come from the semicolon-separated range text, and codes come from each line's
            // Item, which must be loaded.
            var itemList = range.Items.Split(';').ToList();
            var itemCodeList = countDtlList.Select(p => p.Item.Code).Distinct().ToList();
            //物料拆分数据
            if (itemList.Count > 1 && itemCodeList.Count > 1)
            {
                // A per-item split happens only when both the range and the lines have more than
                // one item. Every code but the last draws a share, and the last gets the total
                // minus the sum of the shares. With a total of 10, A draws 4 and records becomes
                // 6; B draws 5 and records becomes 5; C gets 10 − 9 = 1.
                for (var i = 1; i <= itemCodeList.Count; i += 1)
                {
                    if (i != itemCodeList.Count)
                    {
                        if (!everyItemRecordsDict.ContainsKey(itemCodeList[i - 1]))
                        {
                            // Random.Next includes 1 but excludes records, so each draw is between
                            // 1 and records − 1.
                            itemCount = new Random().Next(1, records);
                            everyItemRecordsDict.Add(itemCodeList[i - 1], itemCount);
                            records = range.RandomRecordes.Value - itemCount;
                        }
                    }
                    else
                    {
                        if (!everyItemRecordsDict.ContainsKey(itemCodeList[i - 1]))
                        {
                            itemCount = everyItemRecordsDict.Sum(p => p.Value);
                            everyItemRecordsDict.Add(itemCodeList[i - 1], range.RandomRecordes.Value-itemCount);
                        }

                    }

                }
                // Each code's lines are shuffled by a new Guid per line and cut to its share; a
                // share larger than the available lines keeps them all.
                everyItemRecordsDict.ForEach(c =>
                {
                    tempDtlList.AddRange(countDtlList.Where(p => p.Item.Code == c.Key).OrderBy(p => Guid.NewGuid()).Take(c.Value).ToList());
                });
                countDtlList = tempDtlList;
            }
            else
            {
                // Otherwise the whole list is shuffled and cut to RandomRecordes lines.
                countDtlList = countDtlList.OrderBy(p => Guid.NewGuid()).Take(range.RandomRecordes.Value).ToList();
            }
            return countDtlList;
        }
        /// <summary>
        /// 获取盘点规则范围
        /// </summary>
        /// <param name="stockCountRuleId"></param>
        /// <returns></returns>
        public virtual StockCountRuleRange GetStockCountRuleRange(double stockCountRuleId)
        {
            // Returns the first range row for the rule with view properties, or null when none
            // exists.
            var option = new EagerLoadOptions();
            option.LoadWithViewProperty();
            var queal = Query<StockCountRuleRange>().Where(p => p.StockCountRuleId == stockCountRuleId);
            return queal.FirstOrDefault(option);
        }
        /// <summary>
        /// 获取盘点规则运行设置
        /// </summary>
        /// <param name="stockCountRuleId"></param>
        /// <returns></returns>
        public virtual StockCountRuleRunSetting GetStockCountRuleRunSetting(double stockCountRuleId)
        {
            // Returns null when the rule has no run setting; ExecuteRule rejects that, while the
            // random and date helpers treat it as no accumulation.
            var option = new EagerLoadOptions();
            option.LoadWithViewProperty();
            var queal = Query<StockCountRuleRunSetting>().Where(p => p.StockCountRuleId == stockCountRuleId);
            return queal.FirstOrDefault(option);
        }
        /// <summary>
        /// 获取盘点规则运行设置集合
        /// </summary>
        /// <param name="stockCountRuleIds"></param>
        /// <returns></returns>
        public virtual EntityList<StockCountRuleRunSetting> GetStockCountRuleRunSettings(List<double> stockCountRuleIds)
        {
            // Loads run settings for many rules in one Contains query.
            var queal = Query<StockCountRuleRunSetting>().Where(p => stockCountRuleIds.Contains(p.StockCountRuleId));
            return queal.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据规则和设置生成盘点单
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="setting"></param>
        public virtual void ExecuteRule(StockCountRule rule,StockCountRuleRunSetting setting)
        {
            // A rule without a run setting cannot be scheduled, and the error names the rule code.
            if (setting == null) throw new ValidationException("运行设置为空{0}".L10nFormat(rule.Code));
            double intervalTime = 0;
            // Closing the previous bill, creating the new one and saving the rule all happen
            // inside this scope.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                DateTime time = DateTime.Now;
                // Auto-close applies only when the rule has a last bill, close time is enabled,
                // and the clock has passed today's close time. The interval is the hours from
                // create time to close time, plus 24 when close is earlier: 08:00 to 20:00 gives
                // 12, and 22:00 to 06:00 gives −16 + 24 = 8.
                if (rule.LastStockCountNo.IsNotEmpty() && setting.IsEnableCloseTime && (time.TimeOfDay > setting.EveryDayCloseTime.Value.TimeOfDay))
                {
                    //时间间隔
                    intervalTime = (setting.EveryDayCloseTime.Value.TimeOfDay - setting.EveryDayCreateTime.Value.TimeOfDay).TotalMinutes / 60;
                    if ((setting.EveryDayCloseTime.Value.TimeOfDay < setting.EveryDayCreateTime.Value.TimeOfDay)) intervalTime += 24;
                    if (rule.LastTime == null || ((time - rule.LastTime.Value).TotalMinutes / 60) > intervalTime)
                    {
                        var lastStockCount = Resolve<StockCountController>().GetStockCount(rule.LastStockCountNo);
                        // The bill is closed only if it is still Audit once more than the interval
                        // has passed since LastTime, and the close is recorded on the rule.
                        if (lastStockCount != null && lastStockCount.State == CountState.Audit)
                        {
                            Resolve<StockCountController>().CloseStockCount(lastStockCount.Id);
                            rule.LastOperate = LastOperate.Closed;
                            rule.LastTime = time;
                        }
                    }
                }
                //判断允许生成日期
                var isDay = true;
                // With an enabled calendar scheme, today's weekday flag from its newest week
                // decides; without one, or with no week found, every day is allowed.
                if (setting.CalendarSchemeId != null && setting.CalendarSchemeEnable)
                {
                    CalendarSchemeWeek calendarSchemeWeek = Resolve<CalendarSchemeController>().GetNewestCalSchWeek((double)setting.CalendarSchemeId);
                    if (calendarSchemeWeek != null)
                    {
                        switch (time.DayOfWeek)
                        {
                            case DayOfWeek.Monday:
                                isDay = calendarSchemeWeek.Mon;
                                break;
                            case DayOfWeek.Tuesday:
                                isDay = calendarSchemeWeek.Tue;
                                break;
                            case DayOfWeek.Wednesday:
                                isDay = calendarSchemeWeek.Wed;
                                break;
                            case DayOfWeek.Thursday:
                                isDay = calendarSchemeWeek.Thu;
                                break;
                            case DayOfWeek.Friday:
                                isDay = calendarSchemeWeek.Fri;
                                break;
                            case DayOfWeek.Saturday:
                                isDay = calendarSchemeWeek.Sat;
                                break;
                            case DayOfWeek.Sunday:
                                isDay = calendarSchemeWeek.Sun;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Creation waits until today's create time has passed.
                if (isDay && time.TimeOfDay > setting.EveryDayCreateTime.Value.TimeOfDay)
                {
                    var isCanCreate = true;
                    if (rule.LastStockCountNo.IsNotEmpty())
                    {
                        var lastStockCount = Resolve<StockCountController>().GetStockCount(rule.LastStockCountNo);
                        //上一个单据不存在或当天已生成过单据时不再生成
                        if (lastStockCount == null || lastStockCount.CreateDate.AddDays(1).Date > time.Date)
                        {
                            isCanCreate = false;
                        }
                    }
                    if (isCanCreate)
                    {
                        // After creating, rules other than Recurring drop their plan number.
                        ExecuteStockCountRule(new List<double> { rule.Id });
                        //记录下周期盘点数据（临时）
                        if(rule.OrderType!=StockCountOrderType.Recurring)
                            rule.StockCountPlanNo = string.Empty;
                    }
                }
                //记录本次运行时间
                RF.Save(rule);
                // The rule is saved on every call, even when nothing was closed or created, then
                // the scope completes.
                tran.Complete();
            }
        }
    }
}
