/*
 * Abstract base that holds the fields of one inspection item. These are descriptive text, optional
 * lower and upper limits each with a comparison symbol, the check tag, flags and ordering,
 * equipment, validity dates, and references to an inspection mode, a unit and a defect grade.
 * Every property is registered on InspectionItemBase itself, so each derived entity inherits the
 * same property set and labels. Only Name, CheckTag and the inspection mode are marked required;
 * the limits, unit, grade and end date are nullable and may stay empty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects.InspectionItems
{
    /// <summary>
    /// 检验项目基类：检验标准的明细行由它派生，检验单明细从它复制项目、规格上下限、检验标识等。
    /// </summary>
    [Serializable]
    [Label("检验项目")]
    public abstract class InspectionItemBase : DataEntity
    {
        /// <summary>
        /// Name is the only required text field; the category, tool, basis and requirements below
        /// are free text.
        /// </summary>
        [Label("检验项目")]
        [Required]
        public static readonly Property<string> NameProperty = P<InspectionItemBase>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Category here is a plain string, unlike a defect's category, which references
        /// DefectCategory.
        /// </summary>
        [Label("项目类别")]
        public static readonly Property<string> CategoryProperty = P<InspectionItemBase>.Register(e => e.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }

        [Label("检验工具")]
        public static readonly Property<string> TestToolProperty = P<InspectionItemBase>.Register(e => e.TestTool);
        public string TestTool
        {
            get { return GetProperty(TestToolProperty); }
            set { SetProperty(TestToolProperty, value); }
        }

        [Label("检验依据")]
        public static readonly Property<string> InspectionBasisProperty = P<InspectionItemBase>.Register(e => e.InspectionBasis);
        public string InspectionBasis
        {
            get { return GetProperty(InspectionBasisProperty); }
            set { SetProperty(InspectionBasisProperty, value); }
        }

        [Label("技术要求")]
        public static readonly Property<string> TechnicalRequirementsProperty = P<InspectionItemBase>.Register(e => e.TechnicalRequirements);
        public string TechnicalRequirements
        {
            get { return GetProperty(TechnicalRequirementsProperty); }
            set { SetProperty(TechnicalRequirementsProperty, value); }
        }

        /// <summary>
        /// The lower-limit symbol and value are separate nullable fields, so either may be empty
        /// without the other. For example, GreaterThanOrEqual, whose label reads '≥', paired with
        /// 1.5 gives the bound written '≥ 1.5'.
        /// </summary>
        [Label("规格下限符号")]
        public static readonly Property<CompareType?> LimitLowCompareProperty = P<InspectionItemBase>.Register(e => e.LimitLowCompare);
        public CompareType? LimitLowCompare
        {
            get { return GetProperty(LimitLowCompareProperty); }
            set { SetProperty(LimitLowCompareProperty, value); }
        }

        [Label("规格下限")]
        public static readonly Property<decimal?> LimitLowProperty = P<InspectionItemBase>.Register(e => e.LimitLow);
        /// <summary>
        /// Limits are decimal, so a value such as 0.1 is held exactly rather than as a binary
        /// fraction.
        /// </summary>
        public decimal? LimitLow
        {
            get { return GetProperty(LimitLowProperty); }
            set { SetProperty(LimitLowProperty, value); }
        }

        /// <summary>
        /// The upper limit pairs its symbol and value in the same way as the lower limit.
        /// </summary>
        [Label("规格上限符号")]
        public static readonly Property<CompareType?> LimitMaxCompareProperty = P<InspectionItemBase>.Register(e => e.LimitMaxCompare);
        public CompareType? LimitMaxCompare
        {
            get { return GetProperty(LimitMaxCompareProperty); }
            set { SetProperty(LimitMaxCompareProperty, value); }
        }

        [Label("规格上限")]
        public static readonly Property<decimal?> LimitMaxProperty = P<InspectionItemBase>.Register(e => e.LimitMax);
        public decimal? LimitMax
        {
            get { return GetProperty(LimitMaxProperty); }
            set { SetProperty(LimitMaxProperty, value); }
        }

        /// <summary>
        /// Required like Name. Every CheckTag alias collapses to Quantitative or Qualitative, apart
        /// from the separate ChangeDate value.
        /// </summary>
        [Label("检验标识")]
        [Required]
        public static readonly Property<CheckTag> CheckTagProperty = P<InspectionItemBase>.Register(e => e.CheckTag);
        public CheckTag CheckTag
        {
            get { return GetProperty(CheckTagProperty); }
            set { SetProperty(CheckTagProperty, value); }
        }

        /// <summary>
        /// IsSuitable is shown with the label asking whether the item must be inspected.
        /// </summary>
        [Label("是否必检")]
        public static readonly Property<bool> IsSuitableProperty = P<InspectionItemBase>.Register(e => e.IsSuitable);
        public bool IsSuitable
        {
            get { return GetProperty(IsSuitableProperty); }
            set { SetProperty(IsSuitableProperty, value); }
        }

        /// <summary>
        /// Accuracy and SortIndex are plain ints; SortIndex is labelled as the item's sort number.
        /// </summary>
        [Label("精度")]
        public static readonly Property<int> AccuracyProperty = P<InspectionItemBase>.Register(e => e.Accuracy);
        public int Accuracy
        {
            get { return GetProperty(AccuracyProperty); }
            set { SetProperty(AccuracyProperty, value); }
        }

        [Label("排序号")]
        public static readonly Property<int> SortIndexProperty = P<InspectionItemBase>.Register(e => e.SortIndex);
        public int SortIndex
        {
            get { return GetProperty(SortIndexProperty); }
            set { SetProperty(SortIndexProperty, value); }
        }

        /// <summary>
        /// Equipment names and codes are two free strings rather than references, so nothing here
        /// ties a name to its code.
        /// </summary>
        [Label("检测设备")]
        public static readonly Property<string> CheckEquipNamesProperty = P<InspectionItemBase>.Register(e => e.CheckEquipNames);
        public string CheckEquipNames
        {
            get { return GetProperty(CheckEquipNamesProperty); }
            set { SetProperty(CheckEquipNamesProperty, value); }
        }

        [Label("检测设备编码")]
        public static readonly Property<string> CheckEquipCodesProperty = P<InspectionItemBase>.Register(e => e.CheckEquipCodes);
        public string CheckEquipCodes
        {
            get { return GetProperty(CheckEquipCodesProperty); }
            set { SetProperty(CheckEquipCodesProperty, value); }
        }

        /// <summary>
        /// The start date is non-nullable and the end date may be empty, in which case only the
        /// start is set.
        /// </summary>
        [Label("生效日期")]
        public static readonly Property<DateTime> EffectiveStartTimeProperty = P<InspectionItemBase>.Register(e => e.EffectiveStartTime);
        public DateTime EffectiveStartTime
        {
            get { return GetProperty(EffectiveStartTimeProperty); }
            set { SetProperty(EffectiveStartTimeProperty, value); }
        }

        [Label("失效日期")]
        public static readonly Property<DateTime?> EffectiveEndTimeProperty = P<InspectionItemBase>.Register(e => e.EffectiveEndTime);
        public DateTime? EffectiveEndTime
        {
            get { return GetProperty(EffectiveEndTimeProperty); }
            set { SetProperty(EffectiveEndTimeProperty, value); }
        }

        /// <summary>
        /// The inspection mode is the one required reference, so its id is a double. The unit and
        /// grade below use double? and may be absent.
        /// </summary>
        [Label("检验方式")]
        [Required]
        public static readonly IRefIdProperty InspectionModeIdProperty = P<InspectionItemBase>.RegisterRefId(e => e.InspectionModeId, ReferenceType.Normal);
        public double InspectionModeId
        {
            get { return (double)GetRefId(InspectionModeIdProperty); }
            set { SetRefId(InspectionModeIdProperty, value); }
        }
        /// <summary>
        /// Entity access for InspectionModeId; the unit and defect grade follow the same pairing of
        /// id and entity.
        /// </summary>
        public static readonly RefEntityProperty<InspectionMode> InspectionModeProperty = P<InspectionItemBase>.RegisterRef(e => e.InspectionMode, InspectionModeIdProperty);
        public InspectionMode InspectionMode
        {
            get { return GetRefEntity(InspectionModeProperty); }
            set { SetRefEntity(InspectionModeProperty, value); }
        }

        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<InspectionItemBase>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);
        public double? UnitId
        {
            get { return (double?)GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<Unit> UnitProperty = P<InspectionItemBase>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        [Label("缺陷等级")]
        public static readonly IRefIdProperty DefectGradeIdProperty = P<InspectionItemBase>.RegisterRefId(e => e.DefectGradeId, ReferenceType.Normal);
        public double? DefectGradeId
        {
            get { return (double?)GetRefNullableId(DefectGradeIdProperty); }
            set { SetRefNullableId(DefectGradeIdProperty, value); }
        }
        /// <summary>
        /// The grade links the item to a DefectGrade and, through it, to a severity.
        /// </summary>
        public static readonly RefEntityProperty<DefectGrade> DefectGradeProperty = P<InspectionItemBase>.RegisterRef(e => e.DefectGrade, DefectGradeIdProperty);
        public DefectGrade DefectGrade
        {
            get { return GetRefEntity(DefectGradeProperty); }
            set { SetRefEntity(DefectGradeProperty, value); }
        }
    }
}
