/*
 * Holds the filter values a user picks for querying shipping inspection bills and hands itself to
 * the controller that runs the query. Every value lives in a framework-registered managed
 * property, not in a field. Each reference filter is a pair: a nullable id property and an entity
 * property registered against that same id property. The constructor seeds both date ranges so a
 * new criteria object always starts with non-null ranges. Fetch resolves
 * ShippingInspBillController and passes this object and the current PagingInfo to
 * GetShippingInspBills, so how each filter narrows the result is decided there and not in this
 * class.
 */
using CYVIVO.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Items;
using System;
using System.Linq.Expressions;

namespace CYVIVO.OQC.ShippingInspBills
{
    [Serializable]
    [QueryEntity]
    [Label("成品检验查询实体")]
    [DisplayMember("No")]
    public partial class ShippingInspBillCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<ShippingInspBillCriteria>.Register<string>(e => e.No);

        /// <summary>
        /// 检验单号
        /// </summary>
        public string No
        {
            // Reads and writes go through NoProperty rather than a backing field, so the framework
            // sees every change and the value can be serialized with the criteria.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 报检单号
        /// </summary>
        [Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty = P<ShippingInspBillCriteria>.Register<string>(e => e.ReceiveRecordNo);
        /// <summary>
        /// 报检单号
        /// </summary>
        public string ReceiveRecordNo
        {
            // Same managed-property pattern as No; an unset value stays null until a caller
            // assigns it.
            get { return GetProperty(ReceiveRecordNoProperty); }
            set { SetProperty(ReceiveRecordNoProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> BatchNoProperty = P<ShippingInspBillCriteria>.Register<string>(e => e.BatchNo);

        /// <summary>
        /// 批次
        /// </summary>
        public string BatchNo
        {
            // Plain string filter; whether it is matched exactly or partially depends on the
            // controller, not on this accessor.
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 产品编码Id
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingInspBillCriteria>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 产品编码
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ShippingInspBillCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 产品编码Id
        /// </summary>
        public double? ItemId
        {
            // GetRefNullableId returns null when no item has been chosen. ItemProperty was
            // registered with ItemIdProperty as its key, so setting Item or ItemId updates the
            // same reference.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        public Item Item
        {
            // Reads the Item entity through ItemProperty, which is keyed on ItemIdProperty; code
            // that only needs the filter value can use ItemId instead.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WordOrderIdProperty = P<ShippingInspBillCriteria>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ShippingInspBillCriteria>.RegisterRef<WorkOrder>(e => e.WorkOrder, WordOrderIdProperty);

        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId
        {
            // The id property field is named WordOrderIdProperty but registers the WorkOrderId
            // expression; both WorkOrderId and WorkOrder go through it, so any rename must change
            // all three uses together.
            get { return GetRefNullableId(WordOrderIdProperty); }
            set { SetRefNullableId(WordOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // Backed by WorkOrderProperty, which shares WordOrderIdProperty with WorkOrderId, so
            // assigning a WorkOrder also sets WorkOrderId.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateRange> ProductDateProperty = P<ShippingInspBillCriteria>.Register<DateRange>(e => e.ProductDate);

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateRange ProductDate
        {
            // Holds a DateRange object (granularity plus range type) instead of a start and end
            // pair. Unless a caller replaces it, this is the instance the constructor created.
            get { return GetProperty(ProductDateProperty); }
            set { SetProperty(ProductDateProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<ShippingInspBillCriteria>.Register<InspectionStatus?>(e => e.InspectionStatus);

        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            // Declared as a nullable enum so "no status chosen" (null) is kept apart from every
            // real InspectionStatus value.
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<ShippingInspBillCriteria>.Register<InspectionResult?>(e => e.InspectionResult);

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // Nullable for the same reason as InspectionStatus: null means the result was not
            // chosen as a filter.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验员Id
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<ShippingInspBillCriteria>.RegisterRefId<double>(e => e.InspectorId);

        /// <summary>
        /// 检验员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<ShippingInspBillCriteria>.RegisterRef<Employee>(e => e.Inspector, InspectorIdProperty);

        /// <summary>
        /// 检验员Id
        /// </summary>
        public double? InspectorId
        {
            // Null when no inspector is chosen; InspectorProperty shares InspectorIdProperty, so
            // Inspector and InspectorId always name the same employee.
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 制单时间
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ShippingInspBillCriteria>.Register<DateRange>(e => e.CreateDate);

        /// <summary>
        /// 制单时间
        /// </summary>
        public DateRange CreateDate
        {
            // Seeded by the constructor with a day-granular Yesterday range, so a caller that
            // never touches it still sends that range to the controller.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingInspBillCriteria>.RegisterRefId<double>(e => e.CustomerId);

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingInspBillCriteria>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId
        {
            // Same id and entity pairing as the other references, keyed on CustomerIdProperty.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<ShippingInspBillCriteria>.RegisterRefId<double>(e => e.ResourceId);

        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<ShippingInspBillCriteria>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);

        /// <summary>
        /// 产线Id
        /// </summary>
        public double? ResourceId
        {
            // ResourceIdProperty is the shared key for ResourceId and Resource, whose entity type
            // is WipResource.
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 产线
        /// </summary>
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 车间Id
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ShippingInspBillCriteria>.RegisterRefId<double>(e => e.EnterpriseId);

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<ShippingInspBillCriteria>.RegisterRef<Enterprise>(e => e.Enterprise, EnterpriseIdProperty);

        /// <summary>
        /// 车间Id
        /// </summary>
        public double? EnterpriseId
        {
            // EnterpriseIdProperty is the shared key for EnterpriseId and the Enterprise entity.
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 是否合单
        /// </summary>
        [Label("是否合单")]
        public static readonly Property<bool?> IsMergeProperty = P<ShippingInspBillCriteria>.Register<bool?>(e => e.IsMerge);
        /// <summary>
        /// 是否合单
        /// </summary>
        public bool? IsMerge
        {
            // Three states: true, false, or null when this filter is left unset.
            get { return GetProperty(IsMergeProperty); }
            set { SetProperty(IsMergeProperty, value); }
        }

        /// <summary>
        /// 合单状态
        /// </summary>
        [Label("合单状态")]
        public static readonly Property<MergeState?> MergeStateProperty = P<ShippingInspBillCriteria>.Register<MergeState?>(e => e.MergeState);

        /// <summary>
        /// 合单状态
        /// </summary>
        public MergeState? MergeState
        {
            // Nullable enum; null leaves the merge state unset.
            get { return GetProperty(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }

        #endregion

        
        /// <summary>
        /// Sets default date ranges so every new criteria object starts with CreateDate and
        /// ProductDate already assigned.
        /// </summary>
        public ShippingInspBillCriteria()
        {
            // CreateDate defaults to day granularity with the Yesterday range type, so an
            // untouched query carries that range.
            this.CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.Yesterday
            };
            // Production date defaults to a day-granular range of type All, so a fresh query
            // matches every bill created yesterday whatever its production date.
            this.ProductDate = new DateRange()
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.All
            };
        }

        /// <summary>
        /// Called by the framework's query path; this class does no filtering itself and only
        /// forwards to the controller.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call. The criteria object
            // itself and the current PagingInfo are passed, and the EntityList the controller
            // returns is passed back unchanged.
            return AppRuntime.Service.Resolve<ShippingInspBillController>().GetShippingInspBills(this, PagingInfo);
        }
        
    }
}
