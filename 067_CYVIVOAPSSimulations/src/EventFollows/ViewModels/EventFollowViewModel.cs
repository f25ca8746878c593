/*
 * Describes one row of the key-event follow-up table: a registered managed property for each
 * column, each wrapped by a property that reads and writes through GetProperty and SetProperty.
 * ConditionQueryType links the row to EventFollowViewModelCriteria, whose Fetch returns the list
 * these rows belong to. The class has no logic of its own; the code that builds the list assigns
 * every value.
 */
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Simulations.EventFollows.ViewModels
{
    /// <summary>
    /// 关键事件跟催表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("关键事件跟催表")]
    [ConditionQueryType(typeof(EventFollowViewModelCriteria))]
    public partial class EventFollowViewModel : ViewModel
    {
        #region Fields
        /// <summary>  
        /// 工艺单编号
        /// </summary>
        [Label("工艺单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<EventFollowViewModel>.Register(e => e.ProcessTechOrderCode);
        /// <summary>  
        /// 生产单编号
        /// </summary>
        [Label("生产单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<EventFollowViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 关键事件进度Id
        /// </summary>
        [Label("关键事件进度Id")]
        public static readonly Property<double> EventScheduleIdProperty = P<EventFollowViewModel>.Register(e => e.EventScheduleId);

        /// <summary>
        /// Registers the node type of the key event with the CriticalNodeType enum. Unlike its
        /// neighbours it has a Label but no summary, so the label is its only description.
        /// </summary>
        [Label("节点类型")]
        public static readonly Property<CriticalNodeType> CriticalNodeTypeProperty = P<EventFollowViewModel>.Register(e => e.CriticalNodeType);
        /// <summary>  
        /// 关键事件
        /// </summary>
        [Label("关键事件")]
        public static readonly Property<string> CriticalEventNameProperty = P<EventFollowViewModel>.Register(e => e.CriticalEventName);
        /// <summary>  
        /// 负责人
        /// </summary>
        [Label("负责人")]
        public static readonly Property<string> CriticalEventOwnerNameProperty = P<EventFollowViewModel>.Register(e => e.CriticalEventOwnerName);
        /// <summary>  
        /// 要求完成时间
        /// </summary>
        [Label("要求完成时间")]
        public static readonly Property<DateTime?> GuidanceFinishDateProperty = P<EventFollowViewModel>.Register(e => e.GuidanceFinishDate);
        /// <summary>  
        /// 预计完成时间
        /// </summary>
        [Label("预计完成时间")]
        public static readonly Property<DateTime?> PlanFinishDateProperty = P<EventFollowViewModel>.Register(e => e.PlanFinishDate);
        /// <summary>  
        /// 实际完成时间
        /// </summary>
        [Label("实际完成时间")]
        public static readonly Property<DateTime?> ActualFinishDateProperty = P<EventFollowViewModel>.Register(e => e.ActualFinishDate);
        /// <summary>  
        /// 生产计划状态
        /// </summary>
        [Label("生产计划状态")]
        public static readonly Property<TaskPlanStatus> StatusProperty = P<EventFollowViewModel>.Register(e => e.Status);
        /// <summary>  
        /// 生产开始时间
        /// </summary>
        [Label("生产开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<EventFollowViewModel>.Register(e => e.StartTime);
        /// <summary>  
        /// 生产结束时间
        /// </summary>
        [Label("生产结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<EventFollowViewModel>.Register(e => e.EndTime);
        #endregion

        #region Properties

        /// <summary>  
        /// 工艺单编号
        /// </summary>
        public string ProcessTechOrderCode
        {
            // The process order code is stored alongside the production order code, so one row
            // shows both orders for the same event.
            get { return GetProperty<string>(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>  
        /// 生产单编号
        /// </summary>
        public string ProductOrderCode
        {
            // Shares its name and label with the criteria's ProductOrderCode condition, but on
            // this side it holds one row's value.
            get { return GetProperty<string>(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }
        /// <summary>  
        /// 关键事件进度Id
        /// </summary>
        public double EventScheduleId
        {
            // The schedule id is a double, matching the double ids used elsewhere in this code,
            // such as resource ids; compare it as a number, not as text.
            get { return GetProperty<double>(EventScheduleIdProperty); }
            set { SetProperty(EventScheduleIdProperty, value); }
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        public CriticalNodeType CriticalNodeType
        {
            // Reads the enum value stored under CriticalNodeTypeProperty.
            get { return GetProperty<CriticalNodeType>(CriticalNodeTypeProperty); }
            set { SetProperty(CriticalNodeTypeProperty, value); }
        }

        /// <summary>  
        /// 关键事件
        /// </summary>
        public string CriticalEventName
        {
            // Holds the event's display name as a string rather than a reference to the event
            // entity.
            get { return GetProperty<string>(CriticalEventNameProperty); }
            set { SetProperty(CriticalEventNameProperty, value); }
        }

        /// <summary>  
        /// 负责人
        /// </summary>
        public string CriticalEventOwnerName
        {
            // Holds the owner's name as text, not an id, so the row can be shown without another
            // lookup.
            get { return GetProperty<string>(CriticalEventOwnerNameProperty); }
            set { SetProperty(CriticalEventOwnerNameProperty, value); }
        }

        /// <summary>  
        /// 要求完成时间
        /// </summary>
        public DateTime? GuidanceFinishDate
        {
            // Nullable, so a row with no required finish time holds null rather than a default
            // date.
            get { return GetProperty<DateTime?>(GuidanceFinishDateProperty); }
            set { SetProperty(GuidanceFinishDateProperty, value); }
        }

        /// <summary>  
        /// 预计完成时间
        /// </summary>
        public DateTime? PlanFinishDate
        {
            // The planned finish time is also nullable and is set apart from the required and
            // actual times, so any of the three can be missing on a row.
            get { return GetProperty<DateTime?>(PlanFinishDateProperty); }
            set { SetProperty(PlanFinishDateProperty, value); }
        }

        /// <summary>  
        /// 实际完成时间
        /// </summary>
        public DateTime? ActualFinishDate
        {
            // Null here means no actual finish time has been recorded for the row.
            get { return GetProperty<DateTime?>(ActualFinishDateProperty); }
            set { SetProperty(ActualFinishDateProperty, value); }
        }

        /// <summary>  
        /// 生产计划状态
        /// </summary>
        public TaskPlanStatus Status
        {
            // Status uses TaskPlanStatus from the common scheduling namespace, so the row reports
            // the plan state in the scheduler's own terms.
            get { return GetProperty<TaskPlanStatus>(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>  
        /// 生产开始时间
        /// </summary>
        public DateTime StartTime
        {
            // StartTime and EndTime are non-nullable DateTime, unlike the three finish dates, so
            // they cannot express a missing value with null.
            get { return GetProperty<DateTime>(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }

        /// <summary>  
        /// 生产结束时间
        /// </summary>
        public DateTime EndTime
        {
            // Reads and writes the end time through EndTimeProperty in the same way as StartTime.
            get { return GetProperty<DateTime>(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }
        #endregion

    }
}
