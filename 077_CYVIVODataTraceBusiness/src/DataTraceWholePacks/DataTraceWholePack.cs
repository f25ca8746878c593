/*
 * Holds one product-numbering record as a root entity. It links by id to a trace main data record,
 * a work order and the employees who recorded and reviewed it, and carries document, order and
 * order-line numbers, two nullable timestamps and a lazily fetched list of detail rows. Each value
 * sits behind a static registered property and is read or written through the base class's
 * GetProperty/SetProperty, GetRefId/SetRefId and GetRefEntity/SetRefEntity helpers. Each reference
 * property is registered against its id property, so the two describe one link. The config class
 * maps the entity to DTRC_WHOLE_PACK, indexes the trace main data id column and switches on
 * phantom and inventory-organization support.
 */
using CYVIVO.DataSync;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkFlow.Core.Attributes;
using System.Linq.Expressions;
using CYVIVO.Common.Prints;
using CYVIVO.MetaModel;
namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    /// <summary>
    /// 产品编号表
    /// </summary>
    [Serializable]
    [Label("产品编号表")]
    [RootEntity]
    [BillPrintable(typeof(DataTraceWholePackBillPrintable))]
    public class DataTraceWholePack : DataTraceAuditBase
    {
        
        #region TraceMainDataId
        /// <summary>
        /// 追溯主数据
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceWholePack>.RegisterRefId<double>(e => e.TraceMainDataId);
        /// <summary>
        /// 追溯主数据Id
        /// </summary>
        public double TraceMainDataId
        {
            // Declared as a non-nullable double, unlike RecordById and ReviewById, and the only
            // column the config below indexes.
            get { return GetRefId(TraceMainDataIdProperty); }
            set { SetRefId(TraceMainDataIdProperty, value); }
        }
        /// <summary>
        /// 追溯主数据
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceWholePack>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        /// <summary>
        /// 追溯主数据
        /// </summary>
        public TraceMainData TraceMainData
        {
            // Registered against TraceMainDataIdProperty, so this entity reference and
            // TraceMainDataId describe the same link rather than two separate values.
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }
        #endregion 追溯主数据 TraceMainData

        #region DocumentCode

        /// <summary>
        /// 文档编号
        /// </summary>
        [Label("文档编号")]
        public static readonly Property<string> DocumentCodeProperty = P<DataTraceWholePack>.Register(e => e.DocumentCode);

        /// <summary>
        /// 文档编号
        /// </summary>        
        public string DocumentCode
        {
            // Plain text with no format or uniqueness check in this class; it is mapped to a
            // column like every other registered property.
            get { return GetProperty(DocumentCodeProperty); }
            set { this.SetProperty(DocumentCodeProperty, value); }
        }
        #endregion DocumentCode 文档编号 

        #region WorkOrderId
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceWholePack>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId
        {
            // Non-nullable like TraceMainDataId; the print adapter reaches the product name,
            // specification and model through the WorkOrder reference paired with this id.
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTraceWholePack>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // The print path reads WorkOrder?.Product?... from here, so a record without a
            // resolvable work order prints empty product columns instead of failing.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion 工单 WorkOrder

        #region ErpOrderNo
        /// <summary>
        /// Carries only a label, no summary; stored as free text through MapAllProperties.
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpOrderNoProperty = P<DataTraceWholePack>.Register(e => e.ErpOrderNo);
        public string ErpOrderNo
        {
            get { return GetProperty(ErpOrderNoProperty); }
            set { this.SetProperty(ErpOrderNoProperty, value); }
        }
        #endregion ErpOrderNo 生产订单号

        #region ErpOrderLineNo
        /// <summary>
        /// Kept as a string, so values such as leading-zero line numbers are stored exactly as
        /// given.
        /// </summary>
        [Label("订单行号")]
        public static readonly Property<string> ErpOrderLineNoProperty = P<DataTraceWholePack>.Register(e => e.ErpOrderLineNo);
        public string ErpOrderLineNo
        {
            get { return GetProperty(ErpOrderLineNoProperty); }
            set { this.SetProperty(ErpOrderLineNoProperty, value); }
        }
        #endregion 订单行号 ErpOrderLineNo

        #region RecordById

        /// <summary>
        /// 记录人
        /// </summary>
        [Label("记录人")]
        public static readonly IRefIdProperty RecordByIdProperty = P<DataTraceWholePack>.RegisterRefId<double>(e => e.RecordById);
        /// <summary>
        /// 记录人Id
        /// </summary>
        public double? RecordById
        {
            // Nullable so a record can exist before anyone is entered as recorder; the print
            // adapter passes this value to GetSingPhotoByEmployeeId for the recorder signature
            // column.
            get { return GetRefId(RecordByIdProperty); }
            set { SetRefId(RecordByIdProperty, value); }
        }
        /// <summary>
        /// 记录人
        /// </summary>
        public static readonly RefEntityProperty<Employee> RecordByProperty = P<DataTraceWholePack>.RegisterRef(e => e.RecordBy, RecordByIdProperty);
        /// <summary>
        /// 记录人
        /// </summary>
        public Employee RecordBy
        {
            get { return GetRefEntity(RecordByProperty); }
            set { SetRefEntity(RecordByProperty, value); }
        }

        #endregion RecordById

        #region RecordDate
        /// <summary>
        /// 记录时间
        /// </summary>
        [Label("记录时间")]
        public static readonly Property<DateTime?> RecordDateProperty = P<DataTraceWholePack>.Register(e => e.RecordDate);

        /// <summary>
        /// 记录时间        
        /// </summary>
        public DateTime? RecordDate
        {
            // Nullable and independent of RecordById; nothing in this class sets it when the
            // recorder is assigned.
            get { return GetProperty(RecordDateProperty); }
            set { this.SetProperty(RecordDateProperty, value); }
        }
        #endregion RecordDate 记录时间 

        #region ReviewById

        /// <summary>
        /// 复核人
        /// </summary>
        [Label("复核人")]
        public static readonly IRefIdProperty ReviewByIdProperty = P<DataTraceWholePack>.RegisterRefId<double>(e => e.ReviewById);
        /// <summary>
        /// 复核人Id
        /// </summary>
        public double? ReviewById
        {
            // Nullable like RecordById, and likewise handed to GetSingPhotoByEmployeeId to fill
            // the reviewer signature column when printing.
            get { return GetRefId(ReviewByIdProperty); }
            set { SetRefId(ReviewByIdProperty, value); }
        }
        /// <summary>
        /// 复核人
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReviewByProperty = P<DataTraceWholePack>.RegisterRef(e => e.ReviewBy, ReviewByIdProperty);
        /// <summary>
        /// 复核人
        /// </summary>
        public Employee ReviewBy
        {
            get { return GetRefEntity(ReviewByProperty); }
            set { SetRefEntity(ReviewByProperty, value); }
        }

        #endregion ReviewById

        #region ReviewDate
        /// <summary>
        /// 复核时间
        /// </summary>
        [Label("复核时间")]
        public static readonly Property<DateTime?> ReviewDateProperty = P<DataTraceWholePack>.Register(e => e.ReviewDate);

        /// <summary>
        /// 复核时间        
        /// </summary>
        public DateTime? ReviewDate
        {
            // Set separately from ReviewById; no rule here ties the two together.
            get { return GetProperty(ReviewDateProperty); }
            set { this.SetProperty(ReviewDateProperty, value); }
        }
        #endregion ReviewDate 复核时间 

        #region DetailList
        /// <summary>
        /// 子表记录集合
        /// </summary>
        [Label("子表记录集合")]
        public static readonly ListProperty<EntityList<DataTraceWholePackDetail>> DetailListProperty = P<DataTraceWholePack>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 子表记录
        /// </summary>
        public EntityList<DataTraceWholePackDetail> DetailList
        {
            // No setter: callers change the detail rows by editing the collection GetLazyList
            // returns, not by assigning a new list.
            get { return GetLazyList(DetailListProperty); }
        }
        #endregion DetailList 子表记录集合 

    }

    /// <summary>
    /// Metadata configuration picked up for DataTraceWholePack through its EntityConfig base.
    /// </summary>
    class DataTraceWholePackConfig : EntityConfig<DataTraceWholePack>
    {
        /// <summary>
        /// Maps the table first, then adds the index and feature switches on top of that mapping.
        /// </summary>
        protected override void ConfigMeta()
        {
            //映射表名称            
            Meta.MapTable("DTRC_WHOLE_PACK").MapAllProperties();
            // Only the trace main data id column is indexed; the work order id and other reference
            // columns get no index from this config.
            Meta.Property(DataTraceWholePack.TraceMainDataIdProperty).ColumnMeta.HasIndex();

            // Both feature switches are turned on after mapping, for every record of this entity.
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
