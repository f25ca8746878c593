/*
 * Abstract base entity for an FMEA function and its requirements: the required Function text lives
 * in a registered property, while the nullable parent-function link and the mandatory feature link
 * are abstract, so each subclass maps them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Core.FeatureCore
{
    /// <summary>
    /// FMEA功能基类
    /// </summary>
    [Serializable]
    public abstract partial class FmeaFunctionCore : DataEntity
    {
        
        #region Function

        /// <summary>
        /// Function
        /// </summary>
        [Label("功能及要求")]
        [Required]
        public static readonly Property<string> FunctionProperty = P<FmeaFunctionCore>.Register(e => e.Function);
        /// <summary>
        /// 功能及要求
        /// </summary>
        public string Function
        {
            // Goes through FunctionProperty, so the Required and Label attributes on that
            // registration govern this text.
            get { return GetProperty(FunctionProperty); }
            set { SetProperty(FunctionProperty, value); }
        }
        #endregion
        
        #region ParentFunctionId
        /// <summary>
        /// 父功能Id
        /// </summary>
        public abstract double? ParentFunctionId
        {
            get;set;
        }
        #endregion

        #region FeatureId
        /// <summary>
        /// 特性Id
        /// </summary>
        public abstract double FeatureId
        {
            // Non-nullable double, unlike ParentFunctionId, so every function refers to exactly
            // one feature.
            get;
            set;
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected FmeaFunctionCore()
        {
        }
    }
}
