/*
 * Describes one row of the work order critical event urge table: the identifying codes (process
 * tech order, production order, plan, work order), the resource, the critical event and its node
 * type, the event owner, three finish dates, the plan status and the production start and end
 * times. The ConditionQueryType attribute ties the view model to
 * EventWorkOrderUrgeViewModelCriteria, whose Fetch loads these rows through
 * EventWorkOrderUrgeController. All values except EmployeeIds are registered managed properties,
 * read and written through GetProperty and SetProperty.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.EventWorkOrderUrges.ViewModels
{
	/// <summary>
	/// Serializable, and marked as a root entity whose condition query is
	/// EventWorkOrderUrgeViewModelCriteria.
	/// </summary>
	[Serializable]
	[RootEntity]
  [ConditionQueryType(typeof(EventWorkOrderUrgeViewModelCriteria))]
  [Label("工单关键事件跟催表")]
  public class EventWorkOrderUrgeViewModel : ViewModel
	{



    [Label("工艺单编号")]
    public static readonly Property<string> ProcessTechOrderCodeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.ProcessTechOrderCode);
    public string ProcessTechOrderCode
    {
      get { return GetProperty(ProcessTechOrderCodeProperty); }
      set { SetProperty(ProcessTechOrderCodeProperty, value); }
    }

    [Label("生产单编号")]
    public static readonly Property<string> ProductOrderCodeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.ProductOrderCode);
    public string ProductOrderCode
    {
      get { return GetProperty(ProductOrderCodeProperty); }
      set { SetProperty(ProductOrderCodeProperty, value); }
    }

    [Label("计划单号")]
    public static readonly Property<string> PlanCodeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.PlanCode);
    public string PlanCode
    {
      get { return GetProperty(PlanCodeProperty); }
      set { SetProperty(PlanCodeProperty, value); }
    }

    [Label("工单号")]
    public static readonly Property<string> WorkOrderCodeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.WorkOrderCode);
    public string WorkOrderCode
    {
      get { return GetProperty(WorkOrderCodeProperty); }
      set { SetProperty(WorkOrderCodeProperty, value); }
    }

    [Label("资源名称")]
    public static readonly Property<string> ResourceNameProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.ResourceName);
    public string ResourceName
    {
      get { return GetProperty(ResourceNameProperty); }
      set { SetProperty(ResourceNameProperty, value); }
    }

    [Label("关键事件进度Id")]
    public static readonly Property<double> EventScheduleIdProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.EventScheduleId);
    public double EventScheduleId
    {
      get { return GetProperty(EventScheduleIdProperty); }
      set { SetProperty(EventScheduleIdProperty, value); }
    }

    [Label("节点类型")]
    public static readonly Property<CriticalNodeType> CriticalNodeTypeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.CriticalNodeType);
    public CriticalNodeType CriticalNodeType
    {
      get { return GetProperty(CriticalNodeTypeProperty); }
      set { SetProperty(CriticalNodeTypeProperty, value); }
    }

    [Label("关键事件")]
    public static readonly Property<string> CriticalEventNameProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.CriticalEventName);
    public string CriticalEventName
    {
      get { return GetProperty(CriticalEventNameProperty); }
      set { SetProperty(CriticalEventNameProperty, value); }
    }

    [Label("负责人")]
    public static readonly Property<string> CriticalEventOwnerNameProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.CriticalEventOwnerName);
    public string CriticalEventOwnerName
    {
      get { return GetProperty(CriticalEventOwnerNameProperty); }
      set { SetProperty(CriticalEventOwnerNameProperty, value); }
    }

    [Label("负责人代码")]
    public static readonly Property<string> CriticalEventOwnerCodeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.CriticalEventOwnerCode);
    public string CriticalEventOwnerCode
    {
      get { return GetProperty(CriticalEventOwnerCodeProperty); }
      set { SetProperty(CriticalEventOwnerCodeProperty, value); }
    }

    /// <summary>
    /// Plain auto-property, not registered through P&lt;&gt;.Register, so it is stored in an
    /// ordinary field and does not go through GetProperty and SetProperty like the other values.
    /// </summary>
    public List<double> EmployeeIds { get; set; }
    [Label("负责人")]
    public static readonly Property<string> CriticalEventOwnerIdProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.CriticalEventOwnerId);
    public string CriticalEventOwnerId
    {
      get { return GetProperty(CriticalEventOwnerIdProperty); }
      set { SetProperty(CriticalEventOwnerIdProperty, value); }
    }

    [Label("要求完成时间")]
    public static readonly Property<DateTime?> GuidanceFinishDateProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.GuidanceFinishDate);
    public DateTime? GuidanceFinishDate
    {
      get { return GetProperty(GuidanceFinishDateProperty); }
      set { SetProperty(GuidanceFinishDateProperty, value); }
    }

    [Label("预计完成时间")]
    public static readonly Property<DateTime?> PlanFinishDateProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.PlanFinishDate);
    public DateTime? PlanFinishDate
    {
      get { return GetProperty(PlanFinishDateProperty); }
      set { SetProperty(PlanFinishDateProperty, value); }
    }

    [Label("实际完成时间")]
    public static readonly Property<DateTime? >ActualFinishDateProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.ActualFinishDate);
    public DateTime? ActualFinishDate
    {
      get { return GetProperty(ActualFinishDateProperty); }
      set { SetProperty(ActualFinishDateProperty, value); }
    }

    [Label("生产计划状态")]
    public static readonly Property<TaskPlanStatus> StatusProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.Status);
    public TaskPlanStatus Status
    {
      get { return GetProperty(StatusProperty); }
      set { SetProperty(StatusProperty, value); }
    }

    [Label("生产开始时间")]
    public static readonly Property<DateTime> StartTimeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.StartTime);
    public DateTime StartTime
    {
      get { return GetProperty(StartTimeProperty); }
      set { SetProperty(StartTimeProperty, value); }
    }

    [Label("生产结束时间")]
    public static readonly Property<DateTime> EndTimeProperty = P<EventWorkOrderUrgeViewModel>.Register(e => e.EndTime);
    public DateTime EndTime
    {
      get { return GetProperty(EndTimeProperty); }
      set { SetProperty(EndTimeProperty, value); }
    }


  }
}
