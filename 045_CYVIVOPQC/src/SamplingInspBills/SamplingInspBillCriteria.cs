/*
 * Holds the search conditions for sampling inspection bills. Each public property is a getter and
 * setter over a registered static Property or IRefIdProperty field rather than a backing field.
 * Each reference filter is a pair: a nullable id, and the referenced entity registered against
 * that same id property. The constructor presets the creation date to the current month. Fetch
 * hands the whole object and its paging info to SamplingInspBillController.GetSamplingInspBills,
 * which builds the result list.
 */
using CYVIVO.Common;
using CYVIVO.Defects.Defects;
using CYVIVO.Domain;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;
using System.ComponentModel.DataAnnotations;
using AssociationAttribute = CYVIVO.Domain.AssociationAttribute;

namespace CYVIVO.PQC.SamplingInspBills
{
    /// <summary>
    /// Registered as a query entity with No as its display member, so the bill number is the text
    /// used when this criteria is displayed.
    /// </summary>
    [Serializable, QueryEntity, ObjectModel.Label("抽样检验查询实体"), ObjectModel.DisplayMember(nameof(No))]
    public class SamplingInspBillCriteria : Criteria
    {
        #region 构造函数
        /// <summary>
        /// Stores a new DateRange before any caller reads CreateDate, so a fresh criteria already
        /// holds a range object instead of whatever the property store would return by default.
        /// </summary>
        public SamplingInspBillCriteria()
        {
            CreateDate = new ObjectModel.DateRange();
            // End-of-day time part and a this-month range are the only preset conditions; no other
            // filter is assigned in the constructor.
            CreateDate.DateTimePart = ObjectModel.DateTimePart.EndOfDate;
            CreateDate.DateRangeType = ObjectModel.DateRangeType.ThisMonth;
        }
        #endregion

        #region No
        /// <summary>
        /// 检验单号
        /// </summary>
        [ObjectModel.Label("检验单号")]
        public static readonly Property<string> NoProperty
            = P<SamplingInspBillCriteria>.Register(e => e.No);
        /// <summary>
        /// The StringLength annotation limits a bill number entered as a filter to 20 characters.
        /// </summary>
        [StringLength(20)]
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion


