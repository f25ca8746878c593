/*
 * Holds the filter values for searching grass-silk warehousing inspection records and passes
 * itself to the controller that runs the query. Each filter is a registered managed property read
 * and written through GetProperty and SetProperty, so its value lives in the entity's property
 * store, not in a C# field. The machine, item, inspector and process are each registered twice: a
 * nullable double id, and an entity property bound to that id. No filtering happens here; when the
 * framework asks for data, Fetch resolves GrassSilkBillController and returns whatever its
 * QueryData builds from these values.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;

namespace CYVIVO.PQC.GrassSilkBills
{
    /// <summary>
    /// 草丝入库巡检的查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("草丝入库巡检查询实体")]
    public class GrassSilkBillCriteria : Criteria
    {
        /// <summary>
        /// The registration is static, so the property is created once for the type; the lambda
        /// names the CLR property it backs, and the label is its display caption.
        /// </summary>
        [Label("标签")]
        public static readonly Property<string> LabelProperty = P<GrassSilkBillCriteria>.Register(e => e.Label);
        /// <summary>
        /// 标签
        /// </summary>
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GrassSilkBillCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GrassSilkBillCriteria>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// The id is registered as double while the CLR property is double?, so an unselected
        /// machine is null rather than zero.
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<GrassSilkBillCriteria>.RegisterRefId<double>(e => e.WipResourceId);

        /// <summary>
        /// 机台Id
        /// </summary>
        public double? WipResourceId
        {
            // Returns null when no machine id is set; WipResourceProperty below shares this same
            // id.
            get { return GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<GrassSilkBillCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
        ///  机台
        /// </summary>
        public WipResource WipResource
        {
            // Resolves the machine entity through WipResourceIdProperty, so this entity and
            // WipResourceId describe the same reference.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        [Label("物料")]
        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<GrassSilkBillCriteria>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<GrassSilkBillCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Nullable, so an empty judgement is kept distinct from any specific inspection result
        /// value.
        /// </summary>
        [Label("判定")]
        public static readonly Property<ZENNOTIAInspectionResult?> InspectionResultProperty = P<GrassSilkBillCriteria>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public ZENNOTIAInspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// Holds the id of the Employee acting as inspector; its paired entity property is
        /// InspectionProperty.
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectionIdProperty = P<GrassSilkBillCriteria>.RegisterRefId<double>(e => e.InspectionId);
        /// <summary>
        /// 检验员Id
        /// </summary>
        public double? InspectionId
        {
            get { return GetRefNullableId(InspectionIdProperty); }
            set { SetRefNullableId(InspectionIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> InspectionProperty = P<GrassSilkBillCriteria>.RegisterRef(e => e.Inspection, InspectionIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspection
        {
            get { return GetRefEntity(InspectionProperty); }
            set { SetRefEntity(InspectionProperty, value); }
        }


        /// <summary>
        /// Nullable enum, like InspectionStatus below, so null means no business type is chosen.
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<GrassSilkBillCriteria>.Register(e => e.BusinessType);
        /// <summary>
        /// 业务
        /// </summary>
        public BusinessType? BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<GrassSilkBillCriteria>.Register(e => e.InspectionStatus);
        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// Holds a range, giving a start and an end for the creation date instead of a single date.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<GrassSilkBillCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创单日期
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// A plain text filter with no reference entity behind it, unlike the machine, item and
        /// process filters.
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty = P<GrassSilkBillCriteria>.Register(e => e.SilkColor);
        public string SilkColor
        {
            get { return GetProperty(SilkColorProperty); }
            set { SetProperty(SilkColorProperty, value); }
        }
        /// <summary>
        /// Free text for the product name, kept apart from ItemId, which identifies an Item by id.
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<GrassSilkBillCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Uses the same id-plus-entity pairing as the machine: ProcessId is null when no process
        /// is picked, and ProcessProperty resolves the Process from it.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<GrassSilkBillCriteria>.RegisterRefId<double>(p => p.ProcessId);
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<GrassSilkBillCriteria>.RegisterRef(p => p.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// A text batch number, stored as a string like Label, ContractNo and ProductionNoteNo.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> BatchNoProperty = P<GrassSilkBillCriteria>.Register(p => p.BatchNo);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }


        /// <summary>
        /// 抓取草丝入库检的数据
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The framework calls this to load results. It resolves the controller from
            // AppRuntime.Service on each fetch and passes this criteria object, so the filter
            // values set above reach the query through it.
            return AppRuntime.Service.Resolve<GrassSilkBillController>().QueryData(this);
        }

    }
}
