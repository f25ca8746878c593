/*
 * Defines a read-only key-event progress row and the query view that fills it. The config class
 * starts from plan-task details that have a key-event flow. It left-joins their plan task,
 * process-tech order, product order, process tech and resource, then the flow, each node of that
 * flow and each node's event, and projects one flat row per detail and node. MapView binds the
 * entity to that query, and MapAllProperties maps the registered properties onto the projected
 * columns, whose aliases spell each property name with underscores (ProductOrderCode becomes
 * Product_Order_Code). The reference Id properties let a row load the full product order, plan
 * task and process tech entities.
 */
using System;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Query;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.APS.CriticalEvents;
namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// Read-only row built from a joined view, one per plan-task detail that has a key-event flow and
    /// node of that flow; its Id joins the plan-task detail Id and the node Id, so the key type is string.
    /// </summary>
    [Serializable]
    [CYVIVO.ObjectModel.Label("工单关键事件进度")]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(CYVIVO.APS.Scheduling.EventWorkOrderSchedules.EventWorkOrderViewModelScheduleCriteria))]
    [RootEntity]
    [DisplayMember("Code")]
    public class EventWorkOrderScheduleViewModel : CYVIVO.Domain.Entity<string>
    {
        #region Code
        /// <summary>
        /// Filled from techOrder.Code, the process-tech order reached through the detail's
        /// ProcessTechTaskId. Every node row of one detail therefore carries the same value.
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("制程工艺单编号")]
        public static readonly Property<string> CodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty<string>(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }
        #endregion
        #region ProductOrderCode
        /// <summary>
        /// Filled from productOrder.Code, joined through the tech order's ProductOrderId. Because
        /// this is a left join, the value is null when no product order matches.
        /// </summary>
        [Required]
        [MaxLength(80)]
        [Label("生产单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty<string>(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }
        #endregion
        #region PlanCode
        /// <summary>
        /// Filled from task.PlanNo of the plan task joined on the detail's PlanTaskId.
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> PlanCodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.PlanCode);
        public string PlanCode
        {
            get { return GetProperty<string>(PlanCodeProperty); }
            set { this.SetProperty(PlanCodeProperty, value); }
        }
        #endregion
        #region PlanTaskDetailId
        /// <summary>
        /// Holds planTaskDetail.Id, which is also the part of Id before the underscore. Rows that
        /// share this value are the nodes of one detail's flow.
        /// </summary>
        [Label("计划明细ID")]
        public static readonly Property<string> PlanTaskDetailIdProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.PlanTaskDetailId);
        public string PlanTaskDetailId
        {
            get { return GetProperty<string>(PlanTaskDetailIdProperty); }
            set { this.SetProperty(PlanTaskDetailIdProperty, value); }
        }
        #endregion
        #region WorkOrderCode
        /// <summary>
        /// Filled from planTaskDetail.WorkOrder, so it comes from the detail and not from the plan
        /// task.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderCodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.WorkOrderCode);
        public string WorkOrderCode
        {
            get { return GetProperty<string>(WorkOrderCodeProperty); }
            set { this.SetProperty(WorkOrderCodeProperty, value); }
        }
        #endregion

        #region ResourceName
        /// <summary>
        /// Name of the WIP resource found through the plan task's ResourceId. It is null when the
        /// detail has no plan task or the task has no matching resource.
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
            set { this.SetProperty(ResourceNameProperty, value); }
        }
        #endregion

        #region Status
        /// <summary>
        /// Read from task.Status. PlanState holds the same column as a string, so the two values
        /// change together.
        /// </summary>
        [Label("生产计划状态")]
        public static readonly Property<TaskPlanStatus> StatusProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.Status);
        public TaskPlanStatus Status
        {
            get { return GetProperty<TaskPlanStatus>(StatusProperty); }
            set { this.SetProperty(StatusProperty, value); }
        }
        #endregion

        #region StartTime
        /// <summary>
        /// Taken from task.StartTime. It is nullable because the plan-task join is a left join.
        /// </summary>
        [Label("生产开始时间")]
        public static readonly Property<DateTime?> StartTimeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.StartTime);
        public DateTime? StartTime
        {
            get { return GetProperty<DateTime?>(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }
        #endregion

        #region EndTime
        /// <summary>
        /// Taken from task.EndTime. PlanFinishDate is projected from the same column.
        /// </summary>
        [Label("生产结束时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.EndTime);
        public DateTime? EndTime
        {
            get { return GetProperty<DateTime?>(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }
        #endregion

        #region ProductOrder

        /// <summary>
        /// Holds the Product_Order_Id column projected from productOrder.Id. The getter casts the
        /// stored reference Id to double.
        /// </summary>
        public static readonly IRefIdProperty ProductOrderIdProperty = P<EventWorkOrderScheduleViewModel>.RegisterRefId(e => e.ProductOrderId, ReferenceType.Normal);

        public double ProductOrderId
        {
            get { return (double)GetRefId(ProductOrderIdProperty); }
            set { this.SetRefId(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef ties this reference to ProductOrderIdProperty. The getter therefore resolves
        /// the product order whose Id equals ProductOrderId rather than reading a view column.
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<EventWorkOrderScheduleViewModel>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);
        public ProductOrder ProductOrder
        {
            get { return GetRefEntity<ProductOrder>(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
        }

        #endregion

        #region ProductOrderQty

        /// <summary>
        /// Projected from planTaskDetail.PlanAmount, the detail's planned amount, not from a
        /// product-order column. It is stored as a string.
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<string> ProductOrderQtyProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ProductOrderQty);
        public string ProductOrderQty
        {
            get { return GetProperty<string>(ProductOrderQtyProperty); }
            set { this.SetProperty(ProductOrderQtyProperty, value); }
        }

        #endregion
        #region PlanTask

        [Label("计划")]
        public static readonly IRefIdProperty PlanTaskIdProperty = P<EventWorkOrderScheduleViewModel>.RegisterRefId(e => e.PlanTaskId, ReferenceType.Normal);

        public string PlanTaskId
        {
            get { return (string)GetRefId(PlanTaskIdProperty); }
            set { SetRefId(PlanTaskIdProperty, value); }
        }

        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty = P<EventWorkOrderScheduleViewModel>.RegisterRef(e => e.PlanTask, PlanTaskIdProperty);

        public PlanTask PlanTask
        {
            get { return GetRefEntity<PlanTask>(PlanTaskProperty); }
            set { this.SetRefEntity(PlanTaskProperty, value); }
        }

        #endregion
        #region ProcessTech

        /// <summary>
        /// Holds processTech.Id, where the process tech is joined through the tech order's
        /// ProcessTechId and not through the detail directly.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechIdProperty = P<EventWorkOrderScheduleViewModel>.RegisterRefId(e => e.ProcessTechId,ReferenceType.Normal);
        public double ProcessTechId
        {
            get { return (double)GetRefId(ProcessTechIdProperty); }
            set { SetRefId(ProcessTechIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<EventWorkOrderScheduleViewModel>.RegisterRef(e => e.ProcessTech,ProcessTechIdProperty);
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity<ProcessTech>(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        #endregion
        #region ProcessTechCode
        /// <summary>
        /// Filled from processTech.Code of the process tech joined via the tech order.
        /// </summary>
        [Label("制程编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode
        {
            get { return GetProperty<string>(ProcessTechCodeProperty); }
            set { this.SetProperty(ProcessTechCodeProperty, value); }
        }
        #endregion

        #region ProcessTechName
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ProcessTechName);
        public string ProcessTechName
        {
            get { return GetProperty<string>(ProcessTechNameProperty); }
            set { this.SetProperty(ProcessTechNameProperty, value); }
        }
        #endregion

        #region ItemCode
        /// <summary>
        /// Read through the tech order's ProcessTechItem reference, like ItemName below.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty<string>(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        #endregion

        #region ItemName
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        #endregion
        #region PlanState
        /// <summary>
        /// Projected from task.Status, the same source as Status, but registered as a string.
        /// </summary>
        [Label("计划状态")]
        public static readonly Property<string> PlanStateProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.PlanState);
        public string PlanState
        {
            get { return GetProperty<string>(PlanStateProperty); }
            set { this.SetProperty(PlanStateProperty, value); }
        }
        #endregion

        #region PromiseDelivery
        /// <summary>
        /// Filled from productOrder.PromiseDelivery. RequireDelivery below comes from the same
        /// product order's RequireDelivery.
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.PromiseDelivery);
        public DateTime PromiseDelivery
        {
            get { return GetProperty<DateTime>(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value); }
        }
        #endregion
        #region RequireDelivery
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get { return GetProperty<DateTime>(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }
        #endregion
        #region PlanFinishDate
        /// <summary>
        /// Projected from task.EndTime, so it always equals EndTime for the same row.
        /// </summary>
        [Label("预计完成时间")]
        public static readonly Property<DateTime?> PlanFinishDateProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.PlanFinishDate);
        public DateTime? PlanFinishDate
        {
            get { return GetProperty<DateTime?>(PlanFinishDateProperty); }
            set { this.SetProperty(PlanFinishDateProperty, value); }
        }
        #endregion
        #region CriticalEventName
        /// <summary>
        /// The flow is joined to all of its nodes, so a flow with N nodes yields N rows for one
        /// detail, each with a different event code and name and an Id joined from the detail and node Ids.
        /// </summary>
        [Label("关键事件名称")]
        public static readonly Property<string> CriticalEventNameProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.CriticalEventName);
        public string CriticalEventName
        {
            get { return GetProperty<string>(CriticalEventNameProperty); }
            set { SetProperty(CriticalEventNameProperty, value); }
        }
        #endregion
        #region CriticalEventCode
        /// <summary>
        /// Filled from cEvent.Code of the event that the node names by CriticalEventId. It is null
        /// on the single row of a flow with no nodes, whose Id ends in _0.
        /// </summary>
        [Label("关键事件编码")]
        public static readonly Property<string> CriticalEventCodeProperty = P<EventWorkOrderScheduleViewModel>.Register(e => e.CriticalEventCode);
        public string CriticalEventCode
        {
            get { return GetProperty<string>(CriticalEventCodeProperty); }
            set { SetProperty(CriticalEventCodeProperty, value); }
        }
        #endregion
    }
    #region config
    /// <summary>
    /// Configures how the framework stores and loads EventWorkOrderScheduleViewModel. ConfigMeta
    /// replaces table mapping with the query view built below.
    /// </summary>
    internal class TechModelItemEntityConfig : EntityConfig<EventWorkOrderScheduleViewModel>
    {
        protected override void ConfigMeta()
        {
            // The lambda defers building the query until the framework invokes it, and each call
            // builds a new one. The Where keeps only details whose CriticalEventFlowId is set. The
            // other left joins keep a detail even when its task, order, process tech or resource
            // is missing, leaving those columns null. The Id joins the detail Id, an underscore
            // and the node Id, using 0 when the left join finds no node. A detail A whose flow has
            // nodes 7 and 9 gives rows A_7 and A_9, and a flow with no nodes gives one row A_0.
            Func<CYVIVO.Domain.Query.IQuery> queryFunc = () =>
            {
                // Each join alias names the table that the projection parameters below refer to,
                // in Select type order: planTaskDetail, task, techOrder, productOrder,
                // processTech, wipRes, eventNode, cEvent.
                return DB.Query<PlanTaskDetail>("planTaskDetail")
                          .LeftJoin<PlanTask>("task", (x, y) => x.PlanTaskId == y.Id)
                          .LeftJoin<ProcessTechOrder>("techOrder", (x, y) => x.ProcessTechTaskId == y.Id)
                          .LeftJoin<ProcessTechOrder, ProductOrder>("productOrder", (x, y) => x.ProductOrderId == y.Id)
                          .LeftJoin<ProcessTechOrder, ProcessTech>("processTech", (x, y) => x.ProcessTechId == y.Id)
                          .LeftJoin<PlanTask, WipResource>("wipRes", (x, y) => x.ResourceId == y.Id)
                          .Where<PlanTaskDetail>(x=>x.CriticalEventFlowId!=null)
                          .LeftJoin<CriticalEventFlow>("flow", (x,y)=>x.CriticalEventFlowId==y.Id)
                          .LeftJoin<CriticalEventFlow, CriticalEventFlowNode>("eventNode", (x,y)=>x.Id==y.CriticalEventFlowId)
                          .LeftJoin<CriticalEventFlowNode,CriticalEvent >("event", (x,y)=>x.CriticalEventId==y.Id)
                          .Select<PlanTask, ProcessTechOrder, ProductOrder, ProcessTech, WipResource, CriticalEventFlowNode, CriticalEvent >((planTaskDetail, task, techOrder, productOrder, processTech, wipRes, eventNode, cEvent) => new
                          {
                              Id = planTaskDetail.Id + "_" + ((double?)eventNode.Id ?? 0),
                              Plan_Task_Detail_Id = planTaskDetail.Id,
                              Process_Tech_Task_Id = techOrder.Id,
                              Plan_Task_Id = task.Id,
                              Product_Order_Id = productOrder.Id,
                              Process_Tech_Id = processTech.Id,
                              Resource_Id = wipRes.Id,

                              Product_Order_Code = productOrder.Code,
                              Code = techOrder.Code,
                              Plan_Code = task.PlanNo,
                              Work_Order_Code = planTaskDetail.WorkOrder,
                              Resource_Name = wipRes.Name,
                              Start_Time = task.StartTime,
                              End_Time = task.EndTime,
                              Status = task.Status,
                              Process_Tech_Code = processTech.Code,
                              Process_Tech_Name = processTech.Name,
                              Item_Code = techOrder.ProcessTechItem.Code,
                              Item_Name = techOrder.ProcessTechItem.Name,
                              Product_Order_Qty = planTaskDetail.PlanAmount,
                              Promise_Delivery = productOrder.PromiseDelivery,
                              Require_Delivery = productOrder.RequireDelivery,
                              Plan_State = task.Status,
                              PLAN_FINISH_DATE = task.EndTime,
                              Critical_Event_Code=cEvent.Code,
                              Critical_Event_Name=cEvent.Name
                          }).ToQuery();
            };
            // MapView backs the entity with the query from queryFunc instead of a table.
            // MapAllProperties then binds every registered property, including the reference Ids,
            // to the column of the matching underscored alias. Renaming a property or an alias
            // without the other breaks that match.
            this.Meta.MapView(queryFunc).MapAllProperties();
            // Marks the entity as flat. Rows have no parent-child structure even though one detail
            // spreads over several node rows.
            this.Meta.IsTreeEntity = false;
        }
    }
    #endregion
}
