/*
 * Defines the trace supply bill root entity: a supplementary-material bill header tied to one
 * trace main data record, with optional references to a customer, a work order and two signing
 * employees, plus text fields for names, order numbers and the product specification. Every value
 * lives in a property registered through P<DataTraceSupplyBill>, and each CLR property only reads
 * and writes through its static registration, so the metadata and the table mapping in the config
 * key off those fields. Detail rows hang off DetailList. The class is marked printable through
 * DataTraceSupplyBillPrintable.
 */
using CYVIVO.Common.Prints;
using CYVIVO.CSM.Customers;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Serialization;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    /// <summary>
    /// 追溯-生产补料单
    /// </summary>
    [Serializable]
    [RootEntity]
    [BillPrintable(typeof(DataTraceSupplyBillPrintable))]
    [Label("追溯-生产补料单")]
    public class DataTraceSupplyBill : DataTraceAuditBase
    {
        /// <summary>
        /// The trace main data id is the one required reference: registered as RefId&lt;double&gt;
        /// and read through GetRefId, its CLR type is non-nullable, unlike the customer, signer and
        /// work order ids. The config puts an index on this column.
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceSupplyBill>.RegisterRefId<double>(e => e.TraceMainDataId, ReferenceType.Normal);
        public double TraceMainDataId
        {
            get { return GetRefId(TraceMainDataIdProperty); }
            set { SetRefId(TraceMainDataIdProperty, value); }
        }
        /// <summary>
        /// TraceMainData is registered against TraceMainDataIdProperty, so the entity accessor and
        /// the id accessor share that one reference rather than holding separate values.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceSupplyBill>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        public TraceMainData TraceMainData
        {
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        /// <summary>
        /// DocumentNo is a field separate from the bill number No; both are free strings, and the
        /// config sets no unique index on either.
        /// </summary>
        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty = P<DataTraceSupplyBill>.Register(e => e.DocumentNo);
        public string DocumentNo
        {
           set { this.SetProperty(DocumentNoProperty, value); }
           get { return GetProperty(DocumentNoProperty); }
        }

        [Label("补料单号")]
        public static readonly Property<string> NoProperty = P<DataTraceSupplyBill>.Register(e => e.No);
        public string No
        {
            set { this.SetProperty(NoProperty, value); }
            get { return GetProperty(NoProperty); }
        }

        /// <summary>
        /// The production order number is plain text and is kept apart from the WorkOrder reference
        /// below; nothing in this class derives one from the other.
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ProdOrderNoProperty = P<DataTraceSupplyBill>.Register(e => e.ProdOrderNo);
        public string ProdOrderNo
        {
            set { this.SetProperty(ProdOrderNoProperty, value); }
            get { return GetProperty(ProdOrderNoProperty); }
        }

        /// <summary>
        /// Line numbers are stored as strings, so sorting on this column is text order: "10" comes
        /// before "9".
        /// </summary>
        [Label("订单行号")]
        public static readonly Property<string> ProOrderLineNoProperty = P<DataTraceSupplyBill>.Register(e => e.ProOrderLineNo);
        public string ProOrderLineNo
        {
            set { this.SetProperty(ProOrderLineNoProperty, value); }
            get { return GetProperty(ProOrderLineNoProperty); }
        }

        /// <summary>
        /// Customer is optional: the id is double? and goes through the nullable RefId accessors,
        /// so a bill can exist with no customer.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<DataTraceSupplyBill>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<DataTraceSupplyBill>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// CustomerName is stored beside the Customer reference and is not filled from it here, so
        /// the two can disagree if only one is set.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<DataTraceSupplyBill>.Register(e => e.CustomerName);
        public string CustomerName
        {
            set { this.SetProperty(CustomerNameProperty, value); }
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// The receiving department is kept only as text, with no entity reference, unlike the
        /// customer and the signers.
        /// </summary>
        [Label("领料部门")]
        public static readonly Property<string> ReceiveResourceNameProperty = P<DataTraceSupplyBill>.Register(e => e.ReceiveResourceName);
        public string ReceiveResourceName
        {
            set { this.SetProperty(ReceiveResourceNameProperty, value); }
            get { return GetProperty(ReceiveResourceNameProperty); }
        }

        /// <summary>
        /// ReceiveDate is a non-nullable DateTime, so it always holds some date, whereas ShipDate
        /// below is nullable and can stay null.
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> ReceiveDateProperty = P<DataTraceSupplyBill>.Register(e => e.ReceiveDate);
        public DateTime ReceiveDate
        {
            set { this.SetProperty(ReceiveDateProperty, value); }
            get { return GetProperty(ReceiveDateProperty); }
        }

        [Label("补料单创建人")]
        public static readonly Property<string> BillCreateNameProperty = P<DataTraceSupplyBill>.Register(e => e.BillCreateName);
        public string BillCreateName
        {
            set { this.SetProperty(BillCreateNameProperty, value); }
            get { return GetProperty(BillCreateNameProperty); }
        }

        /// <summary>
        /// Each signer is stored twice, as an optional Employee reference and as a separate name
        /// string; this class keeps no link between the reference and the name.
        /// </summary>
        [Label("补料:")]
        public static readonly IRefIdProperty ReceiveSignByIdProperty = P<DataTraceSupplyBill>.RegisterRefId(e => e.ReceiveSignById, ReferenceType.Normal);
        public double? ReceiveSignById
        {
            get { return GetRefNullableId(ReceiveSignByIdProperty); }
            set { SetRefNullableId(ReceiveSignByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ReceiveSignByProperty = P<DataTraceSupplyBill>.RegisterRef(e => e.ReceiveSignBy, ReceiveSignByIdProperty);
        public Employee ReceiveSignBy
        {
            get { return GetRefEntity(ReceiveSignByProperty); }
            set { SetRefEntity(ReceiveSignByProperty, value); }
        }
        [Label("补料人名称")]
        public static readonly Property<string> ReceiveSignByNameProperty = P<DataTraceSupplyBill>.Register(e => e.ReceiveSignByName);
        public string ReceiveSignByName
        {
            set { this.SetProperty(ReceiveSignByNameProperty, value); }
            get { return GetProperty(ReceiveSignByNameProperty); }
        }

        /// <summary>
        /// The issuing signer follows the same pattern: an optional ShipSignBy reference plus the
        /// ShipSignByName text.
        /// </summary>
        [Label("发料:")]
        public static readonly IRefIdProperty ShipSignByIdProperty = P<DataTraceSupplyBill>.RegisterRefId(e => e.ShipSignById, ReferenceType.Normal);
        public double? ShipSignById
        {
            get { return GetRefNullableId(ShipSignByIdProperty); }
            set { SetRefNullableId(ShipSignByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ShipSignByProperty = P<DataTraceSupplyBill>.RegisterRef(e => e.ShipSignBy, ShipSignByIdProperty);
        public Employee ShipSignBy
        {
            get { return GetRefEntity(ShipSignByProperty); }
            set { SetRefEntity(ShipSignByProperty, value); }
        }
        [Label("发料人名称")]
        public static readonly Property<string> ShipSignByNameProperty = P<DataTraceSupplyBill>.Register(e => e.ShipSignByName);
        public string ShipSignByName
        {
            set { this.SetProperty(ShipSignByNameProperty, value); }
            get { return GetProperty(ShipSignByNameProperty); }
        }
        [Label("发料日期")]
        public static readonly Property<DateTime?> ShipDateProperty = P<DataTraceSupplyBill>.Register(e => e.ShipDate);
        public DateTime? ShipDate
        {
            set { this.SetProperty(ShipDateProperty, value); }
            get { return GetProperty(ShipDateProperty); }
        }

        /// <summary>
        /// The bill's own WorkOrderId is optional; the workflow completion check takes its work
        /// order id from the trace main data context, not from this field.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceSupplyBill>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTraceSupplyBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("产品规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DataTraceSupplyBill>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            set { this.SetProperty(SpecificationModelProperty, value); }
            get { return GetProperty(SpecificationModelProperty); }
        }
     

        /// <summary>
        /// Detail rows form a child list registered with RegisterList and read through GetLazyList
        /// rather than GetProperty. There is no setter, so callers change the returned list in
        /// place instead of replacing it.
        /// </summary>
        [Label("子表记录集合")]
        public static readonly ListProperty<EntityList<DataTraceSupplyBillDetail>> DetailListProperty = P<DataTraceSupplyBill>.RegisterList(e => e.DetailList);
        public EntityList<DataTraceSupplyBillDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }

    }
}
