/*
 * Defines the stock count plan root entity and the controller that queries, numbers, builds and
 * closes plans. A plan carries its code, start date, count cycle, count counter, rule code, state,
 * and a lazily loaded list of detail lines. The controller's criteria query turns each filled-in
 * search condition into a filter. Creation builds a plan in memory from a count rule and count
 * details, takes its code from the configured number rule, and returns it without saving. Closing
 * loads plans by id and saves them in one transaction.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.MetaModel;

using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using System;
using System.Collections.Generic;

using System.Linq;
using CYVIVO.Services;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Count
{
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [ConditionQueryType(typeof(StockCountPlanCriteria))]
    [Label("盘点计划单")]
    public class StockCountPlan : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StockCountPlan>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> PlanStartDateProperty = P<StockCountPlan>.Register(e => e.PlanStartDate);
        public DateTime? PlanStartDate
        {
            get { return GetProperty(PlanStartDateProperty); }
            set { SetProperty(PlanStartDateProperty, value); }
        }
        /// <summary>
        /// 盘点周期
        /// </summary>
        [Label("盘点周期")]
        public static readonly Property<int> StockCountCycleProperty = P<StockCountPlan>.Register(e => e.StockCountCycle);
        public int StockCountCycle
        {
            get { return GetProperty(StockCountCycleProperty); }
            set { SetProperty(StockCountCycleProperty, value); }
        }
        /// <summary>
        /// 已盘点次数
        /// </summary>
        [Label("已盘点次数")]
        public static readonly Property<int> CountNumProperty = P<StockCountPlan>.Register(e => e.CountNum);
        /// <summary>
        /// The count counter starts at 0 when the controller creates a plan.
        /// </summary>
        public int CountNum
        {
            get { return GetProperty(CountNumProperty); }
            set { SetProperty(CountNumProperty, value); }
        }
        /// <summary>
        /// 盘点规则
        /// </summary>
        [Label("盘点规则")]
        public static readonly Property<string> CountRuleCodeProperty = P<StockCountPlan>.Register(e => e.CountRuleCode);
        public string CountRuleCode
        {
            get { return GetProperty(CountRuleCodeProperty); }
            set { SetProperty(CountRuleCodeProperty, value); }
        }

        public static readonly ListProperty<EntityList<StockCountPlanDetail>> StockCountPlanDetailListProperty = P<StockCountPlan>.RegisterList(e => e.StockCountPlanDetailList);
        public EntityList<StockCountPlanDetail> StockCountPlanDetailList
        {
            // The list is loaded lazily on first access. Plan creation adds its lines through this
            // getter.
            get { return GetLazyList(StockCountPlanDetailListProperty); }
        }
        /// <summary>
        /// 盘点计划单状态
        /// </summary>
        [Label("盘点计划单状态")]
        public static readonly Property<CountPlanState> CountPlanStateProperty = P<StockCountPlan>.Register(e => e.CountPlanState);
        public CountPlanState CountPlanState
        {
            get { return GetProperty(CountPlanStateProperty); }
            set { SetProperty(CountPlanStateProperty, value); }
        }
    }
  
    internal class StockCountPlanConfig : EntityConfig<StockCountPlan>
    {
        protected override void ConfigMeta()
        {
            #region 表属性映射

            Meta.MapTable("INV_STOCK_COUNT_PLAN").MapAllProperties();

            #endregion 表属性映射

            #region 业务规则

            Meta.EnablePhantoms();
            #endregion 业务规则
        }
    }    
}

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点计划单控制器
    /// </summary>
    public class StockCountPlanController : DomainController
    {
        /// <summary>
        /// 按查询条件获取盘点计划
        /// </summary>
        public virtual EntityList<StockCountPlan> GetStockCountPlans(StockCountPlanCriteria criteria)
        {
            // Conditions are added one by one to the same query. Each filled-in condition narrows
            // the result, and empty strings or null values add no condition.
            var query = Query<StockCountPlan>();
            if (!string.IsNullOrEmpty(criteria.Code))
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.CountRule))
                query.Where(p => p.CountRuleCode.Contains(criteria.CountRule));
            if (criteria.CountPlanState != null)
                query.Where(p => p.CountPlanState == criteria.CountPlanState.Value);
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // The begin and end bounds are inclusive and applied independently. A range with only
            // a begin value gives an open-ended filter.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 明细的盘点单号
            if (!string.IsNullOrEmpty(criteria.StockCountNo))
                query.Exists<StockCountPlanDetail>((a, d) => d.Where(p => p.StockCountPlanId == a.Id && p.StockCountNo.Contains(criteria.StockCountNo)));
            // Ordering and paging come from the criteria, and view properties are requested in
            // eager loading.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<StockCountPlan> GetStockCountPlans(List<double> planIds)
        {
            // The id list goes through SplitContains, which is given a query over a subset of the
            // ids. No paging is applied.
            return planIds.SplitContains(ids => Query<StockCountPlan>().Where(p => ids.Contains(p.Id))
                          .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));

        }
        /// <summary>
        /// 生成计划单据编码
        /// </summary>
        public virtual string GetStockCountPlanCode()
        {
            // The numbering config is looked up for the plan type. A missing config or a missing
            // BacodeRule stops with a validation error before any number is drawn.
            var stockCountPlanConfig = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(StockCountPlan));
            if (stockCountPlanConfig == null || stockCountPlanConfig.BacodeRule == null)
                throw new ValidationException("未找到盘点计划编码生成规则,请检查规则配置".L10N());
            // One segment is requested from the number rule, and its first value becomes the code.
            // An empty result gives null.
            return AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(stockCountPlanConfig.BacodeRule.Id, 1, null).FirstOrDefault();
        }
        /// <summary>
        /// 根据编码获取盘点计划单
        /// </summary>
        public virtual StockCountPlan GetStockCountPlanData(string code)
        {
            // Matching is by substring, so this returns the first plan whose code contains the
            // given text, or null when none does.
            return this.Query<StockCountPlan>().Where(p => p.Code.Contains(code))
                                               .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 创建盘点计划单
        /// </summary>
        /// <param name="countRule"></param>
        /// <param name="countDtlList"></param>
        /// <returns></returns>
        public virtual StockCountPlan CreateStockCountPlanData(StockCountRule countRule, 
            List<StockCountDetail> countDtlList)
        {
            var countPlan = new StockCountPlan();
            // The id is generated up front because each detail line stores it as its parent id.
            countPlan.GenerateId();
            countPlan.Code = GetStockCountPlanCode();
            countPlan.CountPlanState = CountPlanState.Executing;
            countPlan.PlanStartDate = DateTime.Now;

            // Only the first range of the rule supplies the count cycle.
            var ruleRange = countRule.StockCountRuleRangeList.FirstOrDefault();
            countPlan.StockCountCycle = ruleRange.StockCountCycle;
            countPlan.CountNum = 0;
            countPlan.CountRuleCode = countRule.Code;

            // Details are reduced to distinct item ids. For example, three details for items 5, 5
            // and 7 give two plan lines.
            var itmIdList = countDtlList.Select(p => p.ItemId).Distinct().ToList();
            itmIdList.ForEach(p =>
            {
                // Each line starts with an empty count number and no count date.
                countPlan.StockCountPlanDetailList.Add(new StockCountPlanDetail
                {
                    ItemId = p,
                    CountDate = null,
                    StockCountNo = string.Empty,
                    StockCountPlanId = countPlan.Id,
                });
            });
 
            return countPlan;
        }

        /// <summary>
        /// 关闭计划单
        /// </summary>
        public virtual void CloseStockCountPlans(List<double> planIds)
        {
            // Loading, checking and saving run in one transaction on the WMS database. Complete is
            // called only after the save, so an exception before it skips it.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                EntityList<StockCountPlan> planList = GetStockCountPlans(planIds);
                // If any requested plan is already closed, nothing is changed, because the whole
                // batch is rejected before any state is set.
                if (planList.Any(p => p.CountPlanState == CountPlanState.Closed))
                    throw new ValidationException("盘点计划单已存在关闭数据,不能再进行关闭".L10N());

                planList.ForEach(p => p.CountPlanState = CountPlanState.Closed);

                // All the plans are saved together in one call.
                RepositoryFactory.Save(planList);

                scope.Complete();
            }
        }
    }
}
