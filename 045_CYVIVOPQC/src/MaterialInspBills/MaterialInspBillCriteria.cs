/*
 * Defines the query criteria used to search production material inspection bills, the detail line
 * entity of such a bill, and the persistence and validation setup for that detail. The criteria
 * stores each filter in a managed property. Its constructor defaults the creation-date range to
 * today. Fetch hands the whole criteria and its paging to MaterialInspBillController, which
 * returns the matching bills. The detail extends BillDetailBase, keeps a per-parent reference and
 * a lazily loaded list of measured values, and exposes that list to the base class through
 * CheckValueList. Its config maps most properties to PQC_MATE_INSP_BILL_DTL and relaxes the
 * sampling columns and their validation rules.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.WorkOrders;
using CYVIVO.PQC.MaterialInspBills.Enum;
using CYVIVO.Common;
namespace CYVIVO.PQC.MaterialInspBills
{
    /// <summary>
    /// 生产原料检验查询实体
    /// </summary>
	[QueryEntity]
    [Serializable]
    [Label("生产原料检验查询实体")]
    [DisplayMember(nameof(No))]
	public partial class MaterialInspBillCriteria : Criteria
	{
	    /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty =
            P<MaterialInspBillCriteria>.Register(e => e.No);
        /// <summary>
        /// The CLR property holds no field of its own: get and set go through NoProperty in the
        /// managed property store, so the static registration and this property must name each
        /// other for the value to be stored.
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
	    /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<string> ProductionNoteNoProperty =
            P<MaterialInspBillCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return this.GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }
	    /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WordOrderIdProperty =
            P<MaterialInspBillCriteria>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// The id is registered through the static field WordOrderIdProperty with
        /// RegisterRefId&lt;double&gt;, and is nullable, so a criteria can carry no work order at
        /// all; WorkOrderProperty below is registered against this same id property, pairing the id
        /// with the WorkOrder entity reference.
        /// </summary>
        public double? WorkOrderId
        {
            get { return this.GetRefNullableId(WordOrderIdProperty); }
            set { this.SetRefNullableId(WordOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<MaterialInspBillCriteria>.RegisterRef(e => e.WorkOrder, WordOrderIdProperty);
        /// <summary>
        /// Reads and writes the referenced WorkOrder entity through the ref-entity API, tied to
        /// WordOrderIdProperty by the RegisterRef call above.
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }
	    /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty MachineIdProperty =
            P<MaterialInspBillCriteria>.RegisterRefId<double>(e => e.MachineId);

        /// <summary>
        /// Nullable machine id, registered with RegisterRefId&lt;double&gt; like the work order id;
        /// MachineProperty is registered against it to pair it with a WipResource entity.
        /// </summary>
        public double? MachineId
        {
            get { return this.GetRefNullableId(MachineIdProperty); }
            set { this.SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        public static readonly RefEntityProperty<WipResource> MachineProperty =
            P<MaterialInspBillCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// Entity side of the machine reference, linked to MachineIdProperty through RegisterRef.
        /// </summary>
        public WipResource Machine
        {
            get { return this.GetRefEntity(MachineProperty); }
            set { this.SetRefEntity(MachineProperty, value); }
        }
	    /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<MaterialInspBillCriteria>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// Nullable process id; ProcessProperty below pairs it with a Process entity in the same
        /// way as the work order and machine references.
        /// </summary>
        public double? ProcessId
        {
            get { return this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<MaterialInspBillCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
	    /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionState?> InspectionStateProperty =
            P<MaterialInspBillCriteria>.Register(e => e.InspectionState);
        /// <summary>
        /// Nullable enum, so the criteria can leave the inspection state unset; the same pattern is
        /// used for inspection category and result.
        /// </summary>
        public InspectionState? InspectionState
        {
            get { return this.GetProperty(InspectionStateProperty); }
            set { this.SetProperty(InspectionStateProperty, value); }
        }
	    /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionCategory?> InspectionCategoryProperty =
            P<MaterialInspBillCriteria>.Register(e => e.InspectionCategory);
        public InspectionCategory? InspectionCategory
        {
            get { return this.GetProperty(InspectionCategoryProperty); }
            set { this.SetProperty(InspectionCategoryProperty, value); }
        }
	    /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            P<MaterialInspBillCriteria>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }
	    /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty =
            P<MaterialInspBillCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// Holds a DateRange rather than a single date; the constructor fills it, so a new criteria
        /// starts with a range already set.
        /// </summary>
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Sets the default creation-date filter: DateTimePart.Date with DateRangeType.Today, so a
        /// new criteria starts out covering today by date part.
        /// </summary>
        public MaterialInspBillCriteria()
        {
           CreateDate = new DateRange
                            {
                                DateTimePart = DateTimePart.Date,
                                DateRangeType = DateRangeType.Today
                            };
        }

        /// <summary>
        /// Resolves MaterialInspBillController from AppRuntime.Service on each call and passes this
        /// criteria plus the inherited PagingInfo, so every filter property above and the paging
        /// reach the controller together; the controller's list is returned unchanged.
        /// </summary>
        protected override EntityList Fetch()
		{
            return AppRuntime.Service.Resolve<MaterialInspBillController>()
				                      .GetMaterialInspBills(this, PagingInfo);
		}
	}

    /// <summary>
    /// 生产原料检验明细
    /// </summary>
	[ChildEntity]
    [Serializable]
    [Label("生产原料检验明细")]
    [DisplayMember(nameof(InspectItemName))]
	public partial class MaterialInspBillDetail : QMS.Common.BillDetailBase
	{
	    /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<MaterialInspBillDetail>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// Nullable process id on the detail line, paired with the Process entity reference below
        /// through RegisterRef.
        /// </summary>
        public double? ProcessId
        {
            get { return this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<MaterialInspBillDetail>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
	    /// <summary>
        /// 生产原料检验
        /// </summary>
        [Label("生产原料检验")]
        public static readonly IRefIdProperty MaterialInspBillIdProperty =
            P<MaterialInspBillDetail>.RegisterRefId<double>(e => e.MaterialInspBillId, ReferenceType.Required);

        /// <summary>
        /// Registered with ReferenceType.Required and typed as a plain double read through
        /// GetRefId, so every detail line points at a parent MaterialInspBill; unlike the nullable
        /// ids above it has no null state.
        /// </summary>
        public double MaterialInspBillId
        {
            get { return this.GetRefId(MaterialInspBillIdProperty); }
            set { this.SetRefId(MaterialInspBillIdProperty, value); }
        }

        /// <summary>
        /// 生产原料检验
        /// </summary>
        public static readonly RefEntityProperty<MaterialInspBill> MaterialInspBillProperty =
            P<MaterialInspBillDetail>.RegisterRef(e => e.MaterialInspBill, MaterialInspBillIdProperty);
        /// <summary>
        /// Entity side of the parent bill reference, registered against MaterialInspBillIdProperty.
        /// </summary>
        public MaterialInspBill MaterialInspBill
        {
            get { return this.GetRefEntity(MaterialInspBillProperty); }
            set { this.SetRefEntity(MaterialInspBillProperty, value); }
        }
	    /// <summary>
        /// 测试值明细
        /// </summary>
        [Label("测试值明细")]
        public static readonly ListProperty<EntityList<MaterialInspVal>> ValueListProperty =
            P<MaterialInspBillDetail>.RegisterList(e => e.ValueList);

        /// <summary>
        /// Read-only: there is no setter, and GetLazyList supplies the MaterialInspVal list through
        /// the list property on first use, so callers add and remove items in the returned list
        /// rather than replacing it.
        /// </summary>
        public EntityList<MaterialInspVal> ValueList
        {
            get { return this.GetLazyList(ValueListProperty); }
        }
	    /// <summary>
        /// 生成报告检验项目缺陷数
        /// </summary>
        [Label("生成报告检验项目缺陷数")]
        public static readonly Property<decimal?> DefectTotalQtyProperty =
            P<MaterialInspBillDetail>.Register(e => e.DefectTotalQty);
        /// <summary>
        /// Not persisted: ConfigMeta excludes DefectTotalQtyProperty from the table mapping, so
        /// this count lives only on the in-memory entity.
        /// </summary>
        public decimal? DefectTotalQty
        {
            get { return this.GetProperty(DefectTotalQtyProperty); }
            set { this.SetProperty(DefectTotalQtyProperty, value); }
        }
	    /// <summary>
        /// 生成报告检验项目缺陷描述
        /// </summary>
        [Label("生成报告检验项目缺陷描述")]
        public static readonly Property<string> JoinDefectDescriptionsProperty =
            P<MaterialInspBillDetail>.Register(e => e.JoinDefectDescriptions);
        /// <summary>
        /// Joined defect descriptions for the report; unlike DefectTotalQty it is not in the
        /// mapping exclusion list.
        /// </summary>
        public string JoinDefectDescriptions
        {
            get { return this.GetProperty(JoinDefectDescriptionsProperty); }
            set { this.SetProperty(JoinDefectDescriptionsProperty, value); }
        }
	    /// <summary>
        /// 不合格测量值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty =
            P<MaterialInspBillDetail>.Register(e => e.JoinCheckValues);
        /// <summary>
        /// Backed by the field JoinCheckValuessProperty, the name that ConfigMeta uses to exclude
        /// it from the table mapping, so like DefectTotalQty it is never stored.
        /// </summary>
        public string JoinCheckValues
        {
            get { return this.GetProperty(JoinCheckValuessProperty); }
            set { this.SetProperty(JoinCheckValuessProperty, value); }
        }
	    /// <summary>
        /// 是否可输入测量值
        /// </summary>
        [Label("是否可输入测量值")]
        public static readonly Property<Boolean> IsCheckValueProperty =
            P<MaterialInspBillDetail>.Register(e => e.IsCheckValue);
        /// <summary>
        /// Also excluded from the table mapping; a plain bool, so an unset value reads as false.
        /// </summary>
        public bool IsCheckValue
        {
            get { return GetProperty(IsCheckValueProperty); }
            set { SetProperty(IsCheckValueProperty, value); }
        }
	    /// <summary>
        /// 测量值
        /// </summary>
        [Label("测量值")]
        [MaxLength(2000)]
        public static readonly Property<string> CheckValuesProperty =
            P<MaterialInspBillDetail>.Register(e => e.CheckValues);
        /// <summary>
        /// Measured values as a single string, limited to 2000 characters by MaxLength.
        /// </summary>
        public string CheckValues
        {
            get { return this.GetProperty(CheckValuesProperty); }
            set { this.SetProperty(CheckValuesProperty, value); }
        }
	    /// <summary>
        /// 平均值
        /// </summary>
        [Label("平均值")]
        public static readonly Property<decimal?> AvgValueProperty =
            P<MaterialInspBillDetail>.Register(e => e.AvgValue);
        /// <summary>
        /// Nullable average value, so a line can exist before any measurements are averaged.
        /// </summary>
        public decimal? AvgValue
        {
            get { return this.GetProperty(AvgValueProperty); }
            set { this.SetProperty(AvgValueProperty, value); }
        }
	    /// <summary>
        /// 等级
        /// </summary>
        [Label("等级")]
        public static readonly Property<QMS.Common.InspItemGrade?> GradeProperty =
            P<MaterialInspBillDetail>.Register(e => e.Grade);
        public QMS.Common.InspItemGrade? Grade
        {
            get { return this.GetProperty(GradeProperty); }
            set { this.SetProperty(GradeProperty, value); }
        }
	    /// <summary>
        /// 是否使用平均值计算结果
        /// </summary>
        [Label("是否使用平均值计算结果")]
        public static readonly Property<bool?> IsAvgResultProperty =
            P<MaterialInspBillDetail>.Register(e => e.IsAvgResult);
        /// <summary>
        /// Nullable, giving three states: true, false, or not set.
        /// </summary>
        public bool? IsAvgResult
        {
            get { return this.GetProperty(IsAvgResultProperty); }
            set { this.SetProperty(IsAvgResultProperty, value); }
        }
	    /// <summary>
        /// 规格值
        /// </summary>
        [Label("规格值")]
        public static readonly Property<decimal?> StandardValProperty =
            P<MaterialInspBillDetail>.Register(e => e.StandardVal);
        public decimal? StandardVal
        {
            get { return this.GetProperty(StandardValProperty); }
            set { this.SetProperty(StandardValProperty, value); }
        }

        /// <summary>
        /// Overrides the base-class CheckValueList to return ValueList, so base-class code working
        /// on CheckValueList sees the same lazily loaded MaterialInspVal list.
        /// </summary>
        public override EntityList CheckValueList
        {
            get
            {
               return ValueList;
            }
        }
    }

    /// <summary>
    /// Internal metadata config for MaterialInspBillDetail; ConfigMeta and AddValidations both
    /// loosen the sampling fields inherited from BillDetailCore.
    /// </summary>
    internal class MaterialInspBillDetailConfig : CYVIVO.MetaModel.EntityConfig<MaterialInspBillDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the detail to PQC_MATE_INSP_BILL_DTL and skips the three report and UI helper
            // properties, so those have no column.
            Meta.MapTable("PQC_MATE_INSP_BILL_DTL").MapAllPropertiesExcept(
                MaterialInspBillDetail.DefectTotalQtyProperty,
                MaterialInspBillDetail.JoinCheckValuessProperty,
                MaterialInspBillDetail.IsCheckValueProperty
            );
            // The five sampling properties from BillDetailCore (step id, mode, quantity, Ac, Re)
            // are marked as not required at column level; AddValidations clears the rules for
            // these same five.
            Meta.Property(QMS.Common.BillDetailCore.SamplingStepIdProperty).ColumnMeta.IsRequired = false;
            Meta.Property(QMS.Common.BillDetailCore.SamplingModeProperty).ColumnMeta.IsRequired = false;
            Meta.Property(QMS.Common.BillDetailCore.SamplingQtyProperty).ColumnMeta.IsRequired = false;
            Meta.Property(QMS.Common.BillDetailCore.AcProperty).ColumnMeta.IsRequired = false;
            Meta.Property(QMS.Common.BillDetailCore.ReProperty).ColumnMeta.IsRequired = false;
            // Sets column lengths for the inherited text properties: 2000 for defect description,
            // inspection basis and technical requirements, 400 for remark, 4000 for defect codes.
            Meta.Property(QMS.Common.BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(QMS.Common.BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.Property(QMS.Common.BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            Meta.Property(QMS.Common.BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(QMS.Common.BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);
            Meta.Property(QMS.Common.BillDetailCore.SamplingStepIdProperty).ColumnMeta.IgnoreFK();
            Meta.DisablePhantoms();
        }


        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
            // Base rules are declared first, so the ClearRules calls below remove rules already
            // declared for the sampling properties; clearing before this call would leave any
            // rules the base adds in place.
            base.AddValidations(rules);
            rules.ClearRules(QMS.Common.BillDetailCore.SamplingStepIdProperty);
            rules.ClearRules(QMS.Common.BillDetailCore.SamplingModeProperty);
            rules.ClearRules(QMS.Common.BillDetailCore.SamplingQtyProperty);
            rules.ClearRules(QMS.Common.BillDetailCore.AcProperty);
            rules.ClearRules(QMS.Common.BillDetailCore.ReProperty);
        }
    }
}
