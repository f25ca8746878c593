/*
 * Abstract root entity for an optimization measure: it holds required prevention and detection
 * measure texts, each with MaxLength 1000, a required planned finish time, a required measure
 * status and a required responsible employee. The employee is kept twice, as a nullable Id
 * registered as a reference Id and as an Employee reference registered against that same Id
 * property, so the two are tied to one link. The owning optimization's Id is abstract and supplied
 * by each subclass.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Core.OptimizationCore
{
    /// <summary>
    /// 优化措施基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("优化措施基类")]
    public abstract partial class OptMeasureCore : DataEntity
    {
        /// <summary>
        /// 优化Id
        /// </summary>
        public abstract double OptimizationId
        {
            // Non-nullable, so every measure belongs to one optimization record.
            get;
            set;
        }
        
        #region PreventMeasure

        /// <summary>
        /// PreventMeasure
        /// </summary>
        [Label("预防措施")]
        [MaxLength(1000)]
        [Required]
        public static readonly Property<string> PreventMeasureProperty = P<OptMeasureCore>.Register(e => e.PreventMeasure);
        /// <summary>
        /// 预防措施
        /// </summary>
        public string PreventMeasure
        {
            // Read and written through PreventMeasureProperty, whose MaxLength(1000) and Required
            // attributes describe the limits on this text.
            get { return GetProperty(PreventMeasureProperty); }
            set { SetProperty(PreventMeasureProperty, value); }
        }
        #endregion
        
        #region DetectMeasure

        /// <summary>
        /// DetectMeasure
        /// </summary>
        [Label("探测措施")]
        [MaxLength(1000)]
        [Required]
        public static readonly Property<string> DetectMeasureProperty = P<OptMeasureCore>.Register(e => e.DetectMeasure);
        /// <summary>
        /// 探测措施
        /// </summary>
        public string DetectMeasure
        {
            get { return GetProperty(DetectMeasureProperty); }
            set { SetProperty(DetectMeasureProperty, value); }
        }
        #endregion
        
        #region PlanFinishTime
        /// <summary>
        /// PlanFinishTime
        /// </summary>
        [Label("计划完成时间")]
        [Required]
        public static readonly Property<DateTime?> PlanFinishTimeProperty = P<OptMeasureCore>.Register(e => e.PlanFinishTime);
        /// <summary>
        /// 计划完成时间
        /// </summary>
        public DateTime? PlanFinishTime
        {
            // The type is nullable, so an unset time can be held, while the Required attribute on
            // the registration marks it as mandatory.
            get { return GetProperty(PlanFinishTimeProperty); }
            set { SetProperty(PlanFinishTimeProperty, value); }
        }
        #endregion
        
        #region MeasureStatus
        /// <summary>
        /// MeasureStatus
        /// </summary>
        [Label("措施状态")]
        [Required]
        public static readonly Property<MeasureStatus> MeasureStatusProperty = P<OptMeasureCore>.Register(e => e.MeasureStatus);
        /// <summary>
        /// 措施状态
        /// </summary>
        public MeasureStatus MeasureStatus
        {
            // Non-nullable enum type, so unlike PlanFinishTime this property has no null state.
            get { return GetProperty(MeasureStatusProperty); }
            set { SetProperty(MeasureStatusProperty, value); }
        }
        #endregion
        
        #region LiablePersonId
        /// <summary>
        /// 责任人Id
        /// </summary>
        [Label("责任人")]
        [Required]
        public static readonly IRefIdProperty LiablePersonIdProperty = P<OptMeasureCore>.RegisterRefId<double>(e => e.LiablePersonId, ReferenceType.Default);
        /// <summary>
        /// 责任人Id
        /// </summary>
        public double? LiablePersonId
        {
            // The raw reference Id is cast to double?, so a measure without an assigned person
            // reads as null.
            get { return (double?)GetRefNullableId(LiablePersonIdProperty); }
            // Setting null clears the link; LiablePerson is registered against this same Id
            // property.
            set { SetRefNullableId(LiablePersonIdProperty, value); }
        }
        #endregion

        #region LiablePerson
        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly RefEntityProperty<Employee> LiablePersonProperty = P<OptMeasureCore>.RegisterRef(e => e.LiablePerson, LiablePersonIdProperty);
        /// <summary>
        /// 责任人
        /// </summary>
        public Employee LiablePerson
        {
            // Resolves the Employee through LiablePersonProperty, which was registered with
            // LiablePersonIdProperty as its key.
            get { return GetRefEntity(LiablePersonProperty); }
            set { SetRefEntity(LiablePersonProperty, value); }
        }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected OptMeasureCore()
        {
        }
    }
}
