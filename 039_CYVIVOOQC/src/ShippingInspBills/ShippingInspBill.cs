/*
 * Defines the shipping inspection bill, a root entity built on BillBase whose constructor fixes
 * the inspection type. It links a work order, customer, workshop, production line, factory and
 * work group, and holds detail, attachment and child-bill lists. Each reference pairs a nullable
 * double id with an entity that is resolved from that id. Read-only view properties pull numbers
 * and names through those references. ShippingInspBillConfig maps the entity to one table, adjusts
 * column lengths, foreign keys and indexes, and replaces the inherited required rules for item and
 * inspection mode with localized messages before the base validations run.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Customers.Algorithms;
using CYVIVO.Core.Inspections;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.Items.Barcodes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.Resources;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// The class attributes attach the query criteria type, the numbering, value, failed-item
    /// warning and recurring-inspection batch configs, and the printable layout. Data authorization
    /// is tied to the FactoryId column through EmployeeEnterprise.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ShippingInspBillCriteria))]
    [EntityWithConfig(typeof(NoConfig))]
    [EntityWithConfig(typeof(ValueConfig))]
    [EntityWithConfig(typeof(FailedItemWarningConfig))]
    [EntityWithConfig(typeof(RecurInspFailedItemInspectionBatchConfig))]
    [BillPrintable(typeof(ShippingInspBillPrintable))]
    [EntityDataAuth(typeof(EmployeeEnterprise), "FactoryId", true)]
    [Label("成品检验")]
    [DisplayMember("No")]
    public class ShippingInspBill : BillBase, IItemCodeSegment, ICusomterCodeSegment
    {
        /// <summary>
        /// Every instance gets this inspection type, including bills created as children in
        /// ShipInspChildBillList, because they are the same class.
        /// </summary>
        public ShippingInspBill()
        {
            base.InspectionType = InspectionType.ShippingBill;
        }

        #region Property
        /// <summary>
        /// Required means the bill fails validation without a production date.
        /// DateTimePart.OnlyDate limits the value to its date part.
        /// </summary>
        [Required]
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductDateProperty = P<ShippingInspBill>.Register(e => e.ProductDate,
            new PropertyMetadata<DateTime?>()
            {
                DateTimePart = DateTimePart.OnlyDate,
            });

        [Label("生产日期")]
        public DateTime? ProductDate
        {
            get { return GetProperty(ProductDateProperty); }
            set { SetProperty(ProductDateProperty, value); }
        }

        /// <summary>
        /// Reference ids are nullable doubles registered as lookups. A null id means no work group
        /// is linked. WorkGroupProperty below resolves the entity from this id.
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Lookup);

        [Label("班组")]
        public double? WorkGroupId
        {
            // GetRefNullableId is cast to double? so that an unset reference reads as null rather
            // than a number.
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<ShippingInspBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// The customer is optional, but its id also feeds ContextSourceId and its code feeds
        /// GetCustomerCode.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Lookup);

        [Label("客户")]
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingInspBill>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// Work order, workshop, production line and factory carry Required, while work group and
        /// customer do not.
        /// </summary>
        [Label("工单")]
        [Required]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Lookup);

        [Label("工单")]
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ShippingInspBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }



        /// <summary>
        /// The workshop reference is typed as WorkShop, but its id and property names use
        /// Enterprise.
        /// </summary>
        [Label("车间")]
        [Required]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Lookup);

        [Label("车间")]
        public double? EnterpriseId
        {
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkShop> EnterpriseProperty = P<ShippingInspBill>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public WorkShop Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        [Label("产线")]
        [Required]
        public static readonly IRefIdProperty ResourceIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Lookup);

        [Label("产线")]
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<ShippingInspBill>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// InspLogId is a plain stored value, not a registered reference, so no entity is loaded
        /// from it.
        /// </summary>
        [Label("报检日志ID")]
        public static readonly Property<double?> InspLogIdProperty = P<ShippingInspBill>.Register(e => e.InspLogId);

        [Label("报检日志ID")]
        public double? InspLogId
        {
            get { return GetProperty(InspLogIdProperty); }
            set { SetProperty(InspLogIdProperty, value); }
        }

        /// <summary>
        /// The configuration widens this column to 3000 characters.
        /// </summary>
        [Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty = P<ShippingInspBill>.Register(e => e.ReceiveRecordNo);

        [Label("报检单号")]
        public string ReceiveRecordNo
        {
            get { return GetProperty(ReceiveRecordNoProperty); }
            set { SetProperty(ReceiveRecordNoProperty, value); }
        }

        /// <summary>
        /// FactoryId is the column named in the class-level data authorization attribute, so it
        /// must be filled for that scoping to apply.
        /// </summary>
        [Label("工厂")]
        [Required]
        public static readonly IRefIdProperty FactoryIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Lookup);

        [Label("工厂")]
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<ShippingInspBill>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// Lists registered with RegisterList are read through GetLazyList, so they are fetched on
        /// first access and have no setter.
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<ShippingInspBillDetail>> DetailListProperty
            = P<ShippingInspBill>.RegisterList(e => e.DetailList);
        public EntityList<ShippingInspBillDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }

        [Label("附件清单")]
        public static readonly ListProperty<EntityList<ShippingInspBillAttachment>> AttachmentListProperty = P<ShippingInspBill>.RegisterList(e => e.AttachmentList);
        public EntityList<ShippingInspBillAttachment> AttachmentList
        {
            get { return GetLazyList(AttachmentListProperty); }
        }

        /// <summary>
        /// Child bills are the same entity type and point back to their master through
        /// MasterBillId.
        /// </summary>
        [Label("子单据列表")]
        public static readonly ListProperty<EntityList<ShippingInspBill>> ShipInspChildBillListProperty
            = P<ShippingInspBill>.RegisterList(e => e.ShipInspChildBillList);
        public EntityList<ShippingInspBill> ShipInspChildBillList
        {
            get { return GetLazyList(ShipInspChildBillListProperty); }
        }

        /// <summary>
        /// ReferenceType.Parent makes this the owning link for ShipInspChildBillList. The
        /// configuration drops its foreign key and requirement, so a top-level bill keeps this id
        /// null.
        /// </summary>
        [Label("子单据列表")]
        public static readonly IRefIdProperty MasterBillIdProperty = P<ShippingInspBill>.RegisterRefId<double>(e => e.MasterBillId, ReferenceType.Parent);

        [Label("子单据列表")]
        public double? MasterBillId
        {
            get { return (double?)GetRefNullableId(MasterBillIdProperty); }
            set { SetRefNullableId(MasterBillIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingInspBill> MasterBillProperty = P<ShippingInspBill>.RegisterRef(e => e.MasterBill, MasterBillIdProperty);
        public ShippingInspBill MasterBill
        {
            get { return GetRefEntity(MasterBillProperty); }
            set { SetRefEntity(MasterBillProperty, value); }
        }

        /// <summary>
        /// View properties are read-only values taken through a reference path. This one reads
        /// WorkOrder.No, so it has no setter and changes only when the work order reference
        /// changes.
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrderNoProperty = P<ShippingInspBill>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        [Label("工单")]
        public string WorkOrderNo { get { return GetProperty(WorkOrderNoProperty); } }

        [Label("产线")]
        public static readonly Property<string> WipResourceNameProperty = P<ShippingInspBill>.RegisterView(e => e.WipResourceName, p => p.Resource.Name);
        [Label("产线")]
        public string WipResourceName { get { return GetProperty(WipResourceNameProperty); } }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingInspBill>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        [Label("客户名称")]
        public string CustomerName { get { return GetProperty(CustomerNameProperty); } }

        [Label("车间名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<ShippingInspBill>.RegisterView(e => e.EnterpriseName, p => p.Enterprise.Name);
        [Label("车间名称")]
        public string EnterpriseName { get { return GetProperty(EnterpriseNameProperty); } }

        /// <summary>
        /// InspectionMode is inherited from BillBase and is not declared in this class.
        /// </summary>
        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty = P<ShippingInspBill>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);
        [Label("检验方式")]
        public string InspectionModeName { get { return GetProperty(InspectionModeNameProperty); } }

        [Label("班组")]
        public static readonly Property<string> WorkGroupNameProperty = P<ShippingInspBill>.RegisterView(e => e.WorkGroupName, p => p.WorkGroup.Name);
        [Label("班组")]
        public string WorkGroupName { get { return GetProperty(WorkGroupNameProperty); } }
        #endregion

        /// <summary>
        /// Exposes DetailList through the base-class member, so BillBase code can work on the
        /// details without knowing their type.
        /// </summary>
        public override EntityList BillDetails
        {
            get
            {
                return DetailList;
            }
        }

        /// <summary>
        /// Falls back to 0 when no customer is set. For example, CustomerId 42 gives 42, and a null
        /// CustomerId gives 0.
        /// </summary>
        public override double ContextSourceId
        {
            get
            {
                return this.CustomerId.HasValue ? this.CustomerId.Value : 0;
            }
        }

        /// <summary>
        /// Item is inherited. The null-conditional chain returns null instead of throwing when no
        /// item is linked.
        /// </summary>
        public string GetItemCodeSegment()
        {
            return this?.Item?.Code;
        }

        /// <summary>
        /// Returns null when no customer is linked.
        /// </summary>
        public string GetCustomerCode()
        {
            return Customer?.Code;
        }
    }

    class ShippingInspBillConfig : EntityConfig<ShippingInspBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a column of this table. The lines
            // that follow then override single columns.
            var tableMeta = this.Meta.MapTable("OQC_SHIP_INSP_BILL");
            tableMeta.MapAllProperties();
            // Without a foreign key and with the requirement lifted, master bills can be saved
            // with no parent while child bills still store their master's id.
            this.Meta.Property(ShippingInspBill.MasterBillIdProperty).ColumnMeta.IgnoreFK(); ;
            this.Meta.Property(ShippingInspBill.MasterBillIdProperty).ColumnMeta.IsRequired = false;
            // The memo column is set to 2000 characters. The batch number and receive record
            // number columns are set to 3000.
            this.Meta.Property(ShippingInspBill.MemoProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(ShippingInspBill.BatchNoProperty).ColumnMeta.HasLength(3000);
            this.Meta.Property(ShippingInspBill.ReceiveRecordNoProperty).ColumnMeta.HasLength(3000);
            // This display property is not stored in any column.
            this.Meta.Property(ShippingInspBill.FailedListAuditorsDisplayProperty).ColumnMeta.DontMapColumn();

            this.Meta.EnablePhantoms();
            // Creation date is indexed.
            this.Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The existing rules for item and inspection mode are cleared first, so the required
            // rules added next are the only ones declared for them at this point.
            rules.ClearRules(BillBase.ItemIdProperty);
            rules.ClearRules(BillBase.InspectionModeIdProperty);
            rules.AddRule(BillBase.ItemIdProperty, new RequiredRule() { MessageBuilder = (e) => "产品不能为空".L10N() });
            rules.AddRule(BillBase.InspectionModeIdProperty, new RequiredRule() { MessageBuilder = (e) => "检验方式不能为空".L10N() });
            // The base validations are declared after the custom rules.
            base.AddValidations(rules);
        }
    }
}
