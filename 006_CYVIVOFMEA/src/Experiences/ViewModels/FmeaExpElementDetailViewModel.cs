/*
 * Holds one row of an FMEA experience-library element detail as a view model: the parent, focus
 * and child elements, their functions and failures (FE, FM, FC), current controls with severity,
 * occurrence and detection ratings, planned measures, re-evaluated ratings, AP levels, measure
 * status and a responsible employee. Each value lives in the framework's managed property storage:
 * each public static descriptor is registered once through
 * P<FmeaExpElementDetailViewModel>.Register, and each CLR property forwards to GetProperty or
 * SetProperty with its own descriptor, so the class keeps no backing fields. The ParentKey
 * attribute names the FmeaExpId property by string. No method here computes or checks values;
 * ratings, AP levels and dates are stored as given.
 */
using CYVIVO.Resources.Employees;
using System;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Prints;
using CYVIVO.FMEA.Core.OptimizationCore;

namespace CYVIVO.FMEA.Experiences.ViewModels
{
    /// <summary>
    /// FmeaExpElementDetailViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [ParentKey("FmeaExpId")]
    [Label("FMEA经验库聚焦元素明细ViewModel")]
    public class FmeaExpElementDetailViewModel : ViewModel
    {

        #region 属性

        #region 下一层级

        /// <summary>
        /// 下一层级属性
        /// </summary>
        [Label("下一层级")]
        public static readonly Property<string> ChildElementProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ChildElement);

        /// <summary>
        /// 下一层级
        /// </summary>
        public string ChildElement
        {
            // Reads through the descriptor registered for ChildElement; every plain accessor in
            // this class follows this pattern, so the value sits in the framework's property store
            // rather than in a field.
            get { return this.GetProperty(ChildElementProperty); }
            // The setter must pass the same descriptor as the getter; handing it another
            // descriptor would write a different value than the one this property reads.
            set { this.SetProperty(ChildElementProperty, value); }
        }

        #endregion

        #region 上一层级功能要求

