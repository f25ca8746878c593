/*
 * Declares a module configuration whose value picks a number rule for scheduling numbers and four
 * andon entries raised on exceptions: order cancel, quantity change, waiting for notice and
 * scheduling cancel. SchedulingNoConfig supplies the default value, which leaves the number rule
 * unset. SchedulingNoConfigValue holds the references, each as an id property with an entity
 * reference property bound to it. Display summarizes the value by the number rule alone.
 */
using CYVIVO.ZENNOTIA.BaseData.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CYVIVO.MES.ProductionSchedulings.Configs
{
    /// <summary>
    /// 排产单号配置
    /// </summary>
    /// 
    [DisplayName("排产单号与安灯配置")]
    [Description("排产单号生成规则与异常触发安灯配置")]
    public class SchedulingNoConfig : ModuleConfig<SchedulingNoConfigValue>
    {
        /// <summary>
        /// The default sets only the number rule, and sets it to null, so calling Display on a
        /// fresh default yields "NIL". The andon ids keep their property defaults.
        /// </summary>
        public override SchedulingNoConfigValue DefaultValue { get; } = new SchedulingNoConfigValue { BacodeRule = null };
    }


    /// <summary>
    /// 排产单号值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("排产单号与安灯配置")]
    public class SchedulingNoConfigValue : ConfigValue
    {

        #region 排产单号
        [Label("排产单号")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<SchedulingNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);
        /// <summary>
        /// Unlike the andon ids below, this id is read and written as nullable, which fits a
        /// default with no number rule chosen. BacodeRuleProperty is bound to this id.
        /// </summary>
        public double? NumberRuleId { get => (double?)GetRefNullableId(NumberRuleIdProperty); set => SetRefNullableId(NumberRuleIdProperty, value); }
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<SchedulingNoConfigValue>.RegisterRef(e => e.BacodeRule, NumberRuleIdProperty);
        /// <summary>
        /// 排产单号规则
        /// </summary>
        public NumberRule BacodeRule { get => GetRefEntity(BacodeRuleProperty); set => SetRefEntity(BacodeRuleProperty, value); }
        #endregion

        #region 订单取消
        /// <summary>
        /// The four andon references that follow share one shape: a double id read through GetRefId
        /// and cast to double, plus an AndonBase reference property bound to that id.
        /// </summary>
        [Label("订单取消")]
        public static readonly IRefIdProperty OrderCancelIdProperty = P<SchedulingNoConfigValue>.RegisterRefId<double>(e => e.OrderCancelId);
        /// <summary>
        /// 订单取消
        /// </summary>
        public double OrderCancelId { get => (double)GetRefId(OrderCancelIdProperty); set => SetRefId(OrderCancelIdProperty, value); }
        public static readonly RefEntityProperty<AndonBase> OrderCancelProperty = P<SchedulingNoConfigValue>.RegisterRef(e => e.OrderCancel, OrderCancelIdProperty);
        /// <summary>
        /// 订单取消
        /// </summary>
        public AndonBase OrderCancel { get => GetRefEntity(OrderCancelProperty); set => SetRefEntity(OrderCancelProperty, value); }
        #endregion


        #region 数量变更
        [Label("数量变更")]
        public static readonly IRefIdProperty QuantityChangeIdProperty = P<SchedulingNoConfigValue>.RegisterRefId<double>(e => e.QuantityChangeId);
        /// <summary>
        /// 数量变更
        /// </summary>
        public double QuantityChangeId { get => (double)GetRefId(QuantityChangeIdProperty); set => SetRefId(QuantityChangeIdProperty, value); }
        public static readonly RefEntityProperty<AndonBase> QuantityChangeProperty = P<SchedulingNoConfigValue>.RegisterRef(e => e.QuantityChange, QuantityChangeIdProperty);
        /// <summary>
        /// 数量变更
        /// </summary>
        public AndonBase QuantityChange { get => GetRefEntity(QuantityChangeProperty); set => SetRefEntity(QuantityChangeProperty, value); }
        #endregion


        #region 等通知
        [Label("等通知")]
        public static readonly IRefIdProperty NoticeIdProperty = P<SchedulingNoConfigValue>.RegisterRefId<double>(e => e.NoticeId);
        /// <summary>
        /// 等通知
        /// </summary>
        public double NoticeId { get => (double)GetRefId(NoticeIdProperty); set => SetRefId(NoticeIdProperty, value); }
        public static readonly RefEntityProperty<AndonBase> NoticeProperty = P<SchedulingNoConfigValue>.RegisterRef(e => e.Notice, NoticeIdProperty);
        /// <summary>
        /// 等通知
        /// </summary>
        public AndonBase Notice { get => GetRefEntity(NoticeProperty); set => SetRefEntity(NoticeProperty, value); }
        #endregion

        #region 排产取消
        [Label("排产取消")]
        public static readonly IRefIdProperty CancelledIdProperty = P<SchedulingNoConfigValue>.RegisterRefId<double>(e => e.CancelledId);
        /// <summary>
        /// 排产取消
        /// </summary>
        public double CancelledId { get => (double)GetRefId(CancelledIdProperty); set => SetRefId(CancelledIdProperty, value); }
        /// <summary>
        /// Cancelled is the scheduling-cancel andon, kept apart from OrderCancel above, which is
        /// the order-cancel andon.
        /// </summary>
        public static readonly RefEntityProperty<AndonBase> CancelledProperty = P<SchedulingNoConfigValue>.RegisterRef(e => e.Cancelled, CancelledIdProperty);
        /// <summary>
        /// 排产取消
        /// </summary>
        public AndonBase Cancelled { get => GetRefEntity(CancelledProperty); set => SetRefEntity(CancelledProperty, value); }
        #endregion



        /// <summary>
        /// Only the number rule is shown. When BacodeRule is null this returns the literal "NIL",
        /// otherwise the rule's Name. The andon references never affect the text, so two values
        /// that differ only in their andons display the same.
        /// </summary>
        public override string Display()
        {
            if (BacodeRule == null)
                return "NIL";
            else
                return BacodeRule.Name;
        }
    }
}
