/*
 * Holds the query conditions for the key-event follow-up table and loads the matching rows. The
 * constructor seeds both date ranges, and each property stores its value in the managed property
 * registered for it. Fetch resolves EventFollowsController and hands this object to
 * GetEventFollowVMList, so every condition set beforehand travels with the call. The State enum
 * below supplies the yes/no values for the nullable IsFinished condition.
 */
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Simulations.EventFollows.ViewModels;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Simulations.EventFollows
{
    /// <summary>  
    /// 是否
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Value 0 is the "no" option; IsFinished holds it as a nullable value, so null is a third
        /// state meaning neither option was chosen.
        /// </summary>
        [Label("否")]
        UnFinished = 0,
        [Label("是")]
        Finished = 1
    }


    /// <summary>
    /// 关键事件跟催表查询
    /// </summary>
    [Serializable]
    [Label("关键事件跟催表查询")]
    [QueryEntity]
    public partial class EventFollowViewModelCriteria : Criteria
    {
        /// <summary>
        /// 默认化查询条件
        /// </summary>
        public EventFollowViewModelCriteria()
        {
            // Both ranges are built here so a fresh criteria never holds null ranges. The
            // production range uses the FromNowTo type and the guidance range uses JustTo, each at
            // second precision.
            ProductionDate = new DateRange() { DateRangeType = DateRangeType.FromNowTo, DateTimePart = DateTimePart.Seconds };
            GuidanceDate = new DateRange() { DateRangeType = DateRangeType.JustTo, DateTimePart = DateTimePart.Seconds };
        }

        #region Fields
        /// <summary>  
        /// 生产单编号
        /// </summary>
        [Label("生产单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<EventFollowViewModelCriteria>.Register(e => e.ProductOrderCode);

        /// <summary>  
        /// 生产开始时间
        /// </summary>
        [Label("生产开始时间")]
        public static readonly Property<DateRange> ProductionDateProperty = P<EventFollowViewModelCriteria>.Register(e => e.ProductionDate);

        /// <summary>  
        /// 要求完成时间
        /// </summary>
        [Label("要求完成时间")]
        public static readonly Property<DateRange> GuidanceDateProperty = P<EventFollowViewModelCriteria>.Register(e => e.GuidanceDate);

        /// <summary>  
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> OwnerProperty = P<EventFollowViewModelCriteria>.Register(e => e.Owner);

        /// <summary>  
        /// 关键事件是否完成
        /// </summary>
        [Label("关键事件是否完成")]
        public static readonly Property<State?> IsFinishedProperty = P<EventFollowViewModelCriteria>.Register(e => e.IsFinished);
        #endregion

        #region Properties
        /// <summary>  
        /// 生产单编号
        /// </summary>
        public string ProductOrderCode
        {
            // Like every property here, the value lives in the managed property store keyed by the
            // static registration above, not in a backing field.
            get { return GetProperty<string>(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>  
        /// 生产开始时间
        /// </summary>
        public DateRange ProductionDate
        {
            get { return GetProperty<DateRange>(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }

        /// <summary>  
        /// 要求完成时间
        /// </summary>
        public DateRange GuidanceDate
        {
            // Holds the JustTo range seeded in the constructor unless a caller replaces it.
            get { return GetProperty<DateRange>(GuidanceDateProperty); }
            set { SetProperty(GuidanceDateProperty, value); }
        }

        /// <summary>  
        /// 属性
        /// </summary>
        public string Owner
        {
            get { return GetProperty<string>(OwnerProperty); }
            set { SetProperty(OwnerProperty, value); }
        }

        /// <summary>  
        /// 关键事件是否完成
        /// </summary>
        public State? IsFinished
        {
            // Nullable, so a criteria can leave the finished condition unset, whereas the two enum
            // values map to 0 and 1.
            get { return GetProperty<State?>(IsFinishedProperty); }
            set { SetProperty(IsFinishedProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 获取实体内容
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on each fetch rather than kept
            // in a field.
            var controller = AppRuntime.Service.Resolve<EventFollowsController>();
            // Passes the whole criteria object, so the controller reads all five conditions from
            // it.
            return controller.GetEventFollowVMList(this);
        }
        #endregion
    }
}
