/*
 * Holds the search fields for querying outbound inspection bills and hands itself to a controller
 * to run the query. Each field is a static managed property registered through
 * P<OutboundBillCriteria>.Register, and its CLR property only reads and writes through GetProperty
 * and SetProperty, so the base class owns the stored state. The glue line and inspector filters
 * each pair a nullable id property with a reference entity property registered against that id.
 * Fetch resolves OutboundBillController from AppRuntime.Service and passes this object to
 * QueryData, so the fields set at that moment make up the query.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.QMS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;

namespace CYVIVO.OQC.OutboundBills
{
    /// <summary>
    /// 出库检验查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("出库检验查询实体")]
    public class OutboundBillCriteria : Criteria
    {
        /// <summary>
        /// 检验单号
        /// </summary>
        [Required]
        [Label("检验单号")]
        public static readonly Property<string> OutboundNoProperty = P<OutboundBillCriteria>.Register(e => e.OutboundNo);
        /// <summary>
        /// The value lives in the base class's property store under OutboundNoProperty rather than
        /// in a backing field, so the getter and setter must name the same registered property;
        /// every other field here follows this pattern.
        /// </summary>
        public string OutboundNo
        {
            get { return GetProperty<string>(OutboundNoProperty); }
            set { SetProperty(OutboundNoProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Required]
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<OutboundBillCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// ContractNo and OutboundNo are the only fields marked Required; the remaining fields
        /// carry only a Label.
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty<string>(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<OutboundBillCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty<string>(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<OutboundBillCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty<string>(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<OutboundBillInspectionType?> OutboundBillInspectionTypeProperty = P<OutboundBillCriteria>.Register(e => e.OutboundBillInspectionType);
        /// <summary>
        /// Because the type is nullable, the criteria can hold no inspection type at all, instead
        /// of defaulting to the enum's zero member as a plain enum would.
        /// </summary>
        public OutboundBillInspectionType? OutboundBillInspectionType
        {
            get { return GetProperty<OutboundBillInspectionType?>(OutboundBillInspectionTypeProperty); }
            set { SetProperty(OutboundBillInspectionTypeProperty, value); }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OutboundBillCriteria>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty<string>(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }


        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<OutboundBillCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 背胶线
        /// </summary>
        [Label("背胶线")]
        public static readonly IRefIdProperty GlueLineIdProperty = P<OutboundBillCriteria>.RegisterRefId<double>(e => e.GlueLineId);
        /// <summary>
        /// The id is registered as double and comes back from GetRefNullableId as an object, so the
        /// getter casts it to double?, which turns a null result into null where a cast to plain
        /// double would throw.
        /// </summary>
        public double? GlueLineId
        {
            get { return (double?)GetRefNullableId(GlueLineIdProperty); }
            set { SetRefNullableId(GlueLineIdProperty, value); }
        }
        /// <summary>
        /// Registering GlueLineProperty with GlueLineIdProperty ties the WipResource entity to that
        /// id, so GlueLine and GlueLineId describe one reference. Static initializers run in
        /// textual order, so the id property must be declared above this line or it would still be
        /// null here.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> GlueLineProperty = P<OutboundBillCriteria>.RegisterRef(e => e.GlueLine, GlueLineIdProperty);
        public WipResource GlueLine
        {
            get { return GetRefEntity(GlueLineProperty); }
            set { SetRefEntity(GlueLineProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorsIdProperty = P<OutboundBillCriteria>.RegisterRefId<double>(e => e.InspectorsId);
        public double? InspectorsId
        {
            get { return (double?)GetRefNullableId(InspectorsIdProperty); }
            set { SetRefNullableId(InspectorsIdProperty, value); }
        }
        /// <summary>
        /// Inspectors is paired with InspectorsId in the same way as the glue line, and the same
        /// declaration order is needed.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorsProperty = P<OutboundBillCriteria>.RegisterRef(e => e.Inspectors, InspectorsIdProperty);
        public Employee Inspectors
        {
            get { return GetRefEntity(InspectorsProperty); }
            set { SetRefEntity(InspectorsProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<OutboundBillCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// The date filters are DateRange values rather than single dates, so creation time and
        /// inspection time are each given as a span.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty<DateRange>(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> InspectionDateProperty = P<OutboundBillCriteria>.Register(e => e.InspectionDate);
        public DateRange InspectionDate
        {
            get { return GetProperty<DateRange>(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<OutboundBillCriteria>.Register(e => e.InspectionStatus);
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty<InspectionStatus?>(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from the service container each time Fetch runs and receives
        /// this criteria object, so it reads the current field values; the EntityList returned is
        /// whatever QueryData produces.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OutboundBillController>().QueryData(this);
        }
    }
}
