/*
 * Defines the stored stability-test record: a root entity that links one test sheet to a trace
 * main data row, a work order, a product item, a resource and an inspector, and owns a list of
 * DataTraceAgeingRecordDetail rows. Each value lives in the managed property store. Every static
 * field is registered once through P<DataTraceAgeingRecord>, and the instance accessors only read
 * and write through GetProperty/SetProperty and their reference counterparts. References come in
 * pairs: an id property is registered first, then an entity property is built on that id, so both
 * sides share one stored key. The class is printable through DataTraceAgeingRecordPrintable and
 * derives from DataTraceAuditBase.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Prints;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    /// <summary>
    /// 追溯-稳定性测试记录
    /// </summary>
    [CYVIVO.ObjectModel.Label("追溯-稳定性测试记录")]
    [RootEntity]

	[BillPrintable(typeof(DataTraceAgeingRecordPrintable))]
    [Serializable]
    public class DataTraceAgeingRecord : DataTrace.Base.Common.DataTraceAuditBase
    {
        #region 属性
        /// <summary>
        /// Links the record to its trace main data row. The table config indexes this column. The
        /// activity list queryer and the activity's completion check both pass this same trace main
        /// data id to the controller.
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceAgeingRecord>.RegisterRefId<double>(e => e.TraceMainDataId, ReferenceType.Association);
        public double TraceMainDataId
        {
            get { return GetRefId(TraceMainDataIdProperty); }
            set { SetRefId(TraceMainDataIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the trace main data reference. It is registered on
        /// TraceMainDataIdProperty, so reading or assigning the entity goes through that id and
        /// adds no second stored key.
        /// </summary>
        public static readonly RefEntityProperty<DataTrace.TraceMainDatas.TraceMainData> TraceMainDataProperty = P<DataTraceAgeingRecord>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        public DataTrace.TraceMainDatas.TraceMainData TraceMainData
        {
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty =
            P<DataTraceAgeingRecord>.Register(e => e.DocumentNo);
        /// <summary>
        /// 文件编号
        /// </summary>
        public string DocumentNo
        {
            get { return GetProperty(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }

        [Label("作业指导书")]
        public static readonly Property<string> EsopNoProperty =
            P<DataTraceAgeingRecord>.Register(e => e.EsopNo);
        /// <summary>
        /// 作业指导书
        /// </summary>
        public string EsopNo
        {
            get { return GetProperty(EsopNoProperty); }
            set { SetProperty(EsopNoProperty, value); }
        }

        /// <summary>
        /// The work order id is declared as a non-nullable double, so at this level there is no
        /// null state meaning "no work order". This differs from ResourceId below.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceAgeingRecord>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Association);
        public double WorkOrderId
        {
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<DataTraceAgeingRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// The ERP order number and order line number are plain strings in their own columns.
        /// Nothing in this class derives them from WorkOrder, so they stay as assigned even if the
        /// referenced work order changes.
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ErpWorkOrderNo);
        /// <summary>
        /// 生产订单号
        /// </summary>
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }

        [Label("订单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ErpWorkOrderLineNo);
        /// <summary>
        /// 订单行号
        /// </summary>
        public string ErpWorkOrderLineNo
        {
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
            set { SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        /// <summary>
        /// Product reference, built the same way as the work order: a non-nullable double id plus
        /// an entity property registered on it.
        /// </summary>
        [Label("产品Id")]
        public static readonly IRefIdProperty ItemIdProperty = P<DataTraceAgeingRecord>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<DataTraceAgeingRecord>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Item code and name, like the model and specification strings after them, are stored as
        /// separate string columns. This class never reads them from Item, so they hold whatever
        /// the caller sets.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ItemCode);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ItemName);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("产品机型编码")]
        public static readonly Property<string> ProductModelCodeProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ProductModelCode);
        /// <summary>
        /// 产品机型编码
        /// </summary>
        public string ProductModelCode
        {
            get { return GetProperty(ProductModelCodeProperty); }
            set { SetProperty(ProductModelCodeProperty, value); }
        }

        [Label("产品机型名称")]
        public static readonly Property<string> ProductModelNameProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ProductModelName);
        /// <summary>
        /// 产品机型名称
        /// </summary>
        public string ProductModelName
        {
            get { return GetProperty(ProductModelNameProperty); }
            set { SetProperty(ProductModelNameProperty, value); }
        }

        [Label("产品型号")]
        public static readonly Property<string> SpecificationModelProperty =
            P<DataTraceAgeingRecord>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 产品型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// Stored as decimal, so a quantity such as 0.1 is kept exactly rather than rounded the way
        /// a double would be.
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty =
            P<DataTraceAgeingRecord>.Register(e => e.PlanQty);
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<DataTraceAgeingRecord>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Association);
        /// <summary>
        /// Nullable id read through GetRefNullableId and written through SetRefNullableId. A record
        /// without a resource can therefore report null here, unlike the non-nullable ids above.
        /// </summary>
        public double? ResourceId
        {
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        [Label("资源")]
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> ResourceProperty = P<DataTraceAgeingRecord>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public CYVIVO.Resources.WipResources.WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// A free-text name kept apart from the Resource reference. It is labelled as the
        /// production department, and nothing here fills it from the referenced resource.
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> ResourceNameProperty =
            P<DataTraceAgeingRecord>.Register(e => e.ResourceName);
        /// <summary>
        /// 生产部门
        /// </summary>
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }
        }

        [Label("测试工作尖型号")]
        public static readonly Property<string> WorkTipModelProperty =
            P<DataTraceAgeingRecord>.Register(e => e.WorkTipModel);
        /// <summary>
        /// 测试工作尖型号
        /// </summary>
        public string WorkTipModel
        {
            get { return GetProperty(WorkTipModelProperty); }
            set { SetProperty(WorkTipModelProperty, value); }
        }

        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<DataTraceAgeingRecord>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Association);
        public double? InspectorId
        {
            get { return GetRefId(InspectorIdProperty); }
            set { SetRefId(InspectorIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> InspectorProperty = P<DataTraceAgeingRecord>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public CYVIVO.Common.Employees.Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }


        /// <summary>
        /// A single string holding the ageing-test state setting. Its format is not parsed or
        /// checked anywhere in this class.
        /// </summary>
        [Label("老化测试状态设置")]
        public static readonly Property<string> AgingSettingProperty =
               P<DataTraceAgeingRecord>.Register(e => e.AgingSetting);
        /// <summary>
        /// 老化测试状态设置
        /// </summary>
        public string AgingSetting
        {
            get { return GetProperty(AgingSettingProperty); }
            set { SetProperty(AgingSettingProperty, value); }
        }


        /// <summary>
        /// Child rows of the record, registered as a list property of DataTraceAgeingRecordDetail
        /// entities.
        /// </summary>
        [Label("子表记录集合")]
        public static readonly ListProperty<EntityList<DataTraceAgeingRecordDetail>> DetailListProperty =
        P<DataTraceAgeingRecord>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 子表记录集合
        /// </summary>
        public EntityList<DataTraceAgeingRecordDetail> DetailList
        {
            // There is no setter, so callers add or remove detail rows on the list returned by
            // GetLazyList instead of replacing the list.
            get
            {
                return GetLazyList(DetailListProperty);
            }
        }
        #endregion
    }
}
