/*
 * Holds one critical-event progress row for a work order within a plan task detail. Each row
 * stores required, planned and actual finish dates, an offset and a serial number. It links to a
 * critical event, a process tech order, a flow node and an optional next row of the same type. The
 * name and code properties are read from the referenced entities through view properties, so they
 * are filled only when a query eager-loads view properties. GetEffectiveCompleteDate reduces the
 * two completion dates to the single one that counts.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 工单事件进度 主实体。
    /// </summary>	
    [Serializable, RootEntity, Label("工单事件进度")]
    public class EventWorkOrderSchedule : DataEntity
    {
        #region Attribute
        /// <summary>
        /// Required finish date. GetEffectiveCompleteDate never reads it, so setting it alone
        /// leaves the effective completion date unchanged.
        /// </summary>
        [Label("要求完成时间")]
        public static readonly Property<DateTime?> GuidanceFinishDateProperty = P<EventWorkOrderSchedule>.Register(e => e.GuidanceFinishDate);
        public DateTime? GuidanceFinishDate
        {
            get { return GetProperty(GuidanceFinishDateProperty); }
            set { SetProperty(GuidanceFinishDateProperty, value); }
        }

        [Label("预计完成时间")]
        public static readonly Property<DateTime?> PlanFinishDateProperty = P<EventWorkOrderSchedule>.Register(e => e.PlanFinishDate);
        public DateTime? PlanFinishDate
        {
            get { return GetProperty(PlanFinishDateProperty); }
            set { SetProperty(PlanFinishDateProperty, value); }
        }

        /// <summary>
        /// When set, this date wins over PlanFinishDate in GetEffectiveCompleteDate.
        /// EventWorkOrderScheduleDateClear resets it to null together with PlanFinishDate.
        /// </summary>
        [Label("实际完成时间")]
        public static readonly Property<DateTime?> ActualFinishDateProperty = P<EventWorkOrderSchedule>.Register(e => e.ActualFinishDate);
        public DateTime? ActualFinishDate
        {
            get { return GetProperty(ActualFinishDateProperty); }
            set { SetProperty(ActualFinishDateProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal, so a new row starts at 0 rather than null.
        /// </summary>
        [Label("偏移时间")]
        public static readonly Property<decimal> OffsetTimeProperty = P<EventWorkOrderSchedule>.Register(e => e.OffsetTime);
        public decimal OffsetTime
        {
            get { return GetProperty(OffsetTimeProperty); }
            set { SetProperty(OffsetTimeProperty, value); }
        }

        /// <summary>
        /// The controller's list queries sort by this after CriticalNodeType, so it fixes the order
        /// of rows within one node type.
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SerialNumberProperty = P<EventWorkOrderSchedule>.Register(e => e.SerialNumber);
        public int SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }

        /// <summary>
        /// A non-nullable id, so every row is expected to name a critical event.
        /// CriticalEventProperty resolves its entity from this id.
        /// </summary>
        public static readonly IRefIdProperty CriticalEventIdProperty = P<EventWorkOrderSchedule>.RegisterRefId(e => e.CriticalEventId, ReferenceType.Directed);
        public double CriticalEventId
        {
            get { return GetRefId(CriticalEventIdProperty); }
            set { SetRefId(CriticalEventIdProperty, value); }
        }
        #endregion Attribute

        #region Reference
        /// <summary>
        /// Registered against CriticalEventIdProperty, so the entity returned is the critical event
        /// that the id names.
        /// </summary>
        public static readonly RefEntityProperty<CriticalEvent> CriticalEventProperty = P<EventWorkOrderSchedule>.RegisterRef(e => e.CriticalEvent, CriticalEventIdProperty);
        public CriticalEvent CriticalEvent
        {
            get { return GetRefEntity(CriticalEventProperty); }
            set { SetRefEntity(CriticalEventProperty, value); }
        }

        /// <summary>
        /// Read-only view value taken from CriticalEvent.Name. It has no setter and is populated by
        /// queries that use LoadWithViewProperty.
        /// </summary>
        [Label("关键事件名称")]
        public static readonly Property<string> CriticalEventNameProperty = P<EventWorkOrderSchedule>.RegisterView(e => e.CriticalEventName, p => p.CriticalEvent.Name);
        public string CriticalEventName
        {
            get { return GetProperty(CriticalEventNameProperty); }
        }

        [Label("关键事件编码")]
        public static readonly Property<string> CriticalEventCodeProperty = P<EventWorkOrderSchedule>.RegisterView(e => e.CriticalEventCode, p => p.CriticalEvent.Code);
        public string CriticalEventCode
        {
            get { return GetProperty(CriticalEventCodeProperty); }
        }
        #endregion Reference

        #region Reference
        /// <summary>
        /// Non-nullable id of the process tech order. GetEventWorkOrderScheduleByCode joins on it
        /// to match the order's code.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<EventWorkOrderSchedule>.RegisterRefId(e => e.ProcessTechOrderId, ReferenceType.Directed);
        public double ProcessTechOrderId
        {
            get { return GetRefId(ProcessTechOrderIdProperty); }
            set { SetRefId(ProcessTechOrderIdProperty, value); }
        }
        #endregion Reference	

        #region Reference
        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<EventWorkOrderSchedule>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return GetRefEntity(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }

        /// <summary>
        /// Read-only view value of ProcessTechOrder.Code, filled only when view properties are
        /// eager-loaded.
        /// </summary>
        [Label("制程工艺单号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<EventWorkOrderSchedule>.RegisterView(e => e.ProcessTechOrderCode, p => p.ProcessTechOrder.Code);
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
        }
        #endregion Reference

        /// <summary>
        /// 计划编码
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<EventWorkOrderSchedule>.Register(e => e.PlanCode);
        public string PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }

        /// <summary>
        /// 详细计划ID
        /// </summary>
        [Label("计划明细ID")]
        public static readonly Property<string> PlanTaskDetailIdProperty = P<EventWorkOrderSchedule>.Register(e => e.PlanTaskDetailId);
        public string PlanTaskDetailId
        {
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { SetProperty(PlanTaskDetailIdProperty, value); }
        }

        /// <summary>
        /// 计划ID
        /// </summary>
        [Label("计划ID")]
        public static readonly Property<string> PlanTaskIdProperty = P<EventWorkOrderSchedule>.Register(e => e.PlanTaskId);
        public string PlanTaskId
        {
            get { return GetProperty(PlanTaskIdProperty); }
            set { SetProperty(PlanTaskIdProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单编号")]
        public static readonly Property<string> WorkOrderCodeProperty = P<EventWorkOrderSchedule>.Register(e => e.WorkOrderCode);
        public string WorkOrderCode
        {
            get { return GetProperty(WorkOrderCodeProperty); }
            set { SetProperty(WorkOrderCodeProperty, value); }
        }

        /// <summary>
        /// 事件来源
        /// </summary>
        [Label("事件来源")]
        public static readonly Property<EventSourceType> EventSourceProperty = P<EventWorkOrderSchedule>.Register(e => e.EventSource);
        public EventSourceType EventSource
        {
            get { return GetProperty(EventSourceProperty); }
            set { SetProperty(EventSourceProperty, value); }
        }

        /// <summary>
        /// 下级节点ID
        /// </summary>
        public static readonly IRefIdProperty NextCriticalEventIdProperty = P<EventWorkOrderSchedule>.RegisterRefId(e => e.NextCriticalEventId, ReferenceType.Directed);
        public double? NextCriticalEventId
        {
            get { return GetRefNullableId(NextCriticalEventIdProperty); }
            set { SetRefNullableId(NextCriticalEventIdProperty, value); }
        }

        /// <summary>
        /// 下级节点
        /// </summary>
        public static readonly RefEntityProperty<EventWorkOrderSchedule> NextCriticalEventProperty = P<EventWorkOrderSchedule>.RegisterRef(e => e.NextCriticalEvent, NextCriticalEventIdProperty);
        public EventWorkOrderSchedule NextCriticalEvent
        {
            get { return GetRefEntity(NextCriticalEventProperty); }
            set { SetRefEntity(NextCriticalEventProperty, value); }
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        [Label("节点类型")]
        public static readonly Property<CriticalNodeType> CriticalNodeTypeProperty = P<EventWorkOrderSchedule>.Register(e => e.CriticalNodeType);
        public CriticalNodeType CriticalNodeType
        {
            get { return GetProperty(CriticalNodeTypeProperty); }
            set { SetProperty(CriticalNodeTypeProperty, value); }
        }

        /// <summary>
        /// 关键事件节点ID
        /// </summary>
        public static readonly IRefIdProperty CriticalEventFlowNodeIdProperty = P<EventWorkOrderSchedule>.RegisterRefId(e => e.CriticalEventFlowNodeId, ReferenceType.Directed);
        public double CriticalEventFlowNodeId
        {
            get { return GetRefId(CriticalEventFlowNodeIdProperty); }
            set { SetRefId(CriticalEventFlowNodeIdProperty, value); }
        }

        /// <summary>
        /// 关键事件节点
        /// </summary>
        public static readonly RefEntityProperty<CriticalEventFlowNode> CriticalEventFlowNodeProperty = P<EventWorkOrderSchedule>.RegisterRef(e => e.CriticalEventFlowNode, CriticalEventFlowNodeIdProperty);
        public CriticalEventFlowNode CriticalEventFlowNode
        {
            get { return GetRefEntity(CriticalEventFlowNodeProperty); }
            set { SetRefEntity(CriticalEventFlowNodeProperty, value); }
        }

        #region 计算属性值

        /// <summary>
        /// Prefers the actual date, falls back to the planned date, and otherwise returns null. For
        /// example, if ActualFinishDate is null and PlanFinishDate is 10:00, the result is 10:00.
        /// If both dates are set, the actual date is returned. The value is computed on each call
        /// and is not stored.
        /// </summary>
        public DateTime? GetEffectiveCompleteDate()
        {
            DateTime? finishDate = null;
            if (ActualFinishDate.HasValue)
            {
                finishDate = ActualFinishDate;
            } else if (PlanFinishDate.HasValue)
            {
                finishDate = PlanFinishDate;
            }
            return finishDate;
        }
        #endregion

    }
}
