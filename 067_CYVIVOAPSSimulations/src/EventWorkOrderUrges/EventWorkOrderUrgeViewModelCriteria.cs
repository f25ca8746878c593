/*
 * Holds the query conditions for the work order critical event urge table and loads its rows. The
 * constructor fills in default date filters, and every condition is a registered managed property
 * read and written through GetProperty and SetProperty. Fetch passes the whole criteria object to
 * EventWorkOrderUrgeController.GetEventWorkOrderUrgeVMList, so that controller decides how each
 * condition is applied.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using System;

namespace CYVIVO.APS.Simulations.EventWorkOrderUrges
{
	[Serializable]
	[ QueryEntity]
	[ Label("工单关键事件跟催表查询")]
	public class EventWorkOrderUrgeViewModelCriteria : Criteria
	{
	  /// <summary>
	  /// A new criteria object starts with default filters: production start is limited to the
	  /// current day, and required completion to the next week. Both are set at day granularity, so
	  /// a query run without changes already has these two ranges filled in.
	  /// </summary>
	  public EventWorkOrderUrgeViewModelCriteria()
		{
		ProductionDate = new DateRange { DateRangeType = DateRangeType.ThisDay, DateTimePart = DateTimePart.Day};
		GuidanceDate = new DateRange { DateRangeType = DateRangeType.NextWeek, DateTimePart = DateTimePart.Day };
		}

		[Label("生产单编号")]
		public static readonly Property<string> ProductOrderCodeProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.ProductOrderCode);
    public string ProductOrderCode
		{
			get { return GetProperty(ProductOrderCodeProperty); }
			set { SetProperty(ProductOrderCodeProperty,value); }
		}
		

		[Label("生产开始时间")]
		public static readonly Property<DateRange> ProductionDateProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.ProductionDate);
    public DateRange ProductionDate
		{
			get { return GetProperty(ProductionDateProperty); }
			set { SetProperty(ProductionDateProperty,value); }
		}
		

		[Label("要求完成时间")]
		public static readonly Property<DateRange> GuidanceDateProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.GuidanceDate);
    public DateRange GuidanceDate
		{
			get { return GetProperty(GuidanceDateProperty); }
			set { SetProperty(GuidanceDateProperty,value); }
		}
		

		[Label("属性名")]
		public static readonly Property<string> OwnerProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.Owner);
    public string Owner
		{
			get { return GetProperty(OwnerProperty); }
			set { SetProperty(OwnerProperty,value); }
		}
		

		[Label("关键事件是否完成")]
		public static readonly Property<State?> IsFinishedProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.IsFinished);
    public State? IsFinished
		{
			get { return GetProperty(IsFinishedProperty); }
			set { SetProperty(IsFinishedProperty,value); }
		}

		[Label("计划单号")]
		public static readonly Property<string> PlanCodeProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.PlanCode);
    public string PlanCode
    {
      get { return GetProperty(PlanCodeProperty); }
      set { SetProperty(PlanCodeProperty, value); }
    }

    [Label("工单号")]
    public static readonly Property<string> WorkOrderCodeProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.WorkOrderCode);
    public string WorkOrderCode
    {
      get { return GetProperty(WorkOrderCodeProperty); }
      set { SetProperty(WorkOrderCodeProperty, value); }
    }

    [Label("负责人")]
    public static readonly Property<string> UsersProperty = P<EventWorkOrderUrgeViewModelCriteria>.Register(e => e.Users);
    public string Users
    {
      get { return GetProperty(UsersProperty); }
      set { SetProperty(UsersProperty, value); }
    }

    /// <summary>
    /// Resolves EventWorkOrderUrgeController from the runtime service container on each fetch and
    /// hands it this object. The returned EntityList is the query result.
    /// </summary>
    protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<EventWorkOrderUrgeController>().GetEventWorkOrderUrgeVMList(this);
		}
	}
}
