/*
 * Defines the traceability finished-goods receipt document as a root entity on an audit base. Each
 * value lives in a statically registered managed property that its CLR property reads and writes
 * through GetProperty and SetProperty. Every reference is a pair: an id property registered with
 * RegisterRefId<double>, and an entity property registered with RegisterRef against that id
 * property. The pairs cover trace main data, work order, the delivering, inspecting and receiving
 * employees, and a delivering department resource. Detail rows sit in a child EntityList that is
 * fetched lazily. Printing goes through DataTraceFinAsnPrintable.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.Core.Common;
using Elsa;
using Elsa.Attributes;
using Elsa.Services;
using CYVIVO.Resources.WipResources;
using CYVIVO.Common.Employees;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Common.Prints;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    /// <summary>
    /// 成品入库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("追溯-成品入库单")]
    [BillPrintable(typeof(DataTraceFinAsnPrintable))]
    public class DataTraceFinAsn : DataTraceAuditBase
    {
        /// <summary>
        /// 追溯主数据ID
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty =
            P<DataTraceFinAsn>.RegisterRefId<double>(e => e.TraceMainDataId);
        /// <summary>
        /// 追溯主数据
        /// </summary>
        public static readonly RefEntityProperty<DataTrace.TraceMainDatas.TraceMainData> TraceMainDataProperty =
            P<DataTraceFinAsn>.RegisterRef<DataTrace.TraceMainDatas.TraceMainData>(e => e.TraceMainData, TraceMainDataIdProperty);
        /// <summary>
        /// 文件编号
        /// </summary>
        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty =
            P<DataTraceFinAsn>.Register<string>(e => e.DocumentNo);
        /// <summary>
        /// 入库单号
        /// </summary>
        [Label("入库单号")]
        public static readonly Property<string> NoProperty =
            P<DataTraceFinAsn>.Register<string>(e => e.No);
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty =
            P<DataTraceFinAsn>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<DataTraceFinAsn>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<DataTraceFinAsn>.Register<string>(e => e.Remark);
        /// <summary>
        /// 交货人
        /// </summary>
        [Label("交货人")]
        public static readonly IRefIdProperty DeliveryByIdProperty =
            P<DataTraceFinAsn>.RegisterRefId<double>(e => e.DeliveryById);
        /// <summary>
        /// 交货人
        /// </summary>
        public static readonly RefEntityProperty<Employee> DeliveryByProperty =
            P<DataTraceFinAsn>.RegisterRef<Employee>(e => e.DeliveryBy, DeliveryByIdProperty);
        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty =
            P<DataTraceFinAsn>.Register<DateTime?>(e => e.DeliveryDate);
        /// <summary>
        /// 品管
        /// </summary>
        [Label("品管")]
        public static readonly IRefIdProperty InspectorIdProperty =
            P<DataTraceFinAsn>.RegisterRefId<double>(e => e.InspectorId);
        /// <summary>
        /// 品管
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty =
            P<DataTraceFinAsn>.RegisterRef<Employee>(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 检验日期
        /// </summary>
        [Label("检验日期")]
        public static readonly Property<DateTime?> CheckDateProperty =
            P<DataTraceFinAsn>.Register<DateTime?>(e => e.CheckDate);
        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly IRefIdProperty ConsigneeIdProperty =
            P<DataTraceFinAsn>.RegisterRefId<double>(e => e.ConsigneeId);
        /// <summary>
        /// 收货人
        /// </summary>
        public static readonly RefEntityProperty<Employee> ConsigneeProperty =
            P<DataTraceFinAsn>.RegisterRef<Employee>(e => e.Consignee, ConsigneeIdProperty);
        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty =
            P<DataTraceFinAsn>.Register<DateTime?>(e => e.CollectDate);
        /// <summary>
        /// 交货部门ID
        /// </summary>
        [Label("交货部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty =
            P<DataTraceFinAsn>.RegisterRefId<double>(e => e.EnterpriseId);
        /// <summary>
        /// 交货部门
        /// </summary>
        public static readonly RefEntityProperty<WipResource> EnterpriseProperty =
            P<DataTraceFinAsn>.RegisterRef<WipResource>(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// 交货部门名称
        /// </summary>
        [Label("交货部门")]
        public static readonly Property<string> EnterpriseNameProperty =
            P<DataTraceFinAsn>.Register<string>(e => e.EnterpriseName);

        /// <summary>
        /// The bill date is a non-nullable DateTime, unlike the other dates here, so the getter
        /// always yields a value and never null.
        /// </summary>
        [Label("单据日期")]
        public static readonly Property<DateTime> BillCreateDateProperty =
             P<DataTraceFinAsn>.Register<DateTime>(e => e.BillCreateDate);

        /// <summary>
        /// The ERP production order number is a plain string kept beside the WorkOrderId reference,
        /// and this class does nothing to keep the two consistent.
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty =
            P<DataTraceFinAsn>.Register<string>(e => e.ErpWorkOrderNo);

        /// <summary>
        /// The order line number is also a string, so ordering or comparing it is textual, not
        /// numeric.
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty =
            P<DataTraceFinAsn>.Register<string>(e => e.ErpWorkOrderLineNo);
        /// <summary>
        /// The release state is free text, and no set of allowed values is defined in this class.
        /// </summary>
        [Label("放行状态")]
        public static readonly Property<string> AllowPassStateProperty =
           P<DataTraceFinAsn>.Register<string>(e => e.AllowPassState);
         
        /// <summary>
        /// 明细
        /// </summary>
        [Label("子表记录集合")]
        public static readonly ListProperty<EntityList<DataTraceFinAsnDetail>> DetailListProperty =
            P<DataTraceFinAsn>.RegisterList<EntityList<DataTraceFinAsnDetail>>(e => e.DetailList);


        #region 属性
        /// <summary>
        /// 追溯主数据ID
        /// </summary>
        public double TraceMainDataId
        {
            // The stored reference id is cast to double, the type the id property was registered
            // with through RegisterRefId<double>.
            get { return (double)GetRefId(TraceMainDataIdProperty); }
            // Writing the id changes the value that TraceMainDataProperty resolves through,
            // because that entity property was registered against this id property.
            set { SetRefId(TraceMainDataIdProperty, value); }
        }
        /// <summary>
        /// 追溯主数据
        /// </summary>
        public DataTrace.TraceMainDatas.TraceMainData TraceMainData
        {
            // The entity is resolved through TraceMainDataProperty, which is bound to
            // TraceMainDataIdProperty, so it follows whatever id is currently stored.
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }
        /// <summary>
        /// 文件编号
        /// </summary>
        public string DocumentNo
        {
            get { return GetProperty(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }
        /// <summary>
        /// 入库单号
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public double WorkOrderId
		{
			// The work order id is read as a non-nullable double, the same way as TraceMainDataId.
			get { return (double)GetRefId(WorkOrderIdProperty); }
			set { SetRefId(WorkOrderIdProperty, value); }
		}
		/// <summary>
		/// 工单
		/// </summary>
		public WorkOrder WorkOrder
		{
			// The WorkOrder entity resolves through WorkOrderIdProperty, so it changes whenever
			// WorkOrderId is set.
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 交货人
        /// </summary>
        public double DeliveryById
        {
            // The delivering employee id is exposed as a non-nullable double, unlike InspectorId
            // and ConsigneeId below.
            get { return (double)GetRefId(DeliveryByIdProperty); }
            set { SetRefId(DeliveryByIdProperty, value); }
        }
        /// <summary>
        /// 交货人
        /// </summary>
        public Employee DeliveryBy
        {
            get { return GetRefEntity(DeliveryByProperty); }
            set { SetRefEntity(DeliveryByProperty, value); }
        }
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }
        /// <summary>
        /// 品管
        /// </summary>
        public double? InspectorId
        {
            // The inspector id is exposed as double? even though it was registered with
            // RegisterRefId<double>. The getter casts to double?, so callers must handle an unset
            // inspector coming back as null.
            get { return (double?)GetRefId(InspectorIdProperty); }
            set { SetRefId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// 品管
        /// </summary>
        public Employee Inspector
        {
            // Resolves the inspecting Employee through InspectorIdProperty; the value depends on
            // the id stored there.
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }
        /// <summary>
        /// 检验日期
        /// </summary>
        public DateTime? CheckDate
        {
            get { return GetProperty(CheckDateProperty); }
            set { SetProperty(CheckDateProperty, value); }
        }
        /// <summary>
        /// 收货人
        /// </summary>
        public double? ConsigneeId
        {
            // Like InspectorId, the receiver id is read through GetRefId with a double? cast, so
            // it can come back null.
            get { return (double?)GetRefId(ConsigneeIdProperty); }
            set { SetRefId(ConsigneeIdProperty, value); }
        }
        /// <summary>
        /// 收货人
        /// </summary>
        public Employee Consignee
        {
            get { return GetRefEntity(ConsigneeProperty); }
            set { SetRefEntity(ConsigneeProperty, value); }
        }
        /// <summary>
        /// 收货日期
        /// </summary>
        public DateTime? CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }
        /// <summary>
        /// 交货部门ID
        /// </summary>
        public double? EnterpriseId
        {
            // This is the only reference here that uses GetRefNullableId and SetRefNullableId,
            // rather than GetRefId with a cast, to read and write a nullable id.
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }
        /// <summary>
        /// 交货部门
        /// </summary>
        public WipResource Enterprise
        {
            // The delivering department is typed as a WipResource, not as an Employee like the
            // people references.
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }
        /// <summary>
        /// 交货部门名称
        /// </summary>
        public string EnterpriseName
        {
            // The department name is stored on its own and is not read from Enterprise, so
            // changing Enterprise does not update it here.
            get { return GetProperty(EnterpriseNameProperty); }
            set { SetProperty(EnterpriseNameProperty, value); }
        }
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillCreateDate
        {
            get { return GetProperty(BillCreateDateProperty); }
            set { SetProperty(BillCreateDateProperty, value); }
        }

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string ErpWorkOrderNo
        {
            // The ERP order number is stored and returned as entered, with no lookup against
            // WorkOrder.
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        public string ErpWorkOrderLineNo
        {
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
            set { SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 放行状态
        /// </summary>
        public string AllowPassState
        {
            // The release state is returned as stored, and any value is accepted on set.
            get { return GetProperty(AllowPassStateProperty); }
            set { SetProperty(AllowPassStateProperty, value); }
        }

        /// <summary>
        /// 明细
        /// </summary>
        public EntityList<DataTraceFinAsnDetail> DetailList => GetLazyList(DetailListProperty);

        #endregion
    }
}
