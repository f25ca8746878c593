/*
 * Query object for the key-event workbench that carries optional filters on product-order code,
 * process-tech code and process-tech name, plus a date range on planned start. Its Fetch passes
 * the object itself to CriticalEventScheduleController.GetProcessTechOrderList, which adds each
 * filter only when it is set and returns the paged view-model list.
 */
namespace CYVIVO.APS.Scheduling.EventSchedules
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.Services;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 关键事件进度工作台查询类
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("关键事件进度查询")]
    public class EventProcessTechOrderViewModelCriteria : Criteria
    {
        /// <summary>
        /// 初始化默认查询
        /// </summary>
        public EventProcessTechOrderViewModelCriteria()
        {
            // A new query starts with a Day-based Last range on PlanBeginTime rather than with no
            // range. The controller applies a bound only when BeginValue or EndValue has a value,
            // so which orders show at first depends on what this range yields.
            this.PlanBeginTime = new DateRange()
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.Last
            };
        }


        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<EventProcessTechOrderViewModelCriteria>.Register(e => e.ProductionOrderCode);


        /// <summary>
        /// 获取或设置生产订单编号
        /// </summary>
        public string ProductionOrderCode
        {
            get { return this.GetProperty(ProductionOrderCodeProperty); }
            set { this.SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// PlanBeginTime is registered under BeginTimeProperty, and the controller tests each
        /// order's SuggestStart against it.
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateRange> BeginTimeProperty = P<EventProcessTechOrderViewModelCriteria>.Register(e => e.PlanBeginTime);


        /// <summary>
        /// 获取或者设置计划开始日期
        /// </summary>
        public DateRange PlanBeginTime
        {
            get { return this.GetProperty(BeginTimeProperty); }
            set { this.SetProperty(BeginTimeProperty, value); }
        }

        [Label("制程编号")]
        public static readonly Property<string> TechCodeProperty = P<EventProcessTechOrderViewModelCriteria>.Register(e => e.TechCode);
        /// <summary>
        /// 获取或者设置制程编号
        /// </summary>
        public string TechCode
        {
            get { return this.GetProperty(TechCodeProperty); }
            set { this.SetProperty(TechCodeProperty, value); }
        }

        [Label("制程名称")]
        public static readonly Property<string> TechNameProperty = P<EventProcessTechOrderViewModelCriteria>.Register(e => e.TechName);
        /// <summary>
        /// 获取或者设置制程名称
        /// </summary>
        public string TechName
        {
            get { return this.GetProperty(TechNameProperty); }
            set { this.SetProperty(TechNameProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from the service container on each fetch and passes this query,
        /// PagingInfo included, so paging is done in the controller's order query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CriticalEventScheduleController>().GetProcessTechOrderList(this);
        }
    }
}
