/*
 * Builds a report row for one key event of a process tech order, backed by a query view instead of
 * its own table. The view starts from EventSchedule records, joins the owning ProcessTechOrder and
 * then its ProductOrder, and projects one column for each registered property. Each row carries
 * both display values (codes, names and dates) and the numeric keys of the tech order and the
 * product order. The nested config declares the view and maps every property onto it.
 */
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
    /// <summary>
    /// 关键事件进度
    /// </summary>
    [Serializable]
    [LabelAttribute("关键事件进度")]
    [RootEntity]
    public class DetailCriticalEventProcess : Entity<double>
    {
        #region LabelAttributes
        /// <summary>
        /// 制程工艺单
        /// </summary>
        [LabelAttribute("制程工艺单")]
        public static readonly Property<string> ProcessTechOrderProperty = P<DetailCriticalEventProcess>.Register(e => e.ProcessTechOrder);
        /// <summary>
        /// This holds the process tech order's Code, not its key. The numeric key is carried
        /// separately in ProcessTechOrderId.
        /// </summary>
        public string ProcessTechOrder
        {
            get { return GetProperty(ProcessTechOrderProperty); }
            set { SetProperty(ProcessTechOrderProperty, value); }
        }

        /// <summary>
        /// 关键事件编码
        /// </summary>
        [LabelAttribute("关键事件编码")]
        public static readonly Property<string> CriticalEventCodeProperty = P<DetailCriticalEventProcess>.Register(e => e.CriticalEventCode);
        public string CriticalEventCode
        {
            get { return GetProperty(CriticalEventCodeProperty); }
            set { SetProperty(CriticalEventCodeProperty, value); }
        }

        /// <summary>
        /// 关键事件名称
        /// </summary>
        [LabelAttribute("关键事件名称")]
        public static readonly Property<string> CriticalEventNameProperty = P<DetailCriticalEventProcess>.Register(e => e.CriticalEventName);
        public string CriticalEventName
        {
            get { return GetProperty(CriticalEventNameProperty); }
            set { SetProperty(CriticalEventNameProperty, value); }
        }

        /// <summary>
        /// 要求完成时间
        /// </summary>
        [LabelAttribute("要求完成时间")]
        public static readonly Property<DateTime?> GuidanceFinishDateProperty = P<DetailCriticalEventProcess>.Register(e => e.GuidanceFinishDate);
        /// <summary>
        /// The three finish dates are nullable. An event with no guidance, plan or actual date
        /// therefore comes through as null, not as a default DateTime.
        /// </summary>
        public DateTime? GuidanceFinishDate
        {
            get { return GetProperty(GuidanceFinishDateProperty); }
            set { SetProperty(GuidanceFinishDateProperty, value); }
        }

        /// <summary>
        /// 预计完成时间
        /// </summary>
        [LabelAttribute("预计完成时间")]
        public static readonly Property<DateTime?> PlanFinishDateProperty = P<DetailCriticalEventProcess>.Register(e => e.PlanFinishDate);
        public DateTime? PlanFinishDate
        {
            get { return GetProperty(PlanFinishDateProperty); }
            set { SetProperty(PlanFinishDateProperty, value); }
        }

        /// <summary>
        /// 实际完成时间
        /// </summary>
        [LabelAttribute("实际完成时间")]
        public static readonly Property<DateTime?> ActualFinishDateProperty = P<DetailCriticalEventProcess>.Register(e => e.ActualFinishDate);
        public DateTime? ActualFinishDate
        {
            get { return GetProperty(ActualFinishDateProperty); }
            set { SetProperty(ActualFinishDateProperty, value); }
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        [LabelAttribute("节点类型")]
        public static readonly Property<CriticalNodeType> CriticalNodeTypeProperty = P<DetailCriticalEventProcess>.Register(e => e.CriticalNodeType);
        /// <summary>
        /// A non-nullable enum copied straight from the event schedule's CriticalNodeType.
        /// </summary>
        public CriticalNodeType CriticalNodeType
        {
            get { return GetProperty(CriticalNodeTypeProperty); }
            set { SetProperty(CriticalNodeTypeProperty, value); }
        }

        /// <summary>
        /// 事件来源
        /// </summary>
        [LabelAttribute("事件来源")]
        public static readonly Property<EventSourceType> EventSourceProperty = P<DetailCriticalEventProcess>.Register(e => e.EventSource);
        /// <summary>
        /// Copied from the event schedule's EventSource. It is non-nullable like CriticalNodeType.
        /// </summary>
        public EventSourceType EventSource
        {
            get { return GetProperty(EventSourceProperty); }
            set { SetProperty(EventSourceProperty, value); }
        }

        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        [LabelAttribute("制程工艺单ID")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<DetailCriticalEventProcess>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// Typed double to match the Entity&lt;double&gt; key type of these report entities. The
        /// view fills it from pto.Id.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 生产订单ID
        /// </summary>
        [LabelAttribute("生产订单ID")]
        public static readonly Property<double> ProductOrderIdProperty = P<DetailCriticalEventProcess>.Register(e => e.ProductOrderId);
        /// <summary>
        /// Filled from po.Id, which is reached through the second join.
        /// </summary>
        public double ProductOrderId
        {
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }
        #endregion

        /// <summary>
        /// Configuration for this entity's metadata. ConfigMeta declares where its rows come from.
        /// </summary>
        internal class DetailCriticalEventProcessEntityConfig : EntityConfig<DetailCriticalEventProcess>
        {
            protected override void ConfigMeta()
            {
                // Wrapped in a Func so the query is built only when it is invoked, not while the
                // metadata is configured. The ProductOrder join reaches the order through
                // es.ProcessTechOrder.ProductOrderId, the schedule's own navigation, and not
                // through the pto alias. Each projected name is the matching property name split
                // into underscore-separated words; for example, GuidanceFinishDate becomes
                // Guidance_Finish_Date. Id = es.Id makes each row's key the event schedule's key.
                Func<IQuery> fetch = () =>
                DB.Query<EventSchedule>("eventSchedule")
                .Join<ProcessTechOrder>("processTechOrder", (es, pto) => es.ProcessTechOrderId == pto.Id)
                .Join<ProductOrder>("productOrder", (es, po) => es.ProcessTechOrder.ProductOrderId == po.Id)
                .Select<ProcessTechOrder, ProductOrder>((es, pto, po) => new
                {
                    Id = es.Id,
                    Process_Tech_Order = pto.Code,
                    Critical_Event_Code = es.CriticalEvent.Code,
                    Critical_Event_Name = es.CriticalEvent.Name,
                    Guidance_Finish_Date = es.GuidanceFinishDate,
                    Plan_Finish_Date = es.PlanFinishDate,
                    Actual_Finish_Date = es.ActualFinishDate,
                    Critical_Node_Type = es.CriticalNodeType,
                    Event_Source = es.EventSource,
                    Process_Tech_Order_Id = pto.Id,
                    Product_Order_Id = po.Id
                }).ToQuery();

                // Maps the view, then maps every registered property onto it. All ten properties
                // have a projected column, so none is excluded, unlike ReplateItemType in
                // DetailItemBom.
                Meta.MapView(fetch).MapAllProperties();
            }
        }
    }
}
