/*
 * Builds each row from a saved plan task detail plus its plan task, process tech order, product
 * order, resource, mould bar, items and process tech, all joined in TaskPlanEntity_TempConfig.
 * Each property is registered through P<TaskPlanEntity_Temp>.Register, and its accessor reads and
 * writes through GetProperty/SetProperty on that static field. The config's select names each
 * column after the property it fills. Plan-task-level columns repeat on every detail row of the
 * same task, while detail, order and process tech columns change per row. Three columns are
 * selected as null.
 */
using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.SubResources;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 任务计划临时数据：已保存的计划任务与其明细，一个明细一行，带出制程单、生产订单、资源与物料的列；与生产订单按物料连接后即任务视图
    /// （TaskPlanViewModel）的数据，所以列名与 TaskPlanViewModel 的属性一致，与生产订单同名的列（Id、IsLocked）取这里的。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("任务计划临时数据")]
    public class TaskPlanEntity_Temp : Entity<string>
    {

        /// <summary>
        /// Filled from the product order's ItemId; the "item" join uses this id to supply ItemCode,
        /// SpecificationModel and ModelId.
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ItemId);
        public double ItemId { get => GetProperty(ItemIdProperty); set => SetProperty(ItemIdProperty, value); }

        /// <summary>
        /// Filled from the plan task's own Id (m.Id), not from a production line table; because the
        /// join requires d.PlanTaskId == m.Id, it always equals PlanTaskId.
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> MidProperty = P<TaskPlanEntity_Temp>.Register(e => e.Mid);
        public string Mid { get => GetProperty(MidProperty); set => SetProperty(MidProperty, value); }

        /// <summary>
        /// Taken from the plan task, so every detail row of one task shows the same start time.
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.StartTime);
        public DateTime StartTime { get => GetProperty(StartTimeProperty); set => SetProperty(StartTimeProperty, value); }

        /// <summary>
        /// Plan task end time, shared by all detail rows of the task.
        /// </summary>
        [Label("任务结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.EndTime);
        public DateTime EndTime { get => GetProperty(EndTimeProperty); set => SetProperty(EndTimeProperty, value); }

        /// <summary>
        /// Read from the plan task's stored Duration; nothing here derives it from StartTime and
        /// EndTime.
        /// </summary>
        [Label("时长")]
        public static readonly Property<double> DurationProperty = P<TaskPlanEntity_Temp>.Register(e => e.Duration);
        public double Duration { get => GetProperty(DurationProperty); set => SetProperty(DurationProperty, value); }

        /// <summary>
        /// Holds the lock flag of the plan task, so locking is per task and not per detail row.
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsLocked);
        public bool IsLocked { get => GetProperty(IsLockedProperty); set => SetProperty(IsLockedProperty, value); }

        /// <summary>
        /// Plan task text, repeated on each of the task's detail rows.
        /// </summary>
        [Label("试模描述")]
        public static readonly Property<string> DescriptionProperty = P<TaskPlanEntity_Temp>.Register(e => e.Description);
        public string Description { get => GetProperty(DescriptionProperty); set => SetProperty(DescriptionProperty, value); }

        /// <summary>
        /// Plan task flag; ReleasePlanData carries a field of the same name when a task is
        /// released.
        /// </summary>
        [Label("是否同类型任务")]
        public static readonly Property<bool> IsSameModeProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsSameMode);
        public bool IsSameMode { get => GetProperty(IsSameModeProperty); set => SetProperty(IsSameModeProperty, value); }

        /// <summary>
        /// Plan task flag, read as stored.
        /// </summary>
        [Label("是否进度完成")]
        public static readonly Property<bool> IsProgressCompleteProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsProgressComplete);
        public bool IsProgressComplete { get => GetProperty(IsProgressCompleteProperty); set => SetProperty(IsProgressCompleteProperty, value); }

        /// <summary>
        /// Plan task flag, read as stored.
        /// </summary>
        [Label("是否告警")]
        public static readonly Property<bool> IsAlertProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsAlert);
        public bool IsAlert { get => GetProperty(IsAlertProperty); set => SetProperty(IsAlertProperty, value); }

        /// <summary>
        /// Plan task value; the select reads it as stored and derives nothing from StartTime.
        /// </summary>
        [Label("前置开始时间")]
        public static readonly Property<DateTime> ProductionStartTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProductionStartTime);
        public DateTime ProductionStartTime { get => GetProperty(ProductionStartTimeProperty); set => SetProperty(ProductionStartTimeProperty, value); }

        /// <summary>
        /// Plan task value, read as stored alongside ProductionStartTime.
        /// </summary>
        [Label("前置时间值")]
        public static readonly Property<double> FrontSetTimeValueProperty = P<TaskPlanEntity_Temp>.Register(e => e.FrontSetTimeValue);
        public double FrontSetTimeValue { get => GetProperty(FrontSetTimeValueProperty); set => SetProperty(FrontSetTimeValueProperty, value); }

        /// <summary>
        /// Plan task value; the select reads it as stored and derives nothing from EndTime.
        /// </summary>
        [Label("后置结束时间")]
        public static readonly Property<DateTime> ProductionEndTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProductionEndTime);
        public DateTime ProductionEndTime { get => GetProperty(ProductionEndTimeProperty); set => SetProperty(ProductionEndTimeProperty, value); }

        /// <summary>
        /// Plan task value, read as stored alongside ProductionEndTime.
        /// </summary>
        [Label("后置间时间值")]
        public static readonly Property<double> BehindSetTimeValueProperty = P<TaskPlanEntity_Temp>.Register(e => e.BehindSetTimeValue);
        public double BehindSetTimeValue { get => GetProperty(BehindSetTimeValueProperty); set => SetProperty(BehindSetTimeValueProperty, value); }

        /// <summary>
        /// Plan number of the task, the same on every detail row of that task.
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanNoProperty = P<TaskPlanEntity_Temp>.Register(e => e.PlanNo);
        public string PlanNo { get => GetProperty(PlanNoProperty); set => SetProperty(PlanNoProperty, value); }

        /// <summary>
        /// Plan task status; PlanTaskStatus.Canceled is one value of this TaskPlanStatus type.
        /// </summary>
        [Label("计划单状态")]
        public static readonly Property<TaskPlanStatus> StatusProperty = P<TaskPlanEntity_Temp>.Register(e => e.Status);
        public TaskPlanStatus Status { get => GetProperty(StatusProperty); set => SetProperty(StatusProperty, value); }

        /// <summary>
        /// Plan task resource id; the WipResource left join matches it to fill ResourceCode and
        /// ResourceName.
        /// </summary>
        [Label("工序资源Id")]
        public static readonly Property<double> ResourceIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ResourceId);
        public double ResourceId { get => GetProperty(ResourceIdProperty); set => SetProperty(ResourceIdProperty, value); }

        /// <summary>
        /// Plan task mould id; nullable because a task may have none.
        /// </summary>
        [Label("模具ID")]
        public static readonly Property<double?> MouldIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.MouldId);
        public double? MouldId { get => GetProperty(MouldIdProperty); set => SetProperty(MouldIdProperty, value); }

        /// <summary>
        /// Plan task mould bar id; the SubResourceBar left join matches it to fill MouldBarCode, so
        /// a null id leaves that code null.
        /// </summary>
        [Label("模具条码ID")]
        public static readonly Property<double?> MouldBarIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.MouldBarId);
        public double? MouldBarId { get => GetProperty(MouldBarIdProperty); set => SetProperty(MouldBarIdProperty, value); }

        /// <summary>
        /// Nullable plan task column, read as stored.
        /// </summary>
        [Label("模具物料ID")]
        public static readonly Property<double?> MouldMainItemIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.MouldMainItemId);
        public double? MouldMainItemId { get => GetProperty(MouldMainItemIdProperty); set => SetProperty(MouldMainItemIdProperty, value); }

        /// <summary>
        /// Nullable plan task column, read as stored.
        /// </summary>
        [Label("工序资源策略参数ID")]
        public static readonly Property<double?> SubResStrategysIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.SubResStrategysId);
        public double? SubResStrategysId { get => GetProperty(SubResStrategysIdProperty); set => SetProperty(SubResStrategysIdProperty, value); }

        /// <summary>
        /// Plan task flag, read as stored.
        /// </summary>
        [Label("是否组合工序")]
        public static readonly Property<bool> IsCombinationProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsCombination);
        public bool IsCombination { get => GetProperty(IsCombinationProperty); set => SetProperty(IsCombinationProperty, value); }

        /// <summary>
        /// Holds the detail's Id (d.Id), the same value as the row's Id.
        /// </summary>
        [Label("资源容量")]
        public static readonly Property<string> DidProperty = P<TaskPlanEntity_Temp>.Register(e => e.Did);
        public string Did { get => GetProperty(DidProperty); set => SetProperty(DidProperty, value); }

        /// <summary>
        /// Detail-level quantity, kept as decimal while PlanAmount is double.
        /// </summary>
        [Label("生产数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<TaskPlanEntity_Temp>.Register(e => e.OrderQty);
        public decimal OrderQty { get => GetProperty(OrderQtyProperty); set => SetProperty(OrderQtyProperty, value); }

        /// <summary>
        /// Detail-level SAM, read as stored without recalculation.
        /// </summary>
        [Label("SAM")]
        public static readonly Property<double> SAMProperty = P<TaskPlanEntity_Temp>.Register(e => e.SAM);
        public double SAM { get => GetProperty(SAMProperty); set => SetProperty(SAMProperty, value); }

        /// <summary>
        /// Detail-level efficiency, read as stored.
        /// </summary>
        [Label("EFF")]
        public static readonly Property<double> EffProperty = P<TaskPlanEntity_Temp>.Register(e => e.Eff);
        public double Eff { get => GetProperty(EffProperty); set => SetProperty(EffProperty, value); }

        /// <summary>
        /// Detail-level decimal value, read as stored.
        /// </summary>
        [Label("单件容量")]
        public static readonly Property<decimal> UnitQtyProperty = P<TaskPlanEntity_Temp>.Register(e => e.UnitQty);
        public decimal UnitQty { get => GetProperty(UnitQtyProperty); set => SetProperty(UnitQtyProperty, value); }

        /// <summary>
        /// Detail flag, read as stored; ReleasePlanDetail has a field of the same name.
        /// </summary>
        [Label("主物料标识")]
        public static readonly Property<bool> IsMainItemProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsMainItem);
        public bool IsMainItem { get => GetProperty(IsMainItemProperty); set => SetProperty(IsMainItemProperty, value); }

        /// <summary>
        /// Work order number from the detail row, not from the product order.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderProperty = P<TaskPlanEntity_Temp>.Register(e => e.WorkOrder);
        public string WorkOrder { get => GetProperty(WorkOrderProperty); set => SetProperty(WorkOrderProperty, value); }

        /// <summary>
        /// Nullable work order type from the detail row.
        /// </summary>
        [Label("工单类型")]
        public static readonly Property<WorkOrderType?> WorkOrderTypeProperty = P<TaskPlanEntity_Temp>.Register(e => e.WorkOrderType);
        public WorkOrderType? WorkOrderType { get => GetProperty(WorkOrderTypeProperty); set => SetProperty(WorkOrderTypeProperty, value); }

        /// <summary>
        /// Nullable detail column, read as stored.
        /// </summary>
        [Label("售后事件")]
        public static readonly Property<double?> CriticalEventFlowIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.CriticalEventFlowId);
        public double? CriticalEventFlowId { get => GetProperty(CriticalEventFlowIdProperty); set => SetProperty(CriticalEventFlowIdProperty, value); }

        /// <summary>
        /// Nullable detail date, read as stored.
        /// </summary>
        [Label("临时订单开始日期")]
        public static readonly Property<DateTime?> ReleaseStartTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ReleaseStartTime);
        public DateTime? ReleaseStartTime { get => GetProperty(ReleaseStartTimeProperty); set => SetProperty(ReleaseStartTimeProperty, value); }

        /// <summary>
        /// Nullable detail date, read as stored.
        /// </summary>
        [Label("临时订单结束日期")]
        public static readonly Property<DateTime?> ReleaseEndTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ReleaseEndTime);
        public DateTime? ReleaseEndTime { get => GetProperty(ReleaseEndTimeProperty); set => SetProperty(ReleaseEndTimeProperty, value); }

        /// <summary>
        /// Taken from the process tech order, not from the detail.
        /// </summary>
        [Label("产品关系")]
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProductRelation);
        public ProductRelation? ProductRelation { get => GetProperty(ProductRelationProperty); set => SetProperty(ProductRelationProperty, value); }

        /// <summary>
        /// Detail's process tech order id; the inner join on it means every row has a matching
        /// ProcessTechOrder.
        /// </summary>
        [Label("生产任务Id")]
        public static readonly Property<double> ProcessTechTaskIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechTaskId);
        public double ProcessTechTaskId { get => GetProperty(ProcessTechTaskIdProperty); set => SetProperty(ProcessTechTaskIdProperty, value); }

        /// <summary>
        /// Filled from the process tech order's NextProcessTechOrderId; null when that order has no
        /// next order.
        /// </summary>
        [Label("下工序任务Id")]
        public static readonly Property<double?> NextProceTechTaskIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.NextProceTechTaskId);
        public double? NextProceTechTaskId { get => GetProperty(NextProceTechTaskIdProperty); set => SetProperty(NextProceTechTaskIdProperty, value); }

        /// <summary>
        /// Detail's plan task id; equal to Mid because of the inner join condition.
        /// </summary>
        [Label("任务Id")]
        public static readonly Property<string> PlanTaskIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.PlanTaskId);
        public string PlanTaskId { get => GetProperty(PlanTaskIdProperty); set => SetProperty(PlanTaskIdProperty, value); }

        /// <summary>
        /// Nullable detail date, read as stored.
        /// </summary>
        [Label("物料齐套时间")]
        public static readonly Property<DateTime?> PlanRawMaterialDateProperty = P<TaskPlanEntity_Temp>.Register(e => e.PlanRawMaterialDate);
        public DateTime? PlanRawMaterialDate { get => GetProperty(PlanRawMaterialDateProperty); set => SetProperty(PlanRawMaterialDateProperty, value); }

        /// <summary>
        /// Code of the joined mould bar; null when MouldBarId finds no SubResourceBar.
        /// </summary>
        [Label("模具条码")]
        public static readonly Property<string> MouldBarCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.MouldBarCode);
        public string MouldBarCode { get => GetProperty(MouldBarCodeProperty); set => SetProperty(MouldBarCodeProperty, value); }

        /// <summary>
        /// Taken from the process tech order's ProductOrderId, the key of the inner join to
        /// ProductOrder.
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double> ProductOrderIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProductOrderId);
        public double ProductOrderId { get => GetProperty(ProductOrderIdProperty); set => SetProperty(ProductOrderIdProperty, value); }

        /// <summary>
        /// Code of the joined WipResource; null when ResourceId finds no match.
        /// </summary>
        [Label("资源编码")]
        public static readonly Property<string> ResourceCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ResourceCode);
        public string ResourceCode { get => GetProperty(ResourceCodeProperty); set => SetProperty(ResourceCodeProperty, value); }

        /// <summary>
        /// Name of the joined WipResource; null when ResourceId finds no match.
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<TaskPlanEntity_Temp>.Register(e => e.ResourceName);
        public string ResourceName { get => GetProperty(ResourceNameProperty); set => SetProperty(ResourceNameProperty, value); }

        /// <summary>
        /// Code of the product order reached through the process tech order.
        /// </summary>
        [Label("工单编码")]
        public static readonly Property<string> ProductOrderCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode { get => GetProperty(ProductOrderCodeProperty); set => SetProperty(ProductOrderCodeProperty, value); }

        /// <summary>
        /// Filled from the product order's OrderState.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ProductOrderState> ProductOrderStateProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProductOrderState);
        public ProductOrderState ProductOrderState { get => GetProperty(ProductOrderStateProperty); set => SetProperty(ProductOrderStateProperty, value); }

        /// <summary>
        /// Specification of the product order's combined item (alias "ci"); null when
        /// CombinedItemId matches no Item.
        /// </summary>
        [Label("组合物料规格型号")]
        public static readonly Property<string> ComSpecificationModelProperty = P<TaskPlanEntity_Temp>.Register(e => e.ComSpecificationModel);
        public string ComSpecificationModel { get => GetProperty(ComSpecificationModelProperty); set => SetProperty(ComSpecificationModelProperty, value); }

        /// <summary>
        /// Code of the process tech order joined on ProcessTechTaskId.
        /// </summary>
        [Label("生产任务编码")]
        public static readonly Property<string> ProcessTechTaskCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechTaskCode);
        public string ProcessTechTaskCode { get => GetProperty(ProcessTechTaskCodeProperty); set => SetProperty(ProcessTechTaskCodeProperty, value); }

        /// <summary>
        /// The select sets this to null, so rows loaded through the view have no finished amount
        /// until code assigns one.
        /// </summary>
        [Label("完工数量")]
        public static readonly Property<decimal?> FinishedAmountProperty = P<TaskPlanEntity_Temp>.Register(e => e.FinishedAmount);
        public decimal? FinishedAmount { get => GetProperty(FinishedAmountProperty); set => SetProperty(FinishedAmountProperty, value); }

        /// <summary>
        /// Code of the product order's item (alias "item"); compare ProcessTechItemCode, which has
        /// the same label but comes from another join.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ItemCode);
        public string ItemCode { get => GetProperty(ItemCodeProperty); set => SetProperty(ItemCodeProperty, value); }

        /// <summary>
        /// The select sets this to null, so loaded rows carry no value here.
        /// </summary>
        [Label("参数组")]
        public static readonly Property<string> TechParamCategoryProperty = P<TaskPlanEntity_Temp>.Register(e => e.TechParamCategory);
        public string TechParamCategory { get => GetProperty(TechParamCategoryProperty); set => SetProperty(TechParamCategoryProperty, value); }

        /// <summary>
        /// Specification of the product order's item; null when ItemId matches no Item.
        /// </summary>
        [Label("型号规格")]
        public static readonly Property<string> SpecificationModelProperty = P<TaskPlanEntity_Temp>.Register(e => e.SpecificationModel);
        public string SpecificationModel { get => GetProperty(SpecificationModelProperty); set => SetProperty(SpecificationModelProperty, value); }

        /// <summary>
        /// Process tech order value, read as stored.
        /// </summary>
        [Label("转移批量")]
        public static readonly Property<int> TransferBatchProperty = P<TaskPlanEntity_Temp>.Register(e => e.TransferBatch);
        public int TransferBatch { get => GetProperty(TransferBatchProperty); set => SetProperty(TransferBatchProperty, value); }

        /// <summary>
        /// Process tech order value, read as stored.
        /// </summary>
        [Label("流转批量比")]
        public static readonly Property<int> BatchRatioProperty = P<TaskPlanEntity_Temp>.Register(e => e.BatchRatio);
        public int BatchRatio { get => GetProperty(BatchRatioProperty); set => SetProperty(BatchRatioProperty, value); }

        /// <summary>
        /// Process tech order value, read as stored.
        /// </summary>
        [Label("最小运输时间")]
        public static readonly Property<int> TransportTimeProperty = P<TaskPlanEntity_Temp>.Register(e => e.TransportTime);
        public int TransportTime { get => GetProperty(TransportTimeProperty); set => SetProperty(TransportTimeProperty, value); }

        /// <summary>
        /// Nullable process tech order column, read as stored.
        /// </summary>
        [Label("资源组Id")]
        public static readonly Property<double?> ResourceGroupIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ResourceGroupId);
        public double? ResourceGroupId { get => GetProperty(ResourceGroupIdProperty); set => SetProperty(ResourceGroupIdProperty, value); }

        /// <summary>
        /// Process tech order's item id; the "pti" join uses it to fill ProcessTechItemCode,
        /// ProcessTechItemName and PtSpecificationModel.
        /// </summary>
        [Label("工艺物料")]
        public static readonly Property<double?> ProcessTechItemIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechItemId);
        public double? ProcessTechItemId { get => GetProperty(ProcessTechItemIdProperty); set => SetProperty(ProcessTechItemIdProperty, value); }

        /// <summary>
        /// Code of the process tech item (alias "pti"), not of the product order's item; null when
        /// no Item matches.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ProcessTechItemCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechItemCode);
        public string ProcessTechItemCode { get => GetProperty(ProcessTechItemCodeProperty); set => SetProperty(ProcessTechItemCodeProperty, value); }

        /// <summary>
        /// Name of the process tech item; null when ProcessTechItemId matches no Item.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechItemName);
        public string ProcessTechItemName { get => GetProperty(ProcessTechItemNameProperty); set => SetProperty(ProcessTechItemNameProperty, value); }

        /// <summary>
        /// Specification of the process tech item, kept apart from SpecificationModel, which
        /// belongs to the product order's item.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> PtSpecificationModelProperty = P<TaskPlanEntity_Temp>.Register(e => e.PtSpecificationModel);
        public string PtSpecificationModel { get => GetProperty(PtSpecificationModelProperty); set => SetProperty(PtSpecificationModelProperty, value); }

        /// <summary>
        /// Process tech order's ProcessTechId; the ProcessTech left join uses it for code, name,
        /// type and marking.
        /// </summary>
        [Label("工艺Id")]
        public static readonly Property<double> ProcessTechIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechId);
        public double ProcessTechId { get => GetProperty(ProcessTechIdProperty); set => SetProperty(ProcessTechIdProperty, value); }

        /// <summary>
        /// Code of the joined ProcessTech; null when ProcessTechId finds no match.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode { get => GetProperty(ProcessTechCodeProperty); set => SetProperty(ProcessTechCodeProperty, value); }

        /// <summary>
        /// Name of the joined ProcessTech; null when ProcessTechId finds no match.
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechName);
        public string ProcessTechName { get => GetProperty(ProcessTechNameProperty); set => SetProperty(ProcessTechNameProperty, value); }

        /// <summary>
        /// Process tech order flag, read as stored.
        /// </summary>
        [Label("是否起始节点")]
        public static readonly Property<bool> IsStartNodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsStartNode);
        public bool IsStartNode { get => GetProperty(IsStartNodeProperty); set => SetProperty(IsStartNodeProperty, value); }

        /// <summary>
        /// Process tech order flag, read as stored.
        /// </summary>
        [Label("是否终止节点")]
        public static readonly Property<bool> IsEndNodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.IsEndNode);
        public bool IsEndNode { get => GetProperty(IsEndNodeProperty); set => SetProperty(IsEndNodeProperty, value); }

        /// <summary>
        /// Process tech order string, read as stored.
        /// </summary>
        [Label("分批合并标识")]
        public static readonly Property<string> MergeOrderAttrProperty = P<TaskPlanEntity_Temp>.Register(e => e.MergeOrderAttr);
        public string MergeOrderAttr { get => GetProperty(MergeOrderAttrProperty); set => SetProperty(MergeOrderAttrProperty, value); }

        /// <summary>
        /// Taken from the joined ProcessTech, not from the process tech order.
        /// </summary>
        [Label("工序类型Id")]
        public static readonly Property<double> ProcessTechTypeIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ProcessTechTypeId);
        public double ProcessTechTypeId { get => GetProperty(ProcessTechTypeIdProperty); set => SetProperty(ProcessTechTypeIdProperty, value); }

        /// <summary>
        /// Taken from the joined ProcessTech.
        /// </summary>
        [Label("算法标记")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<TaskPlanEntity_Temp>.Register(e => e.AlgorithmMarking);
        public AlgorithmMarking AlgorithmMarking { get => GetProperty(AlgorithmMarkingProperty); set => SetProperty(AlgorithmMarkingProperty, value); }

        /// <summary>
        /// Nullable detail date, read as stored.
        /// </summary>
        [Label("承载工位资料完整日期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<TaskPlanEntity_Temp>.Register(e => e.CruxCompleteDate);
        public DateTime? CruxCompleteDate { get => GetProperty(CruxCompleteDateProperty); set => SetProperty(CruxCompleteDateProperty, value); }

        /// <summary>
        /// The select sets this to null, so loaded rows carry no value here.
        /// </summary>
        [Label("额外参数集")]
        public static readonly Property<string> InsertPropertiesProperty = P<TaskPlanEntity_Temp>.Register(e => e.InsertProperties);
        public string InsertProperties { get => GetProperty(InsertPropertiesProperty); set => SetProperty(InsertPropertiesProperty, value); }

        /// <summary>
        /// Taken from the product order's item (alias "item").
        /// </summary>
        [Label("型号ID")]
        public static readonly Property<double> ModelIdProperty = P<TaskPlanEntity_Temp>.Register(e => e.ModelId);
        public double ModelId { get => GetProperty(ModelIdProperty); set => SetProperty(ModelIdProperty, value); }

        /// <summary>
        /// Detail's planned amount as double, where OrderQty is decimal.
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<double> PlanAmountProperty = P<TaskPlanEntity_Temp>.Register(e => e.PlanAmount);
        public double PlanAmount { get => GetProperty(PlanAmountProperty); set => SetProperty(PlanAmountProperty, value); }

        /// <summary>
        /// Detail column, read as stored; the property name is spelled CombinedWrokCode.
        /// </summary>
        [Label("组合工单编码")]
        public static readonly Property<string> CombinedWrokCodeProperty = P<TaskPlanEntity_Temp>.Register(e => e.CombinedWrokCode);
        public string CombinedWrokCode { get => GetProperty(CombinedWrokCodeProperty); set => SetProperty(CombinedWrokCodeProperty, value); }

    }

    /// <summary>
    /// Defines how TaskPlanEntity_Temp is stored: as the joined query in ConfigMeta rather than as
    /// a table of its own.
    /// </summary>
    internal class TaskPlanEntity_TempConfig : EntityConfig<TaskPlanEntity_Temp>
    {
        /// <summary>
        /// Builds the query and then maps every registered property onto the select column that has
        /// its name.
        /// </summary>
        protected override void ConfigMeta()
        {
            // The inner joins from detail to plan task, process tech order and product order drop
            // any detail that lacks one of them. The left joins keep the row and leave those
            // columns null. Item is joined three times under the aliases "item", "ci" and "pti",
            // one for each source id, so the lambdas can tell the joins apart. Id, TreePId and
            // TreeIndex come from the detail, which makes the detail's Id the row key.
            Meta.MapView(() => DB.Query<PlanTaskDetail>("d")
                .Join<PlanTask>((d, m) => d.PlanTaskId == m.Id)
                .Join<PlanTaskDetail, ProcessTechOrder>((d, pt) => d.ProcessTechTaskId == pt.Id)
                .Join<ProcessTechOrder, ProductOrder>((pt, prd) => pt.ProductOrderId == prd.Id)
                .LeftJoin<PlanTask, WipResource>((m, res) => m.ResourceId == res.Id)
                .LeftJoin<PlanTask, SubResourceBar>((m, bar) => m.MouldBarId == bar.Id)
                .LeftJoin<ProductOrder, Item>("item", (prd, item) => prd.ItemId == item.Id)
                .LeftJoin<ProductOrder, Item>("ci", (prd, ci) => prd.CombinedItemId == ci.Id)
                .LeftJoin<ProcessTechOrder, Item>("pti", (pt, pti) => pt.ProcessTechItemId == pti.Id)
                .LeftJoin<ProcessTechOrder, ProcessTech>((pt, tech) => pt.ProcessTechId == tech.Id)
                .Select((d, m, pt, prd, res, bar, item, ci, pti, tech) => new
                {
                    Id = d.Id, TreePId = d.TreePId, TreeIndex = d.TreeIndex, Did = d.Id, PlanTaskId = d.PlanTaskId, ProcessTechTaskId = d.ProcessTechTaskId,
                    PlanAmount = d.PlanAmount, OrderQty = d.OrderQty, SAM = d.SAM, Eff = d.Eff, UnitQty = d.UnitQty, IsMainItem = d.IsMainItem,
                    WorkOrder = d.WorkOrder, WorkOrderType = d.WorkOrderType, CombinedWrokCode = d.CombinedWrokCode, CriticalEventFlowId = d.CriticalEventFlowId,
                    ReleaseStartTime = d.ReleaseStartTime, ReleaseEndTime = d.ReleaseEndTime, CruxCompleteDate = d.CruxCompleteDate, PlanRawMaterialDate = d.PlanRawMaterialDate,
                    Mid = m.Id, StartTime = m.StartTime, EndTime = m.EndTime, Duration = m.Duration, IsLocked = m.IsLocked, Description = m.Description,
                    IsSameMode = m.IsSameMode, IsProgressComplete = m.IsProgressComplete, IsAlert = m.IsAlert, ProductionStartTime = m.ProductionStartTime,
                    FrontSetTimeValue = m.FrontSetTimeValue, ProductionEndTime = m.ProductionEndTime, BehindSetTimeValue = m.BehindSetTimeValue, PlanNo = m.PlanNo,
                    Status = m.Status, ResourceId = m.ResourceId, MouldId = m.MouldId, MouldBarId = m.MouldBarId, MouldMainItemId = m.MouldMainItemId,
                    SubResStrategysId = m.SubResStrategysId, IsCombination = m.IsCombination, ResourceCode = res.Code, ResourceName = res.Name, MouldBarCode = bar.Code,
                    ProcessTechTaskCode = pt.Code, ProductRelation = pt.ProductRelation, NextProceTechTaskId = pt.NextProcessTechOrderId, ProductOrderId = pt.ProductOrderId,
                    TransferBatch = pt.TransferBatch, BatchRatio = pt.BatchRatio, TransportTime = pt.TransportTime, ResourceGroupId = pt.ResourceGroupId,
                    IsStartNode = pt.IsStartNode, IsEndNode = pt.IsEndNode, MergeOrderAttr = pt.MergeOrderAttr, ProcessTechId = pt.ProcessTechId,
                    ProcessTechCode = tech.Code, ProcessTechName = tech.Name, ProcessTechTypeId = tech.ProcessTechTypeId, AlgorithmMarking = tech.AlgorithmMarking,
                    ProcessTechItemId = pt.ProcessTechItemId, ProcessTechItemCode = pti.Code, ProcessTechItemName = pti.Name, PtSpecificationModel = pti.SpecificationModel,
                    ProductOrderCode = prd.Code, ProductOrderState = prd.OrderState, ItemId = prd.ItemId, ItemCode = item.Code, SpecificationModel = item.SpecificationModel,
                    ModelId = item.ModelId, ComSpecificationModel = ci.SpecificationModel, FinishedAmount = (decimal?)null, TechParamCategory = (string)null, InsertProperties = (string)null
                })).MapAllProperties();
        }
    }
}
