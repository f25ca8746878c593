/*
 * Holds one inspection-item row of a finished-product inspection bill: the item's name, class,
 * tool and basis, its lower and upper spec limits with their comparison operators and numeric
 * precision, its technical requirements, defect grade, responsibility and codes, the test
 * equipment and a sort position. No value has a backing field; each is declared once as a static
 * descriptor registered through P<FinStdDetail>, and the instance property reads and writes it
 * through GetProperty/SetProperty or the reference-id helpers of BillDetailCore. Each reference is
 * a pair: a double id descriptor and an entity descriptor bound to it, so both accessors work on
 * one link. The last three properties are read-only views that follow reference paths instead of
 * storing data. FinStdDetailConfig maps these descriptors to a table.
 */
using System;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Tech.Processs;
using CYVIVO.Defects;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.PQC.FinInspBills
{
    /// <summary>
    /// The ChildEntity attribute and the Parent-typed reference to FinInspBill make each row belong
    /// to one bill. DisplayMember names InspectItemName as the text that stands for a row. The
    /// static descriptors below are the handles FinStdDetailConfig passes when it excludes
    /// properties from the table or sets column lengths, so renaming one means changing the config
    /// as well.
    /// </summary>
    [Serializable, LabelAttribute("成品检验明细")]
    [ChildEntity, DisplayMember("InspectItemName")]
    public class FinStdDetail : BillDetailCore
    {
        #region property

        /// <summary>
        /// 工序
        /// </summary>
        [LabelAttribute("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FinStdDetail>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Aggregate);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<FinStdDetail>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 成品检验单
        /// </summary>
        [LabelAttribute("成品检验单")]
        public static readonly IRefIdProperty FinInspBillIdProperty = P<FinStdDetail>.RegisterRefId<double>(e => e.FinInspBillId, ReferenceType.Parent);
        /// <summary>
        /// 成品检验单
        /// </summary>
        public static readonly RefEntityProperty<FinInspBill> FinInspBillProperty = P<FinStdDetail>.RegisterRef<FinInspBill>(e => e.FinInspBill, FinInspBillIdProperty);

        /// <summary>
        /// 不合格测量值
        /// </summary>
        [LabelAttribute("不合格测量值")]
        public static readonly Property<String> JoinCheckValuessProperty = P<FinStdDetail>.Register<String>(e => e.JoinCheckValues);
        /// <summary>
        /// 检验项目
        /// </summary>
        [LabelAttribute("检验项目"), MaxLength(200)]
        public static readonly Property<String> InspectItemNameProperty = P<FinStdDetail>.Register<String>(e => e.InspectItemName);
        /// <summary>
        /// 检验类别
        /// </summary>
        [LabelAttribute("检验类别"), MaxLength(200)]
        public static readonly Property<String> InspectItemClassesProperty = P<FinStdDetail>.Register<String>(e => e.InspectItemClasses);
        /// <summary>
        /// 检验工具
        /// </summary>
        [LabelAttribute("检验工具"), MaxLength(200)]
        public static readonly Property<String> TestToolProperty = P<FinStdDetail>.Register<String>(e => e.TestTool);
        /// <summary>
        /// 检验依据
        /// </summary>
        [LabelAttribute("检验依据"), MaxLength(2000)]
        public static readonly Property<String> InspectionBasisProperty = P<FinStdDetail>.Register<String>(e => e.InspectionBasis);
        /// <summary>
        /// 下限比较符
        /// </summary>
        public static readonly Property<CompareType?> LimitLowCompareProperty = P<FinStdDetail>.Register<CompareType?>(e => e.LimitLowCompare);
        /// <summary>
        /// 上限比较符
        /// </summary>
        public static readonly Property<CompareType?> LimitMaxCompareProperty = P<FinStdDetail>.Register<CompareType?>(e => e.LimitMaxCompare);
        /// <summary>
        /// 规格下限
        /// </summary>
        [LabelAttribute("规格下限")]
        public static readonly Property<Decimal?> LimitLowProperty = P<FinStdDetail>.Register<Decimal?>(e => e.LimitLow);
        /// <summary>
        /// 规格上限
        /// </summary>
        [LabelAttribute("规格上限")]
        public static readonly Property<Decimal?> LimitMaxProperty = P<FinStdDetail>.Register<Decimal?>(e => e.LimitMax);
        /// <summary>
        /// 数值精度
        /// </summary>
        [LabelAttribute("数字精度")]
        public static readonly Property<int> AccuracyProperty = P<FinStdDetail>.Register<int>(e => e.Accuracy);
        /// <summary>
        /// 技术要求
        /// </summary>
        [LabelAttribute("技术要求"), MaxLength(2000)]
        public static readonly Property<String> TechnicalRequirementsProperty = P<FinStdDetail>.Register<String>(e => e.TechnicalRequirements);
        /// <summary>
        /// 适用
        /// </summary>
        [LabelAttribute("是否适用")]
        public static readonly Property<Boolean> IsSuitableProperty = P<FinStdDetail>.Register<Boolean>(e => e.IsSuitable);
        /// <summary>
        /// 必检
        /// </summary>
        [LabelAttribute("是否必检")]
        public static readonly Property<Boolean> IsEnableProperty = P<FinStdDetail>.Register<Boolean>(e => e.IsEnable);
        /// <summary>
        /// 缺陷描述
        /// </summary>
        [LabelAttribute("缺陷描述"), MaxLength(2000)]
        public static readonly Property<String> DefectDescriptionProperty = P<FinStdDetail>.Register<String>(e => e.DefectDescription);
        /// <summary>
        /// 备注
        /// </summary>
        [LabelAttribute("备注"), MaxLength(2000)]
        public static readonly Property<String> RemarkProperty = P<FinStdDetail>.Register<String>(e => e.Remark);
        /// <summary>
        /// 单位
        /// </summary>
        [LabelAttribute("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<FinStdDetail>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Aggregate);
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<FinStdDetail>.RegisterRef<Unit>(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 缺陷等级
        /// </summary>
        [LabelAttribute("缺陷等级")]
        public static readonly IRefIdProperty DefectGradeIdProperty = P<FinStdDetail>.RegisterRefId<double>(e => e.DefectGradeId, ReferenceType.Aggregate);
        /// <summary>
        /// 缺陷等级
        /// </summary>
        public static readonly RefEntityProperty<DefectGrade> DefectGradeProperty = P<FinStdDetail>.RegisterRef<DefectGrade>(e => e.DefectGrade, DefectGradeIdProperty);
        /// <summary>
        /// 检验标识
        /// </summary>
        [Required, LabelAttribute("检验标识")]
        public static readonly Property<CheckTag> CheckTagProperty = P<FinStdDetail>.Register<CheckTag>(e => e.CheckTag);
        /// <summary>
        /// 缺陷责任
        /// </summary>
        [LabelAttribute("缺陷责任")]
        public static readonly IRefIdProperty ResponsibilityIdProperty = P<FinStdDetail>.RegisterRefId<double>(e => e.ResponsibilityId, ReferenceType.Aggregate);
        /// <summary>
        /// 缺陷责任
        /// </summary>
        public static readonly RefEntityProperty<DefectResponsibility> ResponsibilityProperty = P<FinStdDetail>.RegisterRef<DefectResponsibility>(e => e.Responsibility, ResponsibilityIdProperty);
        /// <summary>
        /// 是否重点监控项目
        /// </summary>
        [LabelAttribute("是否重点监控项目")]
        public static readonly Property<Boolean> IsKeyInspItemsProperty = P<FinStdDetail>.Register<Boolean>(e => e.IsKeyInspItems);
        /// <summary>
        /// 检测设备
        /// </summary>
        [LabelAttribute("检测设备")]
        public static readonly Property<String> CheckEquipCodesProperty = P<FinStdDetail>.Register<String>(e => e.CheckEquipCodes);
        /// <summary>
        /// 设备名称
        /// </summary>
        [LabelAttribute("设备名称")]
        public static readonly Property<String> CheckEquipNamesProperty = P<FinStdDetail>.Register<String>(e => e.CheckEquipNames);
        /// <summary>
        /// 排序
        /// </summary>
        [LabelAttribute("分类检验明细排序")]
        public static readonly Property<Int32> SortIndexProperty = P<FinStdDetail>.Register<Int32>(e => e.SortIndex);
        /// <summary>
        /// 缺陷代码
        /// </summary>
        [LabelAttribute("缺陷代码"), MaxLength(2000)]
        public static readonly Property<String> DefectCodesProperty = P<FinStdDetail>.Register<String>(e => e.DefectCodes);

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [LabelAttribute("缺陷代码")]
        public static readonly Property<String> JoinDefectCodesProperty = P<FinStdDetail>.Register<String>(e => e.JoinDefectCodes);

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [LabelAttribute("缺陷代码描述")]
        public static readonly Property<String> JoinDefectCodeDescriptionsProperty = P<FinStdDetail>.Register<String>(e => e.JoinDefectCodeDescriptions);
       
        /// <summary>
        /// 单位
        /// </summary>
        [LabelAttribute("单位")]
        public static readonly Property<String> UnitNameProperty = P<FinStdDetail>.RegisterView<String>(e => e.UnitName, p => p.Unit.Name);
        /// <summary>
        /// 抽样过程
        /// </summary>
        [LabelAttribute("抽样过程")]
        public static readonly Property<String> SamplingStepCodeProperty = P<FinStdDetail>.RegisterView<String>(e => e.SamplingStepCode, p => p.SamplingStep.Code);
        /// <summary>
        /// 缺陷责任描述
        /// </summary>
        [LabelAttribute("缺陷责任描述")]
        public static readonly Property<String> ResponsibilityDescriptionProperty = P<FinStdDetail>.RegisterView<String>(e => e.ResponsibilityDescription, p => p.Responsibility.Description);
        #endregion

        #region 引用属性
        /// <summary>
        /// 工序
        /// </summary>
        public Double? ProcessId
        {
            // The id is registered as RegisterRefId<double>, so the stored value is cast back to
            // Double?; going through GetRefNullableId lets the process link be absent, and null
            // then means no process is set.
            get { return (Double?)base.GetRefNullableId(ProcessIdProperty); }
            // Accepts null, unlike the bill id below, which is written through SetRefId with a
            // non-nullable Double.
            set { base.SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            // ProcessProperty was registered against ProcessIdProperty, so this entity accessor
            // and ProcessId describe the same link rather than two separate values.
            get { return base.GetRefEntity<Process>(ProcessProperty); }
            set { base.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 成品检验单
        /// </summary>
        public Double FinInspBillId
        {
            // The parent key: registered with ReferenceType.Parent and typed as a non-nullable
            // Double, so every row is expected to carry the id of its owning bill.
            get { return (Double)base.GetRefId(FinInspBillIdProperty); }
            set { base.SetRefId(FinInspBillIdProperty, value); }
        }
        /// <summary>
        /// 成品检验单
        /// </summary>
        public FinInspBill FinInspBill
        {
            // Entity side of the parent link, bound to FinInspBillIdProperty at registration.
            get { return base.GetRefEntity<FinInspBill>(FinInspBillProperty); }
            set { base.SetRefEntity(FinInspBillProperty, value); }
        }

        /// <summary>
        /// 不合格测量值
        /// </summary>
        public String JoinCheckValues
        {
            // The descriptor behind this property is spelled JoinCheckValuessProperty, and code
            // that refers to it must use that spelling. FinStdDetailConfig leaves it out of the
            // table mapping, so the value gets no column.
            get { return GetProperty(JoinCheckValuessProperty); }
            set { SetProperty(JoinCheckValuessProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        public String InspectItemName
        {
            // This is the value named by DisplayMember on the class; its descriptor carries
            // MaxLength(200).
            get { return GetProperty(InspectItemNameProperty); }
            set { SetProperty(InspectItemNameProperty, value); }
        }
        /// <summary>
        /// 检验类别
        /// </summary>
        public String InspectItemClasses
        {
            get { return GetProperty(InspectItemClassesProperty); }
            set { SetProperty(InspectItemClassesProperty, value); }
        }
        /// <summary>
        /// 检验工具
        /// </summary>
        public String TestTool
        {
            get { return GetProperty(TestToolProperty); }
            set { SetProperty(TestToolProperty, value); }
        }
        /// <summary>
        /// 检验依据
        /// </summary>
        public String InspectionBasis
        {
            get { return GetProperty(InspectionBasisProperty); }
            set { SetProperty(InspectionBasisProperty, value); }
        }
        /// <summary>
        /// 下限比较符
        /// </summary>
        public CompareType? LimitLowCompare
        {
            // The operator and the bound it applies to (LimitLow) are separate nullable
            // properties, so either can be left unset on its own; nothing in this class checks
            // that they are set together.
            get { return GetProperty(LimitLowCompareProperty); }
            set { SetProperty(LimitLowCompareProperty, value); }
        }
        /// <summary>
        /// 上限比较符
        /// </summary>
        public CompareType? LimitMaxCompare
        {
            // Pairs with LimitMax the same way the lower-limit operator pairs with LimitLow.
            get { return GetProperty(LimitMaxCompareProperty); }
            set { SetProperty(LimitMaxCompareProperty, value); }
        }
        /// <summary>
        /// 规格下限
        /// </summary>
        public Decimal? LimitLow
        {
            // Decimal? so a missing lower bound is null rather than zero.
            get { return GetProperty(LimitLowProperty); }
            set { SetProperty(LimitLowProperty, value); }
        }
        /// <summary>
        /// 规格上限
        /// </summary>
        public Decimal? LimitMax
        {
            // Decimal? like LimitLow, so an absent upper bound stays distinguishable from a bound
            // of 0.
            get { return GetProperty(LimitMaxProperty); }
            set { SetProperty(LimitMaxProperty, value); }
        }
        /// <summary>
        /// 数值精度
        /// </summary>
        public int Accuracy
        {
            // A plain int, so a row that never sets it reads 0.
            get { return GetProperty(AccuracyProperty); }
            set { SetProperty(AccuracyProperty, value); }
        }
        /// <summary>
        /// 技术要求
        /// </summary>
        public String TechnicalRequirements
        {
            get { return GetProperty(TechnicalRequirementsProperty); }
            set { SetProperty(TechnicalRequirementsProperty, value); }
        }
        /// <summary>
        /// 适用
        /// </summary>
        public Boolean IsSuitable
        {
            // A non-nullable Boolean, so an unset row reads false.
            get { return GetProperty(IsSuitableProperty); }
            set { SetProperty(IsSuitableProperty, value); }
        }
        /// <summary>
        /// 必检
        /// </summary>
        public Boolean IsEnable
        {
            // Also non-nullable; the label marks it as the must-inspect flag, and it reads false
            // until set.
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public String DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Double? UnitId
        {
            // Nullable like ProcessId; UnitName below follows this link to Unit.Name.
            get { return (Double?)base.GetRefNullableId(UnitIdProperty); }
            set { base.SetRefNullableId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get { return base.GetRefEntity<Unit>(UnitProperty); }
            set { base.SetRefEntity(UnitProperty, value); }
        }
        /// <summary>
        /// 缺陷等级
        /// </summary>
        public Double? DefectGradeId
        {
            get { return (Double?)base.GetRefId(DefectGradeIdProperty); }
            set { base.SetRefId(DefectGradeIdProperty, value); }
        }
        /// <summary>
        /// 缺陷等级
        /// </summary>
        public DefectGrade DefectGrade
        {
            get { return base.GetRefEntity<DefectGrade>(DefectGradeProperty); }
            set { base.SetRefEntity(DefectGradeProperty, value); }
        }
        /// <summary>
        /// 检验标识
        /// </summary>
        public CheckTag CheckTag
        {
            // The only descriptor in this class marked Required.
            get { return GetProperty(CheckTagProperty); }
            set { SetProperty(CheckTagProperty, value); }
        }
        /// <summary>
        /// 缺陷责任
        /// </summary>
        public Double? ResponsibilityId
        {
            // ResponsibilityDescription below reads through this link, so it has a value only when
            // a responsibility is linked.
            get { return (Double?)base.GetRefNullableId(ResponsibilityIdProperty); }
            set { base.SetRefNullableId(ResponsibilityIdProperty, value); }
        }
        /// <summary>
        /// 缺陷责任
        /// </summary>
        public DefectResponsibility Responsibility
        {
            get { return base.GetRefEntity<DefectResponsibility>(ResponsibilityProperty); }
            set { base.SetRefEntity(ResponsibilityProperty, value); }
        }
        /// <summary>
        /// 是否重点监控项目
        /// </summary>
        public Boolean IsKeyInspItems
        {
            get { return GetProperty(IsKeyInspItemsProperty); }
            set { SetProperty(IsKeyInspItemsProperty, value); }
        }
        /// <summary>
        /// 检测设备
        /// </summary>
        public String CheckEquipCodes
        {
            get { return GetProperty(CheckEquipCodesProperty); }
            set { SetProperty(CheckEquipCodesProperty, value); }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public String CheckEquipNames
        {
            get { return GetProperty(CheckEquipNamesProperty); }
            set { SetProperty(CheckEquipNamesProperty, value); }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public Int32 SortIndex
        {
            // Ordering position among the classified inspection details, per its label; an int
            // that defaults to 0 when not set.
            get { return GetProperty(SortIndexProperty); }
            set { SetProperty(SortIndexProperty, value); }
        }
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public String DefectCodes
        {
            // The mapped defect-code column; FinStdDetailConfig sizes it at 4000.
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public String JoinDefectCodes
        {
            // Left out of the table mapping in FinStdDetailConfig, so unlike DefectCodes it gets
            // no column.
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }
        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [LabelAttribute("缺陷代码描述")]
        public String JoinDefectCodeDescriptions
        {
            // Like JoinDefectCodes, excluded from the table mapping, so the value is not persisted
            // through this entity's table.
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        #endregion

        #region 视图属性
        /// <summary>
        /// 单位
        /// </summary>
        public String UnitName
        {
            // Registered with RegisterView along the path Unit.Name and exposed with a getter
            // only, so it cannot be set directly; it changes by changing UnitId.
            get { return GetProperty(UnitNameProperty); }
        }
        /// <summary>
        /// 抽样过程
        /// </summary>
        public String SamplingStepCode
        {
            // A view along SamplingStep.Code; it has no setter and no stored value of its own.
            get { return GetProperty(SamplingStepCodeProperty); }
        }
        /// <summary>
        /// 缺陷责任描述
        /// </summary>
        public String ResponsibilityDescription
        {
            // A view along Responsibility.Description, fed by the ResponsibilityId link above.
            get { return GetProperty(ResponsibilityDescriptionProperty); }
        }
        #endregion

    }
}
