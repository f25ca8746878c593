/*
 * Holds one scheduled task plan row for a Gantt view as a serializable root entity keyed by a
 * string. Each row carries timing, lock and progress flags, quantities, and links to resource,
 * mould, strategy and process-tech orders, plus copies of order, item and process-tech codes and
 * names. Every value is a managed property: a static descriptor registered through
 * P<TestTaskPlanViewModel>, and an instance accessor that reads and writes through
 * GetProperty/SetProperty instead of a backing field. Links come in pairs: a RegisterRefId
 * descriptor, and a RegisterRef descriptor that names it. The class has no logic, so whatever
 * fills a row sets every field itself.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划任务 —— 甘特图 ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    public class TestTaskPlanViewModel : Entity<string>
    {
        #region 字段定义

        /// <summary>
        /// Every plain field below follows this pattern. The lambda given to Register names the
        /// accessor, which binds the descriptor to the property by expression rather than by a
        /// string. The accessor then passes that same descriptor to
        /// GetProperty&lt;T&gt;/SetProperty. When adding a field, keep the Property&lt;T&gt; type
        /// argument and the GetProperty&lt;T&gt; type argument identical, because the getter asks
        /// the store for exactly that T. Mid is a plain string, not a reference, so no entity is
        /// loaded from it.
        /// </summary>
        [Label("主表Id")]
        public static readonly Property<string> MidProperty = P<TestTaskPlanViewModel>.Register(e => e.Mid);
        public string Mid { get => GetProperty<string>(MidProperty); set => SetProperty(MidProperty, value); }

        [Label("开始日期")]
        public static readonly Property<DateTime> StartTimeProperty = P<TestTaskPlanViewModel>.Register(e => e.StartTime);
        /// <summary>
        /// StartTime and EndTime are non-nullable DateTime. A row therefore always carries some
        /// value here and cannot mark a missing time with null, unlike ReleaseStartTime and
        /// ReleaseEndTime below.
        /// </summary>
        public DateTime StartTime { get => GetProperty<DateTime>(StartTimeProperty); set => SetProperty(StartTimeProperty, value); }

        [Label("结束日期")]
        public static readonly Property<DateTime> EndTimeProperty = P<TestTaskPlanViewModel>.Register(e => e.EndTime);
        public DateTime EndTime { get => GetProperty<DateTime>(EndTimeProperty); set => SetProperty(EndTimeProperty, value); }

        [Label("生产周期")]
        public static readonly Property<double> DurationProperty = P<TestTaskPlanViewModel>.Register(e => e.Duration);
        /// <summary>
        /// Duration is stored on its own and is not derived from StartTime and EndTime anywhere in
        /// this class. Moving or stretching a bar by changing either date leaves Duration unchanged
        /// until the caller updates it as well.
        /// </summary>
        public double Duration { get => GetProperty<double>(DurationProperty); set => SetProperty(DurationProperty, value); }

        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<TestTaskPlanViewModel>.Register(e => e.IsLocked);
        /// <summary>
        /// Nothing in this class reads IsLocked. Setters for times, resource and mould accept new
        /// values whatever the flag holds, so any rule that a locked plan must not move is kept by
        /// the callers.
        /// </summary>
        public bool IsLocked { get => GetProperty<bool>(IsLockedProperty); set => SetProperty(IsLockedProperty, value); }

        [Label("备注")]
        public static readonly Property<string> DescriptionProperty = P<TestTaskPlanViewModel>.Register(e => e.Description);
        public string Description { get => GetProperty<string>(DescriptionProperty); set => SetProperty(DescriptionProperty, value); }

        [Label("是否共模")]
        public static readonly Property<bool> IsSameModeProperty = P<TestTaskPlanViewModel>.Register(e => e.IsSameMode);
        public bool IsSameMode { get => GetProperty<bool>(IsSameModeProperty); set => SetProperty(IsSameModeProperty, value); }

        [Label("是否进度完成")]
        public static readonly Property<bool> IsProgressCompleteProperty = P<TestTaskPlanViewModel>.Register(e => e.IsProgressComplete);
        public bool IsProgressComplete { get => GetProperty<bool>(IsProgressCompleteProperty); set => SetProperty(IsProgressCompleteProperty, value); }

        [Label("是否警醒")]
        public static readonly Property<bool> IsAlertProperty = P<TestTaskPlanViewModel>.Register(e => e.IsAlert);
        public bool IsAlert { get => GetProperty<bool>(IsAlertProperty); set => SetProperty(IsAlertProperty, value); }

        [Label("实际开始日期")]
        public static readonly Property<DateTime> ActualStartTimeProperty = P<TestTaskPlanViewModel>.Register(e => e.ActualStartTime);
        /// <summary>
        /// ActualStartTime is a non-nullable DateTime. A plan that has not started still holds some
        /// date here, and a null check cannot tell whether it has started.
        /// </summary>
        public DateTime ActualStartTime { get => GetProperty<DateTime>(ActualStartTimeProperty); set => SetProperty(ActualStartTimeProperty, value); }

        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<TestTaskPlanViewModel>.Register(e => e.PlanNo);
        public string PlanNo { get => GetProperty<string>(PlanNoProperty); set => SetProperty(PlanNoProperty, value); }

        [Label("计划状态")]
        public static readonly Property<TaskPlanStatus> StatusProperty = P<TestTaskPlanViewModel>.Register(e => e.Status);
        /// <summary>
        /// Status is typed by the TaskPlanStatus enum. Because it is not nullable, a row always
        /// holds one of its values.
        /// </summary>
        public TaskPlanStatus Status { get => GetProperty<TaskPlanStatus>(StatusProperty); set => SetProperty(StatusProperty, value); }

        /// <summary>资源(机台) ID</summary>
        public static readonly IRefIdProperty ResourceIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// ResourceId is a required link. The getter unboxes GetRefId's result straight to double,
        /// and C# cannot unbox null into a double, so reading it is only valid once an id has been
        /// set. The optional links further down use GetRefNullableId and double? instead.
        /// </summary>
        public double ResourceId { get => (double)GetRefId(ResourceIdProperty); set => SetRefId(ResourceIdProperty, value); }

        /// <summary>
        /// The entity descriptor is registered against ResourceIdProperty. Resource and ResourceId
        /// therefore describe the same link through one id descriptor, not two independent values.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// Resource is typed WipResource. ResourceCode and ResourceName further down are separate
        /// plain strings that this class never fills from Resource.
        /// </summary>
        public WipResource Resource { get => GetRefEntity<WipResource>(ResourceProperty); set => SetRefEntity(ResourceProperty, value); }

        /// <summary>模具 ID (RefId 可空)</summary>
        public static readonly IRefIdProperty MouldIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.MouldId, ReferenceType.Normal);
        /// <summary>
        /// Optional links read through GetRefNullableId and cast to double?, so null means nothing
        /// is linked, and assigning null through SetRefNullableId clears the link. The same
        /// nullable pattern is used by MouldBarId, MouldMainItemId, SubResStrategysId and
        /// NextProceTechTaskId.
        /// </summary>
        public double? MouldId { get => (double?)GetRefNullableId(MouldIdProperty); set => SetRefNullableId(MouldIdProperty, value); }

        public static readonly RefEntityProperty<SubResource> MouldProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.Mould, MouldIdProperty);
        /// <summary>
        /// The mould is held as a SubResource entity. Lookups of this link therefore go to
        /// SubResource records.
        /// </summary>
        public SubResource Mould { get => GetRefEntity<SubResource>(MouldProperty); set => SetRefEntity(MouldProperty, value); }

        /// <summary>模腔 ID (RefId 可空)</summary>
        public static readonly IRefIdProperty MouldBarIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.MouldBarId, ReferenceType.Normal);
        public double? MouldBarId { get => (double?)GetRefNullableId(MouldBarIdProperty); set => SetRefNullableId(MouldBarIdProperty, value); }

        public static readonly RefEntityProperty<SubResourceBar> MouldBarProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.MouldBar, MouldBarIdProperty);
        /// <summary>
        /// MouldBar is typed SubResourceBar. MouldBarCode further down is a plain string that
        /// nothing here keeps in step with it.
        /// </summary>
        public SubResourceBar MouldBar { get => GetRefEntity<SubResourceBar>(MouldBarProperty); set => SetRefEntity(MouldBarProperty, value); }

        /// <summary>模具主料 ID (RefId 可空)</summary>
        public static readonly IRefIdProperty MouldMainItemIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.MouldMainItemId, ReferenceType.Normal);
        public double? MouldMainItemId { get => (double?)GetRefNullableId(MouldMainItemIdProperty); set => SetRefNullableId(MouldMainItemIdProperty, value); }

        public static readonly RefEntityProperty<MouldMainItem> MouldMainItemProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.MouldMainItem, MouldMainItemIdProperty);
        /// <summary>
        /// MouldMainItem resolves through the nullable MouldMainItemId. It stays unset whenever
        /// that id is null.
        /// </summary>
        public MouldMainItem MouldMainItem { get => GetRefEntity<MouldMainItem>(MouldMainItemProperty); set => SetRefEntity(MouldMainItemProperty, value); }

        /// <summary>副资源策略 ID (RefId 可空)</summary>
        [Label("副资源策略")]
        public static readonly IRefIdProperty SubResStrategysIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.SubResStrategysId, ReferenceType.Normal);
        /// <summary>
        /// Despite the plural name, the link holds a single SubResStrategy, and the id is nullable,
        /// so a row may carry no strategy. Here the Label sits on the id descriptor itself,
        /// together with the summary.
        /// </summary>
        public double? SubResStrategysId { get => (double?)GetRefNullableId(SubResStrategysIdProperty); set => SetRefNullableId(SubResStrategysIdProperty, value); }

        public static readonly RefEntityProperty<SubResStrategy> SubResStrategysProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.SubResStrategys, SubResStrategysIdProperty);
        public SubResStrategy SubResStrategys { get => GetRefEntity<SubResStrategy>(SubResStrategysProperty); set => SetRefEntity(SubResStrategysProperty, value); }

        [Label("明细Id")]
        public static readonly Property<string> DidProperty = P<TestTaskPlanViewModel>.Register(e => e.Did);
        /// <summary>
        /// Did and Mid are plain strings rather than RegisterRefId links. No entity is resolved
        /// from either of them.
        /// </summary>
        public string Did { get => GetProperty<string>(DidProperty); set => SetProperty(DidProperty, value); }

        [Label("计划数量")]
        public static readonly Property<double> PlanAmountProperty = P<TestTaskPlanViewModel>.Register(e => e.PlanAmount);
        /// <summary>
        /// PlanAmount is double while OrderQty and UnitQty are decimal. C# has no implicit
        /// conversion between double and decimal, so comparing or combining them needs a cast. For
        /// example, (decimal)PlanAmount turns 1000.0 into 1000m before it is checked against
        /// OrderQty.
        /// </summary>
        public double PlanAmount { get => GetProperty<double>(PlanAmountProperty); set => SetProperty(PlanAmountProperty, value); }

        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<TestTaskPlanViewModel>.Register(e => e.OrderQty);
        public decimal OrderQty { get => GetProperty<decimal>(OrderQtyProperty); set => SetProperty(OrderQtyProperty, value); }

        [Label("工艺定额（标准工时SAM）")]
        public static readonly Property<double> SAMProperty = P<TestTaskPlanViewModel>.Register(e => e.SAM);
        /// <summary>
        /// SAM and Eff are stored doubles. Nothing in this class combines them with the quantities
        /// or with Duration; any timing formula that uses them lives with the callers.
        /// </summary>
        public double SAM { get => GetProperty<double>(SAMProperty); set => SetProperty(SAMProperty, value); }

        [Label("效率")]
        public static readonly Property<double> EffProperty = P<TestTaskPlanViewModel>.Register(e => e.Eff);
        public double Eff { get => GetProperty<double>(EffProperty); set => SetProperty(EffProperty, value); }

        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<TestTaskPlanViewModel>.Register(e => e.UnitQty);
        public decimal UnitQty { get => GetProperty<decimal>(UnitQtyProperty); set => SetProperty(UnitQtyProperty, value); }

        [Label("是否主料")]
        public static readonly Property<bool> IsMainItemProperty = P<TestTaskPlanViewModel>.Register(e => e.IsMainItem);
        /// <summary>
        /// IsMainItem is an independent flag. Nothing here ties it to MouldMainItem or to UnitQty.
        /// </summary>
        public bool IsMainItem { get => GetProperty<bool>(IsMainItemProperty); set => SetProperty(IsMainItemProperty, value); }

        [Label("下达后生成的工单号")]
        public static readonly Property<string> WorkOrderProperty = P<TestTaskPlanViewModel>.Register(e => e.WorkOrder);
        /// <summary>
        /// WorkOrder is a plain string that nothing in this class sets. It stays at whatever the
        /// loader or the release step stores.
        /// </summary>
        public string WorkOrder { get => GetProperty<string>(WorkOrderProperty); set => SetProperty(WorkOrderProperty, value); }

        [Label("下达的开始时间")]
        public static readonly Property<DateTime?> ReleaseStartTimeProperty = P<TestTaskPlanViewModel>.Register(e => e.ReleaseStartTime);
        /// <summary>
        /// ReleaseStartTime and ReleaseEndTime are nullable, so null means no release time is
        /// recorded. Check HasValue before reading .Value, because .Value on a null DateTime?
        /// throws InvalidOperationException.
        /// </summary>
        public DateTime? ReleaseStartTime { get => GetProperty<DateTime?>(ReleaseStartTimeProperty); set => SetProperty(ReleaseStartTimeProperty, value); }

        [Label("下达的结束时间")]
        public static readonly Property<DateTime?> ReleaseEndTimeProperty = P<TestTaskPlanViewModel>.Register(e => e.ReleaseEndTime);
        public DateTime? ReleaseEndTime { get => GetProperty<DateTime?>(ReleaseEndTimeProperty); set => SetProperty(ReleaseEndTimeProperty, value); }

        [Label("生产关系")]
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<TestTaskPlanViewModel>.Register(e => e.ProductRelation);
        /// <summary>
        /// ProductRelation is a nullable enum. Code that switches on it needs a branch for null as
        /// well as for each enum value.
        /// </summary>
        public ProductRelation? ProductRelation { get => GetProperty<ProductRelation?>(ProductRelationProperty); set => SetProperty(ProductRelationProperty, value); }

        /// <summary>制程任务 ID</summary>
        public static readonly IRefIdProperty ProcessTechTaskIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.ProcessTechTaskId, ReferenceType.Normal);
        /// <summary>
        /// The row's own process-tech order is a required link typed ProcessTechOrder. Like
        /// ResourceId, the getter unboxes straight to double, so the id must be set before it is
        /// read.
        /// </summary>
        public double ProcessTechTaskId { get => (double)GetRefId(ProcessTechTaskIdProperty); set => SetRefId(ProcessTechTaskIdProperty, value); }

        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechTaskProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.ProcessTechTask, ProcessTechTaskIdProperty);
        public ProcessTechOrder ProcessTechTask { get => GetRefEntity<ProcessTechOrder>(ProcessTechTaskProperty); set => SetRefEntity(ProcessTechTaskProperty, value); }

        /// <summary>下一制程工序</summary>
        public static readonly IRefIdProperty NextProceTechTaskIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.NextProceTechTaskId, ReferenceType.Normal);
        /// <summary>
        /// The following process-tech order is also a ProcessTechOrder, but its id is nullable, so
        /// null means no next order is linked. Nothing here relates this link to IsStartNode or
        /// IsEndNode.
        /// </summary>
        public double? NextProceTechTaskId { get => (double?)GetRefNullableId(NextProceTechTaskIdProperty); set => SetRefNullableId(NextProceTechTaskIdProperty, value); }

        public static readonly RefEntityProperty<ProcessTechOrder> NextProceTechTaskProperty =
            P<TestTaskPlanViewModel>.RegisterRef(e => e.NextProceTechTask, NextProceTechTaskIdProperty);
        public ProcessTechOrder NextProceTechTask { get => GetRefEntity<ProcessTechOrder>(NextProceTechTaskProperty); set => SetRefEntity(NextProceTechTaskProperty, value); }

        /// <summary>任务ID (外键引用)</summary>
        public static readonly IRefIdProperty PlanTaskIdProperty = P<TestTaskPlanViewModel>.RegisterRefId(e => e.PlanTaskId, ReferenceType.Parent);
        /// <summary>
        /// PlanTaskId is the only link registered with ReferenceType.Parent and the only one with a
        /// string id. Casting to string lets an unset id read back as null, whereas the double
        /// casts above need a value.
        /// </summary>
        public string PlanTaskId { get => (string)GetRefId(PlanTaskIdProperty); set => SetRefId(PlanTaskIdProperty, value); }

        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty =
            P<TestTaskPlanViewModel>.RegisterRef(p => p.PlanTask, PlanTaskIdProperty);
        /// <summary>
        /// PlanTask resolves through the Parent-typed PlanTaskId. It is the one link on this row
        /// that is registered as a parent rather than a normal reference.
        /// </summary>
        public PlanTask PlanTask { get => GetRefEntity<PlanTask>(PlanTaskProperty); set => SetRefEntity(PlanTaskProperty, value); }

        [Label("模具条码")]
        public static readonly Property<string> MouldBarCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.MouldBarCode);
        /// <summary>
        /// MouldBarCode is text kept apart from the MouldBar link. Changing MouldBarId does not
        /// update it.
        /// </summary>
        public string MouldBarCode { get => GetProperty<string>(MouldBarCodeProperty); set => SetProperty(MouldBarCodeProperty, value); }

        [Label("生产订单ID")]
        public static readonly Property<double> ProductOrderIdProperty = P<TestTaskPlanViewModel>.Register(e => e.ProductOrderId);
        /// <summary>
        /// ProductOrderId, ItemId, ProcessTechId, TopOrderId, ProcessTechRouteId and
        /// ProcessTechTypeId are plain double values, not RegisterRefId links. No entity accessor
        /// exists for them, and changing one does not touch the related code or name strings.
        /// </summary>
        public double ProductOrderId { get => GetProperty<double>(ProductOrderIdProperty); set => SetProperty(ProductOrderIdProperty, value); }

        [Label("资源编号")]
        public static readonly Property<string> ResourceCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.ResourceCode);
        /// <summary>
        /// ResourceCode and ResourceName are copies for display. They are set alongside ResourceId
        /// by whoever fills the row, because nothing in this class derives them.
        /// </summary>
        public string ResourceCode { get => GetProperty<string>(ResourceCodeProperty); set => SetProperty(ResourceCodeProperty, value); }

        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<TestTaskPlanViewModel>.Register(e => e.ResourceName);
        public string ResourceName { get => GetProperty<string>(ResourceNameProperty); set => SetProperty(ResourceNameProperty, value); }

        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode { get => GetProperty<string>(ProductOrderCodeProperty); set => SetProperty(ProductOrderCodeProperty, value); }

        [Label("销售订单")]
        public static readonly Property<string> SaleNoProperty = P<TestTaskPlanViewModel>.Register(e => e.SaleNo);
        public string SaleNo { get => GetProperty<string>(SaleNoProperty); set => SetProperty(SaleNoProperty, value); }

        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<TestTaskPlanViewModel>.Register(e => e.Priority);
        /// <summary>
        /// Priority is a plain int. This class sets no default or range for it and does not order
        /// rows by it.
        /// </summary>
        public int Priority { get => GetProperty<int>(PriorityProperty); set => SetProperty(PriorityProperty, value); }

        [Label("客户Id")]
        public static readonly Property<double?> CustomerIdProperty = P<TestTaskPlanViewModel>.Register(e => e.CustomerId);
        /// <summary>
        /// CustomerId, FactoryId and WorkShopId are nullable plain doubles. Null means no customer,
        /// factory or workshop is set, and none of them resolves to an entity.
        /// </summary>
        public double? CustomerId { get => GetProperty<double?>(CustomerIdProperty); set => SetProperty(CustomerIdProperty, value); }

        [Label("要求交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<TestTaskPlanViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// RequireDelivery and PromiseDelivery are non-nullable DateTime, so a row always carries a
        /// value for both. Nothing here compares them with EndTime.
        /// </summary>
        public DateTime RequireDelivery { get => GetProperty<DateTime>(RequireDeliveryProperty); set => SetProperty(RequireDeliveryProperty, value); }

        [Label("承诺交货期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<TestTaskPlanViewModel>.Register(e => e.PromiseDelivery);
        public DateTime PromiseDelivery { get => GetProperty<DateTime>(PromiseDeliveryProperty); set => SetProperty(PromiseDeliveryProperty, value); }

        [Label("指定工厂ID")]
        public static readonly Property<double?> FactoryIdProperty = P<TestTaskPlanViewModel>.Register(e => e.FactoryId);
        public double? FactoryId { get => GetProperty<double?>(FactoryIdProperty); set => SetProperty(FactoryIdProperty, value); }

        [Label("工单类型")]
        public static readonly Property<ProductOrderType?> OrderTypeProperty = P<TestTaskPlanViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// OrderType is a nullable ProductOrderType. Null means the order type was not given.
        /// </summary>
        public ProductOrderType? OrderType { get => GetProperty<ProductOrderType?>(OrderTypeProperty); set => SetProperty(OrderTypeProperty, value); }

        [Label("交货期")]
        public static readonly Property<string> ProcessTechTaskCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechTaskCode);
        /// <summary>
        /// ProcessTechTaskCode is a plain string held separately from the ProcessTechTask link. It
        /// is not refreshed when ProcessTechTaskId changes.
        /// </summary>
        public string ProcessTechTaskCode { get => GetProperty<string>(ProcessTechTaskCodeProperty); set => SetProperty(ProcessTechTaskCodeProperty, value); }

        [Label("已完成数")]
        public static readonly Property<decimal?> FinishedAmountProperty = P<TestTaskPlanViewModel>.Register(e => e.FinishedAmount);
        /// <summary>
        /// FinishedAmount is decimal?, and null arithmetic lifts to null. For example, OrderQty 100
        /// minus a null FinishedAmount gives null, not 100. Use FinishedAmount ?? 0 to get 100 when
        /// nothing has been reported.
        /// </summary>
        public decimal? FinishedAmount { get => GetProperty<decimal?>(FinishedAmountProperty); set => SetProperty(FinishedAmountProperty, value); }

        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<TestTaskPlanViewModel>.Register(e => e.ItemId);
        public double ItemId { get => GetProperty<double>(ItemIdProperty); set => SetProperty(ItemIdProperty, value); }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode, ItemName and SpecificationModel are text copies. Nothing in this class fills
        /// them from ItemId.
        /// </summary>
        public string ItemCode { get => GetProperty<string>(ItemCodeProperty); set => SetProperty(ItemCodeProperty, value); }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TestTaskPlanViewModel>.Register(e => e.ItemName);
        public string ItemName { get => GetProperty<string>(ItemNameProperty); set => SetProperty(ItemNameProperty, value); }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<TestTaskPlanViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel { get => GetProperty<string>(SpecificationModelProperty); set => SetProperty(SpecificationModelProperty, value); }

        [Label("转款时间（秒）")]
        public static readonly Property<int> TransferBatchProperty = P<TestTaskPlanViewModel>.Register(e => e.TransferBatch);
        /// <summary>
        /// TransferBatch is an int, and its label gives the unit as seconds. Only whole seconds can
        /// be stored, so a fractional value must be rounded by the caller before it is set.
        /// </summary>
        public int TransferBatch { get => GetProperty<int>(TransferBatchProperty); set => SetProperty(TransferBatchProperty, value); }

        [Label("批量系数")]
        public static readonly Property<int> BatchRatioProperty = P<TestTaskPlanViewModel>.Register(e => e.BatchRatio);
        /// <summary>
        /// BatchRatio is an int, so only whole ratios fit. This class does not apply it to any
        /// quantity.
        /// </summary>
        public int BatchRatio { get => GetProperty<int>(BatchRatioProperty); set => SetProperty(BatchRatioProperty, value); }

        /// <summary>
        /// TransportTime is an int whose label gives seconds per unit. Fractions of a second per
        /// unit cannot be held. Unlike the fields above, its Label attribute is placed on the
        /// accessor rather than on the descriptor.
        /// </summary>
        public static readonly Property<int> TransportTimeProperty = P<TestTaskPlanViewModel>.Register(e => e.TransportTime);
        [Label("运输时间(s/单位)")]
        public int TransportTime { get => GetProperty<int>(TransportTimeProperty); set => SetProperty(TransportTimeProperty, value); }

        [Label("指定车间ID")]
        public static readonly Property<double?> WorkShopIdProperty = P<TestTaskPlanViewModel>.Register(e => e.WorkShopId);
        public double? WorkShopId { get => GetProperty<double?>(WorkShopIdProperty); set => SetProperty(WorkShopIdProperty, value); }

        [Label("制程工艺物料ID")]
        public static readonly Property<double?> ProcessTechItemIdProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechItemId);
        /// <summary>
        /// ProcessTechItemId is a nullable plain double. The code, name and specification strings
        /// that follow are kept beside it and are not derived from it.
        /// </summary>
        public double? ProcessTechItemId { get => GetProperty<double?>(ProcessTechItemIdProperty); set => SetProperty(ProcessTechItemIdProperty, value); }

        [Label("制程工艺物料编号")]
        public static readonly Property<string> ProcessTechItemCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechItemCode);
        public string ProcessTechItemCode { get => GetProperty<string>(ProcessTechItemCodeProperty); set => SetProperty(ProcessTechItemCodeProperty, value); }

        [Label("制程工艺物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechItemName);
        public string ProcessTechItemName { get => GetProperty<string>(ProcessTechItemNameProperty); set => SetProperty(ProcessTechItemNameProperty, value); }

        [Label("制程工艺物料规格型号")]
        public static readonly Property<string> PtSpecificationModelProperty = P<TestTaskPlanViewModel>.Register(e => e.PtSpecificationModel);
        public string PtSpecificationModel { get => GetProperty<string>(PtSpecificationModelProperty); set => SetProperty(PtSpecificationModelProperty, value); }

        [Label("制程ID")]
        public static readonly Property<double> ProcessTechIdProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechId);
        /// <summary>
        /// ProcessTechId, ProcessTechCode and ProcessTechName are separate values from the
        /// ProcessTechTask link. This class does not keep them consistent with it.
        /// </summary>
        public double ProcessTechId { get => GetProperty<double>(ProcessTechIdProperty); set => SetProperty(ProcessTechIdProperty, value); }

        [Label("制程编号")]
        public static readonly Property<string> ProcessTechCodeProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode { get => GetProperty<string>(ProcessTechCodeProperty); set => SetProperty(ProcessTechCodeProperty, value); }

        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechName);
        public string ProcessTechName { get => GetProperty<string>(ProcessTechNameProperty); set => SetProperty(ProcessTechNameProperty, value); }

        [Label("顶层生产订单Id")]
        public static readonly Property<double> TopOrderIdProperty = P<TestTaskPlanViewModel>.Register(e => e.TopOrderId);
        /// <summary>
        /// TopOrderId is stored apart from ProductOrderId. When a row is its own top order, the two
        /// hold the same number only if the loader sets both.
        /// </summary>
        public double TopOrderId { get => GetProperty<double>(TopOrderIdProperty); set => SetProperty(TopOrderIdProperty, value); }

        [Label("是否开始节点")]
        public static readonly Property<bool> IsStartNodeProperty = P<TestTaskPlanViewModel>.Register(e => e.IsStartNode);
        /// <summary>
        /// IsStartNode and IsEndNode are independent flags, so both may be true or both false. This
        /// class checks neither against the other nor against NextProceTechTaskId.
        /// </summary>
        public bool IsStartNode { get => GetProperty<bool>(IsStartNodeProperty); set => SetProperty(IsStartNodeProperty, value); }

        [Label("是否结束节点")]
        public static readonly Property<bool> IsEndNodeProperty = P<TestTaskPlanViewModel>.Register(e => e.IsEndNode);
        public bool IsEndNode { get => GetProperty<bool>(IsEndNodeProperty); set => SetProperty(IsEndNodeProperty, value); }

        [Label("合单特性")]
        public static readonly Property<string> MergeOrderAttrProperty = P<TestTaskPlanViewModel>.Register(e => e.MergeOrderAttr);
        /// <summary>
        /// MergeOrderAttr is free text. Nothing in this class parses or compares it.
        /// </summary>
        public string MergeOrderAttr { get => GetProperty<string>(MergeOrderAttrProperty); set => SetProperty(MergeOrderAttrProperty, value); }

        [Label("制程路线Id")]
        public static readonly Property<double> ProcessTechRouteIdProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechRouteId);
        public double ProcessTechRouteId { get => GetProperty<double>(ProcessTechRouteIdProperty); set => SetProperty(ProcessTechRouteIdProperty, value); }

        [Label("制程类型ID")]
        public static readonly Property<double> ProcessTechTypeIdProperty = P<TestTaskPlanViewModel>.Register(e => e.ProcessTechTypeId);
        public double ProcessTechTypeId { get => GetProperty<double>(ProcessTechTypeIdProperty); set => SetProperty(ProcessTechTypeIdProperty, value); }

        [Label("算法类型")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<TestTaskPlanViewModel>.Register(e => e.AlgorithmMarking);
        /// <summary>
        /// AlgorithmMarking is a non-nullable enum, so a row always holds one of its values.
        /// </summary>
        public AlgorithmMarking AlgorithmMarking { get => GetProperty<AlgorithmMarking>(AlgorithmMarkingProperty); set => SetProperty(AlgorithmMarkingProperty, value); }

        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<TestTaskPlanViewModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// RawMaterialDate and CruxCompleteDate are nullable, so null means the date is not known.
        /// Read them with HasValue first, the same way as the release times.
        /// </summary>
        public DateTime? RawMaterialDate { get => GetProperty<DateTime?>(RawMaterialDateProperty); set => SetProperty(RawMaterialDateProperty, value); }

        [Label("关键事件完成期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<TestTaskPlanViewModel>.Register(e => e.CruxCompleteDate);
        public DateTime? CruxCompleteDate { get => GetProperty<DateTime?>(CruxCompleteDateProperty); set => SetProperty(CruxCompleteDateProperty, value); }

        [Label("镶件属性")]
        public static readonly Property<string> InsertPropertiesProperty = P<TestTaskPlanViewModel>.Register(e => e.InsertProperties);
        /// <summary>
        /// InsertProperties is stored as a single free-text string. This class gives it no
        /// structure.
        /// </summary>
        public string InsertProperties { get => GetProperty<string>(InsertPropertiesProperty); set => SetProperty(InsertPropertiesProperty, value); }

        #endregion
    }
}
