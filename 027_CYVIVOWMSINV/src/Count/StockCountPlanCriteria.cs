/*
 * Holds the search conditions for stock count plans: code, count rule, plan state, a creation date
 * range, the creator, and a stock count number matched against detail lines. Each property is a
 * registered managed property, read and written through the base entity's property store. The
 * constructor presets the date range. Fetching hands the whole criteria object to the plan
 * controller's query method, which adds one filter for each filled-in condition.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

using System;

namespace CYVIVO.WMS.INV.Count
{
    [QueryEntity]
    [Serializable]
    [Label("盘点计划单查询实体")]
    public class StockCountPlanCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StockCountPlanCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 盘点规则
        /// </summary>
        [Label("盘点规则")]
        public static readonly Property<string> CountRuleProperty = P<StockCountPlanCriteria>.Register(e => e.CountRule);
        public string CountRule
        {
            get { return GetProperty(CountRuleProperty); }
            set { SetProperty(CountRuleProperty, value); }
        }

        /// <summary>
        /// 盘点单
        /// </summary>
        [Label("盘点单")]
        public static readonly Property<string> StockCountNoProperty = P<StockCountPlanCriteria>.Register(e => e.StockCountNo);
        public string StockCountNo
        {
            get { return GetProperty(StockCountNoProperty); }
            set { SetProperty(StockCountNoProperty, value); }
        }

        /// <summary>
        /// 盘点计划单状态
        /// </summary>
        [Label("盘点计划单状态")]
        public static readonly Property<CountPlanState?> CountPlanStateProperty = P<StockCountPlanCriteria>.Register(e => e.CountPlanState);
        /// <summary>
        /// The state is nullable, so leaving it empty matches plans in every state.
        /// </summary>
        public CountPlanState? CountPlanState
        {
            get { return GetProperty(CountPlanStateProperty); }
            set { SetProperty(CountPlanStateProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<StockCountPlanCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<StockCountPlanCriteria>.RegisterRefId(e => e.CreateById);
        /// <summary>
        /// The creator id is nullable, so an unset creator means no creator filter. The id is
        /// stored as a reference id, and the Employee entity below is resolved through it.
        /// </summary>
        public double? CreateById
        {
            get { return (double?)GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<StockCountPlanCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        public StockCountPlanCriteria()
        {
            // Only the date part is used, and the range type is preset to month. The controller
            // applies a bound only when the range's begin value or end value is set.
            this.CreateDate = new DateRange();
            this.CreateDate.DateTimePart = ObjectModel.DateTimePart.Date;
            this.CreateDate.DateRangeType = ObjectModel.DateRangeType.Month;
        }

        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on each fetch. Paging and
            // ordering travel inside this criteria object.
            return AppRuntime.Service.Resolve<StockCountPlanController>().GetStockCountPlans(this);
        }
    }
}