        /// <summary>
        /// 上一层级功能要求属性
        /// </summary>
        [Label("上一层级功能要求")]
        public static readonly Property<string> ParentFunctionProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ParentFunction);

        /// <summary>
        /// 上一层级功能要求
        /// </summary>
        public string ParentFunction
        {
            // Function requirement of the parent level, stored as free text.
            get { return this.GetProperty(ParentFunctionProperty); }
            set { this.SetProperty(ParentFunctionProperty, value); }
        }

        #endregion

        #region 聚焦元素功能要求

        /// <summary>
        /// 聚焦元素功能要求属性
        /// </summary>
        [Label("聚焦元素功能要求")]
        public static readonly Property<string> FocusFunctionProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.FocusFunction);

        /// <summary>
        /// 聚焦元素功能要求
        /// </summary>
        public string FocusFunction
        {
            // Function requirement of the focus element, the middle of the three function texts.
            get { return this.GetProperty(FocusFunctionProperty); }
            set { this.SetProperty(FocusFunctionProperty, value); }
        }

        #endregion

        #region 下一层级功能要求

        /// <summary>
        /// 下一层级功能要求属性
        /// </summary>
        [Label("下一层级功能要求")]
        public static readonly Property<string> ChildFunctionProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ChildFunction);

        /// <summary>
        /// 下一层级功能要求
        /// </summary>
        public string ChildFunction
        {
            // Child-level function requirement; with ParentFunction and FocusFunction it gives the
            // three-level function chain held in one row.
            get { return this.GetProperty(ChildFunctionProperty); }
            set { this.SetProperty(ChildFunctionProperty, value); }
        }

        #endregion

        #region 上一层级失效影响（FE）

        /// <summary>
        /// 上一层级失效影响（FE）属性
        /// </summary>
        [Label("上一层级失效影响（FE）")]
        public static readonly Property<string> ParentFailureProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ParentFailure);

        /// <summary>
        /// 上一层级失效影响（FE）
        /// </summary>
        public string ParentFailure
        {
            // Failure effect text of the parent level (FE), kept separate from its numeric
            // Severity rating.
            get { return this.GetProperty(ParentFailureProperty); }
            set { this.SetProperty(ParentFailureProperty, value); }
        }

        #endregion

        #region 严重度

        /// <summary>
        /// 严重度属性
        /// </summary>
        [Label("严重度")]
        public static readonly Property<int?> SeverityProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.Severity);

        /// <summary>
        /// 严重度
        /// </summary>
        public int? Severity
        {
            // Nullable, so a row can hold no severity at all, which is distinct from any number;
            // this accessor enforces no range.
            get { return this.GetProperty(SeverityProperty); }
            set { this.SetProperty(SeverityProperty, value); }
        }

        #endregion

        #region 聚焦元素的失效模式（FM）

        /// <summary>
        /// 聚焦元素的失效模式（FM）属性
        /// </summary>
        [Label("聚焦元素的失效模式（FM）")]
        public static readonly Property<string> FocusFailureProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.FocusFailure);

        /// <summary>
        /// 聚焦元素的失效模式（FM）
        /// </summary>
        public string FocusFailure
        {
            // Failure mode of the focus element (FM), the middle link between ParentFailure and
            // ChildFailure.
            get { return this.GetProperty(FocusFailureProperty); }
            set { this.SetProperty(FocusFailureProperty, value); }
        }

        #endregion

        #region 下一层级的失效原因（FC）

        /// <summary>
        /// 下一层级的失效原因（FC）属性
        /// </summary>
        [Label("下一层级的失效原因（FC）")]
        public static readonly Property<string> ChildFailureProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ChildFailure);

        /// <summary>
        /// 下一层级的失效原因（FC）
        /// </summary>
        public string ChildFailure
        {
            // Failure cause at the child level (FC).
            get { return this.GetProperty(ChildFailureProperty); }
            set { this.SetProperty(ChildFailureProperty, value); }
        }

        #endregion

        #region 现行预防控制

        /// <summary>
        /// 现行预防控制属性
        /// </summary>
        [Label("现行预防控制")]
        public static readonly Property<string> PreventControlProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.PreventControl);

        /// <summary>
        /// 现行预防控制
        /// </summary>
        public string PreventControl
        {
            // Current prevention control text; its numeric rating is kept separately in Occurance.
            get { return this.GetProperty(PreventControlProperty); }
            set { this.SetProperty(PreventControlProperty, value); }
        }

        #endregion

        #region 发生度（O）

        /// <summary>
        /// 发生度（O）属性
        /// </summary>
        [Label("发生度（O）")]
        public static readonly Property<int?> OccuranceProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.Occurance);

        /// <summary>
        /// 发生度（O）
        /// </summary>
        public int? Occurance
        {
            // Spelled Occurance in both the property and its descriptor; the lambda e =>
            // e.Occurance binds the registration to this exact member, so a rename must change
            // both together.
            get { return this.GetProperty(OccuranceProperty); }
            set { this.SetProperty(OccuranceProperty, value); }
        }

        #endregion

        #region 现行探测控制

        /// <summary>
        /// 现行探测控制属性
        /// </summary>
        [Label("现行探测控制")]
        public static readonly Property<string> DetectControlProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.DetectControl);

        /// <summary>
        /// 现行探测控制
        /// </summary>
        public string DetectControl
        {
            // Current detection control text, stored apart from the Detection rating.
            get { return this.GetProperty(DetectControlProperty); }
            set { this.SetProperty(DetectControlProperty, value); }
        }

        #endregion

        #region 探测度（D）

        /// <summary>
        /// 探测度（D）属性
        /// </summary>
        [Label("探测度（D）")]
        public static readonly Property<int?> DetectionProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.Detection);

        /// <summary>
        /// 探测度（D）
        /// </summary>
        public int? Detection
        {
            // Nullable like Severity and Occurance; these three and the three Opt ratings form two
            // separate sets, and nothing in this class keeps ApLevel or OptApLevel in step with
            // them.
            get { return this.GetProperty(DetectionProperty); }
            set { this.SetProperty(DetectionProperty, value); }
        }

        #endregion

        #region 预防对策

        /// <summary>
        /// 预防对策属性
        /// </summary>
        [Label("预防对策")]
        public static readonly Property<string> PreventMeasureProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.PreventMeasure);

        /// <summary>
        /// 预防对策
        /// </summary>
        public string PreventMeasure
        {
            // Planned prevention measure text.
            get { return this.GetProperty(PreventMeasureProperty); }
            set { this.SetProperty(PreventMeasureProperty, value); }
        }

        #endregion

        #region 探测措施

        /// <summary>
        /// 探测措施属性
        /// </summary>
        [Label("探测措施")]
        public static readonly Property<string> DetectMeasureProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.DetectMeasure);

        /// <summary>
        /// 探测措施
        /// </summary>
        public string DetectMeasure
        {
            // Planned detection measure text.
            get { return this.GetProperty(DetectMeasureProperty); }
            set { this.SetProperty(DetectMeasureProperty, value); }
        }

        #endregion

        #region 计划完成时间

        /// <summary>
        /// 计划完成时间属性
        /// </summary>
        [Label("计划完成时间")]
        public static readonly Property<DateTime?> PlanFinishTimeProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.PlanFinishTime);

        /// <summary>
        /// 计划完成时间
        /// </summary>
        public DateTime? PlanFinishTime
        {
            // Planned completion date; nullable, and nothing here compares it with ExecuteTime.
            get { return this.GetProperty(PlanFinishTimeProperty); }
            set { this.SetProperty(PlanFinishTimeProperty, value); }
        }

        #endregion

        #region 采取措施的证据

        /// <summary>
        /// 采取措施的证据属性
        /// </summary>
        [Label("采取措施的证据")]
        public static readonly Property<string> EvidenceProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.Evidence);

        /// <summary>
        /// 采取措施的证据
        /// </summary>
        public string Evidence
        {
            // Free-text evidence for the measure taken.
            get { return this.GetProperty(EvidenceProperty); }
            set { this.SetProperty(EvidenceProperty, value); }
        }

        #endregion

        #region 实际完成时间

        /// <summary>
        /// 实际完成时间属性
        /// </summary>
        [Label("实际完成时间")]
        public static readonly Property<DateTime?> ExecuteTimeProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ExecuteTime);

        /// <summary>
        /// 实际完成时间
        /// </summary>
        public DateTime? ExecuteTime
        {
            // Actual completion date, stored independently of PlanFinishTime and MeasureStatus.
            get { return this.GetProperty(ExecuteTimeProperty); }
            set { this.SetProperty(ExecuteTimeProperty, value); }
        }

        #endregion

        #region 严重度（S）再评估

        /// <summary>
        /// 严重度（S）再评估属性
        /// </summary>
        [Label("严重度（S）再评估")]
        public static readonly Property<int?> OptSeverityProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.OptSeverity);

        /// <summary>
        /// 严重度（S）再评估
        /// </summary>
        public int? OptSeverity
        {
            // Re-evaluated severity, kept apart from Severity so the original rating is not
            // overwritten.
            get { return this.GetProperty(OptSeverityProperty); }
            set { this.SetProperty(OptSeverityProperty, value); }
        }

        #endregion

        #region 发生度（O)再评估

        /// <summary>
        /// 发生度（O)再评估属性
        /// </summary>
        [Label("发生度（O)再评估")]
        public static readonly Property<int?> OptOccuranceProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.OptOccurance);

        /// <summary>
        /// 发生度（O)再评估
        /// </summary>
        public int? OptOccurance
        {
            // Re-evaluated occurrence; same spelling as Occurance with an Opt prefix.
            get { return this.GetProperty(OptOccuranceProperty); }
            set { this.SetProperty(OptOccuranceProperty, value); }
        }

        #endregion

        #region 探测度（D)再评估

        /// <summary>
        /// 探测度（D)再评估属性
        /// </summary>
        [Label("探测度（D)再评估")]
        public static readonly Property<int?> OptDetectionProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.OptDetection);

        /// <summary>
        /// 探测度（D)再评估
        /// </summary>
        public int? OptDetection
        {
            // Re-evaluated detection, the last of the three ratings that sit beside OptApLevel.
            get { return this.GetProperty(OptDetectionProperty); }
            set { this.SetProperty(OptDetectionProperty, value); }
        }

        #endregion

        #region 备注

        /// <summary>
        /// 备注属性
        /// </summary>
        [Label("备注"), MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // The MaxLength(1000) limit is declared on RemarkProperty; this accessor adds no
            // length check of its own.
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        #endregion

        #region 责任人

        /// <summary>
        /// 责任人标识属性
        /// </summary>
        [Label("责任人")]
        public static readonly IRefIdProperty LiablePersonIdProperty = P<FmeaExpElementDetailViewModel>.RegisterRefId<double>(e => e.LiablePersonId);

        /// <summary>
        /// 责任人标识
        /// </summary>
        public double LiablePersonId
        {
            // The id comes from GetRefId rather than GetProperty because the descriptor is an
            // IRefIdProperty registered with RegisterRefId<double>; the result is cast to double
            // to match that registration.
            get { return (double)this.GetRefId(LiablePersonIdProperty); }
            // Stores only the employee key; LiablePerson below is the entity view of the same
            // reference.
            set { this.SetRefId(LiablePersonIdProperty, value); }
        }
        /// <summary>
        /// 责任人属性
        /// </summary>
        [Label("责任人")]
        public static readonly RefEntityProperty<Employee> LiablePersonProperty = P<FmeaExpElementDetailViewModel>.RegisterRef(e => e.LiablePerson, LiablePersonIdProperty);

        /// <summary>
        /// 责任人
        /// </summary>
        public Employee LiablePerson
        {
            // LiablePersonProperty was registered with LiablePersonIdProperty, so this entity and
            // LiablePersonId describe one link. Static initializers run in textual order, so
            // LiablePersonIdProperty must stay declared above LiablePersonProperty or RegisterRef
            // would receive null.
            get { return this.GetRefEntity(LiablePersonProperty); }
            // Writes through the entity descriptor rather than by assigning LiablePersonId
            // directly.
            set { this.SetRefEntity(LiablePersonProperty, value); }
        }

        #endregion

        #region AP

        /// <summary>
        /// AP属性
        /// </summary>
        [Label("AP")]
        public static readonly Property<ApLevel> ApLevelProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ApLevel);

        /// <summary>
        /// AP等级
        /// </summary>
        public ApLevel ApLevel
        {
            // AP level for the original ratings, stored as whatever ApLevel value the caller
            // supplies.
            get { return this.GetProperty(ApLevelProperty); }
            set { this.SetProperty(ApLevelProperty, value); }
        }

        #endregion

        #region 优化后AP

        /// <summary>
        /// 优化后AP属性
        /// </summary>
        [Label("优化后AP")]
        public static readonly Property<ApLevel> OptApLevelProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.OptApLevel);

        /// <summary>
        /// 优化后AP等级
        /// </summary>
        public ApLevel OptApLevel
        {
            // AP level after re-evaluation, held separately from ApLevel so both can be kept on
            // the row.
            get { return this.GetProperty(OptApLevelProperty); }
            set { this.SetProperty(OptApLevelProperty, value); }
        }

        #endregion

        #region 措施状态

        /// <summary>
        /// 措施状态属性
        /// </summary>
        [Label("措施状态")]
        public static readonly Property<MeasureStatus> MeasureStatusProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.MeasureStatus);

        /// <summary>
        /// 措施状态
        /// </summary>
        public MeasureStatus MeasureStatus
        {
            // Status of the planned measures; it is not derived from the dates or the evidence in
            // this class.
            get { return this.GetProperty(MeasureStatusProperty); }
            set { this.SetProperty(MeasureStatusProperty, value); }
        }

        #endregion




        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化FmeaExpElementDetailViewModel实例
        /// </summary>
        public FmeaExpElementDetailViewModel()
        {
        }

        #region 聚焦元素ID

        /// <summary>
        /// 聚焦元素ID属性
        /// </summary>
        [Label("聚焦元素ID")]
        public static readonly Property<string> FmeaExpIdProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.FmeaExpId);

        /// <summary>
        /// 聚焦元素ID
        /// </summary>
        public string FmeaExpId
        {
            // This is the name given in ParentKey("FmeaExpId"); the attribute refers to it by
            // string, so renaming the property requires changing the attribute too. Though
            // declared after the constructor, its static descriptor is initialised with the type
            // like every other.
            get { return this.GetProperty(FmeaExpIdProperty); }
            // Holds the parent id as a string, unlike the double used for LiablePersonId.
            set { this.SetProperty(FmeaExpIdProperty, value); }
        }

        #endregion

        #region FMEA版本

        /// <summary>
        /// FMEA版本属性
        /// </summary>
        [Label("FMEA版本")]
        public static readonly Property<double?> VersionProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.Version);

        /// <summary>
        /// FMEA版本
        /// </summary>
        public double? Version
        {
            // Version stored as a nullable double, so a row may carry no version.
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        #endregion

        #region 上一层级

        /// <summary>
        /// 上一层级属性
        /// </summary>
        [Label("上一层级")]
        public static readonly Property<string> ParentElementProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.ParentElement);

        /// <summary>
        /// 上一层级
        /// </summary>
        public string ParentElement
        {
            // Name of the parent-level element, first of ParentElement, FocusElement and
            // ChildElement.
            get { return this.GetProperty(ParentElementProperty); }
            set { this.SetProperty(ParentElementProperty, value); }
        }

        #endregion

        #region 项目（聚焦元素）

        /// <summary>
        /// 项目（聚焦元素）属性
        /// </summary>
        [Label("项目（聚焦元素）")]
        public static readonly Property<string> FocusElementProperty = P<FmeaExpElementDetailViewModel>.Register(e => e.FocusElement);

        /// <summary>
        /// 项目（聚焦元素）
        /// </summary>
        public string FocusElement
        {
            // Focus element text, the middle level between ParentElement and ChildElement.
            get { return this.GetProperty(FocusElementProperty); }
            // Like every setter here, writes only this one value; no other property is derived
            // from it.
            set { this.SetProperty(FocusElementProperty, value); }
        }

        #endregion



        #endregion
    }
}
