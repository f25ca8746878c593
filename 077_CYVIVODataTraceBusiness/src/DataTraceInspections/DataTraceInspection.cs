/*
 * Defines the parent inspection record that a trace workflow collects, and maps it to storage.
 * Order and product details are plain registered properties. The trace main data, work order,
 * inspection process and rechecker are each stored as an id property, with a matching entity
 * property registered over that id. Child rows are reached through a lazily loaded list. The
 * config class maps every property to one table and indexes the trace main data column, so all
 * records for one trace run can be found, as the activity queryer in this module does.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Core.Common;


using CYVIVO.DataTrace.Base.Common;

using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Prints;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    /// <summary>
    /// 追溯-检测记录表（父表）
    /// </summary>
    [Serializable]
    [Label("追溯-检测记录表")]
    [RootEntity]
    [BillPrintable(typeof(DataTraceInspectionPrintable))]
    public class DataTraceInspection : DataTraceAuditBase
    {
        /// <summary>
        /// Strong reference to the trace main data this inspection belongs to; the activity and its
        /// list queryer locate inspections through this id.
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceInspection>.RegisterRefId(e => e.TraceMainDataId, ReferenceType.Strong);
        /// <summary>
        /// 追溯主数据 Id
        /// </summary>
        public double TraceMainDataId
        {
            // The getter casts the stored id straight to a non-nullable double, so the reference
            // is expected to be set before it is read.
            get => (double)GetRefId(TraceMainDataIdProperty);
            set => SetRefId(TraceMainDataIdProperty, value);
        }

        /// <summary>
        /// Registered over TraceMainDataIdProperty, so this entity accessor and the id above
        /// describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceInspection>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        public TraceMainData TraceMainData
        {
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty = P<DataTraceInspection>.Register(e => e.DocumentNo);
        public string DocumentNo
        {
            get { return GetProperty(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }


        /// <summary>
        /// Order number and line number are stored as free strings on this record, separate from
        /// the WorkOrder reference below.
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ProdOrderNoProperty = P<DataTraceInspection>.Register(e => e.ProdOrderNo);
        public string ProdOrderNo
        {
            get { return GetProperty(ProdOrderNoProperty); }
            set { SetProperty(ProdOrderNoProperty, value); }
        }

        [Label("订单行号")]
        public static readonly Property<string> ProOrderLineNoProperty = P<DataTraceInspection>.Register(e => e.ProOrderLineNo);
        public string ProOrderLineNo
        {
            get { return GetProperty(ProOrderLineNoProperty); }
            set { SetProperty(ProOrderLineNoProperty, value); }
        }

        /// <summary>
        /// Unlike the trace main data id, this one is read and written through GetRefNullableId and
        /// SetRefNullableId, yet it is still exposed as a plain double.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceInspection>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Strong);
        public double WorkOrderId
        {
            get => (double)GetRefNullableId(WorkOrderIdProperty);
            set => SetRefNullableId(WorkOrderIdProperty, value);
        }

        /// <summary>
        /// Entity accessor registered over WorkOrderIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTraceInspection>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Specification, department, product name and model are held as text on this record,
        /// independent of the WorkOrder entity.
        /// </summary>
        [Label("产品规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DataTraceInspection>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        [Label("生产部门")]
        public static readonly Property<string> ResourceNameProperty = P<DataTraceInspection>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }
        }

        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceInspection>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("产品型号")]
        public static readonly Property<string> ItemModelNameProperty = P<DataTraceInspection>.Register(e => e.ItemModelName);
        public string ItemModelName
        {
            get { return GetProperty(ItemModelNameProperty); }
            set { SetProperty(ItemModelNameProperty, value); }
        }

        /// <summary>
        /// Held as decimal, so fractional quantities are kept without floating-point rounding.
        /// </summary>
        [Label("生产数量")]
        public static readonly Property<decimal> QtyProperty = P<DataTraceInspection>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The process name is stored as text next to ProcessId below, and both carry the same
        /// label.
        /// </summary>
        [Label("检测工序")]
        public static readonly Property<string> ProcessNameProperty = P<DataTraceInspection>.Register(e => e.ProcessName);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }

        [Label("检测工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<DataTraceInspection>.RegisterRefId(e => e.ProcessId, ReferenceType.Strong);
        public double ProcessId
        {
            // Read like TraceMainDataId: the stored id is cast to a non-nullable double.
            get => (double)GetRefId(ProcessIdProperty);
            set => SetRefId(ProcessIdProperty, value);
        }
        /// <summary>
        /// Entity accessor registered over ProcessIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<DataTraceInspection>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("复核人")]
        public static readonly IRefIdProperty ReCheckerIdProperty = P<DataTraceInspection>.RegisterRefId(e => e.ReCheckerId, ReferenceType.Strong);
        /// <summary>
        /// Exposed as a nullable double, so a record can exist with no rechecker assigned.
        /// </summary>
        public double? ReCheckerId
        {
            get => (double?)GetRefId(ReCheckerIdProperty);
            set => SetRefId(ReCheckerIdProperty, value);
        }

        /// <summary>
        /// Entity accessor registered over ReCheckerIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReCheckerProperty = P<DataTraceInspection>.RegisterRef(e => e.ReChecker, ReCheckerIdProperty);
        public Employee ReChecker
        {
            get { return GetRefEntity(ReCheckerProperty); }
            set { SetRefEntity(ReCheckerProperty, value); }
        }

        [Label("复核时间")]
        public static readonly Property<DateTime?> ReCheckDateProperty = P<DataTraceInspection>.Register(e => e.ReCheckDate);
        /// <summary>
        /// Nullable like ReCheckerId, so the record can be saved without a recheck time.
        /// </summary>
        public DateTime? ReCheckDate
        {
            get { return GetProperty(ReCheckDateProperty); }
            set { SetProperty(ReCheckDateProperty, value); }
        }

        /// <summary>
        /// Child detail rows; the property has no setter, so rows are changed through the returned
        /// list rather than by replacing it.
        /// </summary>
        [Label("子表记录集合")]
        public static readonly ListProperty<EntityList<DataTraceInspectionDetail>> DetailListProperty = P<DataTraceInspection>.RegisterList(e => e.DetailList);

        public EntityList<DataTraceInspectionDetail> DetailList
        {
            // The list is fetched lazily, so the first read of DetailList can load the child rows
            // from storage.
            get { return GetLazyList(DetailListProperty); }
        }
    }

    /// <summary>
    /// Persistence mapping for DataTraceInspection, supplied through its EntityConfig base.
    /// </summary>
    class DataTraceInspectionConfig : EntityConfig<DataTraceInspection>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, including the reference ids, to columns of
            // DTRC_INSPECTION.
            Meta.MapTable("DTRC_INSPECTION").MapAllProperties();
            // The index on the trace main data column serves lookups of all inspections for one
            // trace run, such as GetDataTraceInspection with a trace main data id.
            Meta.Property(DataTraceInspection.TraceMainDataIdProperty).ColumnMeta.HasIndex();
            Meta.EnableInvOrg();
        }
    }
}