        #region ReceiveRecordNo
        /// <summary>
        /// 报检单号
        /// </summary>
        [ObjectModel.Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty
            = P<SamplingInspBillCriteria>.Register(e => e.ReceiveRecordNo);
        /// <summary>
        /// The inspection request number filter carries the same 20-character limit as the bill
        /// number.
        /// </summary>
        [StringLength(20)]
        public string ReceiveRecordNo
        {
            set { SetProperty(ReceiveRecordNoProperty, value); }
            get { return GetProperty(ReceiveRecordNoProperty); }
        }
        #endregion

        #region WorkOrderId & WorkOrder
        /// <summary>
        /// 工单
        /// </summary>
        [ObjectModel.Label("工单")]
        public readonly static IRefIdProperty WordOrderIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.WorkOrderId, ReferenceType.Association);
        /// <summary>
        /// The id is nullable and marked Required = false with DataValidateIgnore, so a search can
        /// leave the work order unset without failing validation. The id property keeps the name
        /// WordOrderIdProperty, and WorkOrderProperty below is registered against it.
        /// </summary>
        [ObjectModel.Label("工单"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WordOrderIdProperty); }
            set { SetRefNullableId(WordOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.WorkOrder, WordOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // WorkOrderProperty was registered on WordOrderIdProperty, so this reads the entity
            // for whatever id WorkOrderId holds, and setting it goes through that same reference.
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        #region EmployeeResourceId & EmployeeResource
        /// <summary>
        /// 车间
        /// </summary>
        [ObjectModel.Label("车间")]
        public readonly static IRefIdProperty EmployeeResourceIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.EmployeeResourceId, ReferenceType.Association);
        /// <summary>
        /// Workshop filter stored as an EmployeeResource reference. Like the other optional
        /// reference filters, it is nullable and excluded from data validation.
        /// </summary>
        [ObjectModel.Label("车间"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? EmployeeResourceId
        {
            get { return GetRefNullableId(EmployeeResourceIdProperty); }
            set { SetRefNullableId(EmployeeResourceIdProperty, value); }
        }
        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<EmployeeResource> EmployeeResourceProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.EmployeeResource, EmployeeResourceIdProperty);
        /// <summary>
        /// 车间
        /// </summary>
        public EmployeeResource EmployeeResource
        {
            // Resolves the EmployeeResource for the current EmployeeResourceId through the paired
            // reference property.
            get { return GetRefEntity<EmployeeResource>(EmployeeResourceProperty); }
            set { SetRefEntity(EmployeeResourceProperty, value); }
        }
        #endregion


        #region ResourceId & Resource
        /// <summary>
        /// 产线
        /// </summary>
        [ObjectModel.Label("产线")]
        public readonly static IRefIdProperty ResourceIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.ResourceId, ReferenceType.Association);
        /// <summary>
        /// Production line filter; the referenced type is WipResource, not an employee resource.
        /// </summary>
        [ObjectModel.Label("产线"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? ResourceId
        {
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 产线
        /// </summary>
        public WipResource Resource
        {
            // Reads and writes the WipResource through ResourceProperty, which shares
            // ResourceIdProperty with ResourceId.
            get { return GetRefEntity<WipResource>(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
        #endregion



        #region ItemId & Item
        /// <summary>
        /// 产品编码
        /// </summary>
        [ObjectModel.Label("产品编码")]
        public readonly static IRefIdProperty ItemIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.ItemId, ReferenceType.Association);
        /// <summary>
        /// Product filter; the referenced type is Items.Item, qualified by namespace in both the
        /// registration and the property.
        /// </summary>
        [ObjectModel.Label("产品编码"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 产品编码
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 产品编码
        /// </summary>
        public Items.Item Item
        {
            get { return GetRefEntity<Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion


        #region ProcessId & Process
        /// <summary>
        /// 工序
        /// </summary>
        [ObjectModel.Label("工序")]
        public readonly static IRefIdProperty ProcessIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.ProcessId, ReferenceType.Association);
        /// <summary>
        /// Process filter, following the same optional, validation-ignored reference pattern as the
        /// work order.
        /// </summary>
        [ObjectModel.Label("工序"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion


        #region StationId & Station
        /// <summary>
        /// 工位
        /// </summary>
        [ObjectModel.Label("工位")]
        public readonly static IRefIdProperty StationIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.StationId, ReferenceType.Association);
        /// <summary>
        /// Station filter; the referenced Station type is qualified as Tech.Stations.Station.
        /// </summary>
        [ObjectModel.Label("工位"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? StationId
        {
            get { return GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }
        /// <summary>
        /// 工位
        /// </summary>
        public static readonly RefEntityProperty<Tech.Stations.Station> StationProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.Station, StationIdProperty);
        /// <summary>
        /// 工位
        /// </summary>
        public Tech.Stations.Station Station
        {
            get { return GetRefEntity<Tech.Stations.Station>(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }
        #endregion


        #region InspectionStatus
        /// <summary>
        /// 检验状态
        /// </summary>
        [ObjectModel.Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty
            = P<SamplingInspBillCriteria>.Register(e => e.InspectionStatus);
        /// <summary>
        /// Nullable, so a criteria can carry no status at all. The DataType.Text and
        /// StringLength(8) annotations describe the enum as a short text value.
        /// </summary>
        [DataType(DataType.Text), StringLength(8)]
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }
        #endregion

        #region InspectionResult
        /// <summary>
        /// 检验结果
        /// </summary>
        [ObjectModel.Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty
            = P<SamplingInspBillCriteria>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable result filter, annotated as text of at most 4 characters.
        /// </summary>
        [DataType(DataType.Text), StringLength(4)]
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        #endregion

        #region InspectorId & Inspector
        /// <summary>
        /// 检验员
        /// </summary>
        [ObjectModel.Label("检验员")]
        public readonly static IRefIdProperty InspectorIdProperty = P<SamplingInspBillCriteria>.RegisterRefId(d => d.InspectorId, ReferenceType.Association);
        /// <summary>
        /// This reference is marked with a plain Reference attribute, without the Required = false
        /// and DataValidateIgnore settings used on the other reference filters. The id itself is
        /// still a nullable double.
        /// </summary>
        [ObjectModel.Label("检验员"), Reference, Association(SaveCascade = false)]
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// 检验员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty
                = P<SamplingInspBillCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspector
        {
            // Resolves the Employee for the current InspectorId through InspectorProperty.
            get { return GetRefEntity<Employee>(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }
        #endregion

        #region CreateDate
        /// <summary>
        /// 创建时间
        /// </summary>
        [ObjectModel.Label("创建时间")]
        public static readonly Property<ObjectModel.DateRange> CreateDateProperty
            = P<SamplingInspBillCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// Assigning a different DateRange here replaces the object the constructor created,
        /// together with its this-month and end-of-day settings.
        /// </summary>
        public ObjectModel.DateRange CreateDate
        {
            set { this.SetProperty(CreateDateProperty, value); }
            get { return this.GetProperty(CreateDateProperty); }
        }
        #endregion

        /// <summary>
        /// Generic fetch method.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the application service container on every fetch and
            // passes this criteria with PagingInfo, so all filtering and paging happen inside
            // GetSamplingInspBills.
            return AppRuntime.Service.Resolve<SamplingInspBillController>().GetSamplingInspBills(this, PagingInfo);
        }
    }
}
