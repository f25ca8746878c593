/*
 * Carries the filters for searching patrol inspection bills: bill number, work order, workshop,
 * line, product, status, result, inspector and a creation-date range. The constructor defaults
 * that range to the current month. Fetch passes the whole criteria object with its PagingInfo to
 * PatrolInspBillController.GetPatrolInspBills, which returns the list. PatrolInspBill names this
 * type in its ConditionQueryType attribute, which ties the bill's queries to these fields.
 */
namespace CYVIVO.PQC.PatrolInspBills
{
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ObjectModel;
    using CYVIVO.QMS.Resources;
    using CYVIVO.QMS.WorkOrders;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Resources.WipResources;
    using System;
    using QC = CYVIVO.QMS.Common;

    /// <summary>
    /// Marked as a query entity, so its properties act as filter values rather than stored columns.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("巡检查询实体")]
    [DisplayMember("No")]
    public class PatrolInspBillCriteria : Criteria
    {
        /// <summary>
        /// Every new criteria starts with a non-null CreateDate, so Fetch does not hand the
        /// controller a missing range unless a caller clears it.
        /// </summary>
        public PatrolInspBillCriteria()
        {
            CreateDate = new DateRange();
            CreateDate.DateTimePart = DateTimePart.Year;
            CreateDate.DateRangeType = DateRangeType.ThisMonth;
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<PatrolInspBillCriteria>.Register<string>(e1 => e1.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WordOrderIdProperty = P<PatrolInspBillCriteria>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Association);
        /// <summary>
        /// WorkOrderId reads and writes through WordOrderIdProperty, the field as registered, and
        /// WorkOrderProperty below is bound to that same field.
        /// </summary>
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WordOrderIdProperty); }
            set { SetRefNullableId(WordOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<PatrolInspBillCriteria>.RegisterRef<WorkOrder>(e => e.WorkOrder, WordOrderIdProperty);
        /// <summary>
        /// Navigation to the QMS WorkOrder, resolved from WorkOrderId; every reference in this
        /// class uses ReferenceType.Association.
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<PatrolInspBillCriteria>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Association);
        /// <summary>
        /// Labelled as workshop; the id resolves to a WorkShop even though the property is called
        /// Enterprise.
        /// </summary>
        public double? EnterpriseId
        {
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 车间 导航属性
        /// </summary>
        public static readonly RefEntityProperty<WorkShop> EnterpriseProperty = P<PatrolInspBillCriteria>.RegisterRef<WorkShop>(e => e.Enterprise, EnterpriseIdProperty);
        public WorkShop Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<PatrolInspBillCriteria>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Association);
        /// <summary>
        /// Labelled as line; resolves to a WipResource, the same type PatrolInspBill.Line uses.
        /// </summary>
        public double? ResourceId
        {
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 生产资源 导航属性
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<PatrolInspBillCriteria>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<PatrolInspBillCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);
        /// <summary>
        /// Labelled as product code; the id resolves to an Item.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码 导航属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PatrolInspBillCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<QC.InspectionStatus?> InspectionStatusProperty = P<PatrolInspBillCriteria>.Register<QC.InspectionStatus?>(e => e.InspectionStatus);
        /// <summary>
        /// Nullable enum from QMS.Common; null means no value was chosen, and GetPatrolInspBills
        /// decides how that is handled.
        /// </summary>
        public QC.InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PatrolInspBillCriteria>.Register<InspectionResult?>(e => e.InspectionResult);
        /// <summary>
        /// Same nullable pattern, for the InspectionResult enum that the bills carry.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<PatrolInspBillCriteria>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Association);
        /// <summary>
        /// The inspector id resolves to an Employee.
        /// </summary>
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// 检验员 导航属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<PatrolInspBillCriteria>.RegisterRef<Employee>(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PatrolInspBillCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// A DateRange object rather than two separate dates; assigning null discards the month
        /// default set in the constructor.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Overrides Criteria.Fetch, so whatever runs this query receives the controller's list as
        /// it is.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves PatrolInspBillController from AppRuntime.Service on each call and passes
            // this criteria and PagingInfo unchanged; the controller does the filtering and
            // paging.
            return AppRuntime.Service.Resolve<PatrolInspBillController>().GetPatrolInspBills(this, PagingInfo);
        }
    }
}
