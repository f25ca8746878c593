/*
 * Abstract root entity recording an optimization step for a failure: it re-evaluates severity,
 * occurrence and detection as nullable integers and keeps the resulting action priority, evidence
 * of the measures taken, actual completion time and a remark. The links to the risk action and the
 * failure, and the failure reason text, are abstract so each FMEA kind supplies them; the reason
 * is read-only here. None of its registered properties is marked Required, unlike those of
 * OptMeasureCore.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.FMEA;
using CYVIVO.FMEA.Standards.ApStandards;

namespace CYVIVO.FMEA.Core.OptimizationCore
{
    /// <summary>
    /// FMEA优化基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("FMEA优化基类")]
    public abstract partial class OptimizationCore : DataEntity
    {
        /// <summary>
        /// 风险措施Id
        /// </summary>
        public abstract double RiskActionId
        {
            // Non-nullable, so each optimization points at one risk action.
            get;
            set;
        }

        /// <summary>
        /// 失效Id
        /// </summary>
        public abstract double FailureId
        {
            // Also non-nullable; with RiskActionId it places the optimization under one failure.
            get;
            set;
        }

        /// <summary>
        /// 失效原因
        /// </summary>
        public abstract string FailureReason
        {
            // Getter only, so the reason is produced by the subclass rather than set on this
            // entity.
            get;
        }
        
        #region Severity
        /// <summary>
        /// Severity
        /// </summary>
        [Label("严重度（S）再评估")]
        public static readonly Property<int?> SeverityProperty = P<OptimizationCore>.Register(e => e.Severity);
        /// <summary>
        /// 严重度（S）再评估
        /// </summary>
        public int? Severity
        {
            // Nullable, so a record with no re-evaluated severity yet holds null instead of a
            // rating.
            get { return GetProperty(SeverityProperty); }
            set { SetProperty(SeverityProperty, value); }
        }
        #endregion
        
        #region Occurance
        /// <summary>
        /// Occurance
        /// </summary>
        [Label("发生度（O)再评估")]
        public static readonly Property<int?> OccuranceProperty = P<OptimizationCore>.Register(e => e.Occurance);
        /// <summary>
        /// 发生度（O)再评估
        /// </summary>
        public int? Occurance
        {
            // Re-evaluated occurrence, a nullable int like Severity and Detection; no range is
            // enforced in this class.
            get { return GetProperty(OccuranceProperty); }
            set { SetProperty(OccuranceProperty, value); }
        }
        #endregion
        
        #region Detection
        /// <summary>
        /// Detection
        /// </summary>
        [Label("探测度（D)再评估")]
        public static readonly Property<int?> DetectionProperty = P<OptimizationCore>.Register(e => e.Detection);
        /// <summary>
        /// 探测度（D)再评估
        /// </summary>
        public int? Detection
        {
            get { return GetProperty(DetectionProperty); }
            set { SetProperty(DetectionProperty, value); }
        }
        #endregion
        
        #region ApLevel
        /// <summary>
        /// ApLevel
        /// </summary>
        [Label("优化后AP")]
        public static readonly Property<ApLevel?> ApLevelProperty = P<OptimizationCore>.Register(e => e.ApLevel);
        /// <summary>
        /// 优化后AP
        /// </summary>
        public ApLevel? ApLevel
        {
            // Stored, not computed: no code in this class derives it from Severity, Occurance and
            // Detection, so it only changes when assigned.
            get { return GetProperty(ApLevelProperty); }
            set { SetProperty(ApLevelProperty, value); }
        }
        #endregion
        
        #region Evidence

        /// <summary>
        /// Evidence
        /// </summary>
        [Label("采取措施的证据")]
        [MaxLength(1000)]
        public static readonly Property<string> EvidenceProperty = P<OptimizationCore>.Register(e => e.Evidence);
        /// <summary>
        /// 采取措施的证据
        /// </summary>
        public string Evidence
        {
            // Limited by MaxLength(1000) on EvidenceProperty; not Required, so it may be left
            // empty.
            get { return GetProperty(EvidenceProperty); }
            set { SetProperty(EvidenceProperty, value); }
        }
        #endregion
        
        #region ExecuteTime
        /// <summary>
        /// ExecuteTime
        /// </summary>
        [Label("实际完成时间")]
        public static readonly Property<DateTime?> ExecuteTimeProperty = P<OptimizationCore>.Register(e => e.ExecuteTime);
        /// <summary>
        /// 实际完成时间
        /// </summary>
        public DateTime? ExecuteTime
        {
            // Actual completion time as DateTime?, separate from the planned time kept on
            // OptMeasureCore.
            get { return GetProperty(ExecuteTimeProperty); }
            set { SetProperty(ExecuteTimeProperty, value); }
        }
        #endregion
        
        #region Remark

        /// <summary>
        /// Remark
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<OptimizationCore>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free text under RemarkProperty with the same 1000 MaxLength as Evidence.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected OptimizationCore()
        {
        }
    }
}
