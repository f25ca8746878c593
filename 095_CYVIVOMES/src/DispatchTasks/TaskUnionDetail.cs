/*
 * Defines the child entity, mapped to MES_TASK_UNION_DTL, for one row under a TaskUnion: a parent
 * link, a work order reference, a detail id, an optional customer id, process and production order
 * codes, a main-item flag, an accumulated quantity and a finished flag. Each reference is
 * registered twice, once as an id property and once as an entity property built on that id, so the
 * id and the navigation property read and write the same stored key. The config maps every
 * property and indexes the detail id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.Core.DispatchTasks
{
    /// <summary>
    /// 计划任务明细：一条下达明细对应一张工单
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("计划任务明细")]
    public class TaskUnionDetail : DataEntity
    {
        /// <summary>
        /// 计划任务关联
        /// </summary>
        [Label("计划任务关联")]
        public static readonly IRefIdProperty TaskUnionIdProperty = P<TaskUnionDetail>.RegisterRefId(e => e.TaskUnionId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes this the owning link to TaskUnion, whose DetailList holds the
        /// row; the getter unboxes the stored id straight to double.
        /// </summary>
        public double TaskUnionId
        {
            get { return (double)GetRefId(TaskUnionIdProperty); }
            set { SetRefId(TaskUnionIdProperty, value); }
        }
        /// <summary>
        /// Built on TaskUnionIdProperty, so assigning a TaskUnion here and assigning TaskUnionId
        /// act on the same key.
        /// </summary>
        public static readonly RefEntityProperty<TaskUnion> TaskUnionProperty = P<TaskUnionDetail>.RegisterRef(e => e.TaskUnion, TaskUnionIdProperty);
        public TaskUnion TaskUnion
        {
            get { return GetRefEntity(TaskUnionProperty); }
            set { SetRefEntity(TaskUnionProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<TaskUnionDetail>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Registered as ReferenceType.Normal, unlike the Parent link to TaskUnion; the getter
        /// unboxes the id to a non-nullable double the same way.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<TaskUnionDetail>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 明细ID
        /// </summary>
        [Label("明细ID")]
        public static readonly Property<string> DetailIdProperty = P<TaskUnionDetail>.Register(e => e.DetailId);
        /// <summary>
        /// DetailId is a string key separate from the entity's own id, and is the column indexed in
        /// TaskUnionDetailConfig.
        /// </summary>
        public string DetailId
        {
            get { return GetProperty(DetailIdProperty); }
            set { SetProperty(DetailIdProperty, value); }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        [Label("客户ID")]
        public static readonly Property<double?> CustomerIdProperty = P<TaskUnionDetail>.Register(e => e.CustomerId);
        /// <summary>
        /// Nullable, so a detail may have no customer.
        /// </summary>
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 工艺单编号
        /// </summary>
        [Label("工艺单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<TaskUnionDetail>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderNoProperty = P<TaskUnionDetail>.Register(e => e.ProductionOrderNo);
        public string ProductionOrderNo
        {
            get { return GetProperty(ProductionOrderNoProperty); }
            set { SetProperty(ProductionOrderNoProperty, value); }
        }

        /// <summary>
        /// 是否主物料
        /// </summary>
        [Label("是否主物料")]
        public static readonly Property<bool> IsMainItemProperty = P<TaskUnionDetail>.Register(e => e.IsMainItem);
        public bool IsMainItem
        {
            get { return GetProperty(IsMainItemProperty); }
            set { SetProperty(IsMainItemProperty, value); }
        }

        /// <summary>
        /// 累计数量
        /// </summary>
        [Label("累计数量")]
        public static readonly Property<decimal> TotalQtyProperty = P<TaskUnionDetail>.Register(e => e.TotalQty);
        /// <summary>
        /// Held as decimal, so fractional quantities are kept exactly.
        /// </summary>
        public decimal TotalQty
        {
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        [Label("是否完成")]
        public static readonly Property<bool> IsFinishProperty = P<TaskUnionDetail>.Register(e => e.IsFinish);
        /// <summary>
        /// IsFinish is a flag set by callers; nothing in this entity derives it from TotalQty.
        /// </summary>
        public bool IsFinish
        {
            get { return GetProperty(IsFinishProperty); }
            set { SetProperty(IsFinishProperty, value); }
        }
    }

    internal class TaskUnionDetailConfig : EntityConfig<TaskUnionDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_TASK_UNION_DTL").MapAllProperties();
            // Only DetailId gets an index from this config.
            Meta.Property(TaskUnionDetail.DetailIdProperty).ColumnMeta.HasIndex();
        }
    }
}
