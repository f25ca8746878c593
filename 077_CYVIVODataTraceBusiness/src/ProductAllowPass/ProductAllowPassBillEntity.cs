/*
 * The root entity of a finished-product release record and its table mapping. Every value lives in
 * a registered managed property, and the accessors only read and write through it. Each reference
 * is a pair: an id property, plus an entity property registered against that id. A bill links a
 * trace master record, an optional work order, a finished-goods inbound record, and quality and
 * compliance auditors with their results and times. Its detail rows form a lazily loaded child
 * list. ProductAllowPassBillConfig maps all properties to DTRC_ALLOW_PASS_BILL and indexes the
 * trace master id.
 */
using System;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.ProductAllowPass.Models;
using CYVIVO.DataTrace.Business.DataTraceFinAsns;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Prints;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Entity = CYVIVO.Domain.Entity;
using CYVIVO.DataTrace.Business.ProductAllowPass;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
    /// <summary>
    /// 成品放行记录表实体
    /// </summary> 
    [Serializable]
    [Label("成品放行记录表")]
    [RootEntity]
    [BillPrintable(typeof(ProductAllowPassBillPrintable))]
    public class ProductAllowPassBill : DataTraceAuditBase
    {
        #region 构造函数

        /// <summary>
        /// Empty, so a new bill starts with each property's registered default.
        /// </summary>
        public ProductAllowPassBill()
        {
        }

        #endregion

        #region 属性和字段
        /// <summary>
        /// 追溯主数据
        /// </summary> 
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<ProductAllowPassBill>.RegisterRefId<double>(e => e.TraceMainDataId);

        /// <summary>
        /// Exposed as a non-nullable double through GetRefId. WorkOrderId and the auditor ids
        /// instead use nullable accessors.
        /// </summary>
        public double TraceMainDataId
        {
            get { return GetRefId(TraceMainDataIdProperty); }
            set { SetRefId(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// Registered against TraceMainDataIdProperty, so the entity reference and the stored id
        /// form one reference pair.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<ProductAllowPassBill>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);

        /// <summary>
        /// 追溯主数据
        /// </summary>
        public TraceMainData TraceMainData
        {
            // The entity is read through the reference property rather than held in a field of its
            // own.
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        /// <summary>
        /// 表单编号
        /// </summary> 
        [Label("表单编号")]
        public static readonly Property<string> DocumentNoProperty = P<ProductAllowPassBill>.Register(e => e.DocumentNo);

        /// <summary>
        /// A plain string; no format or uniqueness is enforced in this class.
        /// </summary>
        public string DocumentNo
        {
            get { return GetProperty(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }

        /// <summary>
        /// 生产订单号
        /// </summary> 
        [Label("生产订单号")]
        public static readonly Property<string> ProdOrderNoProperty = P<ProductAllowPassBill>.Register(e => e.ProdOrderNo);

        /// <summary>
        /// The order number is kept as text on the bill, not as a reference.
        /// </summary>
        public string ProdOrderNo
        {
            get { return GetProperty(ProdOrderNoProperty); }
            set { SetProperty(ProdOrderNoProperty, value); }
        }

        /// <summary>
        /// 订单行号
        /// </summary> 
        [Label("订单行号")]
        public static readonly Property<string> ProOrderLineNoProperty = P<ProductAllowPassBill>.Register(e => e.ProOrderLineNo);

        /// <summary>
        /// Held as a string even though it is a line number, so no numeric ordering or range
        /// applies here.
        /// </summary>
        public string ProOrderLineNo
        {
            get { return GetProperty(ProOrderLineNoProperty); }
            set { SetProperty(ProOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary> 
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductAllowPassBill>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// The id property is registered with RegisterRefId&lt;double&gt;, but it is read and
        /// written through the nullable accessors. A bill can therefore have no work order, and
        /// null means no link.
        /// </summary>
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Pairs the WorkOrder entity with WorkOrderIdProperty. When that id is null there is no
        /// work order to load.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ProductAllowPassBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary> 
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ProductAllowPassBill>.Register(e => e.ProductCode);

        /// <summary>
        /// The product fields are plain strings on the bill, not values read through a product
        /// reference.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary> 
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductAllowPassBill>.Register(e => e.ProductName);

        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// 产品机型编码
        /// </summary> 
        [Label("产品机型编码")]
        public static readonly Property<string> ProductModelCodeProperty = P<ProductAllowPassBill>.Register(e => e.ProductModelCode);

        /// <summary>
        /// The model code and model name are stored separately. Nothing here checks that they match
        /// each other.
        /// </summary>
        public string ProductModelCode
        {
            get { return GetProperty(ProductModelCodeProperty); }
            set { SetProperty(ProductModelCodeProperty, value); }
        }

        /// <summary>
        /// 产品机型名称
        /// </summary> 
        [Label("产品机型名称")]
        public static readonly Property<string> ProductModelNameProperty = P<ProductAllowPassBill>.Register(e => e.ProductModelName);

        public string ProductModelName
        {
            get { return GetProperty(ProductModelNameProperty); }
            set { SetProperty(ProductModelNameProperty, value); }
        }

        /// <summary>
        /// 型号
        /// </summary> 
        [Label("型号")]
        public static readonly Property<string> ProductSpecificationModelProperty = P<ProductAllowPassBill>.Register(e => e.ProductSpecificationModel);

        /// <summary>
        /// The specification model is free text, like the other product fields.
        /// </summary>
        public string ProductSpecificationModel
        {
            get { return GetProperty(ProductSpecificationModelProperty); }
            set { SetProperty(ProductSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary> 
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ProductAllowPassBill>.Register(e => e.Qty);

        /// <summary>
        /// A decimal with no range check in this class; an unset value is decimal's default of 0.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary> 
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProductAllowPassBill>.Register(e => e.Remark);

        /// <summary>
        /// A free-text note with no length rule in this class.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 品管审批结果
        /// </summary>
        [Label("品管审批结果")]
        public static readonly Property<QualityAuditResultType?> QualityAuditResultProperty = P<ProductAllowPassBill>.Register(e => e.QualityAuditResult);

        /// <summary>
        /// Nullable, so null stands for "no quality result recorded yet", as distinct from any enum
        /// value.
        /// </summary>
        public QualityAuditResultType? QualityAuditResult
        {
            get { return GetProperty(QualityAuditResultProperty); }
            set { SetProperty(QualityAuditResultProperty, value); }
        }

        /// <summary>
        /// 合规审批结果
        /// </summary>
        [Label("合规审批结果")]
        public static readonly Property<PolicyAuditResultType?> PolicyAuditResultProperty = P<ProductAllowPassBill>.Register(e => e.PolicyAuditResult);

        /// <summary>
        /// Nullable like the quality result; the quality and compliance results are stored
        /// independently of each other.
        /// </summary>
        public PolicyAuditResultType? PolicyAuditResult
        {
            get { return GetProperty(PolicyAuditResultProperty); }
            set { SetProperty(PolicyAuditResultProperty, value); }
        }

        /// <summary>
        /// 品管审批人
        /// </summary> 
        [Label("品管审批人")]
        public static readonly IRefIdProperty QualityAuditorIdProperty = P<ProductAllowPassBill>.RegisterRefId<double>(e => e.QualityAuditorId);

        /// <summary>
        /// Nullable, so a bill can exist before a quality auditor is assigned.
        /// </summary>
        public double? QualityAuditorId
        {
            get { return GetRefNullableId(QualityAuditorIdProperty); }
            set { SetRefNullableId(QualityAuditorIdProperty, value); }
        }

        /// <summary>
        /// Registered against QualityAuditorIdProperty, so the Employee loads from that id when one
        /// is set.
        /// </summary>
        public static readonly RefEntityProperty<Employee> QualityAuditorProperty = P<ProductAllowPassBill>.RegisterRef(e => e.QualityAuditor, QualityAuditorIdProperty);

        /// <summary>
        /// 品管审批人
        /// </summary>
        public Employee QualityAuditor
        {
            get { return GetRefEntity(QualityAuditorProperty); }
            set { SetRefEntity(QualityAuditorProperty, value); }
        }

        /// <summary>
        /// 品管审批时间
        /// </summary> 
        [Label("品管审批时间")]
        public static readonly Property<DateTime?> QualityAuditTimeProperty = P<ProductAllowPassBill>.Register(e => e.QualityAuditTime);

        /// <summary>
        /// Nullable; stays null until a quality audit time is written.
        /// </summary>
        public DateTime? QualityAuditTime
        {
            get { return GetProperty(QualityAuditTimeProperty); }
            set { SetProperty(QualityAuditTimeProperty, value); }
        }

        /// <summary>
        /// 合规负责人
        /// </summary> 
        [Label("合规负责人")]
        public static readonly IRefIdProperty PolicyAuditorIdProperty = P<ProductAllowPassBill>.RegisterRefId<double>(e => e.PolicyAuditorId);

        /// <summary>
        /// Nullable id of the compliance employee, handled the same way as QualityAuditorId.
        /// </summary>
        public double? PolicyAuditorId
        {
            get { return GetRefNullableId(PolicyAuditorIdProperty); }
            set { SetRefNullableId(PolicyAuditorIdProperty, value); }
        }

        /// <summary>
        /// Pairs the compliance Employee entity with PolicyAuditorIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> PolicyAuditorProperty = P<ProductAllowPassBill>.RegisterRef(e => e.PolicyAuditor, PolicyAuditorIdProperty);

        /// <summary>
        /// 合规负责人
        /// </summary>
        public Employee PolicyAuditor
        {
            get { return GetRefEntity(PolicyAuditorProperty); }
            set { SetRefEntity(PolicyAuditorProperty, value); }
        }

        /// <summary>
        /// 合规负责人审批时间
        /// </summary> 
        [Label("合规负责人审批时间")]
        public static readonly Property<DateTime?> PolicyAuditTimeProperty = P<ProductAllowPassBill>.Register(e => e.PolicyAuditTime);

        /// <summary>
        /// Nullable time of the compliance approval, separate from QualityAuditTime.
        /// </summary>
        public DateTime? PolicyAuditTime
        {
            get { return GetProperty(PolicyAuditTimeProperty); }
            set { SetProperty(PolicyAuditTimeProperty, value); }
        }

        /// <summary>
        /// 是否提交放行
        /// </summary> 
        [Label("是否提交放行")]
        public static readonly Property<bool> IsSubmitProperty = P<ProductAllowPassBill>.Register(e => e.IsSubmit);

        /// <summary>
        /// A non-nullable bool, so an unset bill reads as false (not submitted).
        /// </summary>
        public bool IsSubmit
        {
            get { return GetProperty(IsSubmitProperty); }
            set { SetProperty(IsSubmitProperty, value); }
        }

        /// <summary>
        /// 追溯-成品入库单
        /// </summary> 
        [Label("追溯-成品入库单")]
        public static readonly IRefIdProperty DataTraceFinAsnIdProperty = P<ProductAllowPassBill>.RegisterRefId<double>(e => e.DataTraceFinAsnId);

        /// <summary>
        /// Non-nullable like TraceMainDataId; the accessors do not treat this reference as
        /// optional.
        /// </summary>
        public double DataTraceFinAsnId
        {
            get { return GetRefId(DataTraceFinAsnIdProperty); }
            set { SetRefId(DataTraceFinAsnIdProperty, value); }
        }

        /// <summary>
        /// Pairs the inbound record entity with DataTraceFinAsnIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<DataTraceFinAsn> DataTraceFinAsnProperty = P<ProductAllowPassBill>.RegisterRef(e => e.DataTraceFinAsn, DataTraceFinAsnIdProperty);

        /// <summary>
        /// 追溯-成品入库单
        /// </summary>
        public DataTraceFinAsn DataTraceFinAsn
        {
            get { return GetRefEntity(DataTraceFinAsnProperty); }
            set { SetRefEntity(DataTraceFinAsnProperty, value); }
        }

        /// <summary>
        /// 成品入库单号
        /// </summary> 
        [Label("成品入库单号")]
        public static readonly Property<string> FinAsnNoProperty = P<ProductAllowPassBill>.Register(e => e.FinAsnNo);

        /// <summary>
        /// The inbound number is also stored as a string beside the reference. Nothing in this
        /// class keeps the two in step.
        /// </summary>
        public string FinAsnNo
        {
            get { return GetProperty(FinAsnNoProperty); }
            set { SetProperty(FinAsnNoProperty, value); }
        }
        /// <summary>
        /// 成品放行记录表明细
        /// </summary> 
        [Label("成品放行记录表明细")]
        public static readonly ListProperty<EntityList<ProductAllowPassBillDetail>> DetailListProperty = P<ProductAllowPassBill>.RegisterList(e => e.DetailList);

        /// <summary>
        /// Get-only. GetLazyList loads the detail rows on first access, so callers change rows
        /// through the returned list instead of replacing it.
        /// </summary>
        public EntityList<ProductAllowPassBillDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }
        #endregion
    }

    #region 实体配置

    /// <summary>
    /// Table and metadata configuration for the bill.
    /// </summary>
    internal class ProductAllowPassBillConfig : EntityConfig<ProductAllowPassBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property above to a column of this table.
            Meta.MapTable("DTRC_ALLOW_PASS_BILL").MapAllProperties();
            // Indexes the trace master id column, the key the list queryer filters bills by.
            Meta.Property(ProductAllowPassBill.TraceMainDataIdProperty).ColumnMeta.HasIndex();
            // Turns on the framework's phantom and inventory-organization features for this
            // entity.
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }

    #endregion
}
