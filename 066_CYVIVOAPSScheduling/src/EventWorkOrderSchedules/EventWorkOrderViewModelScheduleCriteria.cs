/*
 * Defines the query criteria for work order critical event schedules. Each filter is a registered
 * managed property whose value lives in the criteria's property store, read and written through
 * GetProperty and SetProperty. Fetch passes the whole criteria object to
 * EventWorkOrderScheduleController.GetEventWorkOrderScheduleList, which builds the result list.
 * The constructor seeds the plan begin time filter, so a fresh instance never starts with a null
 * PlanBeginTime.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 工单关键事件进度搜索条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工单关键事件进度查询")]
    public partial class EventWorkOrderViewModelScheduleCriteria : Criteria
    {
        /// <summary>
        /// Gives the date filter date-only granularity and a month range type; without this,
        /// PlanBeginTime stays null until a caller assigns one.
        /// </summary>
        public EventWorkOrderViewModelScheduleCriteria()
        {
            PlanBeginTime = new DateRange();
            PlanBeginTime.DateTimePart = DateTimePart.Date;
            PlanBeginTime.DateRangeType = DateRangeType.Month;
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderCodeProperty =
            P<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.ProductionOrderCode);

        /// <summary>
        /// Like the other string filters, this has no backing field: the value is kept under its
        /// static property field, so a filter that is never set returns the store's default.
        /// </summary>
        public string ProductionOrderCode
        {
            get { return GetProperty(ProductionOrderCodeProperty); }
            set { SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// 建立计划时计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateRange> BeginTimeProperty =
            P<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.PlanBeginTime);

        /// <summary>
        /// Stored under BeginTimeProperty, whose registration lambda points at this property, so
        /// the field and the property carry different names yet hold the same value.
        /// </summary>
        public DateRange PlanBeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }
        /// <summary>
        /// 制程编号
        /// </summary>
        [Label("制程编号")]
        public static readonly Property<string> TechCodeProperty =
            P<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.TechCode);

        public string TechCode
        {
            get { return GetProperty(TechCodeProperty); }
            set { SetProperty(TechCodeProperty, value); }
        }

        /// <summary>
        /// 制程名称
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> TechNameProperty =
            P<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.TechName);

        public string TechName
        {
            get { return GetProperty(TechNameProperty); }
            set { SetProperty(TechNameProperty, value); }
        }

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> PlanCodeProperty =
            P<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.PlanCode);

        public string PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderCodeProperty =
            P<EventWorkOrderViewModelScheduleCriteria>.Register(e => e.WorkOrderCode);

        public string WorkOrderCode
        {
            get { return GetProperty(WorkOrderCodeProperty); }
            set { SetProperty(WorkOrderCodeProperty, value); }
        }

        /// <summary>
        /// Resolves the controller on every call and passes this instance, so every filter set
        /// above reaches the query together.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<EventWorkOrderScheduleController>().GetEventWorkOrderScheduleList(this);
        }

    }
}
