/*
 * Defines the process sampling inspection bill, a BillBase root entity tagged with
 * InspectionType.Sampl. It holds references to the process, work order, workshop, line, station,
 * work group and factory, two flags, and child lists of details and attachments. Read-only view
 * properties pull names through reference chains such as WorkOrder.Customer.Name.
 * SamplingInspBillConfig replaces the item and inspection-mode rules with required rules and maps
 * the bill to PQC_SAMPL_INSP_BILL. The attachment child type gets its own repository on
 * PqcEntityDataProvider and a discriminator value in its config.
 */
using CYVIVO.ObjectModel;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
namespace CYVIVO.PQC.SamplingInspBills
{
    using System;
    using CYVIVO.MetaModel;
    using CYVIVO.Domain;
    using System.Linq.Expressions;
    using CYVIVO.QMS.Common;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Resources.Enterprises;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.Services;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Tech.Stations;
    using CYVIVO.QMS.WorkOrders;
    using CYVIVO.QMS.Resources;
    using CYVIVO.Items;
    using CYVIVO.Common.Attachments;
    using CYVIVO.Domain.Validation;
    using CYVIVO.DataAuth;
    using CYVIVO.Common.Prints;
    using CYVIVO.Common.Configs;
    using CYVIVO.PQC.PatrolInspBills;
    using CYVIVO.PQC.FirstInspBills;
    using CYVIVO.Core.Inspections;
    using CYVIVO.PQC.Configs;

