/*
 * Defines a stored root entity for the progress of one critical event on a process tech order:
 * required, planned and actual finish dates, an offset, a sequence number, the event source and
 * the node type. It references the critical event, the process tech order and a critical event
 * flow node, and shows their codes and names as read-only view properties. A nullable
 * self-reference to another EventSchedule lets schedules be chained to a following one.
 * GetEffectiveCompleteDate picks between the actual and planned dates.
 */
using System;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using CYVIVO.APS.CriticalEvents.Enums;

namespace CYVIVO.APS.CriticalEvents
{
    /// <summary>
    /// 事件进度
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("事件进度")]
    public class EventSchedule : DataEntity
    {
        #region GuidanceFinishDate
        /// <summary>
        /// Required finish date; nullable, and GetEffectiveCompleteDate does not consider it.
        /// </summary>
        [Label("要求完成时间")]
        public static readonly Property<DateTime?> GuidanceFinishDateProperty = P<EventSchedule>.Register(e => e.GuidanceFinishDate);
        public DateTime? GuidanceFinishDate
        {
            get { return GetProperty(GuidanceFinishDateProperty); }
            set { SetProperty(GuidanceFinishDateProperty, value); }
        }
        #endregion

        #region PlanFinishDate
        /// <summary>
        /// Planned finish date, used by GetEffectiveCompleteDate only while ActualFinishDate is
        /// null.
        /// </summary>
        [Label("预计完成时间")]
        public static readonly Property<DateTime?> PlanFinishDateProperty = P<EventSchedule>.Register(e => e.PlanFinishDate);
        public DateTime? PlanFinishDate
        {
            get { return GetProperty(PlanFinishDateProperty); }
            set { SetProperty(PlanFinishDateProperty, value); }
        }
        #endregion

        #region ActualFinishDate
        /// <summary>
        /// Actual finish date; once set it takes precedence over PlanFinishDate in
        /// GetEffectiveCompleteDate.
        /// </summary>
        [Label("实际完成时间")]
        public static readonly Property<DateTime?> ActualFinishDateProperty = P<EventSchedule>.Register(e => e.ActualFinishDate);
        public DateTime? ActualFinishDate
        {
            get { return GetProperty(ActualFinishDateProperty); }
            set { SetProperty(ActualFinishDateProperty, value); }
        }
        #endregion

        #region OffsetTime
        /// <summary>
        /// Non-nullable decimal, so an unset offset reads as 0 rather than null.
        /// </summary>
        [Label("偏移时间")]
        public static readonly Property<decimal> OffsetTimeProperty = P<EventSchedule>.Register(e => e.OffsetTime);
        public decimal OffsetTime
        {
            get { return GetProperty(OffsetTimeProperty); }
            set { SetProperty(OffsetTimeProperty, value); }
        }
        #endregion

        #region SerialNumber
        [Label("序号")]
        public static readonly Property<int> SerialNumberProperty = P<EventSchedule>.Register(e => e.SerialNumber);
        public int SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }
        #endregion

        #region CriticalEvent


        /// <summary>
        /// Required event reference: the getter casts GetRefId to double, and the name and code
        /// view properties below read through it.
        /// </summary>
        public static readonly IRefIdProperty CriticalEventIdProperty = P<EventSchedule>.RegisterRefId(e => e.CriticalEventId);
        public double CriticalEventId
        {
            get { return (double)this.GetRefId(CriticalEventIdProperty); }
            set { this.SetRefId(CriticalEventIdProperty, value); }
        }
        public static readonly RefEntityProperty<CriticalEvent> CriticalEventProperty = P<EventSchedule>.RegisterRef(e => e.CriticalEvent, CriticalEventIdProperty);
        public CriticalEvent CriticalEvent
        {
            get { return this.GetRefEntity(CriticalEventProperty); }
            set { this.SetRefEntity(CriticalEventProperty, value); }
        }

        [Label("关键事件名称")]
        public static readonly Property<string> CriticalEventNameProperty = P<EventSchedule>.RegisterView(e => e.CriticalEventName, p => p.CriticalEvent.Name);
        public string CriticalEventName
        {
            get { return this.GetProperty(CriticalEventNameProperty); }
        }

        [Label("关键事件编码")]
        public static readonly Property<string> CriticalEventCodeProperty = P<EventSchedule>.RegisterView(e => e.CriticalEventCode, p => p.CriticalEvent.Code);
        public string CriticalEventCode
        {
            get { return this.GetProperty(CriticalEventCodeProperty); }
        }
        #endregion

        #region ProcessTechOrder
        /// <summary>
        /// Required link to the process tech order; ProcessTechOrderCode is a view of that order's
        /// Code.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<EventSchedule>.RegisterRefId(e => e.ProcessTechOrderId);
        public double ProcessTechOrderId
        {
            get { return (double)this.GetRefId(ProcessTechOrderIdProperty); }
            set { this.SetRefId(ProcessTechOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<EventSchedule>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return this.GetRefEntity(ProcessTechOrderProperty); }
            set { this.SetRefEntity(ProcessTechOrderProperty, value); }
        }

        [Label("制程工艺单号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<EventSchedule>.RegisterView(e => e.ProcessTechOrderCode, p => p.ProcessTechOrder.Code);
        public string ProcessTechOrderCode
        {
            get { return this.GetProperty(ProcessTechOrderCodeProperty); }
        }
        #endregion

        #region EventSource

        /// <summary>
        /// Stored directly on the schedule, not derived from any reference.
        /// </summary>
        [Label("事件来源")]
        public static readonly Property<EventSourceType> EventSourceProperty = P<EventSchedule>.Register(e => e.EventSource);
        public EventSourceType EventSource
        {
            get { return GetProperty(EventSourceProperty); }
            set { SetProperty(EventSourceProperty, value); }
        }
        #endregion

        #region NextCriticalEventId

        /// <summary>
        /// Nullable self-reference to the EventSchedule that follows this one; null marks a
        /// schedule with no successor. EventScheduleConfig makes the column optional and ignores
        /// its foreign key.
        /// </summary>
        public static readonly IRefIdProperty NextCriticalEventIdProperty = P<EventSchedule>.RegisterRefId(e => e.NextCriticalEventId, ReferenceType.Normal);
        public double? NextCriticalEventId
        {
            get { return (double?)this.GetRefNullableId(NextCriticalEventIdProperty); }
            set { this.SetRefNullableId(NextCriticalEventIdProperty, value); }
        }
        /// <summary>
        /// Resolves NextCriticalEventId to the following EventSchedule, so a chain can be walked by
        /// reading this property repeatedly until it is null.
        /// </summary>
        public static readonly RefEntityProperty<EventSchedule> NextCriticalEventProperty = P<EventSchedule>.RegisterRef(e => e.NextCriticalEvent, NextCriticalEventIdProperty);
        public EventSchedule NextCriticalEvent
        {
            get { return this.GetRefEntity(NextCriticalEventProperty); }
            set { this.SetRefEntity(NextCriticalEventProperty, value); }
        }
        #endregion

        #region CriticalNodeType

        /// <summary>
        /// Node type stored on the schedule itself rather than read as a view of
        /// CriticalEventFlowNode.
        /// </summary>
        [Label("节点类型")]
        public static readonly Property<CriticalNodeType> CriticalNodeTypeProperty = P<EventSchedule>.Register(e => e.CriticalNodeType);
        public CriticalNodeType CriticalNodeType
        {
            get { return this.GetProperty(CriticalNodeTypeProperty); }
            set { this.SetProperty(CriticalNodeTypeProperty, value); }
        }


        #endregion

        #region CriticalEventFlowNode


        /// <summary>
        /// Required reference to a flow node; like the other required ids it is read through
        /// GetRefId and cast to double.
        /// </summary>
        public static readonly IRefIdProperty CriticalEventFlowNodeIdProperty = P<EventSchedule>.RegisterRefId(e => e.CriticalEventFlowNodeId);
        public double CriticalEventFlowNodeId
        {
            get { return (double)this.GetRefId(CriticalEventFlowNodeIdProperty); }
            set { this.SetRefId(CriticalEventFlowNodeIdProperty, value); }
        }

        public static readonly RefEntityProperty<CriticalEventFlowNode> CriticalEventFlowNodeProperty = P<EventSchedule>.RegisterRef(e => e.CriticalEventFlowNode, CriticalEventFlowNodeIdProperty);
        public CriticalEventFlowNode CriticalEventFlowNode
        {
            get { return this.GetRefEntity(CriticalEventFlowNodeProperty); }
            set { this.SetRefEntity(CriticalEventFlowNodeProperty, value); }
        }
        #endregion

        /// <summary>
        /// Returns ActualFinishDate when set, else PlanFinishDate, else null; GuidanceFinishDate is
        /// never used. Example: with plan P and no actual date it returns P; once the actual date A
        /// is set it returns A, even if A is later than P; with neither set it returns null.
        /// </summary>
        public DateTime? GetEffectiveCompleteDate()
        {
            DateTime? result = null;
            if (this.ActualFinishDate.HasValue)
            {
                result = this.ActualFinishDate;
            }
            else if (this.PlanFinishDate.HasValue)
            {
                result = this.PlanFinishDate;
            }
            return result;
        }

    }
}
