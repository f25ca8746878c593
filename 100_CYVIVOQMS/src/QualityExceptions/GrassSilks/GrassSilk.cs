/*
 * Holds one grass-silk quality-exception record as a root data entity, and keeps every value in
 * framework-registered properties rather than in fields. Stored values are plain strings, dates,
 * decimals, booleans and enums, plus reference pairs: a nullable double id property is registered
 * first, and a RefEntityProperty is then registered against it. Read-only view properties reach
 * through those references. Item supplies colour, code, name and model, Process supplies its
 * primary name, and WorkOrder supplies its number. The two ProductionUsagePlan links supply a code
 * and a solution type each. Queries use GrassSilkCriteria, and since the class declares only
 * properties, callers need no particular call order.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packings;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Processes;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System;
using Process = CYVIVO.QMS.Processes.Process;


namespace CYVIVO.QMS.QualityExceptions.GrassSilks
{
    /// <summary>
    /// 草丝质量异常清单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(GrassSilkCriteria))]
    [Label("质量异常清单-草丝")]
    [EntityWithConfig(typeof(NoConfig))]
    public class GrassSilk : DataEntity
    {
        #region Properties
        /// <summary>
        ///  检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<GrassSilk>.Register(e => e.No);
        /// <inheritdoc cref="NoProperty"/>
        public string No
        {
            // The value lives in the entity's property store under NoProperty rather than in a
            // backing field, and every plain property below follows the same
            // GetProperty/SetProperty pattern.
            get { return this.GetProperty(NoProperty); }
            // Nothing here checks the format or uniqueness of the inspection number; whatever
            // string is given, including null, is handed straight to SetProperty.
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 异常工序Id
        /// </summary>
        [Label("异常工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.ProcessId);
        /// <inheritdoc cref="ProcessIdProperty"/>
        public double? ProcessId
        {
            // Reference ids here are registered with RegisterRefId<double> and exposed as double?,
            // so null means no process is linked.
            get { return this.GetRefNullableId(ProcessIdProperty); }
            // Writes go through SetRefNullableId on ProcessIdProperty, the same id property that
            // ProcessProperty is registered against.
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }
        /// inheritdoc cref="ProcessProperty"
        public static readonly RefEntityProperty<Process> ProcessProperty = P<GrassSilk>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <inheritdoc cref="ProcessProperty"/>
        public Process Process
        {
            // ProcessProperty was registered with ProcessIdProperty, so this entity reference and
            // ProcessId describe one link; PrimaryNameView reads Process.PrimaryName through it.
            get => this.GetRefEntity(ProcessProperty);
            // Assigning a Process goes through SetRefEntity on the reference property rather than
            // writing ProcessId directly.
            set => this.SetRefEntity(ProcessProperty, value);
        }


        /// <summary>
        /// 生产通知单据号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GrassSilk>.Register(e => e.ProductionNoteNo);
        /// <inheritdoc cref="ProductionNoteNoProperty"/>
        public string ProductionNoteNo
        {
            // ProductionNoteNo is a free string, not a reference; no entity link is registered for
            // it, unlike WorkOrder below.
            get { return this.GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <inheritdoc cref="WorkOrderIdProperty"/>
        public double? WorkOrderId
        {
            // Same double? id pattern as ProcessId; null leaves the record without a work order,
            // and WorkOrderNo then has no work order to read a number from.
            get { return this.GetRefNullableId(WorkOrderIdProperty); }
            set { this.SetRefNullableId(WorkOrderIdProperty, value); }
        }
        /// inheritdoc cref="WorkOrderProperty"
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<GrassSilk>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <inheritdoc cref="WorkOrderProperty"/>
        public WorkOrder WorkOrder
        {
            // WorkOrderNoProperty is a view over WorkOrder.No through this reference, so the
            // displayed work order number follows whichever work order is linked here.
            get => this.GetRefEntity(WorkOrderProperty);
            set => this.SetRefEntity(WorkOrderProperty, value);
        }

        /// <summary>
        /// 物料编码Id
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.ItemId);
        /// <inheritdoc cref="ItemIdProperty"/>
        public double? ItemId
        {
            // The item link is the source for four view properties: SilkColor, ProductCode,
            // ProductName and Model all read through Item.
            get { return this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        /// inheritdoc cref="ItemProperty"
        public static readonly RefEntityProperty<Item> ItemProperty = P<GrassSilk>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <inheritdoc cref="ItemProperty"/>
        public Item Item
        {
            // Changing Item changes what SilkColor, ProductCode, ProductName and Model report,
            // because none of those four has a setter on this entity.
            get => this.GetRefEntity(ItemProperty);
            set => this.SetRefEntity(ItemProperty, value);
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> BatchNoProperty = P<GrassSilk>.Register(e => e.BatchNo);
        /// <inheritdoc cref="BatchNoProperty"/>
        public string BatchNo
        {
            // BatchNo is stored independently of OnhandLot and WireDrawingLot; the class keeps
            // three separate lot strings and applies no rule between them.
            get { return this.GetProperty(BatchNoProperty); }
            set { this.SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterNoProperty = P<GrassSilk>.Register(e => e.ColorMasterNo);
        /// <inheritdoc cref="ColorMasterNoProperty"/>
        public string ColorMasterNo
        {
            // NewColorMasterNo further down is a separate field, so setting either masterbatch
            // number leaves the other one unchanged.
            get { return this.GetProperty(ColorMasterNoProperty); }
            set { this.SetProperty(ColorMasterNoProperty, value); }
        }


        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<ZENNOTIAInspectionResult?> InspectionResultProperty = P<GrassSilk>.Register(e => e.InspectionResult);
        /// <inheritdoc cref="InspectionResultProperty"/>
        public ZENNOTIAInspectionResult? InspectionResult
        {
            // Nullable, so an unset judgement is distinct from every ZENNOTIAInspectionResult
            // member.
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectionIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.InspectionId);
        /// <inheritdoc cref="InspectionIdProperty"/>
        public double? InspectionId
        {
            // The inspector is kept as this Employee reference, and InspectionName reads the name
            // back through it.
            get { return this.GetRefNullableId(InspectionIdProperty); }
            set { this.SetRefNullableId(InspectionIdProperty, value); }
        }
        /// inheritdoc cref="InspectionProperty"
        public static readonly RefEntityProperty<Employee> InspectionProperty = P<GrassSilk>.RegisterRef(e => e.Inspection, InspectionIdProperty);
        /// <inheritdoc cref="InspectionProperty"/>
        public Employee Inspection
        {
            // InspectionName has no setter and is registered as a view of Inspection.Name, so the
            // shown inspector name changes only by changing this reference.
            get => this.GetRefEntity(InspectionProperty);
            set => this.SetRefEntity(InspectionProperty, value);
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<GrassSilk>.Register(e => e.InspectionDate);
        /// <inheritdoc cref="InspectionDateProperty"/>
        public DateTime? InspectionDate
        {
            // Nullable DateTime; this class applies no range rule and does not relate it to
            // ProcessingDate.
            get { return this.GetProperty(InspectionDateProperty); }
            set { this.SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(CYVIVOConstants.MemoLength2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<GrassSilk>.Register(e => e.DefectDescription);
        /// <inheritdoc cref="DefectDescriptionProperty"/>
        public string DefectDescription
        {
            // The setter passes the text through unchanged; the length cap sits on the MaxLength
            // attribute of the registration, not in this accessor.
            get { return this.GetProperty(DefectDescriptionProperty); }
            set { this.SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// 缺陷代码Id
        /// </summary>
        [Label("缺陷代码Id")]
        [MaxLength(CYVIVOConstants.MemoLength2000)]
        public static readonly Property<string> DefectCodesProperty = P<GrassSilk>.Register(e => e.DefectCodes);
        /// <inheritdoc cref="DefectCodesProperty"/>
        public string DefectCodes
        {
            // A separate string from JoinDefectCodes. The summary calls it the defect-code ids.
            // Both are capped at CYVIVOConstants.MemoLength2000, as DefectDescription is.
            get { return this.GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }

        /// <summary>
        /// 缺陷代码（子表聚合后）
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<GrassSilk>.Register(e => e.JoinDefectCodes);
        /// <inheritdoc cref="JoinDefectCodesProperty"/>
        public string JoinDefectCodes
        {
            // Unlike DefectCodes and DefectDescription, JoinDefectCodesProperty carries no
            // MaxLength attribute.
            get { return this.GetProperty(JoinDefectCodesProperty); }
            set { this.SetProperty(JoinDefectCodesProperty, value); }
        }

        /// <summary>
        /// 缺陷代码描述（子表聚合后）
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<GrassSilk>.Register(e => e.JoinDefectCodeDescriptions);
        /// <inheritdoc cref="JoinDefectCodeDescriptionsProperty"/>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            // Nothing in this class builds this string from defect codes; a read returns whatever
            // value was last set.
            get { return this.GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { this.SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        /// <summary>
        /// 缺陷分类描述（子表聚合后）
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<GrassSilk>.Register(e => e.JoinCategoryDesc);
        /// <inheritdoc cref="JoinCategoryDescProperty"/>
        public string JoinCategoryDesc
        {
            // No MaxLength is declared here either, and no code in this class composes the
            // category text.
            get { return this.GetProperty(JoinCategoryDescProperty); }
            set { this.SetProperty(JoinCategoryDescProperty, value); }
        }

        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<decimal?> QtyProperty = P<GrassSilk>.Register(e => e.Qty);
        /// <inheritdoc cref="QtyProperty"/>
        public decimal? Qty
        {
            // Qty and ScrappedQty are independent nullable decimals; this class enforces no sign,
            // no bound and no rule that ScrappedQty stays within Qty, so Qty 10 with ScrappedQty
            // 12 is accepted here.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 报废数量
        /// </summary>
        [Label("报废数量")]
        public static readonly Property<decimal?> ScrappedQtyProperty = P<GrassSilk>.Register(e => e.ScrappedQty);
        /// <inheritdoc cref="ScrappedQtyProperty"/>
        public decimal? ScrappedQty
        {
            // null and 0 are distinct stored values here, since the property type is decimal?
            // rather than decimal.
            get { return this.GetProperty(ScrappedQtyProperty); }
            set { this.SetProperty(ScrappedQtyProperty, value); }
        }

        /// <summary>
        /// 报废分类Id
        /// </summary>
        [Label("报废分类")]
        public static readonly IRefIdProperty DefectIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.DefectId);
        /// <inheritdoc cref="DefectIdProperty"/>
        public double? DefectId
        {
            // The label calls this the scrap category while the referenced type is Defect;
            // DefectProperty is registered against this id property.
            get { return this.GetRefNullableId(DefectIdProperty); }
            set { this.SetRefNullableId(DefectIdProperty, value); }
        }
        /// <inheritdoc cref="DefectProperty"/>
        public static readonly RefEntityProperty<Defect> DefectProperty = P<GrassSilk>.RegisterRef(e => e.Defect, DefectIdProperty);
        /// <inheritdoc cref="DefectProperty"/>
        public Defect Defect
        {
            get => this.GetRefEntity(DefectProperty);
            set => this.SetRefEntity(DefectProperty, value);
        }

        /// <summary>
        /// 产品分层用法（处理方案）
        /// </summary>
        [Label("质量状态编码")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.ProductionUsagePlanId);
        /// <inheritdoc cref="ProductionUsagePlanIdProperty"/>
        public double? ProductionUsagePlanId
        {
            // This link is the source for ProductionUsagePlanCodeView, which reads its Code, and
            // for ProcessMode, which reads its PlanSolutionType.
            get { return this.GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { this.SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }
        /// <inheritdoc cref="ProductionUsagePlanProperty"/>
        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty = P<GrassSilk>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        /// <inheritdoc cref="ProductionUsagePlanProperty"/>
        public ProductionUsagePlan ProductionUsagePlan
        {
            // ReProductUsagePlan uses the same ProductionUsagePlan type for the plan after rework,
            // so the entity holds two plan links that are read separately.
            get => this.GetRefEntity(ProductionUsagePlanProperty);
            set => this.SetRefEntity(ProductionUsagePlanProperty, value);
        }

        /// <summary>
        /// 详细处理方案描述（处理方案描述）
        /// </summary>
        [Label("详细处理方案描述")]
        public static readonly Property<string> SpecificPlanDesProperty = P<GrassSilk>.Register(e => e.SpecificPlanDes);
        /// <inheritdoc cref="SpecificPlanDesProperty"/>
        public string SpecificPlanDes
        {
            // Free-text detail of the handling plan, stored alongside the ProductionUsagePlan link
            // rather than read from it.
            get { return this.GetProperty(SpecificPlanDesProperty); }
            set { this.SetProperty(SpecificPlanDesProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkNoteProperty = P<GrassSilk>.Register(e => e.RemarkNote);
        /// <inheritdoc cref="RemarkNoteProperty"/>
        public string RemarkNote
        {
            // No MaxLength attribute is declared on RemarkNoteProperty, unlike DefectDescription.
            get { return this.GetProperty(RemarkNoteProperty); }
            set { this.SetProperty(RemarkNoteProperty, value); }
        }

        /// <summary>
        /// 处理时间
        /// </summary>
        [Label("处理时间")]
        public static readonly Property<DateTime?> ProcessingDateProperty = P<GrassSilk>.Register(e => e.ProcessingDate);
        /// <inheritdoc cref="ProcessingDateProperty"/>
        public DateTime? ProcessingDate
        {
            // Set independently of InspectionDate; nothing here orders the two, so a processing
            // time earlier than the inspection time is not rejected by this class.
            get { return this.GetProperty(ProcessingDateProperty); }
            set { this.SetProperty(ProcessingDateProperty, value); }
        }

        /// <summary>
        /// 新色母号
        /// </summary>
        [Label("新色母号")]
        public static readonly Property<string> NewColorMasterNoProperty = P<GrassSilk>.Register(e => e.NewColorMasterNo);
        /// <inheritdoc cref="NewColorMasterNoProperty"/>
        public string NewColorMasterNo
        {
            // Setting this does not touch ColorMasterNo, so both masterbatch numbers can be read
            // afterwards.
            get { return this.GetProperty(NewColorMasterNoProperty); }
            set { this.SetProperty(NewColorMasterNoProperty, value); }
        }

        /// <summary>
        /// 草丝跟踪表来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<GrassSilkSource?> GrassSilkSourceProperty = P<GrassSilk>.Register(e => e.GrassSilkSource);
        /// <inheritdoc cref="GrassSilkSourceProperty"/>
        public GrassSilkSource? GrassSilkSource
        {
            // Nullable enum, so a record can exist with no source; GrassSilkSourceNo is a separate
            // string, and nothing checks that it fits the chosen source.
            get { return this.GetProperty(GrassSilkSourceProperty); }
            set { this.SetProperty(GrassSilkSourceProperty, value); }
        }

        /// <summary>
        /// 草丝跟踪表来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> GrassSilkSourceNoProperty = P<GrassSilk>.Register(e => e.GrassSilkSourceNo);
        /// <inheritdoc cref="GrassSilkSourceNoProperty"/>
        public string GrassSilkSourceNo
        {
            get { return this.GetProperty(GrassSilkSourceNoProperty); }
            set { this.SetProperty(GrassSilkSourceNoProperty, value); }
        }

        /// <summary>
        /// 草丝跟踪表状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<GrassSilkStatus> GrassSilkStatusProperty = P<GrassSilk>.Register(e => e.GrassSilkStatus);
        /// <inheritdoc cref="GrassSilkStatusProperty"/>
        public GrassSilkStatus GrassSilkStatus
        {
            // Unlike GrassSilkSource, the status is a non-nullable enum, so it never reads as
            // null.
            get { return this.GetProperty(GrassSilkStatusProperty); }
            set { this.SetProperty(GrassSilkStatusProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineNameProperty = P<GrassSilk>.Register(e => e.MachineName);
        /// <inheritdoc cref="MachineNameProperty"/>
        public string MachineName
        {
            // MachineName is a plain string, while ResourceId and Resource further down carry the
            // same 机台 label as a WipResource reference; the two are stored separately.
            get { return this.GetProperty(MachineNameProperty); }
            set { this.SetProperty(MachineNameProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<GrassSilk>.Register(e => e.CustomerName);
        /// <inheritdoc cref="CustomerNameProperty"/>
        public string CustomerName
        {
            // Stored as text; no customer entity reference is registered on this class.
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 复判
        /// </summary>
        [Label("复判")]
        public static readonly Property<ZENNOTIAInspectionResult?> ReInspectionResultProperty = P<GrassSilk>.Register(e => e.ReInspectionResult);
        /// <inheritdoc cref="ReInspectionResultProperty"/>
        public ZENNOTIAInspectionResult? ReInspectionResult
        {
            // Re-judgement uses the same ZENNOTIAInspectionResult type as InspectionResult and is
            // stored alongside it rather than replacing it.
            get { return this.GetProperty(ReInspectionResultProperty); }
            set { this.SetProperty(ReInspectionResultProperty, value); }
        }

        /// <summary>
        /// 复判人
        /// </summary>
        [Label("复判人")]
        public static readonly IRefIdProperty ReInspectorIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.ReInspectorId);
        /// <inheritdoc cref="ReInspectorIdProperty"/>
        public double? ReInspectorId
        {
            // The re-inspector appears three ways: this Employee reference, the Adjudicator string
            // and the JoinAdjudicator string, and nothing in this class keeps them in step.
            get { return this.GetRefNullableId(ReInspectorIdProperty); }
            set { this.SetRefNullableId(ReInspectorIdProperty, value); }
        }
        /// inheritdoc cref="ReInspectorProperty"
        public static readonly RefEntityProperty<Employee> ReInspectorProperty = P<GrassSilk>.RegisterRef(e => e.ReInspector, ReInspectorIdProperty);
        /// <inheritdoc cref="ReInspectorProperty"/>
        public Employee ReInspector
        {
            // Setting ReInspector does not write Adjudicator or JoinAdjudicator, so code that
            // reads only one of them can show a value that differs from the others.
            get => this.GetRefEntity(ReInspectorProperty);
            set => this.SetRefEntity(ReInspectorProperty, value);
        }

        /// <summary>
        /// 复判人
        /// </summary>
        [Label("复判人")]
        public static readonly Property<string> AdjudicatorProperty = P<GrassSilk>.Register(e => e.Adjudicator);
        /// <inheritdoc cref="AdjudicatorProperty"/>
        public string Adjudicator
        {
            // Shares the 复判人 label with ReInspector but is a plain string with no reference behind
            // it.
            get => this.GetProperty(AdjudicatorProperty);
            set => this.SetProperty(AdjudicatorProperty, value);
        }
        /// <summary>
        /// 复判人(子表聚合后)
        /// </summary>
        [Label("复判人")]
        public static readonly Property<string> JoinAdjudicatorProperty = P<GrassSilk>.Register(e => e.JoinAdjudicator);
        /// <inheritdoc cref="JoinAdjudicatorProperty"/>
        public string JoinAdjudicator
        {
            // The summary calls this the aggregated child-table value; within this class it is
            // only a stored string, and no code here combines values into it.
            get => this.GetProperty(JoinAdjudicatorProperty);
            set => this.SetProperty(JoinAdjudicatorProperty, value);
        }


        /// <summary>
        /// 是否已复判
        /// </summary>
        [Label("是否已复判")]
        public static readonly Property<bool> IsReJudgmentProperty = P<GrassSilk>.Register(e => e.IsReJudgment);
        /// <inheritdoc cref="IsReJudgmentProperty"/>
        public bool IsReJudgment
        {
            // Non-nullable bool, so a record that was never re-judged reads false rather than
            // null; nothing here sets it when ReInspectionResult is filled in.
            get { return this.GetProperty(IsReJudgmentProperty); }
            set { this.SetProperty(IsReJudgmentProperty, value); }
        }

        /// <summary>
        /// 返工后质量状态编码
        /// </summary>
        [Label("返工后质量状态编码")]
        public static readonly IRefIdProperty ReProductUsagePlanIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.ReProductUsagePlanId);
        /// <inheritdoc cref="ReProductUsagePlanIdProperty"/>
        public double? ReProductUsagePlanId
        {
            // ReProdUsagePlanCodeView and ReProcessMode are both views through this link, so when
            // it is null neither view has a plan to read from.
            get { return this.GetRefNullableId(ReProductUsagePlanIdProperty); }
            set { this.SetRefNullableId(ReProductUsagePlanIdProperty, value); }
        }
        /// <inheritdoc cref="ReProductUsagePlanProperty"/>
        public static readonly RefEntityProperty<ProductionUsagePlan> ReProductUsagePlanProperty = P<GrassSilk>.RegisterRef(e => e.ReProductUsagePlan, ReProductUsagePlanIdProperty);
        /// <inheritdoc cref="ReProductUsagePlanProperty"/>
        public ProductionUsagePlan ReProductUsagePlan
        {
            // Assigning here affects only the rework views; ProductionUsagePlanCodeView and
            // ProcessMode keep reading ProductionUsagePlan.
            get => this.GetRefEntity(ReProductUsagePlanProperty);
            set => this.SetRefEntity(ReProductUsagePlanProperty, value);
        }
        /// <summary>
        /// 主机方向
        /// </summary>
        [Label("主机方向")]
        public static readonly Property<HostDirection?> HostDirectionProperty = P<GrassSilk>.Register(e => e.HostDirection);
        /// <inheritdoc cref="HostDirectionProperty"/>
        public HostDirection? HostDirection
        {
            // Nullable HostDirection; null means no direction is recorded and is distinct from
            // every enum member.
            get { return this.GetProperty(HostDirectionProperty); }
            set { this.SetProperty(HostDirectionProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("标签")]
        public static readonly Property<string> LabelNoProperty = P<GrassSilk>.Register(e => e.LabelNo);
        /// <inheritdoc cref="LabelNoProperty"/>
        public string LabelNo
        {
            // LabelNo is a free string; no lookup to another record is registered for it.
            get { return this.GetProperty(LabelNoProperty); }
            set { this.SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 是否已称重
        /// </summary>
        [Label("是否已称重")]
        public static readonly Property<bool?> IsWeightProperty = P<GrassSilk>.Register(e => e.IsWeight);
        /// <inheritdoc cref="IsWeightProperty"/>
        public bool? IsWeight
        {
            // bool? gives three states, null, false and true, unlike IsReJudgment, which can only
            // be true or false.
            get { return this.GetProperty(IsWeightProperty); }
            set { this.SetProperty(IsWeightProperty, value); }
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<GrassSilk>.Register(e => e.Responsible);
        /// <inheritdoc cref="ResponsibleProperty"/>
        public string Responsible
        {
            // Responsible and JoinResponsible are separate strings; setting one leaves the other
            // as it was.
            get => this.GetProperty(ResponsibleProperty);
            set => this.SetProperty(ResponsibleProperty, value);
        }
        /// <summary>
        /// 处理人(子表聚合后)
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<GrassSilk>.Register(e => e.JoinResponsible);
        /// <inheritdoc cref="JoinResponsibleProperty"/>
        public string JoinResponsible
        {
            // Same label as Responsible; nothing in this class fills it from Responsible or from
            // any other source.
            get => this.GetProperty(JoinResponsibleProperty);
            set => this.SetProperty(JoinResponsibleProperty, value);
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GrassSilk>.Register(e => e.ContractNo);
        /// <inheritdoc cref="ContractNoProperty"/>
        public string ContractNo
        {
            // ContractNo is plain text; no contract entity link is registered for it.
            get { return this.GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty ResourceIdProperty = P<GrassSilk>.RegisterRefId<double>(e => e.ResourceId);
        /// <inheritdoc cref="ResourceIdProperty"/>
        public double? ResourceId
        {
            // The second machine field is a WipResource reference id, kept apart from the
            // MachineName string above.
            get { return this.GetRefNullableId(ResourceIdProperty); }
            set { this.SetRefNullableId(ResourceIdProperty, value); }
        }
        /// inheritdoc cref="ResourceProperty"
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<GrassSilk>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <inheritdoc cref="ResourceProperty"/>
        public WipResource Resource
        {
            // Resource is registered against ResourceIdProperty, and MachineName is not read from
            // it.
            get => this.GetRefEntity(ResourceProperty);
            set => this.SetRefEntity(ResourceProperty, value);
        }

        /// <summary>
        /// 原检验单据号
        /// </summary>
        [Label("原检验单号")]
        public static readonly Property<string> OldBillNoProperty = P<GrassSilk>.Register(e => e.OldBillNo);
        /// <inheritdoc cref="OldBillNoProperty"/>
        public string OldBillNo
        {
            // Kept as text only; nothing in this class links it to another GrassSilk record or
            // compares it with No.
            get { return this.GetProperty(OldBillNoProperty); }
            set { this.SetProperty(OldBillNoProperty, value); }
        }
        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> OnhandLotProperty = P<GrassSilk>.Register(e => e.OnhandLot);
        /// <inheritdoc cref="OnhandLotProperty"/>
        public string OnhandLot
        {
            // OnhandLot, WireDrawingLot and BatchNo are three independent strings with no check
            // between them.
            get { return this.GetProperty(OnhandLotProperty); }
            set { this.SetProperty(OnhandLotProperty, value); }
        }
        /// <summary>
        /// 拉丝入库批次
        /// </summary>
        [Label("拉丝入库批次")]
        public static readonly Property<string> WireDrawingLotProperty = P<GrassSilk>.Register(e => e.WireDrawingLot);
        /// <inheritdoc cref="WireDrawingLotProperty"/>
        public string WireDrawingLot
        {
            // Free string like OnhandLot; no lot entity is referenced.
            get { return this.GetProperty(WireDrawingLotProperty); }
            set { this.SetProperty(WireDrawingLotProperty, value); }
        }
        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> InspectionNameProperty =
            P<GrassSilk>.RegisterView(e => e.InspectionName, p => p.Inspection.Name);

        /// <inheritdoc cref="InspectionNameProperty"/>
        public string InspectionName
        {
            // Read-only view: InspectionNameProperty is registered with RegisterView over
            // Inspection.Name, so there is no setter through which a different name could be
            // stored.
            get => this.GetProperty(InspectionNameProperty);
        }
        /// <summary>
        /// 返工后质量状态编码
        /// </summary>
        [Label("返工后质量状态编码")]
        public static readonly Property<string> ReProdUsagePlanCodeViewProperty =
            P<GrassSilk>.RegisterView(e => e.ReProdUsagePlanCodeView, p => p.ReProductUsagePlan.Code);

        /// <inheritdoc cref="ReProdUsagePlanCodeViewProperty"/>
        public string ReProdUsagePlanCodeView
        {
            // Reads ReProductUsagePlan.Code; to change it, change ReProductUsagePlanId or
            // ReProductUsagePlan instead.
            get => this.GetProperty(ReProdUsagePlanCodeViewProperty);
        }
        /// <summary>
        ///  返工后处理方案
        /// </summary>
        [Label("返工后处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ReProcessModeProperty =
        P<GrassSilk>.RegisterView(e => e.ReProcessMode, p => p.ReProductUsagePlan.PlanSolutionType);
        /// <inheritdoc cref="ReProcessModeProperty"/>
        public ZENNOTIAProcessMode? ReProcessMode
        {
            // Reads PlanSolutionType from the rework plan as a nullable ZENNOTIAProcessMode;
            // ProcessMode reads the same member from ProductionUsagePlan.
            get => this.GetProperty(ReProcessModeProperty);
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty =
        P<GrassSilk>.RegisterView(e => e.ProcessMode, p => p.ProductionUsagePlan.PlanSolutionType);

        /// <inheritdoc cref="ProcessModeProperty"/>
        public ZENNOTIAProcessMode? ProcessMode
        {
            // Registered as a view over ProductionUsagePlan.PlanSolutionType, so the value follows
            // the plan linked through ProductionUsagePlanId.
            get { return this.GetProperty(ProcessModeProperty); }
            set { this.SetProperty(ProcessModeProperty, value); }
        }

        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty =
            P<GrassSilk>.RegisterView(e => e.SilkColor, p => p.Item.Color);

        /// <inheritdoc cref="SilkColorProperty"/>
        public string SilkColor
        {
            // Reads Item.Color through the item link, so the colour follows whichever item is
            // linked.
            get => this.GetProperty(SilkColorProperty);
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty =
        P<GrassSilk>.RegisterView(e => e.ProductCode, p => p.Item.Code);

        /// <inheritdoc cref="ProductCodeProperty"/>
        public string ProductCode
        {
            // ProductCode is Item.Code read through the item link and has no setter of its own.
            get => this.GetProperty(ProductCodeProperty);
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty =
             P<GrassSilk>.RegisterView(e => e.ProductName, p => p.Item.Name);

        /// <inheritdoc cref="ProductNameProperty"/>
        public string ProductName
        {
            // Item.Name through the same item link; changing ItemId changes this value.
            get => this.GetProperty(ProductNameProperty);
        }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> ModelProperty =
        P<GrassSilk>.RegisterView(e => e.Model, p => p.Item.ProductType);

        /// <inheritdoc cref="ModelProperty"/>
        public string Model
        {
            // Model maps to Item.ProductType, not to a member named Model on the item.
            get => this.GetProperty(ModelProperty);
        }

        /// <summary>
        /// 工序名字标识
        /// </summary>
        [Label("工序名字标识")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty =
        P<GrassSilk>.RegisterView(e => e.PrimaryNameView, p => p.Process.PrimaryName);

        /// <inheritdoc cref="PrimaryNameViewProperty"/>
        public ProcessNameEnum PrimaryNameView
        {
            // A non-nullable ProcessNameEnum read from Process.PrimaryName through the process
            // link.
            get => this.GetProperty(PrimaryNameViewProperty);
        }

        /// <summary>
        /// 质量状态编码
        /// </summary>
        [Label("质量状态编码")]
        public static readonly Property<string> ProductionUsagePlanCodeViewProperty =
        P<GrassSilk>.RegisterView(e => e.ProductionUsagePlanCodeView, p => p.ProductionUsagePlan.Code);

        /// <inheritdoc cref="ProductionUsagePlanCodeViewProperty"/>
        public string ProductionUsagePlanCodeView
        {
            // Code of ProductionUsagePlan; the rework counterpart is ReProdUsagePlanCodeView,
            // which reads ReProductUsagePlan.Code.
            get => this.GetProperty(ProductionUsagePlanCodeViewProperty);
        }
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty =
        P<GrassSilk>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);

        /// <inheritdoc cref="WorkOrderNoProperty"/>
        public string WorkOrderNo
        {
            // Number of the linked WorkOrder; ProductionNoteNo is stored separately and is not
            // read from the work order.
            get => this.GetProperty(WorkOrderNoProperty);
        }

        #endregion
    }
}
