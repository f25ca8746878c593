/*
 * Abstract base entity for an FMEA characteristic, holding a required Description in a registered
 * property and leaving the nullable parent link for subclasses to implement, so characteristics
 * can form a tree.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Core.FeatureCore
{
    /// <summary>
    /// FMEA特性基类
    /// </summary>
    [Serializable]
    public abstract partial class FmeaFeatureCore : DataEntity
    {
        
        #region Description

        /// <summary>
        /// Description
        /// </summary>
        [Label("特性")]
        [Required]
        public static readonly Property<string> DescriptionProperty = P<FmeaFeatureCore>.Register(e => e.Description);
        /// <summary>
        /// 特性
        /// </summary>
        public string Description
        {
            // Stored under DescriptionProperty, whose Required and Label attributes apply to this
            // value.
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        #endregion
        
        #region ParentFeatureId
        /// <summary>
        /// 父特性Id
        /// </summary>
        public abstract double? ParentFeatureId
        {
            // Null marks a characteristic with no parent; abstract so each subclass chooses how
            // the Id is mapped.
            get;set;
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected FmeaFeatureCore()
        {
        }
    }
}
