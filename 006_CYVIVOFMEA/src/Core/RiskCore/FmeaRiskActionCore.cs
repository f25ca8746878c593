/*
 * Abstract root entity for the occurrence and detection part of a risk analysis: it keeps the
 * current prevention control with its occurrence rating, the current detection control with its
 * detection rating, and the action priority, all optional. Links to the failure and to the
 * severity record, plus a read-only description, are abstract for subclasses to supply. The
 * occurrence rating is the display member, and OptimizationCore refers back to this entity through
 * its RiskActionId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.FMEA;
using CYVIVO.FMEA.Common;

namespace CYVIVO.FMEA.Core.RiskCore
{
    /// <summary>
    /// 发生度（O）与探测度（D）基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Occurrency")]
    [Label("发生度（O）与探测度（D）基类")]
    public abstract partial class FmeaRiskActionCore : DataEntity
    {
        /// <summary>
        /// 失效Id
        /// </summary>
        public abstract double FailureId
        {
            // Non-nullable, so each record belongs to one failure.
            get;
            set;
        }

        /// <summary>
        /// 描述
        /// </summary>
        public abstract string Description
        {
            // Getter only; the subclass decides what text describes the record.
            get;
        }

        /// <summary>
        /// 严重度Id
        /// </summary>
        public abstract double SeverityId
        {
            // S is not stored here; this Id points at the severity record instead.
            get;
            set;
        }
        
        #region PreventControl

        /// <summary>
        /// PreventControl
        /// </summary>
        [Label("现行预防控制（PC）")]
        [MaxLength(500)]
        public static readonly Property<string> PreventControlProperty = P<FmeaRiskActionCore>.Register(e => e.PreventControl);
        /// <summary>
        /// 现行预防控制（PC）
        /// </summary>
        public string PreventControl
        {
            // Up to 500 by MaxLength, half the 1000 allowed for optimization texts.
            get { return GetProperty(PreventControlProperty); }
            set { SetProperty(PreventControlProperty, value); }
        }
        #endregion
        
        #region Occurrency
        /// <summary>
        /// Occurrency
        /// </summary>
        [Label("发生度(O)")]
        public static readonly Property<int?> OccurrencyProperty = P<FmeaRiskActionCore>.Register(e => e.Occurrency);
        /// <summary>
        /// 发生度(O)
        /// </summary>
        public int? Occurrency
        {
            // Nullable int with no range check in this class; the rating's scale is not enforced
            // here.
            get { return GetProperty(OccurrencyProperty); }
            set { SetProperty(OccurrencyProperty, value); }
        }
        #endregion
        
        #region DetectionControl

        /// <summary>
        /// DetectionControl
        /// </summary>
        [Label("现行探测控制（DC）")]
        [MaxLength(500)]
        public static readonly Property<string> DetectionControlProperty = P<FmeaRiskActionCore>.Register(e => e.DetectionControl);
        /// <summary>
        /// 现行探测控制（DC）
        /// </summary>
        public string DetectionControl
        {
            // Detection control text, also capped at 500.
            get { return GetProperty(DetectionControlProperty); }
            set { SetProperty(DetectionControlProperty, value); }
        }
        #endregion
        
        #region Detection
        /// <summary>
        /// Detection
        /// </summary>
        [Label("探测度（D）")]
        public static readonly Property<int?> DetectionProperty = P<FmeaRiskActionCore>.Register(e => e.Detection);
        /// <summary>
        /// 探测度（D）
        /// </summary>
        public int? Detection
        {
            // Same nullable, unchecked form as Occurrency.
            get { return GetProperty(DetectionProperty); }
            set { SetProperty(DetectionProperty, value); }
        }
        #endregion
        
        #region ApLevel
        /// <summary>
        /// ApLevel
        /// </summary>
        [Label("AP")]
        public static readonly Property<ApLevel?> ApLevelProperty = P<FmeaRiskActionCore>.Register(e => e.ApLevel);
        /// <summary>
        /// AP
        /// </summary>
        public ApLevel? ApLevel
        {
            // Stored rather than computed: nothing here derives it from S, O and D, so it changes
            // only when assigned.
            get { return GetProperty(ApLevelProperty); }
            set { SetProperty(ApLevelProperty, value); }
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected FmeaRiskActionCore()
        {
        }
    }
}
