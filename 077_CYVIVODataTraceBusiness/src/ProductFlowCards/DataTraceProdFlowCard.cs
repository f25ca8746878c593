/*
 * Defines a production flow card as a root data entity whose values all live in static descriptors
 * registered through P<DataTraceProdFlowCard>. The instance accessors only read and write through
 * GetProperty/SetProperty or the reference helpers. Three links to other entities (trace main
 * data, work order and the responsible employee) are each split into an id descriptor and an
 * entity descriptor registered against that id. Header fields such as order numbers and product
 * codes are plain values held on the card itself. Two child collections hold detail rows and
 * calibration equipment rows, and the class attribute names ProdFlowCardPrintable as its
 * printable.
 */
namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    using CYVIVO.Common.Prints;
    using CYVIVO.DataTrace.Business.ProductFlowCards.Enums;
    using CYVIVO.DataTrace.TraceMainDatas;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Resources.Employees;
    using System;

    /// <summary>
    ///     生产流转卡
    /// </summary>
    [Serializable]
    [Label("生产流转卡")]
    [RootEntity]
    [BillPrintable(typeof(ProdFlowCardPrintable))]
    public class DataTraceProdFlowCard : DataEntity
    {
        #region Property

        #region 追溯主数据
        /// <summary>
        /// Registered as a double reference id and exposed below as a non-nullable double; the
        /// config class adds a column index on this id.
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceProdFlowCard>.RegisterRefId<double>(e => e.TraceMainDataId);
        public double TraceMainDataId
        {
            get { return (double)GetRefId(TraceMainDataIdProperty); }
            set { SetRefId(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// Registered with TraceMainDataIdProperty as its key, so this entity reference and the
        /// numeric id above describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceProdFlowCard>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        public TraceMainData TraceMainData
        {
            // The getter resolves the TraceMainData through GetRefEntity, and the setter passes
            // the entity to SetRefEntity rather than writing the id directly.
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }
        #endregion

        #region 生产部门
        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> ProductDepartmentProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductDepartment);
        /// <summary>
        /// The department is a free string on the card, not a reference, so nothing in this class
        /// checks it against a list of departments.
        /// </summary>
        public string ProductDepartment
        {
            get { return GetProperty(ProductDepartmentProperty); }
            set { this.SetProperty(ProductDepartmentProperty, value); }
        }
        #endregion

        #region 表单编号
        /// <summary>
        /// 表单编号
        /// </summary>
        [Label("表单编号")]
        public static readonly Property<string> DocumentNoProperty = P<DataTraceProdFlowCard>.Register(e => e.DocumentNo);
        /// <summary>
        /// This is the card's own document number, and its accessor applies no validation or
        /// formatting, like the other string fields.
        /// </summary>
        public string DocumentNo
        {
            get { return GetProperty(DocumentNoProperty); }
            set { this.SetProperty(DocumentNoProperty, value); }
        }
        #endregion

        #region 生产订单号
        /// <summary>
        /// 生产订单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ProdOrderNoProperty = P<DataTraceProdFlowCard>.Register(e => e.ProdOrderNo);
        /// <summary>
        /// The order number and the order line number below are separate strings stored on the
        /// card, so they are not derived from WorkOrder when read.
        /// </summary>
        public string ProdOrderNo
        {
            get { return GetProperty(ProdOrderNoProperty); }
            set { this.SetProperty(ProdOrderNoProperty, value); }
        }
        #endregion

        #region 订单行号
        /// <summary>
        /// 订单行号
        /// </summary>
        [Label("订单行号")]
        public static readonly Property<string> ProOrderLineNoProperty = P<DataTraceProdFlowCard>.Register(e => e.ProOrderLineNo);
        public string ProOrderLineNo
        {
            get { return GetProperty(ProOrderLineNoProperty); }
            set { this.SetProperty(ProOrderLineNoProperty, value); }
        }
        #endregion

        #region 工单
        /// <summary>
        /// The work order id descriptor is registered with RegisterRefId&lt;double&gt;, while the
        /// accessor below exposes it as double?.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceProdFlowCard>.RegisterRefId<double>(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            // This accessor uses the nullable reference helpers, so the id may be null, meaning
            // that no work order is linked.
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Bound to WorkOrderIdProperty as its id, in the same way that TraceMainDataProperty is
        /// bound to its id.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTraceProdFlowCard>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        #region 产品编码
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductCode);
        /// <summary>
        /// The product code and name, the model code and name, and the specification model are five
        /// independent strings, and nothing here keeps them consistent with each other or with
        /// WorkOrder.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }
        #endregion

        #region 产品名称
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductName);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }
        #endregion

        #region 产品机型编码
        /// <summary>
        /// 产品机型编码
        /// </summary>
        [Label("产品机型编码")]
        public static readonly Property<string> ProductModelCodeProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductModelCode);
        public string ProductModelCode
        {
            get { return GetProperty(ProductModelCodeProperty); }
            set { this.SetProperty(ProductModelCodeProperty, value); }
        }
        #endregion

        #region 产品机型名称
        /// <summary>
        /// 产品机型名称
        /// </summary>
        [Label("产品机型名称")]
        public static readonly Property<string> ProductModelNameProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductModelName);
        public string ProductModelName
        {
            get { return GetProperty(ProductModelNameProperty); }
            set { this.SetProperty(ProductModelNameProperty, value); }
        }
        #endregion

        #region 产品型号
        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductSpecificationModelProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductSpecificationModel);
        public string ProductSpecificationModel
        {
            get { return GetProperty(ProductSpecificationModelProperty); }
            set { this.SetProperty(ProductSpecificationModelProperty, value); }
        }
        #endregion

        #region 作业指导书编号
        /// <summary>
        /// 作业指导书编号
        /// </summary>
        [Label("作业指导书编号")]
        public static readonly Property<string> SopDocumentNoProperty = P<DataTraceProdFlowCard>.Register(e => e.SopDocumentNo);
        /// <summary>
        /// The SOP document number is a plain string, not a reference to a document entity.
        /// </summary>
        public string SopDocumentNo
        {
            get { return GetProperty(SopDocumentNoProperty); }
            set { this.SetProperty(SopDocumentNoProperty, value); }
        }
        #endregion

        #region 生产数量
        /// <summary>
        /// 生产数量
        /// </summary>
        [Label("生产数量")]
        public static readonly Property<decimal> ProductQtyProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductQty);
        /// <summary>
        /// The quantity is held as a decimal rather than an integer count, so a value such as 12.5
        /// can be stored.
        /// </summary>
        public decimal ProductQty
        {
            get { return GetProperty(ProductQtyProperty); }
            set { this.SetProperty(ProductQtyProperty, value); }
        }
        #endregion

        #region 开工日期
        /// <summary>
        /// 开工日期
        /// </summary>
        [Label("开工日期")]
        public static readonly Property<DateTime?> BeginDateProperty = P<DataTraceProdFlowCard>.Register(e => e.BeginDate);
        /// <summary>
        /// BeginDate and FinishDate are both nullable, where null means the date is not set; the
        /// class does not check that FinishDate comes after BeginDate.
        /// </summary>
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { this.SetProperty(BeginDateProperty, value); }
        }
        #endregion


        #region 完成日期
        /// <summary>
        /// 完成日期
        /// </summary>
        [Label("完成日期")]
        public static readonly Property<DateTime?> FinishDateProperty = P<DataTraceProdFlowCard>.Register(e => e.FinishDate);
        public DateTime? FinishDate
        {
            get { return GetProperty(FinishDateProperty); }
            set { this.SetProperty(FinishDateProperty, value); }
        }
        #endregion

        #region 生产负责人
        /// <summary>
        /// The descriptor for the responsible employee is registered with
        /// RegisterRefId&lt;double&gt; and exposed below as double?.
        /// </summary>
        [Label("生产负责人")]
        public static readonly IRefIdProperty ProductManagerIdProperty = P<DataTraceProdFlowCard>.RegisterRefId<double>(e => e.ProductManagerId);
        public double? ProductManagerId
        {
            // Unlike WorkOrderId, this getter and setter use GetRefId and SetRefId, and the getter
            // casts the result to double?.
            get { return (double?)GetRefId(ProductManagerIdProperty); }
            set { SetRefId(ProductManagerIdProperty, value); }
        }

        /// <summary>
        /// The Employee entity descriptor is bound to ProductManagerIdProperty as its id.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ProductManagerProperty = P<DataTraceProdFlowCard>.RegisterRef(e => e.ProductManager, ProductManagerIdProperty);
        public Employee ProductManager
        {
            get { return GetRefEntity(ProductManagerProperty); }
            set { SetRefEntity(ProductManagerProperty, value); }
        }
        #endregion

        #region 生产负责人审核时间
        /// <summary>
        /// 生产负责人审核时间
        /// </summary>
        [Label("生产负责人审核时间")]
        public static readonly Property<DateTime?> ProductAuditDateProperty = P<DataTraceProdFlowCard>.Register(e => e.ProductAuditDate);
        /// <summary>
        /// The review time is kept separate from ReviewStatus, so this class does not tie a
        /// timestamp to any status value.
        /// </summary>
        public DateTime? ProductAuditDate
        {
            get { return GetProperty(ProductAuditDateProperty); }
            set { this.SetProperty(ProductAuditDateProperty, value); }
        }
        #endregion

        #region 审核状态
        /// <summary>
        /// 审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<DataTraceProdFlowCard>.Register(e => e.ReviewStatus);
        /// <summary>
        /// The accessor stores whatever ReviewStatus value it is given and enforces no transition
        /// rules between states.
        /// </summary>
        public ReviewStatus ReviewStatus
        {
            get { return GetProperty(ReviewStatusProperty); }
            set { this.SetProperty(ReviewStatusProperty, value); }
        }
        #endregion

        #region 明细集合
        /// <summary>
        /// 明细集合
        /// </summary>
        [Label("明细集合")]
        public static readonly ListProperty<EntityList<DataTraceProdFlowCardDetail>> DetailListProperty = P<DataTraceProdFlowCard>.RegisterList(e => e.DetailList);
        /// <summary>
        /// Holds the detail rows of type DataTraceProdFlowCardDetail. There is no setter, so
        /// callers change the rows by modifying the returned EntityList rather than replacing it.
        /// </summary>
        public EntityList<DataTraceProdFlowCardDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }

        #endregion

        #region 校准设备集合
        /// <summary>
        /// 校准设备集合
        /// </summary>
        [Label("校准设备集合")]
        public static readonly ListProperty<EntityList<DataTraceProdFlowCardModel>> CaliModelListProperty = P<DataTraceProdFlowCard>.RegisterList(e => e.CaliModelList);
        /// <summary>
        /// Holds the calibration equipment rows of type DataTraceProdFlowCardModel, exposed through
        /// GetLazyList with no setter, the same way as DetailList.
        /// </summary>
        public EntityList<DataTraceProdFlowCardModel> CaliModelList
        {
            get { return GetLazyList(CaliModelListProperty); }
        }
        #endregion
        #endregion
    }
}