    //根实体
    /// <summary>
    /// 过程抽检
    /// </summary>
    ///
    [Serializable]
    [RootEntity]
    [Label("过程抽检")]
    [DisplayMember(nameof(BillBase.No))]
    [ConditionQueryType(typeof(SamplingInspBillCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(SamplingInspNeedSignConfig))]
    [EntityWithConfig(typeof(SamplingInspIsShowFillCommandConfig))]
    [EntityWithConfig(typeof(SamplingInspValueConfig))]
    [EntityWithConfig(typeof(DataTraceSampEquipConfig))]
    [BillPrintable(typeof(SamplingInspBillPrintable))]
    [EntityDataAuthAttribute(typeof(EmployeeEnterprise), "FactoryId", true)]
    public class SamplingInspBill : BillBase
    {
        /// <summary>
        /// Every new bill is stamped with InspectionType.Sampl, and Module uses the integer value
        /// of this same enum member as the key for SamplingInspFailedAuditData.
        /// </summary>
        public SamplingInspBill()
        {
            InspectionType = InspectionType.Sampl;
        }
            #region 属性

        /// <summary>
        /// Each reference below follows this pair: a nullable double id property and a
        /// RefEntityProperty registered against that id. Their getters and setters go through
        /// GetRefNullableId/SetRefNullableId and GetRefEntity/SetRefEntity.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// Typed double? so a bill without a process reads null rather than 0.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SamplingInspBill>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Required]
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// Like ProcessId this id is double?, but its property field carries [Required], as do
        /// those of workshop, line and factory; station and work group do not.
        /// </summary>
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<SamplingInspBill>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Required]
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkShop> WorkShopProperty = P<SamplingInspBill>.RegisterRef<WorkShop>(e => e.WorkShop, WorkShopIdProperty);
        public WorkShop WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [Required]
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.LineId);
        public double? LineId
        {
            get { return GetRefNullableId(LineIdProperty); }
            set { SetRefNullableId(LineIdProperty, value); }
        }
        /// <summary>
        /// Has a getter only; its value is read through the path Line.Name, so it follows whatever
        /// line the LineId reference points at.
        /// </summary>
        public static readonly Property<string> LineNameProperty =
            P<SamplingInspBill>.RegisterView(e => e.LineName, p => p.Line.Name);
        [Label("产线")]
        public string LineName
        {
            get { return GetProperty(LineNameProperty); }
        }
        public static readonly RefEntityProperty<WipResource> LineProperty = P<SamplingInspBill>.RegisterRef<WipResource>(e => e.Line, LineIdProperty);
        public WipResource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }


        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.StationId);
        public double? StationId
        {
            get { return GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> StationProperty = P<SamplingInspBill>.RegisterRef<Station>(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.WorkGroupId);
        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<SamplingInspBill>.RegisterRef<WorkGroup>(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Required]
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<SamplingInspBill>.RegisterRefId<double>(e => e.FactoryId);
        /// <summary>
        /// The EntityDataAuthAttribute on the class refers to this property by the string
        /// "FactoryId", together with EmployeeEnterprise, so renaming the property would break that
        /// link.
        /// </summary>
        public double? FactoryId
        {
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<SamplingInspBill>.RegisterRef<Enterprise>(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 是否成品检验
        /// </summary>
        [Label("是否成品检验")]
        public static readonly Property<bool> IsFinInspProperty = P<SamplingInspBill>.Register(c => c.IsFinInsp);
        public bool IsFinInsp
        {
            get { return GetProperty(IsFinInspProperty); }
            set { SetProperty(IsFinInspProperty, value); }
        }

        [Label("是否显示填充按钮")]
        public static readonly Property<bool> IsShowProperty = P<SamplingInspBill>.Register(c => c.IsShow);
        public bool IsShow
        {
            get { return GetProperty(IsShowProperty); }
            set { SetProperty(IsShowProperty, value); }
        }
        /// <summary>
        /// 单据明细
        /// </summary>
        [Label("单据明细")]
        public static readonly ListProperty<EntityList<SamplingInspBillDetail>> DetailListProperty = P<SamplingInspBill>.RegisterList((Expression<Func<SamplingInspBill, EntityList<SamplingInspBillDetail>>>)(e => e.DetailList));
        /// <summary>
        /// Getter only: the list object comes from GetLazyList, and it is the same list that
        /// BillDetails hands to the base class.
        /// </summary>
        public EntityList<SamplingInspBillDetail> DetailList { get { return GetLazyList(DetailListProperty); } }
        /// <summary>
        /// 附件清单
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<SamplingInspBillAttachment>> AttachmentListProperty = P<SamplingInspBill>.RegisterList((Expression<Func<SamplingInspBill, EntityList<SamplingInspBillAttachment>>>)(e => e.AttachmentList));
        /// <summary>
        /// Holds SamplingInspBillAttachment children, the Attachment&lt;SamplingInspBill&gt; type
        /// declared at the end of this file.
        /// </summary>
        public EntityList<SamplingInspBillAttachment> AttachmentList { get { return GetLazyList(AttachmentListProperty); } }


        /// <summary>
        /// The view path runs through two references, Item and then Model, and both come from the
        /// base class, since neither is declared here.
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelNameProperty =
            P<SamplingInspBill>.RegisterView(e => e.ProductModelName, p => p.Item.Model.Name);

        public string ProductModelName
        {
            get { return GetProperty(ProductModelNameProperty); }
        }

        /// <summary>
        /// Read through WorkOrder and then its Customer, so the name comes from the work order
        /// rather than from a field on the bill.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty =
            P<SamplingInspBill>.RegisterView(e => e.CustomerName, p => p.WorkOrder.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }


        /// <summary>
        /// InspectionMode is inherited; its id property is the one whose rules
        /// SamplingInspBillConfig replaces.
        /// </summary>
        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty =
            P<SamplingInspBill>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);
        public string InspectionModeName
        {
            get { return GetProperty(InspectionModeNameProperty); }
        }

        #endregion
        /// <summary>
        /// Meets the base contract by returning DetailList, so code working on BillBase sees this
        /// bill's detail rows.
        /// </summary>
        public override EntityList BillDetails
        {
            get
            {
                return DetailList;
            }
        }

        /// <summary>
        /// Returns 0 for every sampling bill, whatever the bill's state.
        /// </summary>
        public override double ContextSourceId
        {
            get
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// 过程抽检配置
    /// </summary>
    ///
    internal class SamplingInspBillConfig : EntityConfig<SamplingInspBill>
    {
        /// <summary>
        /// ClearRules is called on ItemIdProperty and InspectionModeIdProperty before a
        /// RequiredRule with a localized message is added to each, and base.AddValidations is left
        /// to the end.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.ClearRules(SamplingInspBill.ItemIdProperty);
            rules.ClearRules(SamplingInspBill.InspectionModeIdProperty);
            // The MessageBuilder ignores its entity argument and always yields the same text,
            // passed through L10N().
            rules.AddRule(SamplingInspBill.ItemIdProperty,
               new RequiredRule() { MessageBuilder = e => "产品编码不能为空".L10N() }
               );

            rules.AddRule(SamplingInspBill.InspectionModeIdProperty,
                new RequiredRule() { MessageBuilder = e => "检验方式不能为空".L10N() },
                null
                );


            base.AddValidations(rules);
        }
        /// <summary>
        /// Maps the bill to PQC_SAMPL_INSP_BILL, sets the memo column to 2000 and the batch-number
        /// column to 3000, keeps the failed-list auditors display property off the table and
        /// indexes the creation date.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties().MapTable("PQC_SAMPL_INSP_BILL");
            Meta.Property(BillBase.MemoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillBase.BatchNoProperty).ColumnMeta.HasLength(3000);
            // DontMapColumn leaves FailedListAuditorsDisplay on the entity with no column behind
            // it, so its value is not stored in the bill row.
            Meta.Property(BillBase.FailedListAuditorsDisplayProperty).DontMapColumn();
            Meta.EnablePhantoms();

            // CreateDate is declared on DataEntity, yet the index is requested here in this bill's
            // mapping.
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }


    /// <summary>
    /// A child attachment entity whose owner type is SamplingInspBill; its rows are displayed by
    /// their FileName.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Attachment.FileName))]
    [Label("PQC抽检附件")]
    public class SamplingInspBillAttachment : Attachment<SamplingInspBill> { }

    /// <summary>
    /// Binds the attachment repository to PqcEntityDataProvider, the same "QMS" connection setting
    /// that PqcEntityRepository uses.
    /// </summary>
    [DataProvider(typeof(PqcEntityDataProvider))]
    public class SamplingInspBillAttachmentRepository : AttachmentRepository<SamplingInspBillAttachment> {
    }

    internal class SamplingInspBillAttachmentConfig : AttachmentEntityConfig<SamplingInspBillAttachment>
    {
        /// <summary>
        /// Runs the base attachment mapping first and then enables a discriminator with the value
        /// PqcSampInspBill for this attachment type.
        /// </summary>
        protected override void ConfigMeta() {
            base.ConfigMeta();
            Meta.EnableDiscriminator("PqcSampInspBill");
        }
    }
}
