/*
 * Defines the persisted process-plan row of a work order and its table mapping. Each row
 * references its parent work order and a process by id, and each id is paired with a
 * reference-entity property built over it. The row also carries a group of F-prefixed fields, a
 * product family id and a source key. The nested config maps every property to the WO_PROCESS_PLAN
 * table, indexes the work order id column and enables phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;
using System.ComponentModel.Design;
using System.Linq.Expressions;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// Root entity deriving from DataEntity; every value below is held in managed-property storage
    /// through its registered static property, not in a C# field.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单工序计划")]
    public class WorkOrderProcessPlan : DataEntity
    {
        #region Property

        /// <summary>
        /// 工单
        /// </summary>

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty =
            P<WorkOrderProcessPlan>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// Registered as a Parent reference and typed as a non-nullable double, cast back from the
        /// framework's id value, so every plan row carries a work order id.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        [Label("工单")]
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
          P<WorkOrderProcessPlan>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// Entity view of the same link as WorkOrderId, because both go through
        /// WorkOrderIdProperty. Setting one keeps the other in step.
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序计划与工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<WorkOrderProcessPlan>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// Registered without a ReferenceType argument, so it takes the registration default
        /// instead of Parent like the work order link.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        [Label("工序计划与工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty =
          P<WorkOrderProcessPlan>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Reads and writes the process through ProcessProperty, which is built over
        /// ProcessIdProperty, so the entity and ProcessId always describe the same process.
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("生产订单行号")]
        public static readonly Property<string> FMOEntrySeqProperty = P<WorkOrderProcessPlan>.Register(e => e.FMOEntrySeq);
        /// <summary>
        /// The order line number is kept as text, so comparisons on it are string comparisons.
        /// </summary>
        public string FMOEntrySeq
        {
            get { return GetProperty(FMOEntrySeqProperty); }
            set { SetProperty(FMOEntrySeqProperty, value); }
        }

        [Label("工序号")]
        public static readonly Property<int> FOperNumberProperty = P<WorkOrderProcessPlan>.Register(e => e.FOperNumber);
        /// <summary>
        /// The only int-typed field among the F-prefixed values, so operation numbers compare and
        /// sort numerically.
        /// </summary>
        public int FOperNumber
        {
            get { return GetProperty(FOperNumberProperty); }
            set { SetProperty(FOperNumberProperty, value); }
        }

        [Label("工作中心")]
        public static readonly Property<string> FWorkCenterIdProperty = P<WorkOrderProcessPlan>.Register(e => e.FWorkCenterId);
        public string FWorkCenterId
        {
            get { return GetProperty(FWorkCenterIdProperty); }
            set { SetProperty(FWorkCenterIdProperty, value); }
        }

        [Label("工序控制码")]
        public static readonly Property<string> FOptCtrlCodeIdProperty = P<WorkOrderProcessPlan>.Register(e => e.FOptCtrlCodeId);
        public string FOptCtrlCodeId
        {
            get { return GetProperty(FOptCtrlCodeIdProperty); }
            set { SetProperty(FOptCtrlCodeIdProperty, value); }
        }

        [Label("工序数量")]
        public static readonly Property<string> FMOQtyProperty = P<WorkOrderProcessPlan>.Register(e => e.FMOQty);
        /// <summary>
        /// The quantity is held as a string, so any arithmetic on it needs parsing first, and an
        /// unset value comes back as null rather than zero.
        /// </summary>
        public string FMOQty
        {
            get { return GetProperty(FMOQtyProperty); }
            set { SetProperty(FMOQtyProperty, value); }
        }

        [Label("单据编码")]
        public static readonly Property<string> FBillNoProperty = P<WorkOrderProcessPlan>.Register(e => e.FBillNo);
        public string FBillNo
        {
            get { return GetProperty(FBillNoProperty); }
            set { SetProperty(FBillNoProperty, value); }
        }

        [Label("工序明细Id")]
        public static readonly Property<string> FDetailIDProperty = P<WorkOrderProcessPlan>.Register(e => e.FDetailID);
        public string FDetailID
        {
            get { return GetProperty(FDetailIDProperty); }
            set { SetProperty(FDetailIDProperty, value); }
        }

        [Label("工序明细Id")]
        public static readonly Property<string> FSubDetailIDProperty = P<WorkOrderProcessPlan>.Register(e => e.FSubDetailID);
        /// <summary>
        /// A sub-level detail id kept apart from FDetailID, although both carry the same display
        /// label; code tells them apart only by property name.
        /// </summary>
        public string FSubDetailID
        {
            get { return GetProperty(FSubDetailIDProperty); }
            set { SetProperty(FSubDetailIDProperty, value); }
        }

        [Label("工序列表内码")]
        public static readonly Property<string> FIDProperty = P<WorkOrderProcessPlan>.Register(e => e.FID);
        public string FID
        {
            get { return GetProperty(FIDProperty); }
            set { SetProperty(FIDProperty, value); }
        }

        [Label("工艺路线名称")]
        public static readonly Property<string> FRouteIdNumberProperty = P<WorkOrderProcessPlan>.Register(e => e.FRouteIdNumber);
        public string FRouteIdNumber
        {
            get { return GetProperty(FRouteIdNumberProperty); }
            set { SetProperty(FRouteIdNumberProperty, value); }
        }

        [Label("产品族")]
        public static readonly Property<double?> CategoryIdProperty = P<WorkOrderProcessPlan>.Register(e => e.CategoryId);
        /// <summary>
        /// The product family id is a plain nullable double value rather than a registered
        /// reference, so no entity is loaded for it and null means no family is set.
        /// </summary>
        public double? CategoryId
        {
            get { return GetProperty(CategoryIdProperty); }
            set { SetProperty(CategoryIdProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<WorkOrderProcessPlan>.Register(e => e.SourceKey);
        /// <summary>
        /// Holds the source primary key as text, separate from the entity's own id.
        /// </summary>
        public string SourceKey
        {
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 配置
    /// </summary>
    class WorkOrderProcessPlanConfig : EntityConfig<WorkOrderProcessPlan>
    {
        /// <summary>
        /// Maps the table and all properties onto it first, then marks the work order id column as
        /// indexed, because the index is attached to that mapped property's column metadata.
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("WO_PROCESS_PLAN").MapAllProperties();
            // An index on the parent key supports fetching all plan rows of one work order.
            this.Meta.Property(WorkOrderProcessPlan.WorkOrderIdProperty).ColumnMeta.HasIndex();

            this.Meta.EnablePhantoms();
        }
    }
}
