/*
 * Defines the plan-management record as a serializable root entity whose fields are declared
 * through the framework's managed-property registry. Each field pairs a static Property descriptor
 * with a CLR property that reads and writes through GetProperty and SetProperty. ID is the
 * exception: it is registered as a view over the base Id and has no setter. PlanManageModelConfig
 * supplies the entity's metadata by mapping it to a table and mapping its properties.
 */
using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Simulations.PlanManageViewModels
{
    /// <summary>
    /// 计划管理数据（PlanManageViewModel 的视图按此表的列映射）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("计划管理")]
    public class PlanManageModel : DataEntity
    {
        /// <summary>
        /// ID（即主键 Id，视图条件用）
        /// </summary>
        [Label("ID")]
        public static readonly Property<double> IDProperty = P<PlanManageModel>.RegisterView(e => e.ID, p => p.Id);
        /// <summary>
        /// Read-only here; since it is registered as a view over Id, any change has to go through
        /// Id rather than this property.
        /// </summary>
        public double ID { get => GetProperty(IDProperty); }

        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<PlanManageModel>.Register(e => e.PlanNo);
        public string PlanNo { get => GetProperty(PlanNoProperty); set => SetProperty(PlanNoProperty, value); }

        [Label("计划任务")]
        public static readonly Property<string> PlanTaskIdProperty = P<PlanManageModel>.Register(e => e.PlanTaskId);
        public string PlanTaskId { get => GetProperty(PlanTaskIdProperty); set => SetProperty(PlanTaskIdProperty, value); }

        [Label("生产订单")]
        public static readonly Property<double> ProductOrderIdProperty = P<PlanManageModel>.Register(e => e.ProductOrderId);
        public double ProductOrderId { get => GetProperty(ProductOrderIdProperty); set => SetProperty(ProductOrderIdProperty, value); }

        [Label("订单数量")]
        public static readonly Property<decimal> ProductOrderQtyProperty = P<PlanManageModel>.Register(e => e.ProductOrderQty);
        public decimal ProductOrderQty { get => GetProperty(ProductOrderQtyProperty); set => SetProperty(ProductOrderQtyProperty, value); }

        [Label("制程工艺单")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<PlanManageModel>.Register(e => e.ProcessTechOrderId);
        public double ProcessTechOrderId { get => GetProperty(ProcessTechOrderIdProperty); set => SetProperty(ProcessTechOrderIdProperty, value); }

        [Label("工艺单数量")]
        public static readonly Property<decimal> ProcessTechOrderQtyProperty = P<PlanManageModel>.Register(e => e.ProcessTechOrderQty);
        public decimal ProcessTechOrderQty { get => GetProperty(ProcessTechOrderQtyProperty); set => SetProperty(ProcessTechOrderQtyProperty, value); }

        [Label("生产订单号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<PlanManageModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode { get => GetProperty(ProductOrderCodeProperty); set => SetProperty(ProductOrderCodeProperty, value); }

        [Label("工艺单号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<PlanManageModel>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode { get => GetProperty(ProcessTechOrderCodeProperty); set => SetProperty(ProcessTechOrderCodeProperty, value); }

        [Label("制程编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<PlanManageModel>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode { get => GetProperty(ProcessTechCodeProperty); set => SetProperty(ProcessTechCodeProperty, value); }

        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<PlanManageModel>.Register(e => e.ProcessTechName);
        public string ProcessTechName { get => GetProperty(ProcessTechNameProperty); set => SetProperty(ProcessTechNameProperty, value); }

        [Label("物料编码")]
        public static readonly Property<string> ProcessTechItemCodeProperty = P<PlanManageModel>.Register(e => e.ProcessTechItemCode);
        public string ProcessTechItemCode { get => GetProperty(ProcessTechItemCodeProperty); set => SetProperty(ProcessTechItemCodeProperty, value); }

        [Label("物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<PlanManageModel>.Register(e => e.ProcessTechItemName);
        public string ProcessTechItemName { get => GetProperty(ProcessTechItemNameProperty); set => SetProperty(ProcessTechItemNameProperty, value); }

        [Label("生产资源")]
        public static readonly Property<double> ResourceIdProperty = P<PlanManageModel>.Register(e => e.ResourceId);
        public double ResourceId { get => GetProperty(ResourceIdProperty); set => SetProperty(ResourceIdProperty, value); }

        [Label("资源编码")]
        public static readonly Property<string> ResourceCodeProperty = P<PlanManageModel>.Register(e => e.ResourceCode);
        public string ResourceCode { get => GetProperty(ResourceCodeProperty); set => SetProperty(ResourceCodeProperty, value); }

        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<PlanManageModel>.Register(e => e.ResourceName);
        public string ResourceName { get => GetProperty(ResourceNameProperty); set => SetProperty(ResourceNameProperty, value); }

        [Label("开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<PlanManageModel>.Register(e => e.StartTime);
        public DateTime StartTime { get => GetProperty(StartTimeProperty); set => SetProperty(StartTimeProperty, value); }

        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<PlanManageModel>.Register(e => e.EndTime);
        public DateTime EndTime { get => GetProperty(EndTimeProperty); set => SetProperty(EndTimeProperty, value); }

        [Label("更新时间")]
        public static readonly Property<DateTime> UpdateTimeProperty = P<PlanManageModel>.Register(e => e.UpdateTime);
        public DateTime UpdateTime { get => GetProperty(UpdateTimeProperty); set => SetProperty(UpdateTimeProperty, value); }

        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty = P<PlanManageModel>.Register(e => e.UnArrageQty);
        public decimal UnArrageQty { get => GetProperty(UnArrageQtyProperty); set => SetProperty(UnArrageQtyProperty, value); }

        [Label("计划数量")]
        public static readonly Property<decimal> PlanAmountProperty = P<PlanManageModel>.Register(e => e.PlanAmount);
        public decimal PlanAmount { get => GetProperty(PlanAmountProperty); set => SetProperty(PlanAmountProperty, value); }

        /// <summary>
        /// DoneQty is nullable, unlike the order, plan and unarranged quantities above, so code
        /// reading it must handle a missing value.
        /// </summary>
        [Label("完成数量")]
        public static readonly Property<decimal?> DoneQtyProperty = P<PlanManageModel>.Register(e => e.DoneQty);
        public decimal? DoneQty { get => GetProperty(DoneQtyProperty); set => SetProperty(DoneQtyProperty, value); }

        /// <summary>
        /// Nullable, so a row may carry no status; TaskPlanStatus is the same status type used for
        /// production tasks.
        /// </summary>
        [Label("状态")]
        public static readonly Property<TaskPlanStatus?> StatusProperty = P<PlanManageModel>.Register(e => e.Status);
        public TaskPlanStatus? Status { get => GetProperty(StatusProperty); set => SetProperty(StatusProperty, value); }

        /// <summary>
        /// These date fields are nullable, while StartTime, EndTime and UpdateTime are not.
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty = P<PlanManageModel>.Register(e => e.PromiseDelivery);
        public DateTime? PromiseDelivery { get => GetProperty(PromiseDeliveryProperty); set => SetProperty(PromiseDeliveryProperty, value); }

        [Label("客户交期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty = P<PlanManageModel>.Register(e => e.RequireDelivery);
        public DateTime? RequireDelivery { get => GetProperty(RequireDeliveryProperty); set => SetProperty(RequireDeliveryProperty, value); }

        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<PlanManageModel>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate { get => GetProperty(RawMaterialDateProperty); set => SetProperty(RawMaterialDateProperty, value); }

        [Label("关键事件完成日期")]
        public static readonly Property<DateTime?> CriticalEventCruxCompleteDateProperty = P<PlanManageModel>.Register(e => e.CriticalEventCruxCompleteDate);
        public DateTime? CriticalEventCruxCompleteDate { get => GetProperty(CriticalEventCruxCompleteDateProperty); set => SetProperty(CriticalEventCruxCompleteDateProperty, value); }

        [Label("工单关键完成日期")]
        public static readonly Property<DateTime?> WorkOrderCruxCompleteDateProperty = P<PlanManageModel>.Register(e => e.WorkOrderCruxCompleteDate);
        public DateTime? WorkOrderCruxCompleteDate { get => GetProperty(WorkOrderCruxCompleteDateProperty); set => SetProperty(WorkOrderCruxCompleteDateProperty, value); }

        [Label("工单")]
        public static readonly Property<string> WorkOrderProperty = P<PlanManageModel>.Register(e => e.WorkOrder);
        public string WorkOrder { get => GetProperty(WorkOrderProperty); set => SetProperty(WorkOrderProperty, value); }

        [Label("工单类型")]
        public static readonly Property<WorkOrderType?> WorkOrderTypeProperty = P<PlanManageModel>.Register(e => e.WorkOrderType);
        public WorkOrderType? WorkOrderType { get => GetProperty(WorkOrderTypeProperty); set => SetProperty(WorkOrderTypeProperty, value); }

        [Label("联单号")]
        public static readonly Property<string> CombinedOrderCodeProperty = P<PlanManageModel>.Register(e => e.CombinedOrderCode);
        public string CombinedOrderCode { get => GetProperty(CombinedOrderCodeProperty); set => SetProperty(CombinedOrderCodeProperty, value); }

        [Label("联单物料")]
        public static readonly Property<double?> CombinedItemIdProperty = P<PlanManageModel>.Register(e => e.CombinedItemId);
        public double? CombinedItemId { get => GetProperty(CombinedItemIdProperty); set => SetProperty(CombinedItemIdProperty, value); }

        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<PlanManageModel>.Register(e => e.CustomerId);
        public double? CustomerId { get => GetProperty(CustomerIdProperty); set => SetProperty(CustomerIdProperty, value); }

        [Label("车间")]
        public static readonly Property<double?> WorkshopIdProperty = P<PlanManageModel>.Register(e => e.WorkshopId);
        public double? WorkshopId { get => GetProperty(WorkshopIdProperty); set => SetProperty(WorkshopIdProperty, value); }

        [Label("工厂")]
        public static readonly Property<string> FactoryNameProperty = P<PlanManageModel>.Register(e => e.FactoryName);
        public string FactoryName { get => GetProperty(FactoryNameProperty); set => SetProperty(FactoryNameProperty, value); }
    }

    /// <summary>
    /// Metadata configuration for PlanManageModel, given through the EntityConfig override below.
    /// </summary>
    internal class PlanManageModelConfig : EntityConfig<PlanManageModel>
    {
        protected override void ConfigMeta()
        {
            // MapTable sets the table mapping first, and MapAllProperties then maps the properties
            // registered on the entity.
            Meta.MapTable().MapAllProperties();
        }
    }
}
