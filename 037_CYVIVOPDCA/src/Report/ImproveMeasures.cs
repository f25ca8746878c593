/*
 * Defines one improvement countermeasure as a child of a Problem. It records the defect reason,
 * the measure text, dates and the responsible and verifying employees, and it links to a
 * confirming Problem and a ReasonAnalysis. Stored properties are registered statically and read
 * through GetProperty/SetProperty. View properties follow reference paths, such as the owning
 * Problem up to its Improvement, to expose the bill's state, number and id. IsInReasonResIds is
 * computed on read by matching the current identity against the ReasonAnalysis's comma-separated
 * responsible ids. ImproveMeasuresConfig maps the entity to PDCA_IMPR_MEASURE as a tree and keeps
 * IsSubmit out of the table.
 */
using CYVIVO.Common;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PDCA.Common;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Utils;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.PDCA.Report
{
    [Serializable]
    [ChildEntity]
    [DisplayMember("DefectReason")]
    [Label("改善对策")]
    public class ImproveMeasures : DataEntity
    {
        /// <summary>
        /// Every new measure starts with IsSubmit set to true. IsSubmitProperty has no column, so
        /// this value exists only in memory and is never read back from the table.
        /// </summary>
        public ImproveMeasures() : base() 
        {
            this.IsSubmit = true;
        }
		/// <summary>
		/// DefectReason
		/// </summary>
		[Label("缺陷原因")]
        [MaxLength(1000)]
		public static readonly Property<string> DefectReasonProperty = P<ImproveMeasures>.Register(e => e.DefectReason);
		/// <summary>
		/// ImproveMeasure
		/// </summary>
		[Label("改善对策")]
        [MaxLength(1000)]
		public static readonly Property<string> ImproveMeasureProperty = P<ImproveMeasures>.Register(e => e.ImproveMeasure);
		/// <summary>
		/// FinishDate
		/// </summary>
		[Label("完成时间")]
		public static readonly Property<DateTime?> FinishDateProperty = P<ImproveMeasures>.Register(e => e.FinishDate);
		/// <summary>
		/// IsImport
		/// </summary>
		[Label("是否来源于导入")]
		public static readonly Property<bool> IsImportProperty = P<ImproveMeasures>.Register(e => e.IsImport);
		/// <summary>
		/// VerifyDate
		/// </summary>
		[Label("验证时间")]
		public static readonly Property<DateTime?> VerifyDateProperty = P<ImproveMeasures>.Register(e => e.VerifyDate);
		/// <summary>
		/// IsExcuted
		/// </summary>
		[Label("状态是否")]
		public static readonly Property<YesNo?> IsExcutedProperty = P<ImproveMeasures>.Register(e => e.IsExcuted);
		/// <summary>
		/// MeasureType
		/// </summary>
		[Label("对策类型")]
		public static readonly Property<MeasureType> MeasureTypeProperty = P<ImproveMeasures>.Register(e => e.MeasureType);
		/// <summary>
		/// Principal
		/// </summary>
		[Label("责任人")]
		public static readonly IRefIdProperty PrincipalIdProperty = P<ImproveMeasures>.RegisterRefId(e => e.PrincipalId, ReferenceType.Normal);
		/// <summary>
		/// Principal
		/// </summary>
		public static readonly RefEntityProperty<Employee> PrincipalProperty = P<ImproveMeasures>.RegisterRef(e => e.Principal, PrincipalIdProperty);
		/// <summary>
		/// IDVerifier
		/// </summary>
		[Label("执行验证人")]
		public static readonly IRefIdProperty VerifierIdProperty = P<ImproveMeasures>.RegisterRefId(e => e.VerifierId, ReferenceType.Normal);
		/// <summary>
		/// Verifier
		/// </summary>
		[Label("执行验证人")]
		public static readonly RefEntityProperty<Employee> VerifierProperty = P<ImproveMeasures>.RegisterRef(e => e.Verifier, VerifierIdProperty);
		/// <summary>
		/// ConfirmProblemList
		/// </summary>
		[Label("改善过程确认")]
		public static readonly IRefIdProperty ConfirmProblemListIdProperty = P<ImproveMeasures>.RegisterRefId(e => e.ConfirmProblemListId, ReferenceType.Normal);
		/// <summary>
		/// ConfirmProblemList
		/// </summary>
		public static readonly RefEntityProperty<Problem> ConfirmProblemListProperty = P<ImproveMeasures>.RegisterRef(e => e.ConfirmProblemList, ConfirmProblemListIdProperty);
		/// <summary>
		/// ImproveProblemList
		/// </summary>
		[Label("改善对策")]
		public static readonly IRefIdProperty ImproveProblemListIdProperty = P<ImproveMeasures>.RegisterRefId(e => e.ImproveProblemListId, ReferenceType.Aggregation);
		/// <summary>
		/// ImproveProblemList
		/// </summary>
		public static readonly RefEntityProperty<Problem> ImproveProblemListProperty = P<ImproveMeasures>.RegisterRef(e => e.ImproveProblemList, ImproveProblemListIdProperty);
		/// <summary>
		/// ReasonAnalysis
		/// </summary>
		[Label("原因分析")]
		public static readonly IRefIdProperty ReasonAnalysisIdProperty = P<ImproveMeasures>.RegisterRefId(e => e.ReasonAnalysisId, ReferenceType.Normal);
		/// <summary>
		/// ReasonAnalysis
		/// </summary>
		public static readonly RefEntityProperty<ReasonAnalysis> ReasonAnalysisProperty = P<ImproveMeasures>.RegisterRef(e => e.ReasonAnalysis, ReasonAnalysisIdProperty);
        /// <summary>
        /// 是否提交
        /// </summary>
        [Label("是否提交")]
        public static readonly Property<bool> IsSubmitProperty = P<ImproveMeasures>.Register(e => e.IsSubmit);

        /// <summary>
        /// 缺陷原因
        /// </summary>
        public string DefectReason
        {
            // The MaxLength attribute limits this text to 1000 characters, while
            // ImproveMeasuresConfig gives the column a length of 4000; ImproveMeasure has the same
            // pair of limits.
            get { return GetProperty(DefectReasonProperty); }
            set { SetProperty(DefectReasonProperty, value); }
        }

        /// <summary>
        /// 改善对策
        /// </summary>
        public string ImproveMeasure
        {
            get { return GetProperty(ImproveMeasureProperty); }
            set { SetProperty(ImproveMeasureProperty, value); }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? FinishDate
        {
            // Null means no finish time has been recorded; VerifyDate follows the same rule.
            get { return GetProperty(FinishDateProperty); }
            set { SetProperty(FinishDateProperty, value); }
        }

        /// <summary>
        /// 是否来源于导入
        /// </summary>
        public bool IsImport
        {
            get { return GetProperty(IsImportProperty); }
            set { SetProperty(IsImportProperty, value); }
        }

        /// <summary>
        /// 验证时间
        /// </summary>
        public DateTime? VerifyDate
        {
            get { return GetProperty(VerifyDateProperty); }
            set { SetProperty(VerifyDateProperty, value); }
        }

        /// <summary>
        /// 状态是否
        /// </summary>
        public YesNo? IsExcuted
        {
            // The nullable YesNo gives three states: Yes, No, or null when execution has not been
            // recorded.
            get { return GetProperty(IsExcutedProperty); }
            set { SetProperty(IsExcutedProperty, value); }
        }

        /// <summary>
        /// 对策类型
        /// </summary>
        public MeasureType MeasureType
        {
            get { return GetProperty(MeasureTypeProperty); }
            set { SetProperty(MeasureTypeProperty, value); }
        }

        /// <summary>
        /// 责任人Id
        /// </summary>
        public double? PrincipalId
        {
            // This is a normal reference to an Employee, not an aggregation; null leaves the
            // measure without a responsible person.
            get { return (double?)GetRefNullableId(PrincipalIdProperty); }
            set { SetRefNullableId(PrincipalIdProperty, value); }
        }

        /// <summary>
        /// 责任人
        /// </summary>
        public Employee Principal
        {
            get { return GetRefEntity(PrincipalProperty); }
            set { SetRefEntity(PrincipalProperty, value); }
        }

        /// <summary>
        /// 执行验证人Id
        /// </summary>
        [Label("执行验证人")]
        public double? VerifierId
        {
            // Verifier has the same nullable Employee link as Principal; VerifierName below reads
            // its Name.
            get { return (double?)GetRefNullableId(VerifierIdProperty); }
            set { SetRefNullableId(VerifierIdProperty, value); }
        }

        /// <summary>
        /// 执行验证人
        /// </summary>
        [Label("执行验证人")]
        public Employee Verifier
        {
            get { return GetRefEntity(VerifierProperty); }
            set { SetRefEntity(VerifierProperty, value); }
        }

        /// <summary>
        /// 改善过程确认Id
        /// </summary>
        public double? ConfirmProblemListId
        {
            // This is a normal reference to a Problem, separate from the owning one in
            // ImproveProblemListId, and it may be null.
            get { return (double?)GetRefNullableId(ConfirmProblemListIdProperty); }
            set { SetRefNullableId(ConfirmProblemListIdProperty, value); }
        }

        /// <summary>
        /// 改善过程确认
        /// </summary>
        public Problem ConfirmProblemList
        {
            get { return GetRefEntity(ConfirmProblemListProperty); }
            set { SetRefEntity(ConfirmProblemListProperty, value); }
        }

        /// <summary>
        /// 改善对策所属问题Id
        /// </summary>
        public double ImproveProblemListId
        {
            // This is the aggregation link to the owning Problem. It is non-nullable, so the
            // (double) cast requires a value, and the ImprovementState, ImprovementCorrectionNo
            // and ImprovementId views all walk this path.
            get { return (double)GetRefId(ImproveProblemListIdProperty); }
            set { SetRefId(ImproveProblemListIdProperty, value); }
        }

        /// <summary>
        /// 改善对策所属问题
        /// </summary>
        public Problem ImproveProblemList
        {
            get { return GetRefEntity(ImproveProblemListProperty); }
            set { SetRefEntity(ImproveProblemListProperty, value); }
        }

        /// <summary>
        /// 原因分析Id
        /// </summary>
        public double? ReasonAnalysisId
        {
            // Optional link to a ReasonAnalysis; ReasonJoinMeasureResId, and through it
            // IsInReasonResIds, are read along this link.
            get { return (double?)GetRefNullableId(ReasonAnalysisIdProperty); }
            set { SetRefNullableId(ReasonAnalysisIdProperty, value); }
        }

        /// <summary>
        /// 原因分析
        /// </summary>
        public ReasonAnalysis ReasonAnalysis
        {
            get { return GetRefEntity(ReasonAnalysisProperty); }
            set { SetRefEntity(ReasonAnalysisProperty, value); }
        }

        /// <summary>
        /// 是否提交
        /// </summary>
        public bool IsSubmit
        {
            // This flag has no column (see ImproveMeasuresConfig), unlike IsWorkFlowSubmit, which
            // is stored.
            get { return GetProperty(IsSubmitProperty); }
            set { SetProperty(IsSubmitProperty, value); }
        }

        //-------扩展属性
        #region 单据状态
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<int> ImprovementStateProperty = P<ImproveMeasures>.RegisterView(
            e => e.ImprovementState, p => p.ImproveProblemList.Improvement.State);
        /// <summary>
        /// Read-only view of the bill state, reached through ImproveProblemList.Improvement.State,
        /// so it shows the state of the Improvement that owns this measure's Problem.
        /// </summary>
        public int ImprovementState
        {
            get { return GetProperty(ImprovementStateProperty); }
        }
        #endregion

        #region 改善单号
        /// <summary>
        /// 改善单号
        /// </summary>
        [Label("改善单号")]
        public static readonly Property<string> ImprovementCorrectionNoProperty = P<ImproveMeasures>.RegisterView(
            e => e.ImprovementCorrectionNo, p => p.ImproveProblemList.Improvement.CorrectionNo);

        /// <summary>
        /// Read-only view of the owning Improvement's CorrectionNo, the number that CreateBillNo
        /// produces for generated bills.
        /// </summary>
        public string ImprovementCorrectionNo
        {
            get { return GetProperty(ImprovementCorrectionNoProperty); }
        }
        #endregion
        /// <summary>
        /// 工作流提交
        /// </summary>
        [Label("工作流提交")]
        public static readonly Property<bool> IsWorkFlowSubmitProperty = P<ImproveMeasures>.Register(e => e.IsWorkFlowSubmit);

        /// <summary>
        /// 是否提交
        /// </summary>
        public bool IsWorkFlowSubmit
        {
            // A stored flag, mapped like the other properties and kept apart from the in-memory
            // IsSubmit.
            get { return GetProperty(IsWorkFlowSubmitProperty); }
            set { SetProperty(IsWorkFlowSubmitProperty, value); }
        }

        #region 验证人名称
        /// <summary>
        /// 验证人名称
        /// </summary>
        [Label("验证人名称")]
        public static readonly Property<string> VerifierNameProperty = P<ImproveMeasures>.RegisterView(
            e => e.VerifierName, p => p.Verifier.Name);

        /// <summary>
        /// Read-only view of the Verifier employee's Name.
        /// </summary>
        public string VerifierName
        {
            get { return GetProperty(VerifierNameProperty); }
        }
        #endregion



        #region 对改善单Id
        /// <summary>
        /// 对改善单Id
        /// </summary>
        [Label("改善单Id")]
        public static readonly Property<double> ImprovementIdProperty = P<ImproveMeasures>.RegisterView(
            e => e.ImprovementId, p => p.ImproveProblemList.ImprovementId);

        /// <summary>
        /// Read-only view of the owning Problem's ImprovementId, one step shorter than going
        /// through the Improvement.
        /// </summary>
        public double ImprovementId
        {
            get { return GetProperty(ImprovementIdProperty); }
        }
        #endregion

        #region 对策责任人
        /// <summary>
        /// 对策责任人
        /// </summary>
        [Label("对策责任人")]
        public static readonly Property<string> ReasonJoinMeasureResIdProperty = P<ImproveMeasures>.RegisterView(
            e => e.ReasonJoinMeasureResId, p => p.ReasonAnalysis.JoinMeasureResId);

        /// <summary>
        /// Holds the comma-separated responsible ids taken from ReasonAnalysis.JoinMeasureResId;
        /// GetIsInReasonResIds parses this text.
        /// </summary>
        public string ReasonJoinMeasureResId
        {
            get { return GetProperty(ReasonJoinMeasureResIdProperty); }
        }
        #endregion

        /// <summary>
        /// Returns true only when one comma-separated element equals the current identity id
        /// written as text. For example, "12,15,30" gives true for identity 15 and false for
        /// identity 1, because whole elements are compared, not substrings. "12, 15" does not match
        /// 15 because the space is kept. Null or empty text gives false.
        /// </summary>
        public static bool GetIsInReasonResIds(ImproveMeasures me)
        {
            if (me.ReasonJoinMeasureResId.IsNullOrEmpty())
                return false;
            // Any exception while splitting or reading the identity gives false instead of
            // propagating.
            try
            {
                var result = me.ReasonJoinMeasureResId.Split(',');
                return result.Contains(AppRuntime.IdentityId.ToString());
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Registered as a read-only extension that GetIsInReasonResIds computes, with
        /// ReasonJoinMeasureResIdProperty named as the property it depends on.
        /// </summary>
        [Label("属于对策责任人")]
        public static readonly Property<bool> IsInReasonResIdsProperty = P<ImproveMeasures>.RegisterExtensionReadOnly("IsInReasonResIds", typeof(ImproveMeasures), GetIsInReasonResIds, ReasonJoinMeasureResIdProperty);

        /// <summary>
        /// 属于对策责任人
        /// </summary>
        public bool IsInReasonResIds
        {
            get { return GetProperty(IsInReasonResIdsProperty); }
        }
    }

    /// <summary>
    /// Table mapping for ImproveMeasures; SupportTree marks the entity as tree-structured.
    /// </summary>
    internal class ImproveMeasuresConfig : EntityConfig<ImproveMeasures>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PDCA_IMPR_MEASURE").MapAllProperties().SupportTree();
            // Both long text columns are widened to 4000, above the 1000 that MaxLength sets on
            // the properties.
            Meta.Property(ImproveMeasures.DefectReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ImproveMeasures.ImproveMeasureProperty).ColumnMeta.HasLength(4000);
            // CreateBy is mapped explicitly, with its column's Update flag set to true.
            Meta.Property(ImproveMeasures.CreateByProperty).MapColumn().Update = true;
            // IsSubmit gets no column, which is why its constructor default is never persisted.
            Meta.Property(ImproveMeasures.IsSubmitProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
