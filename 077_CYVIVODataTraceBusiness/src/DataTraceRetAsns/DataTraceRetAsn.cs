/*
 * Stores one material return bill record tied to a single trace main data record, maps it to its
 * table, and defines the workflow activity for this entity. DataTraceRetAsn holds header fields
 * copied from the bill, references to trace main data and to three employees, and
 * DataTraceRetAsnDetail rows under DetailList. DataTraceRetAsnConfig maps the registered
 * properties to DTRC_RET_ASN and indexes the trace main data id. DataTraceRetAsnActivity is built
 * on DataTracePushActivity, names this entity as its target and gets its rows from
 * DataTraceRetAsnActivityListQueryer. Its IsDataSyncFinished reads the work order id from the
 * trace main data context and asks DataTracePreMaterialOrderController whether the sync for that
 * work order and trace is done.
 */
namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    using System;
    using System.Linq.Expressions;
    using Elsa.Attributes;
    using CYVIVO.DataTrace.Base.Common;
    using CYVIVO.DataTrace.Business.Common;
    using CYVIVO.DataTrace.DataTraceAudits;
    using CYVIVO.DataTrace.TraceMainDatas;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Services;
    using CYVIVO.WorkFlow.Core;
    using CYVIVO.WorkFlow.Core.Attributes;
    using CYVIVO.Common.Prints;
    using CYVIVO.Domain.Validation;
    using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
    using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
    using CYVIVO.DataTrace.Activities.MessageQueue;

    /// <summary>
    /// Root entity, printable through DataTraceRetAsnBillPrintable; each value lives in a static
    /// registered property, and each CLR property below only forwards to GetProperty/SetProperty or
    /// the ref helpers for that registration, so new fields follow the same pair of registration
    /// and wrapper.
    /// </summary>
    [Serializable]
    [Label("退料单记录")]
    [RootEntity]
    [BillPrintable(typeof(DataTraceRetAsnBillPrintable))]
    public class DataTraceRetAsn : DataTraceAuditBase
    {
        /// <summary>
        /// 主体数据ID
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceRetAsn>.RegisterRefId<double>(e => e.TraceMainDataId, ReferenceType.Normal);

        /// <summary>
        /// 主体数据
        /// </summary>
        public double TraceMainDataId
        {
            // The ref id is registered as double and read back as a non-nullable double, unlike
            // ReturnById, CollectById and AuditById below, which are read as double?.
            get { return (double)this.GetRefId(TraceMainDataIdProperty); }
            set { this.SetRefId(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// Paired with TraceMainDataIdProperty through RegisterRef, so the navigation and the id
        /// describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceRetAsn>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        public TraceMainData TraceMainData
        {
            get { return this.GetRefEntity(TraceMainDataProperty); }
            set { this.SetRefEntity(TraceMainDataProperty, value); }
        }

        /// <summary>
        /// 文档编号
        /// </summary>
        [Label("文档编号")]
        public static readonly Property<string> DocumentCodeProperty = P<DataTraceRetAsn>.Register<string>(e => e.DocumentCode);
        /// <summary>
        /// DocumentCode, BillId and BillNo are separate plain stored values, with no checks or
        /// cross-validation in this class.
        /// </summary>
        public string DocumentCode
        {
            get { return GetProperty(DocumentCodeProperty); }
            set { this.SetProperty(DocumentCodeProperty, value); }
        }

        /// <summary>
        /// 单据Id
        /// </summary>
        [Label("单据Id")]
        public static readonly Property<double> BillIdProperty = P<DataTraceRetAsn>.Register<double>(e => e.BillId);
        /// <summary>
        /// BillId is a plain double value rather than a registered reference, so no navigation
        /// entity comes with it.
        /// </summary>
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> BillNoProperty = P<DataTraceRetAsn>.Register<string>(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 退料类型
        /// </summary>
        [Label("退料类型")]
        public static readonly Property<string> TranscationNameProperty = P<DataTraceRetAsn>.Register<string>(e => e.TranscationName);
        /// <summary>
        /// Held as free text rather than as a reference or enum, so any string is accepted.
        /// </summary>
        public string TranscationName
        {
            get { return GetProperty(TranscationNameProperty); }
            set { this.SetProperty(TranscationNameProperty, value); }
        }

        /// <summary>
        /// 生产组织
        /// </summary>
        [Label("生产组织")]
        public static readonly Property<string> ProductOrgNameProperty = P<DataTraceRetAsn>.Register<string>(e => e.ProductOrgName);
        public string ProductOrgName
        {
            get { return GetProperty(ProductOrgNameProperty); }
            set { this.SetProperty(ProductOrgNameProperty, value); }
        }

        /// <summary>
        /// 生产订单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<DataTraceRetAsn>.Register<string>(e => e.ErpWorkOrderNo);
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { this.SetProperty(ErpWorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<DataTraceRetAsn>.Register<string>(e => e.ErpWorkOrderLineNo);
        public string ErpWorkOrderLineNo
        {
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
            set { this.SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WhopShopCodeProperty = P<DataTraceRetAsn>.Register<string>(e => e.WhopShopCode);
        /// <summary>
        /// Workshop, line and return department are kept as plain strings on the record, with no
        /// reference to other entities.
        /// </summary>
        public string WhopShopCode
        {
            get { return GetProperty(WhopShopCodeProperty); }
            set { this.SetProperty(WhopShopCodeProperty, value); }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> LineCodeProperty = P<DataTraceRetAsn>.Register<string>(e => e.LineCode);
        public string LineCode
        {
            get { return GetProperty(LineCodeProperty); }
            set { this.SetProperty(LineCodeProperty, value); }
        }

        /// <summary>
        /// 退料部门
        /// </summary>
        [Label("退料部门")]
        public static readonly Property<string> EnterpriseNameProperty = P<DataTraceRetAsn>.Register<string>(e => e.EnterpriseName);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// 退料单创建日期
        /// </summary>
        [Label("退料单创建日期")]
        public static readonly Property<DateTime>BillCreateDateProperty = P<DataTraceRetAsn>.Register<DateTime>(e => e.BillCreateDate);
        /// <summary>
        /// BillCreateDate is a non-nullable DateTime, so when unset it reads as DateTime's default,
        /// while AuditDate below is nullable and can hold null.
        /// </summary>
        public DateTime BillCreateDate
        {
            get { return GetProperty(BillCreateDateProperty); }
            set { this.SetProperty(BillCreateDateProperty, value); }
        }

        /// <summary>
        /// 退料单创建人
        /// </summary>
        [Label("退料单创建人")]
        public static readonly Property<string> BillCreateUserProperty = P<DataTraceRetAsn>.Register<string>(e => e.BillCreateUser);
        public string BillCreateUser
        {
            get { return GetProperty(BillCreateUserProperty); }
            set { this.SetProperty(BillCreateUserProperty, value); }
        }

        /// <summary>
        /// 采购执行人
        /// </summary>
        [Label("采购执行人")]
        public static readonly Property<string> PoOwnerProperty = P<DataTraceRetAsn>.Register<string>(e => e.PoOwner);
        public string PoOwner
        {
            get { return GetProperty(PoOwnerProperty); }
            set { this.SetProperty(PoOwnerProperty, value); }
        }

        /// <summary>
        /// 退料人
        /// </summary>
        [Label("退料人")]
        public static readonly IRefIdProperty ReturnByIdProperty = P<DataTraceRetAsn>.RegisterRefId<double>(e => e.ReturnById, ReferenceType.Normal);
        /// <summary>
        /// The employee ids are nullable, so a return record can exist without a returner, receiver
        /// or auditor; DataTraceRetAsnBillPrintable passes these ids, null or not, straight to
        /// GetSingPhotoByEmployeeId.
        /// </summary>
        public double? ReturnById
        {
            get { return (double?)this.GetRefId(ReturnByIdProperty); }
            set { this.SetRefId(ReturnByIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the Employee behind ReturnById, registered on that id property.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReturnByProperty = P<DataTraceRetAsn>.RegisterRef(e => e.ReturnBy, ReturnByIdProperty);
        public Employee ReturnBy
        {
            get { return this.GetRefEntity(ReturnByProperty); }
            set { this.SetRefEntity(ReturnByProperty, value); }
        }

        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly IRefIdProperty CollectByIdProperty = P<DataTraceRetAsn>.RegisterRefId<double>(e => e.CollectById, ReferenceType.Normal);
        public double? CollectById
        {
            get { return (double?)this.GetRefId(CollectByIdProperty); }
            set { this.SetRefId(CollectByIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the Employee behind CollectById, registered the same way as ReturnBy.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CollectByProperty = P<DataTraceRetAsn>.RegisterRef(e => e.CollectBy, CollectByIdProperty);
        public Employee CollectBy
        {
            get { return this.GetRefEntity(CollectByProperty); }
            set { this.SetRefEntity(CollectByProperty, value); }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditByIdProperty = P<DataTraceRetAsn>.RegisterRefId<double>(e => e.AuditById, ReferenceType.Normal);
        public double? AuditById
        {
            get { return (double?)this.GetRefId(AuditByIdProperty); }
            set { this.SetRefId(AuditByIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the Employee behind AuditById; AuditById also feeds the first signature
        /// column when the bill is printed.
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditByProperty = P<DataTraceRetAsn>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        public Employee AuditBy
        {
            get { return this.GetRefEntity(AuditByProperty); }
            set { this.SetRefEntity(AuditByProperty, value); }
        }

        /// <summary>
        /// 审核日期
        /// </summary>
        [Label("审核日期")]
        public static readonly Property<DateTime?> AuditDateProperty = P<DataTraceRetAsn>.Register<DateTime?>(e => e.AuditDate);
        public DateTime? AuditDate
        {
            get { return this.GetProperty(AuditDateProperty); }
            set { this.SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// 子表记录集合
        /// </summary>
        [Label("子表记录集合")]
        public static readonly ListProperty<EntityList<DataTraceRetAsnDetail>> DetailListProperty = P<DataTraceRetAsn>.RegisterList(e => e.DetailList);
        /// <summary>
        /// Child detail rows; there is no setter, so callers change the contents of the list
        /// obtained through GetLazyList rather than replacing it.
        /// </summary>
        public EntityList<DataTraceRetAsnDetail> DetailList
        {
            get
            {
                return this.GetLazyList(DetailListProperty);
            }
        }
    }

    /// <summary>
    /// Table mapping for DataTraceRetAsn, internal to this assembly.
    /// </summary>
    internal class DataTraceRetAsnConfig : EntityConfig<DataTraceRetAsn>
    {
        protected override void ConfigMeta()
        {
            // Maps the registered properties to the DTRC_RET_ASN table in one call rather than
            // column by column.
            this.Meta.MapTable("DTRC_RET_ASN").MapAllProperties();
            // Index on the trace main data id column, the same id
            // DataTraceRetAsnActivityListQueryer hands to GetDataTraceRetAsn when listing records
            // for one trace.
            this.Meta.Property(DataTraceRetAsn.TraceMainDataIdProperty).ColumnMeta.HasIndex();

            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
    }

    #region 退料工作流活动

    /// <summary>
    /// 退料工作流活动
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "退料单", DisplayName = "退料单", IconType = CYVIVO.WorkFlow.Core.Enums.ActivityIconType.Variant1)]
    [ActivityList(typeof(DataTraceRetAsnActivityListQueryer))]
    public class DataTraceRetAsnActivity : DataSyncPush.Core.DataTracePushActivity
    {
        /// <summary>
        /// 实体类型名
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceRetAsn).FullName;

        /// <summary>
        /// 工程名
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceRetAsn).GetQualifiedName();

        /// <summary>
        /// 是否是列表视图
        /// </summary>
        [ActivityInput(Label = "列表视图", Order = -1, DefaultValue = true, UIHint = "checkbox")]
        public override bool isListView { get; set; } = true;

        /// <summary>
        /// 数据同步轮询完成
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override bool IsDataSyncFinished(Elsa.Services.Models.ActivityExecutionContext context)
        {
            // The trace main data id comes from the workflow's DataTraceVariable; without it there
            // is nothing to check, so the activity reports not finished instead of failing.
            var variable = context.GetCyvivoVariable<Activities.Core.DataTraceVariable>();
            double? traceMainDataId = variable.TraceMainDataId;
            if (traceMainDataId == null)
                return false;

            // The trace main data context is a dictionary that must hold a WorkOrderId entry; a
            // missing entry stops the check with a ValidationException rather than returning
            // false.
            var dict = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext(traceMainDataId.Value);
            // TryGetValue leaves rowmaterial null when the key is absent, and a key present with a
            // null value also reaches the throw below.
            dict.TryGetValue("WorkOrderId", out var rowmaterial);
            if (rowmaterial == null)
                throw new ValidationException("获取工单ID失败".L10N());
            var workOrderId = Convert.ToDouble(rowmaterial);

            // The result of IsSyncFinished for this work order and trace is returned unchanged as
            // the finished flag.
            bool rtn = AppRuntime.Service.Resolve<DataTracePreMaterialOrderController>().IsSyncFinished(workOrderId, traceMainDataId.Value);
            return rtn;
        }

    }
    #endregion
}
