/*
 * Declares a global config whose value holds two whole-day settings, the order review days and the
 * long cycle days, each defaulting to 1. The controller reads the stored value through
 * ConfigService and turns a missing value into a validation error.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.Configs
{

    /// <summary>
    /// 高级计划配置项配置文件
    /// </summary>
    [DisplayName("高级计划配置项")]
    [Description("配置高级计划信息")]
    public class AdvancePlanConfig : GlobalConfig<AdvancePlanConfigValue>
    {
        /// <summary>
        /// One default instance is created per config object and returned by DefaultValue each
        /// time.
        /// </summary>
        private AdvancePlanConfigValue defaultValue { get; set; } = new AdvancePlanConfigValue();
        public override AdvancePlanConfigValue DefaultValue => defaultValue;
    }

    /// <summary>
    /// 高级计划配置项
    /// </summary>
    [Label("高级计划配置项")]
    [RootEntity,Serializable]
    public class AdvancePlanConfigValue : ConfigValue
    {
        /// <summary>
        /// Both day counts start at 1, which is also the default the config class exposes.
        /// </summary>
        public AdvancePlanConfigValue()
        {
            OrderReviewDays = 1;
            LongCycleDays = 1;
        }

        /// <summary>
        /// 订单评审天数
        /// </summary>
        [Label("订单评审天数")]
        public static readonly Property<int> OrderReviewDaysProperty = P<AdvancePlanConfigValue>.Register(e => e.OrderReviewDays);
       
        /// <summary>
        /// 长周期天数
        /// </summary>
        [Label("长周期天数")]
        public static readonly Property<int> LongCycleDaysProperty = P<AdvancePlanConfigValue>.Register(e => e.LongCycleDays);

        public int OrderReviewDays
        {
            get { return this.GetProperty(OrderReviewDaysProperty); }
            set { this.SetProperty(OrderReviewDaysProperty, value); }
        }

        public int LongCycleDays
        {
            get { return this.GetProperty(LongCycleDaysProperty); }
            set { this.SetProperty(LongCycleDaysProperty, value); }
        }

        public override string Display()
        {
            // With 3 and 5 this returns "订单评审天数:3,长周期天数5"; the second label has no colon before
            // its value.
            string displayString = string.Format("订单评审天数:{0},长周期天数{1}",OrderReviewDays, LongCycleDays);
            return displayString;
        }
    }

    /// <summary>
    /// 高级计划配置
    /// </summary>
    public class AdvancePlanConfigController : DomainController
    {
        public virtual AdvancePlanConfigValue GetAdvancePlanConfig()
        {
            AdvancePlanConfigValue configValue = ConfigService.GetConfig<AdvancePlanConfigValue>(new AdvancePlanConfig());
            // A null result becomes a ValidationException with a localized message, so callers get
            // either a value or an exception, never null.
            if (configValue == null) throw new Domain.Validation.ValidationException("高级计划配置项信息未配置".L10N());
            return configValue;
        }

    }
}
