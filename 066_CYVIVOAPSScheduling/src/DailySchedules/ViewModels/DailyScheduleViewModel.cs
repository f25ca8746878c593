/*
 * Describes one row of daily production progress as a view entity. Each row starts from a plan
 * task detail and carries keys for its plan task, resource, process-tech order, production order,
 * item and process tech, plus a finished amount. Each reference is a pair: an id property and an
 * entity property registered on that id. The RegisterView properties have no setters and read
 * names, dates, amounts and status through those references. The config class at the end builds
 * the joined query and maps this entity onto it.
 */
using System;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Scheduling.DailySchedules.ViewModels
{
    /// <summary>
    /// Keyed by string; the query below sets Id to the plan task detail id. ConditionQueryType ties
    /// condition queries on this entity to DailyScheduleViewModelCriteria.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(DailyScheduleViewModelCriteria))]
    [Label("生产日进度")]
    public class DailyScheduleViewModel : Entity<string>
    {
        #region Fields

        #region PlanTaskDetail

        /// <summary>
        /// PlanTaskDetail ID属性
        /// </summary>
        public static readonly IRefIdProperty PlanTaskDetailIdProperty = P<DailyScheduleViewModel>.RegisterRefId<string>(e => e.PlanTaskDetailId);

        /// <summary>
        /// PlanTaskDetailId
        /// </summary>
        public string PlanTaskDetailId
        {
            // Stored key of the PlanTaskDetail reference; PlanTaskDetailProperty is registered on
            // this id property, so the id and the entity describe the same detail.
            get { return (string)GetRefId(PlanTaskDetailIdProperty); }
            set { this.SetRefId(PlanTaskDetailIdProperty, value); }
        }

        /// <summary>
        /// PlanTaskDetail属性
        /// </summary>
        public static readonly RefEntityProperty<PlanTaskDetail> PlanTaskDetailProperty = P<DailyScheduleViewModel>.RegisterRef<PlanTaskDetail>(e => e.PlanTaskDetail, PlanTaskDetailIdProperty);
        /// <summary>
        /// PlanTaskDetail
        /// </summary>
        public PlanTaskDetail PlanTaskDetail
        {
            // Resolves the detail from PlanTaskDetailId; SAM and PlanAmount below are read through
            // this reference.
            get { return GetRefEntity<PlanTaskDetail>(PlanTaskDetailProperty); }
            set { this.SetRefEntity(PlanTaskDetailProperty, value); }
        }

        /// <summary>
        /// SAM
        /// </summary>
        [Label("工艺定额(秒/单位)")]
        public static readonly Property<string> SAMProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.SAM, p => p.PlanTaskDetail.SAM);

        /// <summary>
        /// No setter: the value follows PlanTaskDetail.SAM through the view registration, so it
        /// changes only through the referenced detail.
        /// </summary>
        public string SAM
        {
            get { return base.GetProperty<string>(SAMProperty); }
        }

        /// <summary>
        /// PlanAmount
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<string> PlanAmountProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.PlanAmount, p => p.PlanTaskDetail.PlanAmount);

        /// <summary>
        /// Like SAM, read-only and typed as string by its view registration; it mirrors
        /// PlanTaskDetail.PlanAmount.
        /// </summary>
        public string PlanAmount
        {
            get { return base.GetProperty<string>(PlanAmountProperty); }
        }
        #endregion

        #region ProcessTechTask

        /// <summary>
        /// ProcessTechTask ID属性
        /// </summary>
        public static readonly IRefIdProperty ProcessTechTaskIdProperty = P<DailyScheduleViewModel>.RegisterRefId<double>(e => e.ProcessTechTaskId);

        /// <summary>
        /// ProcessTechTaskId
        /// </summary>
        public double ProcessTechTaskId
        {
            // Despite the name, this id keys a ProcessTechOrder (see ProcessTechTaskProperty); the
            // query fills it from techOrder.Id, which is joined on the detail's ProcessTechTaskId.
            get { return (double)GetRefId(ProcessTechTaskIdProperty); }
            set { this.SetRefId(ProcessTechTaskIdProperty, value); }
        }

        /// <summary>
        /// ProcessTechTask属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechTaskProperty = P<DailyScheduleViewModel>.RegisterRef<ProcessTechOrder>(e => e.ProcessTechTask, ProcessTechTaskIdProperty);
        /// <summary>
        /// ProcessTechTask
        /// </summary>
        public ProcessTechOrder ProcessTechTask
        {
            get { return GetRefEntity<ProcessTechOrder>(ProcessTechTaskProperty); }
            set { this.SetRefEntity(ProcessTechTaskProperty, value); }
        }


        #endregion
        #region PlanTask

        //ID属性
        public static readonly IRefIdProperty PlanTaskIdProperty = P<DailyScheduleViewModel>.RegisterRefId<string>(e => e.PlanTaskId, ReferenceType.Normal);
        /// <summary>
        /// PlanTaskId
        /// </summary>
        public string PlanTaskId
        {
            // Registered with ReferenceType.Normal, while the other id properties here pass no
            // reference type; the query fills it from task.Id.
            get { return (string)GetRefId(PlanTaskIdProperty); }
            set { this.SetRefId(PlanTaskIdProperty, value); }
        }

        //属性
        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty = P<DailyScheduleViewModel>.RegisterRef<PlanTask>(e => e.PlanTask, PlanTaskIdProperty);

        /// <summary>
        /// PlanTask
        /// </summary>
        public PlanTask PlanTask
        {
            // Status, StartTime and EndTime below are all read through this PlanTask reference.
            get { return GetRefEntity<PlanTask>(PlanTaskProperty); }
            set { this.SetRefEntity(PlanTaskProperty, value); }
        }

        /// <summary>
        /// Status
        /// </summary>
        [Label("计划状态")]
        public static readonly Property<TaskPlanStatus> StatusProperty = P<DailyScheduleViewModel>.RegisterView<TaskPlanStatus>(e => e.Status, p => p.PlanTask.Status);

        /// <summary>
        /// Read-only mirror of PlanTask.Status; it cannot be changed through this view entity.
        /// </summary>
        public  TaskPlanStatus Status
        {
            get { return base.GetProperty<TaskPlanStatus>(StatusProperty); }
        }

        /// <summary>
        /// StartTime
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<string> StartTimeProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.StartTime, p => p.PlanTask.StartTime);

        /// <summary>
        /// The plan start time, typed as string by its view registration; EndTime below works the
        /// same way.
        /// </summary>
        public  string  StartTime
        {
            get { return base.GetProperty<string>(StartTimeProperty); }
        }

        /// <summary>
        /// EndTime
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<string> EndTimeProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.EndTime, p => p.PlanTask.EndTime);

        public  string  EndTime
        {
            get { return base.GetProperty<string>(EndTimeProperty); }
        }

        #endregion

        #region ProductOrder

        /// <summary>
        /// ProductOrder ID属性
        /// </summary>
        public static readonly IRefIdProperty ProductOrderIdProperty = P<DailyScheduleViewModel>.RegisterRefId<double>(e => e.ProductOrderId);

        /// <summary>
        /// ProductOrderId
        /// </summary>
        public double ProductOrderId
        {
            // Filled from productOrder.Id, which the query reaches through
            // techOrder.ProductOrderId. The production order is therefore the one behind the
            // process-tech order, not one stored on the detail.
            get { return (double)GetRefId(ProductOrderIdProperty); }
            set { this.SetRefId(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// ProductOrder属性
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<DailyScheduleViewModel>.RegisterRef<ProductOrder>(e => e.ProductOrder, ProductOrderIdProperty);
        /// <summary>
        /// ProductOrder
        /// </summary>
        public ProductOrder ProductOrder
        {
            // PromiseDelivery and RequireDelivery below are read through this reference.
            get { return GetRefEntity<ProductOrder>(ProductOrderProperty); }
            set { this.SetRefEntity(ProductOrderProperty, value); }
        }

        /// <summary>
        /// PromiseDelivery
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<string> PromiseDeliveryProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.PromiseDelivery, p => p.ProductOrder.PromiseDelivery);

        /// <summary>
        /// Labelled as the factory delivery date; RequireDelivery below carries the customer
        /// delivery date from the same production order.
        /// </summary>
        public string PromiseDelivery
        {
            get { return base.GetProperty<string>(PromiseDeliveryProperty); }
        }

        /// <summary>
        /// RequireDelivery
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<string> RequireDeliveryProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.RequireDelivery, p => p.ProductOrder.RequireDelivery);

        public string RequireDelivery
        {
            get { return base.GetProperty<string>(RequireDeliveryProperty); }
        }
        #endregion

        #region ProcessTech

        /// <summary>
        /// ProcessTech ID属性
        /// </summary>
        public static readonly IRefIdProperty ProcessTechIdProperty = P<DailyScheduleViewModel>.RegisterRefId<double>(e => e.ProcessTechId);

        /// <summary>
        /// ProcessTechId
        /// </summary>
        public double ProcessTechId
        {
            // Filled from processTech.Id, joined through techOrder.ProcessTechId; ProcessTechName
            // reads the Name of this reference.
            get { return (double)GetRefId(ProcessTechIdProperty); }
            set { this.SetRefId(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// ProcessTech属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<DailyScheduleViewModel>.RegisterRef<ProcessTech>(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// ProcessTech
        /// </summary>
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity<ProcessTech>(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// ProcessTechName
        /// </summary>
        [Label("制程工艺名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.ProcessTechName, p => p.ProcessTech.Name);

        public string ProcessTechName
        {
            get { return base.GetProperty<string>(ProcessTechNameProperty); }
        }
        #endregion
        #region Item

        /// <summary>
        /// Item ID属性
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DailyScheduleViewModel>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// ItemId
        /// </summary>
        public double ItemId
        {
            // Unlike the other id properties, this one carries a Label. The query reaches the item
            // through productOrder.ItemId, so it is the production order's item.
            get { return (double)GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Item属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<DailyScheduleViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Item
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ItemName
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);

        public string ItemName
        {
            get { return base.GetProperty<string>(ItemNameProperty); }
        }
        #endregion
        #region WipResource

        /// <summary>
        /// Resource ID属性
        /// </summary>
        public static readonly IRefIdProperty ResourceIdProperty = P<DailyScheduleViewModel>.RegisterRefId<double>(e => e.ResourceId);

        /// <summary>
        /// ResourceId
        /// </summary>
        public double? ResourceId
        {
            // The only nullable reference id here; it goes through GetRefNullableId and
            // SetRefNullableId, so an unset resource reads as null.
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { this.SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// Resource属性
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<DailyScheduleViewModel>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// Resource
        /// </summary>
        public WipResource Resource
        {
            // Resolves the WipResource from ResourceId; ResourceName below reads its Name.
            get { return GetRefEntity<WipResource>(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// ResourceName
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<DailyScheduleViewModel>.RegisterView<string>(e => e.ResourceName, p => p.Resource.Name);

        public string ResourceName
        {
            get { return base.GetProperty<string>(ResourceNameProperty); }
        }
        #endregion
        #region FinishedAmount

        /// <summary>
        /// FinishedAmount属性
        /// </summary>
        [Label("已完成数量")]
        public static readonly Property<decimal> FinishedAmountProperty = P<DailyScheduleViewModel>.Register<decimal>(e => e.FinishedAmount);
        /// <summary>
        /// FinishedAmount
        /// </summary>
        public decimal FinishedAmount
        {
            // A plain stored property, not a view. The query fills it from the left-joined
            // FinishedAmountViewModel, so rows without a match there get no value from that join.
            get { return base.GetProperty<decimal>(FinishedAmountProperty); }
            set { this.SetProperty(FinishedAmountProperty, value); }
        }
        #endregion

        #region LastUpdateDate

        /// <summary>
        /// LastUpdate属性
        /// </summary>
        [Label("用户最后更新时间")]
        public static readonly Property<DateTime> LastUpdateDateProperty = P<DailyScheduleViewModel>.Register<DateTime>(e => e.LastUpdateDate);

        /// <summary>
        /// LastUpdate
        /// </summary>
        public DateTime LastUpdateDate
        {
            // Filled from planTaskDetail.UpdateDate, so it follows the detail row's update time,
            // not the plan task's.
            get { return base.GetProperty<DateTime>(LastUpdateDateProperty); }
            set { this.SetProperty(LastUpdateDateProperty, value); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Entity configuration for DailyScheduleViewModel, whatever its class name; it maps the entity
    /// onto a joined query.
    /// </summary>
    internal class TechModelItemEntityConfig : EntityConfig<DailyScheduleViewModel>
    {
        protected override void ConfigMeta()
        {
            // Query chain: detail to task on PlanTaskId, then task to wipRes on ResourceId. The
            // detail also joins techOrder on ProcessTechTaskId; from techOrder the query reaches
            // productOrder and then item, and also processTech. These inner joins drop a detail
            // whose link is missing. Only finishedVM is a left join, matched on both PlanTaskId
            // and ProcessTechTaskId. The query is wrapped in a Func and handed to MapView instead
            // of being run here.
            Func<IQuery> func = () => DB.Query<PlanTaskDetail>("planTaskDetail")
                .Join<PlanTask>("task", (x, y) => x.PlanTaskId == y.Id)
                .Join<PlanTask, WipResource>("wipRes", (x, y) => x.ResourceId == y.Id)
                .Join<ProcessTechOrder>("techOrder", (x, y) => x.ProcessTechTaskId == y.Id)
                .Join<ProcessTechOrder, ProductOrder>("productOrder", (x, y) => x.ProductOrderId == y.Id)
                .Join<ProductOrder, Item>("item", (x, y) => x.ItemId == y.Id)
                .Join<ProcessTechOrder, ProcessTech>("processTech", (x, y) => x.ProcessTechId == y.Id)
                .LeftJoin<FinishedAmountViewModel>("finishedVM", (x, y) => x.PlanTaskId == y.PlanTaskId && x.ProcessTechTaskId == y.ProcessTechTaskId)
                .Select((planTaskDetail, task, wipRes, techOrder, productOrder, item, processTech, finishedVM) => new
                {
                    Id=planTaskDetail.Id,
                    Plan_Task_Detail_Id = planTaskDetail.Id,
                    Process_Tech_Task_Id = techOrder.Id,
                    Plan_Task_Id = task.Id,
                    Product_Order_Id = productOrder.Id,
                    Process_Tech_Id = processTech.Id,
                    Item_Id = item.Id,
                    Resource_Id = wipRes.Id,
                    Finished_Amount = finishedVM.FinishedAmount,
                    Last_Update_Date = planTaskDetail.UpdateDate
                }).ToQuery();

            // The projected column names are the underscore forms of the property names, such as
            // Plan_Task_Id and Finished_Amount. Id and Plan_Task_Detail_Id both take
            // planTaskDetail.Id, so the row key equals PlanTaskDetailId.
            Meta.MapView(func).MapAllProperties();

            // Rows form a flat list with no parent-child nesting.
            Meta.IsTreeEntity = false;
        }
    }
}
