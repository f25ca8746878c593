/*
 * Defines one row of an FMEA experience-library element, a child entity owned by an FmeaExpElement
 * through the parent reference FmeaExpElementId. A row holds function requirements at parent,
 * focus and child level, the FE/FM/FC failure chain, S/O/D ratings with current controls, measures
 * with re-rated values, AP levels, a measure status and a liable Employee. Each value lives in a
 * static Property registered through P<FmeaExpElementDetail>, and the instance properties only go
 * through GetProperty/SetProperty or the reference helpers. Five getter-only view properties
 * follow paths through FmeaExpElement or LiablePerson, and FmeaExpElementDetailConfig maps the
 * class to table FMEA_EXP_ELE_DTL.
 */
namespace CYVIVO.FMEA.Experiences
{
	using CYVIVO.Resources.Employees;
	using CYVIVO.Domain;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using System;
	using System.Linq.Expressions;

	/// <summary>
	/// FMEA经验库元素明细
	/// </summary>
	[Serializable]
	[ChildEntity]
	[ConditionQueryType(typeof(FmeaExpElementDetailCriteria))]
	[DisplayMember("FocusFunction")]
    [Label("FMEA经验库元素明细")]
    public class FmeaExpElementDetail : DataEntity
    {
		#region 属性

		///<summary>
		/// 上一层级功能要求
		///</summary>
		[Label("上一层级功能要求")]
        public static readonly Property<string> ParentFunctionProperty = P<FmeaExpElementDetail>.Register(e => e.ParentFunction);
        /// <summary>
        /// There is no backing field: the value is stored under the static ParentFunctionProperty,
        /// whose Register call names this property through the lambda e =&gt; e.ParentFunction, so
        /// the property and that lambda must be renamed together.
        /// </summary>
        public string ParentFunction
        {
            get  
            {
				return GetProperty(ParentFunctionProperty);
            }
            set 
            {
				// The setter passes the value straight to SetProperty with no trimming or check in
				// this class, so empty and null strings reach the framework as given.
				SetProperty(ParentFunctionProperty, value);
            }
        }
		///<summary>
		/// 聚焦元素功能要求
		///</summary>
		[Label("聚焦元素功能要求")]
        public static readonly Property<string> FocusFunctionProperty = P<FmeaExpElementDetail>.Register(e => e.FocusFunction);
        /// <summary>
        /// FocusFunction is the member named by the class's DisplayMember attribute, so it is the
        /// text that stands for a row wherever that attribute is read.
        /// </summary>
        public string FocusFunction
        {
            get  
            {
				return GetProperty(FocusFunctionProperty);
            }
            set 
            {
				SetProperty(FocusFunctionProperty, value);
            }
        }
		///<summary>
		/// 下一层级功能要求
		///</summary>
		[Label("下一层级功能要求")]
        public static readonly Property<string> ChildFunctionProperty = P<FmeaExpElementDetail>.Register(e => e.ChildFunction);
        /// <summary>
        /// ChildFunction completes the parent/focus/child trio of function texts; nothing in this
        /// class ties it to the ChildElement view value further down.
        /// </summary>
        public string ChildFunction
        {
            get  
            {
				return GetProperty(ChildFunctionProperty);
            }
            set 
            {
				SetProperty(ChildFunctionProperty, value);
            }
        }
		///<summary>
		/// 上一层级失效影响（FE）
		///</summary>
		[Label("上一层级失效影响（FE）")]
        public static readonly Property<string> ParentFailureProperty = P<FmeaExpElementDetail>.Register(e => e.ParentFailure);
        /// <summary>
        /// ParentFailure, FocusFailure and ChildFailure hold the FE, FM and FC links of one failure
        /// chain as free text, per their labels, with no link enforced between them in code.
        /// </summary>
        public string ParentFailure
        {
            get  
            {
				return GetProperty(ParentFailureProperty);
            }
            set 
            {
				SetProperty(ParentFailureProperty, value);
            }
        }
		///<summary>
		/// 严重度
		///</summary>
		[Label("严重度")]
        public static readonly Property<int?> SeverityProperty = P<FmeaExpElementDetail>.Register(e => e.Severity);
        /// <summary>
        /// Severity is an int?, so an unrated row can hold null; this class sets no range, so the
        /// setter accepts any int, including 0 or negative values.
        /// </summary>
        public int? Severity
        {
            get  
            {
				return GetProperty(SeverityProperty);
            }
            set 
            {
				SetProperty(SeverityProperty, value);
            }
        }
		///<summary>
		/// 聚焦元素的失效模式（FM）
		///</summary>
		[Label("聚焦元素的失效模式（FM）")]
        public static readonly Property<string> FocusFailureProperty = P<FmeaExpElementDetail>.Register(e => e.FocusFailure);
        public string FocusFailure
        {
            get  
            {
				return GetProperty(FocusFailureProperty);
            }
            set 
            {
				SetProperty(FocusFailureProperty, value);
            }
        }
		///<summary>
		/// 下一层级的失效原因（FC）
		///</summary>
		[Label("下一层级的失效原因（FC）")]
        public static readonly Property<string> ChildFailureProperty = P<FmeaExpElementDetail>.Register(e => e.ChildFailure);
        public string ChildFailure
        {
            get  
            {
				return GetProperty(ChildFailureProperty);
            }
            set 
            {
				SetProperty(ChildFailureProperty, value);
            }
        }
		///<summary>
		/// 现行预防控制
		///</summary>
		[Label("现行预防控制")]
        public static readonly Property<string> PreventControlProperty = P<FmeaExpElementDetail>.Register(e => e.PreventControl);
        /// <summary>
        /// PreventControl and DetectControl are free text; neither setter touches the Occurance or
        /// Detection ratings beside them.
        /// </summary>
        public string PreventControl
        {
            get  
            {
				return GetProperty(PreventControlProperty);
            }
            set 
            {
				SetProperty(PreventControlProperty, value);
            }
        }
		///<summary>
		/// 发生度（O）
		///</summary>
		[Label("发生度（O）")]
        public static readonly Property<int?> OccuranceProperty = P<FmeaExpElementDetail>.Register(e => e.Occurance);
        /// <summary>
        /// ApLevel further down is a separate stored value: no code here derives it from Severity,
        /// Occurance and Detection, so changing one of these ratings leaves ApLevel as it was.
        /// </summary>
        public int? Occurance
        {
            get  
            {
				return GetProperty(OccuranceProperty);
            }
            set 
            {
				SetProperty(OccuranceProperty, value);
            }
        }
		///<summary>
		/// 现行探测控制
		///</summary>
		[Label("现行探测控制")]
        public static readonly Property<string> DetectControlProperty = P<FmeaExpElementDetail>.Register(e => e.DetectControl);
        public string DetectControl
        {
            get  
            {
				return GetProperty(DetectControlProperty);
            }
            set 
            {
				SetProperty(DetectControlProperty, value);
            }
        }
		///<summary>
		/// 探测度（D）
		///</summary>
		[Label("探测度（D）")]
        public static readonly Property<int?> DetectionProperty = P<FmeaExpElementDetail>.Register(e => e.Detection);
        public int? Detection
        {
            get  
            {
				return GetProperty(DetectionProperty);
            }
            set 
            {
				SetProperty(DetectionProperty, value);
            }
        }
		///<summary>
		/// 预防对策
		///</summary>
		[Label("预防对策")]
        public static readonly Property<string> PreventMeasureProperty = P<FmeaExpElementDetail>.Register(e => e.PreventMeasure);
        /// <summary>
        /// PreventMeasure and DetectMeasure are measures kept apart from the current controls
        /// above; per their labels they sit with PlanFinishTime, Evidence, ExecuteTime and
        /// MeasureStatus.
        /// </summary>
        public string PreventMeasure
        {
            get  
            {
				return GetProperty(PreventMeasureProperty);
            }
            set 
            {
				SetProperty(PreventMeasureProperty, value);
            }
        }
		///<summary>
		/// 探测措施
		///</summary>
		[Label("探测措施")]
        public static readonly Property<string> DetectMeasureProperty = P<FmeaExpElementDetail>.Register(e => e.DetectMeasure);
        public string DetectMeasure
        {
            get  
            {
				return GetProperty(DetectMeasureProperty);
            }
            set 
            {
				SetProperty(DetectMeasureProperty, value);
            }
        }
		///<summary>
		/// 计划完成时间
		///</summary>
		[Label("计划完成时间")]
        public static readonly Property<DateTime?> PlanFinishTimeProperty = P<FmeaExpElementDetail>.Register(e => e.PlanFinishTime);
        /// <summary>
        /// PlanFinishTime and ExecuteTime are nullable, so a measure without dates holds null;
        /// nothing here requires ExecuteTime to follow PlanFinishTime or MeasureStatus to agree
        /// with either date.
        /// </summary>
        public DateTime? PlanFinishTime
        {
            get  
            {
				return GetProperty(PlanFinishTimeProperty);
            }
            set 
            {
				SetProperty(PlanFinishTimeProperty, value);
            }
        }
		///<summary>
		/// 采取措施的证据
		///</summary>
		[Label("采取措施的证据")]
        public static readonly Property<string> EvidenceProperty = P<FmeaExpElementDetail>.Register(e => e.Evidence);
        public string Evidence
        {
            get  
            {
				return GetProperty(EvidenceProperty);
            }
            set 
            {
				SetProperty(EvidenceProperty, value);
            }
        }
		///<summary>
		/// 实际完成时间
		///</summary>
		[Label("实际完成时间")]
        public static readonly Property<DateTime?> ExecuteTimeProperty = P<FmeaExpElementDetail>.Register(e => e.ExecuteTime);
        public DateTime? ExecuteTime
        {
            get  
            {
				return GetProperty(ExecuteTimeProperty);
            }
            set 
            {
				SetProperty(ExecuteTimeProperty, value);
            }
        }
		///<summary>
		/// 严重度（S）再评估
		///</summary>
		[Label("严重度（S）再评估")]
        public static readonly Property<int?> OptSeverityProperty = P<FmeaExpElementDetail>.Register(e => e.OptSeverity);
        /// <summary>
        /// OptSeverity, OptOccurance and OptDetection are separate properties, so setting them
        /// leaves Severity, Occurance and Detection unchanged; like those, they have no range check
        /// here.
        /// </summary>
        public int? OptSeverity
        {
            get  
            {
				return GetProperty(OptSeverityProperty);
            }
            set 
            {
				SetProperty(OptSeverityProperty, value);
            }
        }
		///<summary>
		/// 发生度（O)再评估
		///</summary>
		[Label("发生度（O)再评估")]
        public static readonly Property<int?> OptOccuranceProperty = P<FmeaExpElementDetail>.Register(e => e.OptOccurance);
        public int? OptOccurance
        {
            get  
            {
				return GetProperty(OptOccuranceProperty);
            }
            set 
            {
				SetProperty(OptOccuranceProperty, value);
            }
        }
		///<summary>
		/// 探测度（D)再评估
		///</summary>
		[Label("探测度（D)再评估")]
        public static readonly Property<int?> OptDetectionProperty = P<FmeaExpElementDetail>.Register(e => e.OptDetection);
        public int? OptDetection
        {
            get  
            {
				return GetProperty(OptDetectionProperty);
            }
            set 
            {
				SetProperty(OptDetectionProperty, value);
            }
        }
		///<summary>
		/// 备注
		///</summary>
		[MaxLength(1000)]
		[Label("备注")]
        public static readonly Property<string> RemarkProperty = P<FmeaExpElementDetail>.Register(e => e.Remark);
        /// <summary>
        /// Remark is the only property here that carries a MaxLength attribute;
        /// FmeaExpElementDetailConfig also sets the length of its column separately.
        /// </summary>
        public string Remark
        {
            get  
            {
				return GetProperty(RemarkProperty);
            }
            set 
            {
				SetProperty(RemarkProperty, value);
            }
        }
		///<summary>
		/// 责任人
		///</summary>
		[Label("责任人")]
        public static readonly IRefIdProperty LiablePersonIdProperty = P<FmeaExpElementDetail>.RegisterRefId<double>(e => e.LiablePersonId);
        /// <summary>
        /// LiablePersonId is the stored key of the liable Employee, registered as a double
        /// reference id; the getter unboxes the result of GetRefId as a double.
        /// </summary>
        public double LiablePersonId
        {
            get { return (double)GetRefId(LiablePersonIdProperty); }
            set { SetRefId(LiablePersonIdProperty, value); }
        }
		///<summary>
		/// 责任人
		///</summary>
		[Label("责任人")]
        public static readonly RefEntityProperty<Employee> LiablePersonProperty = P<FmeaExpElementDetail>.RegisterRef(e => e.LiablePerson, LiablePersonIdProperty);
        /// <summary>
        /// LiablePerson is registered with LiablePersonIdProperty, so the Employee object and the
        /// id above describe one and the same reference.
        /// </summary>
        public Employee LiablePerson
        {
            get { return GetRefEntity(LiablePersonProperty); }
            set { SetRefEntity(LiablePersonProperty, value); }
        }
		///<summary>
		/// AP
		///</summary>
		[Label("AP")]
        public static readonly Property<CYVIVO.FMEA.Standards.ApStandards.ApLevel> ApLevelProperty = P<FmeaExpElementDetail>.Register(e => e.ApLevel);
        /// <summary>
        /// ApLevel uses the ApLevel enum nested in CYVIVO.FMEA.Standards.ApStandards; as an enum
        /// property it has no null state, unlike the ratings.
        /// </summary>
        public CYVIVO.FMEA.Standards.ApStandards.ApLevel ApLevel
        {
            get  
            {
				return GetProperty(ApLevelProperty);
            }
            set 
            {
				SetProperty(ApLevelProperty, value);
            }
        }
		///<summary>
		/// 优化后AP
		///</summary>
		[Label("优化后AP")]
        public static readonly Property<CYVIVO.FMEA.Standards.ApStandards.ApLevel> OptApLevelProperty = P<FmeaExpElementDetail>.Register(e => e.OptApLevel);
        /// <summary>
        /// OptApLevel is stored on its own; nothing here recomputes it when OptSeverity,
        /// OptOccurance or OptDetection change.
        /// </summary>
        public CYVIVO.FMEA.Standards.ApStandards.ApLevel OptApLevel
        {
            get  
            {
				return GetProperty(OptApLevelProperty);
            }
            set 
            {
				SetProperty(OptApLevelProperty, value);
            }
        }
		///<summary>
		/// 措施状态
		///</summary>
		[Label("措施状态")]
        public static readonly Property<CYVIVO.FMEA.Core.OptimizationCore.MeasureStatus> MeasureStatusProperty = P<FmeaExpElementDetail>.Register(e => e.MeasureStatus);
        /// <summary>
        /// MeasureStatus uses the MeasureStatus enum from CYVIVO.FMEA.Core.OptimizationCore and is
        /// set independently of the measure dates and evidence.
        /// </summary>
        public CYVIVO.FMEA.Core.OptimizationCore.MeasureStatus MeasureStatus
        {
            get  
            {
				return GetProperty(MeasureStatusProperty);
            }
            set 
            {
				SetProperty(MeasureStatusProperty, value);
            }
        }
		///<summary>
		/// 聚焦元素
		///</summary>
		[Label("聚焦元素")]
        public static readonly IRefIdProperty FmeaExpElementIdProperty = P<FmeaExpElementDetail>.RegisterRefId<double>(e => e.FmeaExpElementId, ReferenceType.Parent);
        /// <summary>
        /// FmeaExpElementId is registered with ReferenceType.Parent, which together with the
        /// ChildEntity attribute ties each row to its owning FmeaExpElement;
        /// FmeaExpElementDetailDao joins on this id to filter rows by fields of that element.
        /// </summary>
        public double FmeaExpElementId
        {
            get { return (double)GetRefId(FmeaExpElementIdProperty); }
            set { SetRefId(FmeaExpElementIdProperty, value); }
        }
        /// <summary>
        /// This property is bound to FmeaExpElementIdProperty, and the paths of the Version,
        /// ParentElement, FocusElement and ChildElement view properties below all start from it.
        /// </summary>
        public static readonly RefEntityProperty<FmeaExpElement> FmeaExpElementProperty = P<FmeaExpElementDetail>.RegisterRef(e => e.FmeaExpElement, FmeaExpElementIdProperty);
        public FmeaExpElement FmeaExpElement
        {
            get { return GetRefEntity(FmeaExpElementProperty); }
            set { SetRefEntity(FmeaExpElementProperty, value); }
        }
		///<summary>
		/// FMEA版本
		///</summary>
		[Label("FMEA版本")]
        public static readonly Property<double?> VersionProperty = P<FmeaExpElementDetail>.RegisterView(e => e.Version, p => p.FmeaExpElement.Version);
        /// <summary>
        /// Version is a view property: RegisterView maps it to p.FmeaExpElement.Version and only a
        /// getter exists, so it cannot be set on a detail; FmeaExpElementDetailDao loads with
        /// LoadWithViewProperty to request such values.
        /// </summary>
        public double? Version
        {
            get  
            {
				return GetProperty(VersionProperty);
            }
        }
		///<summary>
		/// 上一层级
		///</summary>
		[Label("上一层级")]
        public static readonly Property<string> ParentElementProperty = P<FmeaExpElementDetail>.RegisterView(e => e.ParentElement, p => p.FmeaExpElement.ParentElement);
        /// <summary>
        /// ParentElement, FocusElement and ChildElement mirror the parent element's level names in
        /// the same way; changing them means changing the FmeaExpElement itself.
        /// </summary>
        public string ParentElement
        {
            get  
            {
				return GetProperty(ParentElementProperty);
            }
        }
		///<summary>
		/// 项目（聚焦元素）
		///</summary>
		[Label("项目（聚焦元素）")]
        public static readonly Property<string> FocusElementProperty = P<FmeaExpElementDetail>.RegisterView(e => e.FocusElement, p => p.FmeaExpElement.FocusElement);
        public string FocusElement
        {
            get  
            {
				return GetProperty(FocusElementProperty);
            }
        }
		///<summary>
		/// 下一层级
		///</summary>
		[Label("下一层级")]
        public static readonly Property<string> ChildElementProperty = P<FmeaExpElementDetail>.RegisterView(e => e.ChildElement, p => p.FmeaExpElement.ChildElement);
        public string ChildElement
        {
            get  
            {
				return GetProperty(ChildElementProperty);
            }
        }
		///<summary>
		/// 责任人
		///</summary>
	  	[Label("责任人")]
        public static readonly Property<string> LiablePersonNameProperty = P<FmeaExpElementDetail>.RegisterView(e => e.LiablePersonName, p => p.LiablePerson.Name);
        /// <summary>
        /// LiablePersonName follows LiablePerson.Name, so it depends on the LiablePersonId
        /// reference rather than on the FmeaExpElement parent like the other view properties.
        /// </summary>
        public string LiablePersonName
        {
           	get { return GetProperty(LiablePersonNameProperty); }
        }
        #endregion
    }
}
