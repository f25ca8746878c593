/*
 * Abstract root entity holding the severity rating of a failure within one FMEA element; the
 * element and failure links are abstract for subclasses, and the rating is an optional integer.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Core.RiskCore
{
    /// <summary>
    /// FMEA风险分析严重度基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("FMEA风险分析严重度基类")]
    public abstract partial class FmeaRiskSeverityCore : DataEntity
    {
        /// <summary>
        /// Fmea元素Id
        /// </summary>
        public abstract double FmeaElementId
        {
            // Non-nullable, so each severity row belongs to one FMEA element.
            get;
            set;
        }

        /// <summary>
        /// 失效Id
        /// </summary>
        public abstract double FailureId
        {
            // Together with FmeaElementId this ties the rating to one failure in one element.
            get;
            set;
        }
        
        #region Severity
        /// <summary>
        /// Severity
        /// </summary>
        [Label("严重度（S）")]
        public static readonly Property<int?> SeverityProperty = P<FmeaRiskSeverityCore>.Register(e => e.Severity);
        /// <summary>
        /// 严重度（S）
        /// </summary>
        public int? Severity
        {
            // Nullable, so an unrated failure holds null.
            get { return GetProperty(SeverityProperty); }
            set { SetProperty(SeverityProperty, value); }
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected FmeaRiskSeverityCore()
        {
        }
    }
}
