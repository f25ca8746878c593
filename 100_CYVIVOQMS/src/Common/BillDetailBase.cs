/*
 * Defines the abstract inspection-item entity that inspection bills share, built on
 * BillDetailCore. Each field is a static managed property registered once through
 * P<BillDetailBase>. Its instance wrapper passes that static key to GetProperty or SetProperty, so
 * a key and its wrapper must stay paired. Unit, DefectGrade and Responsibility are each split into
 * an Id property and an entity property, linked when they are registered. View properties read
 * through those links, and the two limit display strings are read-only values computed from a
 * compare symbol and a limit. Subclasses must supply CheckValueList.
 */
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验单据检验项目基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验单据检验项目基类")]
    public abstract partial class BillDetailBase : BillDetailCore
    {
        /// <summary>
        /// 检验内容列表
        /// </summary>
        public abstract EntityList CheckValueList
        {
            // Abstract with only a getter, so each concrete bill detail chooses which list holds
            // its check values. The base type exposes it only as the untyped EntityList.
            get;
        }

        #region Properties

        #region InspectItemName
        /// <summary>
        /// <para>检验项目</para>
        /// 字段"检验项目"的值属性
        /// </summary>
        [Label("检验项目")]
        [MaxLength(200)]
        public static readonly Property<string> InspectItemNameProperty = P<BillDetailBase>.Register(e => e.InspectItemName);
        /// <summary>
        /// <para>检验项目</para>
        /// 获取或设置 检验项目 的值
        /// <para>最大长度：200</para>
        /// </summary>
        public string InspectItemName
        {
            // No backing field exists. The value is stored under InspectItemNameProperty, so
            // reading through this wrapper and reading through the static key give the same value.
            get { return GetProperty(InspectItemNameProperty); }
            // The 200-character limit is the MaxLength attribute on the static key. This setter
            // passes the value through without trimming or checking it.
            set { SetProperty(InspectItemNameProperty, value); }
        }
        #endregion

        #region InspectItemClasses
        /// <summary>
        /// <para>检验类别</para>
        /// 字段"检验类别"的值属性
        /// </summary>
        [Label("检验类别")]
        [MaxLength(200)]
        public static readonly Property<string> InspectItemClassesProperty = P<BillDetailBase>.Register(e => e.InspectItemClasses);
        /// <summary>
        /// <para>检验类别</para>
        /// 获取或设置 检验类别 的值
        /// <para>最大长度：200</para>
        /// </summary>
        public string InspectItemClasses
        {
            // Shares the 200-character limit with InspectItemName and TestTool. The longer
            // free-text fields in this class allow 2000.
            get { return GetProperty(InspectItemClassesProperty); }
            set { SetProperty(InspectItemClassesProperty, value); }
        }
        #endregion

        #region TestTool
        /// <summary>
        /// <para>检验工具</para>
        /// 字段"检验工具"的值属性
        /// </summary>
        [Label("检验工具")]
        [MaxLength(200)]
        public static readonly Property<string> TestToolProperty = P<BillDetailBase>.Register(e => e.TestTool);
        /// <summary>
        /// <para>检验工具</para>
        /// 获取或设置 检验工具 的值
        /// <para>最大长度：200</para>
        /// </summary>
        public string TestTool
        {
            // Stored under TestToolProperty with the same 200-character MaxLength as the other
            // short text fields.
            get { return GetProperty(TestToolProperty); }
            set { SetProperty(TestToolProperty, value); }
        }
        #endregion

        #region InspectionBasis
        /// <summary>
        /// <para>检验依据</para>
        /// 字段"检验依据"的值属性
        /// </summary>
        [Label("检验依据")]
        [MaxLength(2000)]
        public static readonly Property<string> InspectionBasisProperty = P<BillDetailBase>.Register(e => e.InspectionBasis);
        /// <summary>
        /// <para>检验依据</para>
        /// 获取或设置 检验依据 的值
        /// <para>最大长度：2000</para>
        /// </summary>
        public string InspectionBasis
        {
            // One of the long free-text fields with MaxLength 2000, together with
            // TechnicalRequirements, DefectDescription, Remark and DefectCodes.
            get { return GetProperty(InspectionBasisProperty); }
            set { SetProperty(InspectionBasisProperty, value); }
        }
        #endregion

        #region LimitLowCompare
        /// <summary>
        /// 字段"规格下限符号"的值属性
        /// </summary>
        public static readonly Property<CompareType?> LimitLowCompareProperty = P<BillDetailBase>.Register(e => e.LimitLowCompare);
        /// <summary>
        /// 获取或设置 规格下限符号 的值
        /// </summary>
        public CompareType? LimitLowCompare
        {
            // Nullable, so a lower limit can exist without a comparison symbol. GetLimitLowValue
            // turns this value into the text placed before the lower bound.
            get { return GetProperty(LimitLowCompareProperty); }
            set { SetProperty(LimitLowCompareProperty, value); }
        }
        #endregion

        #region LimitMaxCompare
        /// <summary>
        /// 字段"规格上限符号"的值属性
        /// </summary>
        public static readonly Property<CompareType?> LimitMaxCompareProperty = P<BillDetailBase>.Register(e => e.LimitMaxCompare);
        /// <summary>
        /// 获取或设置 规格上限符号 的值
        /// </summary>
        public CompareType? LimitMaxCompare
        {
            // The upper-limit counterpart of LimitLowCompare. GetLimitMaxValue puts its label in
            // front of the formatted LimitMax.
            get { return GetProperty(LimitMaxCompareProperty); }
            set { SetProperty(LimitMaxCompareProperty, value); }
        }
        #endregion

        #region LimitLow
        /// <summary>
        /// <para>规格下限</para>
        /// 字段"规格下限"的值属性
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<decimal?> LimitLowProperty = P<BillDetailBase>.Register(e => e.LimitLow);
        /// <summary>
        /// <para>规格下限</para>
        /// 获取或设置 规格下限 的值
        /// </summary>
        public decimal? LimitLow
        {
            // A decimal? so that a missing lower bound stays distinct from a bound of zero.
            // LimitLowValue shows it in formatted form.
            get { return GetProperty(LimitLowProperty); }
            set { SetProperty(LimitLowProperty, value); }
        }
        #endregion

        #region LimitMax
        /// <summary>
        /// <para>规格上限</para>
        /// 字段"规格上限"的值属性
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<decimal?> LimitMaxProperty = P<BillDetailBase>.Register(e => e.LimitMax);
        /// <summary>
        /// <para>规格上限</para>
        /// 获取或设置 规格上限 的值
        /// </summary>
        public decimal? LimitMax
        {
            // Nullable like LimitLow, and stored independently of it. It is read by
            // GetLimitMaxValue to build the upper-limit display string.
            get { return GetProperty(LimitMaxProperty); }
            set { SetProperty(LimitMaxProperty, value); }
        }
        #endregion

        #region TechnicalRequirements
        /// <summary>
        /// <para>技术要求</para>
        /// 字段"技术要求"的值属性
        /// </summary>
        [Label("技术要求")]
        [MaxLength(2000)]
        public static readonly Property<string> TechnicalRequirementsProperty = P<BillDetailBase>.Register(e => e.TechnicalRequirements);
        /// <summary>
        /// <para>技术要求</para>
        /// 获取或设置 技术要求 的值
        /// <para>最大长度：2000</para>
        /// </summary>
        public string TechnicalRequirements
        {
            // Free text capped at 2000 characters by the MaxLength attribute on
            // TechnicalRequirementsProperty.
            get { return GetProperty(TechnicalRequirementsProperty); }
            set { SetProperty(TechnicalRequirementsProperty, value); }
        }
        #endregion

        #region IsSuitable
        /// <summary>
        /// 字段"是否适用"的值属性
        /// </summary>
        [Label("是否适用")]
        public static readonly Property<bool> IsSuitableProperty = P<BillDetailBase>.Register(e => e.IsSuitable);
        /// <summary>
        /// 获取或设置 是否适用 的值
        /// </summary>
        public bool IsSuitable
        {
            // A non-nullable bool, unlike the nullable quantity and limit fields, so it holds true
            // or false and has no unset state.
            get { return GetProperty(IsSuitableProperty); }
            set { SetProperty(IsSuitableProperty, value); }
        }
        #endregion

        #region IsEnable        
        /// <summary>
        /// 字段"是否必检"的值属性
        /// </summary>
        [Label("是否必检")]
        public static readonly Property<bool> IsEnableProperty = P<BillDetailBase>.Register(e => e.IsEnable);
        /// <summary>
        /// 获取或设置 是否必检 的值
        /// </summary>
        public bool IsEnable
        {
            // Stored as a plain bool under IsEnableProperty. The label on that key marks it as the
            // must-inspect flag.
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }
        #endregion

        #region DefectQty
        /// <summary>
        /// <para>不良数</para>
        /// 字段"不良数"的值属性
        /// </summary>
        [Label("不良数")]
        [MinValue(0)]

        public static readonly Property<decimal?> DefectQtyProperty = P<BillDetailBase>.Register(e => e.DefectQty);
        /// <summary>
        /// <para>不良数</para>
        /// 获取或设置 不良数 的值
        /// </summary>
        public decimal? DefectQty
        {
            // The MinValue(0) attribute on DefectQtyProperty sets a lower bound of zero. Null is
            // still possible because the type is decimal?.
            get { return GetProperty(DefectQtyProperty); }
            set { SetProperty(DefectQtyProperty, value); }
        }
        #endregion

        #region PassQty
        /// <summary>
        /// <para>合格数</para>
        /// 字段"合格数"的值属性
        /// </summary>
        [Label("合格数")]
        public static readonly Property<decimal?> PassQtyProperty = P<BillDetailBase>.Register(e => e.PassQty);
        /// <summary>
        /// <para>合格数</para>
        /// 获取或设置 合格数 的值
        /// </summary>
        public decimal? PassQty
        {
            // Has no MinValue attribute, unlike DefectQty. Nothing in this wrapper ties it to
            // DefectQty, so the two counts are set independently.
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }
        #endregion

        #region DefectDescription
        /// <summary>
        /// <para>缺陷描述</para>
        /// 字段"缺陷描述"的值属性
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<BillDetailBase>.Register(e => e.DefectDescription);
        /// <summary>
        /// <para>缺陷描述</para>
        /// 获取或设置 缺陷描述 的值
        /// <para>最大长度：2000</para>
        /// </summary>
        public string DefectDescription
        {
            // Free-text defect description, limited to 2000 characters by the attribute on its
            // static key.
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }
        #endregion

        #region Remark
        /// <summary>
        /// <para>备注</para>
        /// 字段"备注"的值属性
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<BillDetailBase>.Register(e => e.Remark);
        /// <summary>
        /// <para>备注</para>
        /// 获取或设置 备注 的值
        /// <para>最大长度：2000</para>
        /// </summary>
        public string Remark
        {
            // Remark text, capped at 2000 characters like the other long text fields.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region InspectionResult
        /// <summary>
        /// <para>检验结果</para>
        /// 字段"检验结果"的值属性
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<BillDetailBase>.Register(e => e.InspectionResult);
        /// <summary>
        /// <para>检验结果</para>
        /// 获取或设置 检验结果 的值
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // A nullable enum. Null means no result has been recorded, and InspectionResultDisplay
            // maps that case to null text.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验结果显示文本（打印用）
        /// </summary>
        public string InspectionResultDisplay
        {
            // Three outcomes: a null result gives null, Qualified gives "合格", and every other enum
            // value gives "不合格". For example, any value other than Qualified prints as 不合格 without
            // saying which value it was. This is not a managed property, so it is recomputed on
            // each read.
            get { return InspectionResult == null ? null : InspectionResult == CYVIVO.Common.InspectionResult.Qualified ? "合格" : "不合格"; }
        }

        #endregion

        #region Unit
        /// <summary>
        /// 对象Unit的Id属性
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<BillDetailBase>.RegisterRefId(e => e.UnitId);
        /// <summary>
        /// 对象Unit的引用属性
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<BillDetailBase>.RegisterRef(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 获取或设置Unit的Id属性
        /// </summary>
        public double? UnitId
        {
            // Uses the nullable-id accessors, as ResponsibilityId does, and casts the result to
            // double? for callers.
            get { return (double?)GetRefNullableId(UnitIdProperty); }
            // Writes through UnitIdProperty, the same key UnitProperty was registered with, so the
            // id and the Unit entity describe one link.
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置Unit的引用属性
        /// </summary>
        public Unit Unit
        {
            // Resolved via UnitProperty, which RegisterRef tied to UnitIdProperty. UnitName's view
            // path p.Unit.Name reads through this same reference.
            get { return GetRefEntity(UnitProperty); }
            // Setting the entity goes through the reference property, so the linked UnitId key is
            // the one paired with it at registration.
            set { SetRefEntity(UnitProperty, value); }
        }
        #endregion

        #region DefectGrade
        /// <summary>
        /// 对象缺陷等级的Id属性
        /// </summary>
        [Label("缺陷等级")]
        public static readonly IRefIdProperty DefectGradeIdProperty = P<BillDetailBase>.RegisterRefId(e => e.DefectGradeId);
        /// <summary>
        /// 对象缺陷等级的引用属性
        /// </summary>
        public static readonly RefEntityProperty<DefectGrade> DefectGradeProperty = P<BillDetailBase>.RegisterRef(e => e.DefectGrade, DefectGradeIdProperty);
        /// <summary>
        /// 获取或设置缺陷等级的Id属性
        /// </summary>
        public double? DefectGradeId
        {
            // Unlike UnitId and ResponsibilityId, this uses GetRefId and SetRefId rather than the
            // nullable variants, while still exposing double?.
            get { return (double?)GetRefId(DefectGradeIdProperty); }
            set { SetRefId(DefectGradeIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置缺陷等级的引用属性
        /// </summary>
        public DefectGrade DefectGrade
        {
            // Resolves the DefectGrade entity through DefectGradeProperty, which was registered
            // against DefectGradeIdProperty.
            get { return GetRefEntity(DefectGradeProperty); }
            set { SetRefEntity(DefectGradeProperty, value); }
        }
        #endregion

        /// <summary>
        /// Accuracy and SortIndex are compact one-line property pairs that carry labels but no doc
        /// comments. Both are non-nullable int.
        /// </summary>
        [Label("精度")]
        public static readonly Property<int> AccuracyProperty = P<BillDetailBase>.Register(e => e.Accuracy);
        /// <summary>
        /// A plain int. GetLimitLowValue and GetLimitMaxValue do not pass it to DecimalToString.
        /// </summary>
        public int Accuracy { get { return GetProperty(AccuracyProperty); } set { SetProperty(AccuracyProperty, value); } }
        /// <summary>
        /// Its label marks SortIndex as the sort number.
        /// </summary>
        [Label("排序号")]
        public static readonly Property<int> SortIndexProperty = P<BillDetailBase>.Register(e => e.SortIndex);
        /// <summary>
        /// Non-nullable int stored under SortIndexProperty.
        /// </summary>
        public int SortIndex { get { return GetProperty(SortIndexProperty); } set { SetProperty(SortIndexProperty, value); } }

        #region CheckTag
        /// <summary>
        /// <para>检验标识</para>
        /// 字段"检验标识"的值属性
        /// </summary>
        [Required]
        [Label("检验标识")]
        public static readonly Property<CheckTag> CheckTagProperty = P<BillDetailBase>.Register(e => e.CheckTag);
        /// <summary>
        /// <para>检验标识</para>
        /// 获取或设置 检验标识 的值
        /// </summary>
        public CheckTag CheckTag
        {
            // CheckTagProperty carries [Required], unlike the other fields declared here. The
            // value is read and written like any other managed property.
            get { return GetProperty(CheckTagProperty); }
            // Setting it goes through SetProperty with the Required-marked key.
            set { SetProperty(CheckTagProperty, value); }
        }
        #endregion

        #region Responsibility
        /// <summary>
        /// 对象缺陷责任的Id属性
        /// </summary>
        [Label("缺陷责任")]
        public static readonly IRefIdProperty ResponsibilityIdProperty = P<BillDetailBase>.RegisterRefId(e => e.ResponsibilityId);
        /// <summary>
        /// 对象缺陷责任的引用属性
        /// </summary>
        public static readonly RefEntityProperty<DefectResponsibility> ResponsibilityProperty = P<BillDetailBase>.RegisterRef(e => e.Responsibility, ResponsibilityIdProperty);
        /// <summary>
        /// 获取或设置缺陷责任的Id属性
        /// </summary>
        public double? ResponsibilityId
        {
            // Uses the nullable-id accessors like UnitId and casts the result to double?.
            get { return (double?)GetRefNullableId(ResponsibilityIdProperty); }
            set { SetRefNullableId(ResponsibilityIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置缺陷责任的引用属性
        /// </summary>
        public DefectResponsibility Responsibility
        {
            // ResponsibilityDescription's view path p.Responsibility.Description reads through
            // this same reference.
            get { return GetRefEntity(ResponsibilityProperty); }
            set { SetRefEntity(ResponsibilityProperty, value); }
        }
        #endregion

        #region IsKeyInspItems        
        /// <summary>
        /// 字段"是否重点监控项目"的值属性
        /// </summary>
        [Label("是否重点监控项目")]
        public static readonly Property<bool> IsKeyInspItemsProperty = P<BillDetailBase>.Register(e => e.IsKeyInspItems);
        /// <summary>
        /// 获取或设置 是否重点监控项目 的值
        /// </summary>
        public bool IsKeyInspItems
        {
            // A non-nullable bool flag whose label marks the item as a key monitored project.
            get { return GetProperty(IsKeyInspItemsProperty); }
            set { SetProperty(IsKeyInspItemsProperty, value); }
        }
        #endregion

        #region DefectCodes
        /// <summary>
        /// <para>缺陷代码</para>
        /// 字段"缺陷代码"的值属性
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<BillDetailBase>.Register(e => e.DefectCodes);
        /// <summary>
        /// <para>缺陷代码</para>
        /// 获取或设置 缺陷代码 的值
        /// <para>最大长度：2000</para>
        /// </summary>
        public string DefectCodes
        {
            // Capped at 2000 characters. JoinDefectCodes below has the same "缺陷代码" label but no
            // MaxLength, and it is a separate stored value.
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }
        #endregion
        #region JoinDefectCodes
        /// <summary>
        /// <para>缺陷代码</para>
        /// 字段"缺陷代码"的值属性
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<BillDetailBase>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// <para>缺陷代码</para>
        /// 获取或设置 缺陷代码 的值
        /// </summary>
        public string JoinDefectCodes
        {
            // Has its own static key despite sharing its label with DefectCodes. The getter only
            // reads its own stored value and does not derive it from DefectCodes.
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }
        #endregion

        #region JoinDefectCodeDescriptions
        /// <summary>
        /// <para>缺陷代码描述</para>
        /// 字段"缺陷代码描述"的值属性
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<BillDetailBase>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
        /// <para>缺陷代码描述</para>
        /// 获取或设置 缺陷代码描述 的值
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            // The Label attribute appears both on the static key and on this wrapper. Reads return
            // only the stored string, with no length limit attribute.
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        #endregion

        #region JoinCategoryDescriptions
        /// <summary>
        /// <para>缺陷分类描述</para>
        /// 字段"缺陷分类描述"的值属性
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescriptionsProperty = P<BillDetailBase>.Register(e => e.JoinCategoryDescriptions);
        /// <summary>
        /// <para>缺陷分类描述</para>
        /// 获取或设置 缺陷分类描述 的值
        /// </summary>
        public string JoinCategoryDescriptions
        {
            // A stored string with no length limit, read and written like the other joined
            // description fields.
            get { return GetProperty(JoinCategoryDescriptionsProperty); }
            set { SetProperty(JoinCategoryDescriptionsProperty, value); }
        }
        #endregion

        #region UnitName        
        /// <summary>
        /// 字段"UnitName"的值属性
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<BillDetailBase>.RegisterView(e => e.UnitName, p => p.Unit.Name);
        /// <summary>
        /// 获取 UnitName 的值
        /// </summary>
        public string UnitName
        {
            // Registered with RegisterView on the path p.Unit.Name, so it has only a getter. To
            // change it, set Unit or UnitId instead.
            get { return GetProperty(UnitNameProperty); }
        }
        #endregion

        #region SamplingStepCode
        /// <summary>
        /// 字段"抽样过程编码"的值属性
        /// </summary>

        [Label("抽样过程")]
        public static readonly Property<string> SamplingStepCodeProperty = P<BillDetailBase>.RegisterView(e => e.SamplingStepCode, p => p.SamplingStep.Code);
        /// <summary>
        /// 获取 抽样过程编码 的值
        /// </summary>
        public string SamplingStepCode
        {
            // Follows the SamplingStep reference to its Code. It is read-only, like the other view
            // properties.
            get { return GetProperty(SamplingStepCodeProperty); }
        }
        #endregion

        #region ResponsibilityDescription

        /// <summary>
        /// 字段"缺陷责任描述"的值属性
        /// </summary>
        [Label("缺陷责任描述")]
        public static readonly Property<string> ResponsibilityDescriptionProperty = P<BillDetailBase>.RegisterView(e => e.ResponsibilityDescription, p => p.Responsibility.Description);
        /// <summary>
        /// 获取 缺陷责任描述 的值
        /// </summary>
        public string ResponsibilityDescription
        {
            // Reads p.Responsibility.Description through the same link that ResponsibilityId and
            // Responsibility use.
            get { return GetProperty(ResponsibilityDescriptionProperty); }
        }
        #endregion

        #region LimitLowValue
        /// <summary>
        /// <para>规格下限</para>
        /// 字段"规格下限显示值"的值属性
        /// </summary>
        [Label("规格下限显示值")]
        public static readonly Property<string> LimitLowValueProperty = P<BillDetailBase>.RegisterReadOnly(e => e.LimitLowValue, p => p.GetLimitLowValue());
        /// <summary>
        /// 获取 规格下限显示值 的值
        /// </summary>
        public string LimitLowValue
        {
            // Registered with RegisterReadOnly and the function p.GetLimitLowValue(), so its value
            // comes from that method and cannot be set.
            get { return GetProperty(LimitLowValueProperty); }
        }
        /// <summary>
        /// <para>规格下限</para>
        /// 获取 规格下限显示值 的值
        /// </summary>
        public string GetLimitLowValue()
        {
            // Joins the label of LimitLowCompare, one space, and LimitLow as formatted by
            // DecimalToString. The space is always present, so if ToLabel gives ">=" and
            // DecimalToString gives "5", the result is ">= 5". Both calls are extensions made on
            // nullable values.
            return LimitLowCompare.ToLabel() + " " + LimitLow.DecimalToString();
        }
        #endregion

        #region LimitMaxValue
        /// <summary>
        /// <para>规格上限</para>
        /// 字段"规格上限显示值"的值属性
        /// </summary>
        [Label("规格上限显示值")]
        public static readonly Property<string> LimitMaxValueProperty = P<BillDetailBase>.RegisterReadOnly(e => e.LimitMaxValue, p => p.GetLimitMaxValue());
        /// <summary>
        /// 获取 规格上限显示值 的值
        /// </summary>
        public string LimitMaxValue
        {
            // Read-only, backed by GetLimitMaxValue in the same way LimitLowValue is backed by
            // GetLimitLowValue.
            get { return GetProperty(LimitMaxValueProperty); }
        }
        /// <summary>
        /// <para>规格上限</para>
        /// 获取 规格上限显示值 的值
        /// </summary>
        public string GetLimitMaxValue()
        {
            // Builds the text the same way as GetLimitLowValue but from LimitMaxCompare and
            // LimitMax: the compare label, a space, then the formatted upper limit.
            return LimitMaxCompare.ToLabel() + " " + LimitMax.DecimalToString();
        }
        #endregion
        #endregion
    }
}
