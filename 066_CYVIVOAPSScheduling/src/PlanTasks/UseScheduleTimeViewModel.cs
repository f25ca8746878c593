/*
 * Holds one scheduling-time row for display: the order, the resource and the tech order, the
 * efficiency, the delivery dates and the scheduled and used start and end times. Most values are
 * stored in ObservableObject's property store by property name. Efficient, UsePlanStime and
 * UsePlanEtime are plain auto-properties that do not pass through SetProperty.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 排程时间视图模型
    /// </summary>
    [Serializable]
    public class UseScheduleTimeViewModel : ObservableObject
    {
        /// <summary>
        /// 生产令号
        /// </summary>
        public string ProductOrderCode
        {
            get { return GetProperty<string>(nameof(ProductOrderCode)); }
            set { SetProperty(value, nameof(ProductOrderCode)); }
        }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName
        {
            get { return GetProperty<string>(nameof(ResourceName)); }
            set { SetProperty(value, nameof(ResourceName)); }
        }
        /// <summary>
        /// 工艺编号
        /// </summary>
        public string TechOrderCode
        {
            get { return GetProperty<string>(nameof(TechOrderCode)); }
            set { SetProperty(value, nameof(TechOrderCode)); }
        }

        /// <summary>
        /// 资源效率
        /// </summary>
        public string EfficientStr
        {
            // The display text is stored apart from the numeric Efficient below, and nothing in
            // this class keeps the two in step.
            get { return GetProperty<string>(nameof(EfficientStr)); }
            set { SetProperty(value, nameof(EfficientStr)); }
        }
        /// <summary>
        /// 资源效率(非显示)
        /// </summary>
        public double Efficient { get; set; }
        /// <summary>
        /// 需求交期
        /// </summary>
        public DateTime? RequireDelivery
        {
            // The delivery dates are nullable and may be absent, while CurrentPlanStime and
            // CurrentPlanEtime are plain DateTime values.
            get { return GetProperty<DateTime?>(nameof(RequireDelivery)); }
            set { SetProperty(value, nameof(RequireDelivery)); }
        }
        /// <summary>
        /// 承诺交期
        /// </summary>
        public DateTime? PromiseDelivery
        {
            get { return GetProperty<DateTime?>(nameof(PromiseDelivery)); }
            set { SetProperty(value, nameof(PromiseDelivery)); }
        }
        /// <summary>
        /// 排程开始时间
        /// </summary>
        public DateTime CurrentPlanStime
        {
            get { return GetProperty<DateTime>(nameof(CurrentPlanStime)); }
            set { SetProperty(value, nameof(CurrentPlanStime)); }
        }
        /// <summary>
        /// 排程结束时间
        /// </summary>
        public DateTime CurrentPlanEtime
        {
            get { return GetProperty<DateTime>(nameof(CurrentPlanEtime)); }
            set { SetProperty(value, nameof(CurrentPlanEtime)); }
        }

        /// <summary>
        /// 使用开工时间
        /// </summary>
        public DateTime? UsePlanStime { get; set; }
        /// <summary>
        /// 使用结束时间
        /// </summary>
        public DateTime? UsePlanEtime { get; set; }

    }
}
