/*
 * Defines the traced material-requisition record that the controller in this folder builds from a
 * shipping bill, its work order and a push message. Each value is declared as a static registered
 * property descriptor and read or written through GetProperty and SetProperty, so the public
 * properties hold no state of their own. References come in pairs: an id property registered with
 * RegisterRefId, and an entity property registered with RegisterRef against that same id, so both
 * describe one link. Detail rows hang off DetailList. The class is marked as a root entity and is
 * printable through PreMaterialOrderPrintable.
 */
using System;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary>
    /// 对象：追溯领料单
    /// </summary>
    [Serializable]
    [Label("追溯领料单")]
    [RootEntity]
    [BillPrintable(typeof(PreMaterialOrderPrintable))]
    public class DataTracePreMaterialOrder:DataTraceAuditBase
    {
        #region 构造函数

        /// <summary>
        /// The constructor sets nothing, so every value is assigned afterwards through the
        /// registered properties, as the controller does with an object initializer followed by
        /// GenerateId.
        /// </summary>
        public DataTracePreMaterialOrder()
        {
        }
        #endregion


        #region 属性

        #region TraceMainDataId 追溯主数据

        /// <summary>
        /// 追溯主数据
        /// </summary>
        [Label("追溯主数据")]
        public readonly static IRefIdProperty TraceMainDataIdProperty = P<DataTracePreMaterialOrder>.RegisterRefId<double>(e => e.TraceMainDataId, ReferenceType.Normal);

        /// <summary>
        /// 追溯主数据ID
        /// </summary>
        public double TraceMainDataId
        {
            // This is the only reference id here exposed as a plain double, cast from GetRefId;
            // CustomerId, ReceiveSignById, ShipSignById and WorkOrderId are double? and go through
            // GetRefNullableId instead.
            get { return (double)GetRefId(TraceMainDataIdProperty); }
            // TraceMainDataProperty is registered against this same id property, so writing the id
            // here and assigning TraceMainData both set the one link to the trace main data.
            set { SetRefId(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// 追溯主数据
        /// </summary>
        public readonly static RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTracePreMaterialOrder>.RegisterRef<TraceMainData>(e => e.TraceMainData, TraceMainDataIdProperty);

        /// <summary>
        /// 追溯主数据
        /// </summary>
        public TraceMainData TraceMainData
        {
            // Resolves the referenced TraceMainData through TraceMainDataProperty, which is bound
            // to TraceMainDataIdProperty at registration, so the entity returned follows whatever
            // id is currently set.
            get { return GetRefEntity<TraceMainData>(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        #endregion

        #region DocumentNo 文件编号

        /// <summary>
        /// 文件编号
        /// </summary>
        [Label("文件编号")]
        public readonly static Property<string> DocumentNoProperty = P<DataTracePreMaterialOrder>.Register(e => e.DocumentNo);

        /// <summary>
        /// 文件编号
        /// </summary>
        public string DocumentNo
        {
            // When the controller builds the record, this holds the name of the document catalog
            // entry, or an empty string when the catalog lookup or its name comes back null.
            get { return GetProperty<string>(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }

        #endregion

        #region No 领料单号

        /// <summary>
        /// 领料单号
        /// </summary>
        [Label("领料单号")]
        public readonly static Property<string> NoProperty = P<DataTracePreMaterialOrder>.Register(e => e.No);

        /// <summary>
        /// 领料单号
        /// </summary>
        public string No
        {
            // Holds the requisition number, copied from the No of the shipping bill that the
            // record was generated from.
            get { return GetProperty<string>(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        #endregion

        #region ProdOrderNo 生产订单号

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单号")]
        public readonly static Property<string> ProdOrderNoProperty = P<DataTracePreMaterialOrder>.Register(e => e.ProdOrderNo);

        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProdOrderNo
        {
            // Copied unchanged from the source bill's ProdOrderNo when the controller creates the
            // record.
            get { return GetProperty<string>(ProdOrderNoProperty); }
            set { SetProperty(ProdOrderNoProperty, value); }
        }

        #endregion

        #region ProOrderLineNo 订单行号

        /// <summary>
        /// 订单行号
        /// </summary>
        [Label("订单行号")]
        public readonly static Property<string> ProOrderLineNoProperty = P<DataTracePreMaterialOrder>.Register(e => e.ProOrderLineNo);

        /// <summary>
        /// 订单行号
        /// </summary>
        public string ProOrderLineNo
        {
            // Stored as a string; the controller fills it from the bill's ErpLineNo rather than
            // from a field of the same name.
            get { return GetProperty<string>(ProOrderLineNoProperty); }
            set { SetProperty(ProOrderLineNoProperty, value); }
        }

        #endregion

        #region CustomerId 客户

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public readonly static IRefIdProperty CustomerIdProperty = P<DataTracePreMaterialOrder>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);

        /// <summary>
        /// 客户ID
        /// </summary>
        public double? CustomerId
        {
            // Registered with RegisterRefId<double> but exposed as double? through the nullable
            // accessors, so a record can exist with no customer; the controller copies the work
            // order's CustomerId here.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<DataTracePreMaterialOrder>.RegisterRef<CYVIVO.CSM.Customers.Customer>(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        {
            // Resolved through CustomerProperty, which is bound to CustomerIdProperty, so this
            // reference and CustomerId describe the same link.
            get { return GetRefEntity<CYVIVO.CSM.Customers.Customer>(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        #endregion

        #region CustomerName 客户名称

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public readonly static Property<string> CustomerNameProperty = P<DataTracePreMaterialOrder>.Register(e => e.CustomerName);

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Kept as text beside the Customer reference; the controller fills both CustomerName
            // and CustomerId from the same work order in one initializer.
            get { return GetProperty<string>(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        #endregion

        #region ReceiveResourceName 领料部门

        /// <summary>
        /// 领料部门
        /// </summary>
        [Label("领料部门")]
        public readonly static Property<string> ReceiveResourceNameProperty = P<DataTracePreMaterialOrder>.Register(e => e.ReceiveResourceName);

        /// <summary>
        /// 领料部门
        /// </summary>
        public string ReceiveResourceName
        {
            // Takes the work order's ResourceName when the controller builds the record, so it
            // names the receiving resource as the work order records it.
            get { return GetProperty<string>(ReceiveResourceNameProperty); }
            set { SetProperty(ReceiveResourceNameProperty, value); }
        }

        #endregion

        #region ReceiveDate 日期

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public readonly static Property<DateTime> ReceiveDateProperty = P<DataTracePreMaterialOrder>.Register(e => e.ReceiveDate);

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime ReceiveDate
        {
            // A non-nullable DateTime set from the bill's CreateDate, so it holds the bill's
            // creation time; the actual shipping time is held separately in the nullable ShipDate.
            get { return GetProperty<DateTime>(ReceiveDateProperty); }
            set { SetProperty(ReceiveDateProperty, value); }
        }

        #endregion

        #region BillCreateName 领料单创建人

        /// <summary>
        /// 领料单创建人
        /// </summary>
        [Label("领料单创建人")]
        public readonly static Property<string> BillCreateNameProperty = P<DataTracePreMaterialOrder>.Register(e => e.BillCreateName);

        /// <summary>
        /// 领料单创建人
        /// </summary>
        public string BillCreateName
        {
            // Copied from the bill's CreateByName, so it names who created the source bill, not
            // who signed for receiving or shipping.
            get { return GetProperty<string>(BillCreateNameProperty); }
            set { SetProperty(BillCreateNameProperty, value); }
        }

        #endregion

        #region ReceiveSignById 领料

        /// <summary>
        /// 领料
        /// </summary>
        [Label("领料:")]
        public readonly static IRefIdProperty ReceiveSignByIdProperty = P<DataTracePreMaterialOrder>.RegisterRefId<double>(e => e.ReceiveSignById, ReferenceType.Normal);

        /// <summary>
        /// 领料ID
        /// </summary>
        public double? ReceiveSignById
        {
            // Nullable id of the receiving signer; the controller takes it from the push message's
            // ReceiveSignById, so it can stay null when the message carries none.
            get { return (double?)GetRefNullableId(ReceiveSignByIdProperty); }
            set { SetRefNullableId(ReceiveSignByIdProperty, value); }
        }

        /// <summary>
        /// 领料
        /// </summary>
        public readonly static RefEntityProperty<Employee> ReceiveSignByProperty = P<DataTracePreMaterialOrder>.RegisterRef<Employee>(e => e.ReceiveSignBy, ReceiveSignByIdProperty);

        /// <summary>
        /// 领料
        /// </summary>
        public Employee ReceiveSignBy
        {
            // Employee reference bound to ReceiveSignByIdProperty, so it and ReceiveSignById
            // describe one link.
            get { return GetRefEntity<Employee>(ReceiveSignByProperty); }
            set { SetRefEntity(ReceiveSignByProperty, value); }
        }

        #endregion

        #region ReceiveSignByName 领料人名称

        /// <summary>
        /// 领料人名称
        /// </summary>
        [Label("领料人名称")]
        public readonly static Property<string> ReceiveSignByNameProperty = P<DataTracePreMaterialOrder>.Register(e => e.ReceiveSignByName);

        /// <summary>
        /// 领料人名称
        /// </summary>
        public string ReceiveSignByName
        {
            // Text name of the receiving signer, kept apart from the ReceiveSignBy reference and
            // its id.
            get { return GetProperty<string>(ReceiveSignByNameProperty); }
            set { SetProperty(ReceiveSignByNameProperty, value); }
        }

        #endregion

        #region ShipSignById 发料

        /// <summary>
        /// 发料
        /// </summary>
        [Label("发料:")]
        public readonly static IRefIdProperty ShipSignByIdProperty = P<DataTracePreMaterialOrder>.RegisterRefId<double>(e => e.ShipSignById, ReferenceType.Normal);

        /// <summary>
        /// 发料ID
        /// </summary>
        public double? ShipSignById
        {
            // Set by the controller from the first shipping assignment of the bill whose ShipperId
            // is not null; with no such assignment it keeps its unset value.
            get { return (double?)GetRefNullableId(ShipSignByIdProperty); }
            set { SetRefNullableId(ShipSignByIdProperty, value); }
        }

        /// <summary>
        /// 发料
        /// </summary>
        public readonly static RefEntityProperty<Employee> ShipSignByProperty = P<DataTracePreMaterialOrder>.RegisterRef<Employee>(e => e.ShipSignBy, ShipSignByIdProperty);

        /// <summary>
        /// 发料
        /// </summary>
        public Employee ShipSignBy
        {
            // Employee reference bound to ShipSignByIdProperty, paired with ShipSignById in the
            // same way as the receiving signer pair.
            get { return GetRefEntity<Employee>(ShipSignByProperty); }
            set { SetRefEntity(ShipSignByProperty, value); }
        }

        #endregion

        #region ShipSignByName 发料人名称

        /// <summary>
        /// 发料人名称
        /// </summary>
        [Label("发料人名称")]
        public readonly static Property<string> ShipSignByNameProperty = P<DataTracePreMaterialOrder>.Register(e => e.ShipSignByName);

        /// <summary>
        /// 发料人名称
        /// </summary>
        public string ShipSignByName
        {
            // Text name of the shipping signer, kept apart from the ShipSignBy reference and its
            // id.
            get { return GetProperty<string>(ShipSignByNameProperty); }
            set { SetProperty(ShipSignByNameProperty, value); }
        }

        #endregion

        #region ShipDate 发料日期

        /// <summary>
        /// 发料日期
        /// </summary>
        [Label("发料日期")]
        public readonly static Property<DateTime?> ShipDateProperty = P<DataTracePreMaterialOrder>.Register(e => e.ShipDate);

        /// <summary>
        /// 发料日期
        /// </summary>
        public DateTime? ShipDate
        {
            // Nullable unlike ReceiveDate, because it comes from the same optional assignment
            // lookup as ShipSignById and stays unset when no assignment with a shipper is found.
            get { return GetProperty<DateTime?>(ShipDateProperty); }
            set { SetProperty(ShipDateProperty, value); }
        }

        #endregion

        #region WorkOrderId 工单

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public readonly static IRefIdProperty WorkOrderIdProperty = P<DataTracePreMaterialOrder>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);

        /// <summary>
        /// 工单ID
        /// </summary>
        public double? WorkOrderId
        {
            // Nullable reference id to the work order.
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<DataTracePreMaterialOrder>.RegisterRef<CYVIVO.MES.WorkOrders.WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 工单
        /// </summary>
        public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            // Typed with the fully qualified MES work order class; the controller's finish check
            // queries the separate CYVIVO.Core.WorkOrders.WorkOrder type by id instead.
            get { return GetRefEntity<CYVIVO.MES.WorkOrders.WorkOrder>(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        #endregion

        #region SpecificationModel 产品规格型号

        /// <summary>
        /// 产品规格型号
        /// </summary>
        [Label("产品规格型号")]
        public readonly static Property<string> SpecificationModelProperty = P<DataTracePreMaterialOrder>.Register(e => e.SpecificationModel);

        /// <summary>
        /// 产品规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Filled from the work order's product, wo.Product.SpecificationModel, when the
            // controller creates the record.
            get { return GetProperty<string>(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        #endregion

        #region DetailList 子表记录集合

        /// <summary>
        /// 子表记录集合
        /// </summary>
        [Label("子表记录集合")]
        public readonly static ListProperty<EntityList<DataTracePreMaterialOrderDetail>> DetailListProperty = P<DataTracePreMaterialOrder>.RegisterList(e => e.DetailList);

        /// <summary>
        /// 子表记录集合
        /// </summary>
        public EntityList<DataTracePreMaterialOrderDetail> DetailList
        {
            // Read-only and lazily obtained through GetLazyList, so callers add rows to the
            // returned list instead of assigning a new list; the controller appends each detail
            // with DetailList.Add before saving the record.
            get { return GetLazyList(DetailListProperty); }
        }

        #endregion

        #endregion


    }

}
