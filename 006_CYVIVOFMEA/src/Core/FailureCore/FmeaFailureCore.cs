/*
 * Abstract root entity for an FMEA failure: it registers a required Description property and marks
 * it as the display member, while the parent-failure and function links are left abstract for each
 * FMEA kind to declare and store.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Core.FailureCore
{
    /// <summary>
    /// Fmea失效基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Description")]
    [Label("Fmea失效基类")]
    public abstract partial class FmeaFailureCore : DataEntity
    {
        
        #region Description

        /// <summary>
        /// Description
        /// </summary>
        [Label("失效描述")]
        [Required]
        public static readonly Property<string> DescriptionProperty = P<FmeaFailureCore>.Register(e => e.Description);
        /// <summary>
        /// 失效描述
        /// </summary>
        public string Description
        {
            // The value is read and written through the static DescriptionProperty registration,
            // which carries the Label and Required attributes.
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        #endregion

        #region ParentFailureId
        /// <summary>
        /// ParentFailureId
        /// </summary>
        public abstract double? ParentFailureId
        {
            // Nullable, so a top-level failure may have no parent.
            get;set;
        }
        #endregion

        #region FunctionId
        /// <summary>
        /// FunctionId
        /// </summary>
        public abstract double FunctionId
        {
            // Non-nullable, so each failure points at one function.
            get;
            set;
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected FmeaFailureCore()
        {
        }
    }
}
