/*
 * Models a first-inspection bill on top of BillBase. The constructor fixes the inspection type.
 * Factory, work order, workshop, line and work group are each held as a nullable double id, paired
 * with a reference entity registered against that id. The detail and attachment lists load lazily,
 * and the read-only view properties read names through those references. FirstInspBIllConfig swaps
 * the base required rules on item and inspection mode for its own localized messages. It maps the
 * bill to PQC_FIRST_INSP_BILL, leaving out JoinDisplayProcessNames, and adjusts several column
 * lengths and nullability settings.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Resources;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.Common;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// Besides the query criteria, configs and print type, EntityDataAuth filters bills by
    /// FactoryId against EmployeeEnterprise. DisplayMember makes the bill number its display text.
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(FirstInspBillCriteria))]
    [EntityWithConfig(typeof(NoConfig))]
    [EntityWithConfig(typeof(FirstInspValueConfig))]
    [DataAuth.EntityDataAuth(typeof(EmployeeEnterprise), nameof(FirstInspBill.FactoryId), true)]
    [Label("首检")]
    [Serializable]
    [BillPrintable(typeof(FirstInspBillPrintable))]
    [DisplayMember(nameof(No))]
    public class FirstInspBill : BillBase
    {
        public FirstInspBill() : base()
        {
            this.InspectionType = InspectionType.FirstInspection;
        }

        /// <summary>
        /// Stored as one plain string, and nothing in this class parses or checks its contents.
        /// </summary>
        [Label("工序ID集合")]
        public static readonly Property<string> ProcessIdsProperty = P<FirstInspBill>.Register(e => e.ProcessIds);

        public string ProcessIds
        {
            get { return GetProperty(ProcessIdsProperty); }
            set { SetProperty(ProcessIdsProperty, value); }
        }

        /// <summary>
        /// The CLR type is double?, so an unset factory stays null, and the Required attribute is
        /// what rejects it.
        /// </summary>
        [Required]
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<FirstInspBill>.RegisterRefId(e => e.FactoryId);

        public double? FactoryId
        {
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// Registered against FactoryIdProperty, which pairs the loaded Enterprise with the stored
        /// id above. WorkOrder, WorkShop, Line and WorkGroup follow the same id-plus-reference
        /// pattern.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<FirstInspBill>.RegisterRef(e => e.Factory, FactoryIdProperty);

        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        [Label("工序")]
        public static readonly Property<string> JoinDisplayProcessNamesProperty = P<FirstInspBill>.Register(e => e.JoinDisplayProcessNames);

        public string JoinDisplayProcessNames
        {
            get { return GetProperty(JoinDisplayProcessNamesProperty); }
            set { SetProperty(JoinDisplayProcessNamesProperty, value); }
        }

        [Required]
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<FirstInspBill>.RegisterRefId(e => e.WorkOrderId);

        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<FirstInspBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Base-class code that works on BillDetails gets the FirstInspBillDetail list here, so
        /// both names refer to the same lazily loaded collection.
        /// </summary>
        public override EntityList BillDetails => FirstInspBillDetailList;

        [Required]
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<FirstInspBill>.RegisterRefId(e => e.WorkShopId);

        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkShop> WorkShopProperty = P<FirstInspBill>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);

        public WorkShop WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        [Required]
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty = P<FirstInspBill>.RegisterRefId(e => e.LineId);

        public double? LineId
        {
            get { return GetRefNullableId(LineIdProperty); }
            set { SetRefNullableId(LineIdProperty, value); }
        }

        /// <summary>
        /// The namespace is written out partly here because the type sits under
        /// Resources.WipResources.
        /// </summary>
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> LineProperty = P<FirstInspBill>.RegisterRef(e => e.Line, LineIdProperty);

        public Resources.WipResources.WipResource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }

        /// <summary>
        /// Unlike factory, work order, workshop and line, the work group carries no Required
        /// attribute and may stay null.
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<FirstInspBill>.RegisterRefId(e => e.WorkGroupId);

        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<FirstInspBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);

        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        [Label("检验明细")]
        public static readonly ListProperty<EntityList<FirstInspBillDetail>> FirstInspBillDetailListProperty = P<FirstInspBill>.RegisterList(e => e.FirstInspBillDetailList);

        /// <summary>
        /// There is no setter, so callers change the details by adding to or removing from the list
        /// returned here.
        /// </summary>
        public EntityList<FirstInspBillDetail> FirstInspBillDetailList
        {
            get { return GetLazyList(FirstInspBillDetailListProperty); }
        }

        [Label("附件清单")]
        public static readonly ListProperty<EntityList<FirstInspBillAttachment>> FirstInspBillAttachmentListProperty = P<FirstInspBill>.RegisterList(e => e.FirstInspBillAttachmentList);

        public EntityList<FirstInspBillAttachment> FirstInspBillAttachmentList
        {
            get { return GetLazyList(FirstInspBillAttachmentListProperty); }
        }

        /// <summary>
        /// Always returns 0 for this bill type, whatever data the bill holds.
        /// </summary>
        public override double ContextSourceId
        {
            get
            {
                return 0;
            }
        }

        [Label("首检条码")]
        public static readonly Property<string> FirstInspBillBarcodesProperty = P<FirstInspBill>.Register(e => e.FirstInspBillBarcodes);

        public string FirstInspBillBarcodes
        {
            get { return GetProperty(FirstInspBillBarcodesProperty); }
            set { SetProperty(FirstInspBillBarcodesProperty, value); }
        }

        /// <summary>
        /// This is a plain value property, not a registered reference, so no entity can be
        /// navigated to from this id.
        /// </summary>
        [Label("报检ID")]
        public static readonly Property<double?> InspLogIdProperty = P<FirstInspBill>.Register(e => e.InspLogId);

        public double? InspLogId
        {
            get { return GetProperty(InspLogIdProperty); }
            set { SetProperty(InspLogIdProperty, value); }
        }

        [Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty = P<FirstInspBill>.Register(e => e.ReceiveRecordNo);

        public string ReceiveRecordNo
        {
            get { return GetProperty(ReceiveRecordNoProperty); }
            set { SetProperty(ReceiveRecordNoProperty, value); }
        }

        /// <summary>
        /// 工单编号
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrderNoProperty = P<FirstInspBill>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);

        /// <summary>
        /// Read-only because its value is registered as a view over WorkOrder.No. The other name
        /// properties below read WorkShop, Line, WorkGroup and InspectionMode names the same way.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// 车间名称
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = P<FirstInspBill>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);

        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }

        /// <summary>
        /// 产线名称
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> LineNameProperty = P<FirstInspBill>.RegisterView(e => e.LineName, p => p.Line.Name);

        public string LineName
        {
            get { return GetProperty(LineNameProperty); }
        }

        /// <summary>
        /// 班组名称
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> WorkGroupNameProperty = P<FirstInspBill>.RegisterView(e => e.WorkGroupName, p => p.WorkGroup.Name);

        public string WorkGroupName
        {
            get { return GetProperty(WorkGroupNameProperty); }
        }

        /// <summary>
        /// 检验方式名称
        /// </summary>
        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty = P<FirstInspBill>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);

        /// <summary>
        /// InspectionMode is declared on the base bill type, not in this class.
        /// </summary>
        public string InspectionModeName
        {
            get { return GetProperty(InspectionModeNameProperty); }
        }

    }

    class FirstInspBIllConfig : EntityConfig<FirstInspBill>
    {
        /// <summary>
        /// Clearing first drops whatever rules were already declared for ItemId and
        /// InspectionModeId. Each then gets a RequiredRule with its own localized message.
        /// base.AddValidations runs last, so any rules it declares are added after the clears and
        /// are not removed by them.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.ClearRules(BillBase.ItemIdProperty);

            rules.ClearRules(BillBase.InspectionModeIdProperty);

            // Builds the message lazily through L10N, so it is localized when a validation failure
            // is reported.
            rules.AddRule(BillBase.ItemIdProperty, new Domain.Validation.RequiredRule
            {
                MessageBuilder = e => "产品编码不能为空".L10N()
            });

            rules.AddRule(BillBase.InspectionModeIdProperty, new Domain.Validation.RequiredRule
            {
                MessageBuilder = e => "检验方式不能为空".L10N()
            });

            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            // Every registered property becomes a column except JoinDisplayProcessNames, which
            // stays unmapped.
            Meta.MapTable("PQC_FIRST_INSP_BILL").MapAllPropertiesExcept(FirstInspBill.JoinDisplayProcessNamesProperty);

            // Memo and barcodes get 2000 characters and BatchNo gets 3000, larger than whatever
            // default the mapping would otherwise apply.
            Meta.Property(BillBase.MemoProperty).ColumnMeta.HasLength(2000);

            Meta.Property(FirstInspBill.FirstInspBillBarcodesProperty).ColumnMeta.HasLength(2000);

            Meta.Property(BillBase.BatchNoProperty).ColumnMeta.HasLength(3000);

            // Column-level nullability only. The constructor still sets FirstInspection on every
            // new instance.
            Meta.Property(BillCore.InspectionTypeProperty).ColumnMeta.IsRequired = false;

            // No foreign key is created and the column may be null, so the "product code required"
            // rule added in AddValidations is the only check that an item is set.
            Meta.Property(BillBase.ItemIdProperty).ColumnMeta.IgnoreFK().IsRequired = false;

            // The failed-list auditors display property gets no column and is not stored in this
            // table.
            Meta.Property(BillBase.FailedListAuditorsDisplayProperty).DontMapColumn();

            Meta.EnableInvOrg();

            Meta.EnablePhantoms();

            // Indexes CreateDate, a property inherited from DataEntity, on this table.
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }
}
