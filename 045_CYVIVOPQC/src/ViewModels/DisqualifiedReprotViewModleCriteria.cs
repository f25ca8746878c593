/*
 * Query criteria for the report of failed inspections. It collects the inspection number,
 * inspection type, work order, workshop, Line, product code, spec and model, process, inspection
 * item, issue type, inspector and an inspection date range. Fetch hands the whole object to
 * FinInspBillController.GetDisqualifiedReprotViewModle, so this class holds the filter values and
 * the controller builds the result list. Each reference field comes as a pair: a nullable id
 * property, and an entity property registered against that id. Workshop and Line are marked
 * required, and the other fields carry no required mark.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.Enums;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Resources;
using CYVIVO.Resources.WipResources;
using CYVIVO.PQC.InspectionIssue;

namespace CYVIVO.PQC.ViewModels
{
    [Serializable]
    [Label("不合格检验查询实体")]
    [QueryEntity]
    public class DisqualifiedReprotViewModleCriteria : Criteria
    {
        [Label("检验单")]
        public static readonly Property<string> InspNoProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.InspNo);
        public string InspNo
        {
            get { return GetProperty(InspNoProperty); }
            set { SetProperty(InspNoProperty, value); }
        }

        /// <summary>
        /// Nullable so the type can be left unset; when set it holds ProcessInspection (0) or
        /// ProductInspection (1).
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspTypeEnum?> InspTypeProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.InspType);
        public InspTypeEnum? InspType
        {
            get { return GetProperty(InspTypeProperty); }
            set { SetProperty(InspTypeProperty, value); }
        }

        [Label("工单")]
        public static readonly Property<string> WorkOrderProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.WorkOrder);
        public string WorkOrder
        {
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Marked required through the attribute; the id is stored as a nullable double, so an
        /// unset workshop reads as null until one is picked.
        /// </summary>
        [Required]
        [Label("生产车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<DisqualifiedReprotViewModleCriteria>.RegisterRefId<double>(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        /// <summary>
        /// Registered against WorkShopIdProperty, so the WorkShop entity and WorkShopId refer to
        /// the same workshop record.
        /// </summary>
        public static readonly RefEntityProperty<WorkShop> WorkShopProperty = P<DisqualifiedReprotViewModleCriteria>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public WorkShop WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// Required like the workshop; the label names a production department, while the
        /// referenced type is WipResource.
        /// </summary>
        [Required]
        [Label("生产部门")]
        public static readonly IRefIdProperty LineIdProperty = P<DisqualifiedReprotViewModleCriteria>.RegisterRefId<double>(e => e.LineId);
        public double? LineId
        {
            get { return (double?)GetRefNullableId(LineIdProperty); }
            set { SetRefNullableId(LineIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the Line reference, paired with LineIdProperty in the same way as
        /// WorkShop.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = P<DisqualifiedReprotViewModleCriteria>.RegisterRef(e => e.Line, LineIdProperty);
        public WipResource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }

        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("产品规格")]
        public static readonly Property<string> ProductSpecProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.ProductSpec);
        public string ProductSpec
        {
            get { return GetProperty(ProductSpecProperty); }
            set { SetProperty(ProductSpecProperty, value); }
        }

        [Label("产品机型")]
        public static readonly Property<string> ProductModelProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }

        [Label("工序")]
        public static readonly Property<string> ProcessProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.Process);
        public string Process
        {
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        [Label("检验项目")]
        public static readonly Property<string> InspectionItemProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.InspectionItem);
        public string InspectionItem
        {
            get { return GetProperty(InspectionItemProperty); }
            set { SetProperty(InspectionItemProperty, value); }
        }

        /// <summary>
        /// Optional reference to an InspectionIssueType row by its id, stored as a nullable double
        /// like the other reference ids.
        /// </summary>
        [Label("检验问题类型")]
        public static readonly IRefIdProperty IssueTypeIdProperty = P<DisqualifiedReprotViewModleCriteria>.RegisterRefId<double>(e => e.IssueTypeId);
        public double? IssueTypeId
        {
            get { return (double?)GetRefNullableId(IssueTypeIdProperty); }
            set { SetRefNullableId(IssueTypeIdProperty, value); }
        }
        /// <summary>
        /// Paired with IssueTypeIdProperty, this gives access to the InspectionIssueType row with
        /// its code, name and description.
        /// </summary>
        public static readonly RefEntityProperty<InspectionIssueType> IssueTypeProperty = P<DisqualifiedReprotViewModleCriteria>.RegisterRef(e => e.IssueType, IssueTypeIdProperty);
        public InspectionIssueType IssueType
        {
            get { return GetRefEntity(IssueTypeProperty); }
            set { SetRefEntity(IssueTypeProperty, value); }
        }

        [Label("检验人")]
        public static readonly Property<string> InspectorProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.Inspector);
        public string Inspector
        {
            get { return GetProperty(InspectorProperty); }
            set { SetProperty(InspectorProperty, value); }
        }

        /// <summary>
        /// Holds a DateRange value rather than a single date.
        /// </summary>
        [Label("检验日期")]
        public static readonly Property<DateRange> InspectionDateProperty = P<DisqualifiedReprotViewModleCriteria>.Register(e => e.InspectionDate);
        public DateRange InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// Resolves FinInspBillController from the runtime service container on each fetch and
        /// passes this criteria object as the only argument.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CYVIVO.PQC.FinInspBills.FinInspBillController>().GetDisqualifiedReprotViewModle(this);
        }
    }
}
