/*
 * Holds entity rules for wave rules and their order selection and run settings. The delete rule
 * runs only for entities being deleted and blocks removal of a rule whose state is not Disable.
 * Each WaveRuleSelOrder rule runs for added or changed entities and rejects a lower bound above
 * its upper bound. The run setting rule, with the same scope, rejects a negative wave count limit
 * or run interval. Each rule leaves at most one localized message in RuleArgs.BrokenDescription.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次规则删除验证
    /// </summary>
    [DisplayName("波次规则删除验证")]
    [Description("波次规则删除验证")]
    public class WaveRuleDeleteRule : EntityRule<WaveRule>
    {
        public WaveRuleDeleteRule()
        {
            // The Deleted scope means edits to an enabled rule are not blocked. Deleting requires
            // State to be Disable first, and the message names the rule by its Code.
            Scope = EntityStatusScopes.Deleted;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var waveRule = entity as WaveRule;
            if (waveRule.State != State.Disable)
            {
                e.BrokenDescription = "波次规则:{0}状态不是禁用,不能进行删除!".L10nFormat(waveRule.Code);
            }
        }

    }

    /// <summary>
    /// 订单行下限不能大于上限
    /// </summary>
    [DisplayName("订单行下限不能大于上限")]
    [Description("订单行下限不能大于上限")]
    public class WaveRuleSelOrderLineLimitRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderLineLimitRule()
        {
            // Runs on added and changed entities only; every WaveRuleSelOrder rule below, and the
            // run setting rule, uses this same scope.
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            // Equal bounds pass; only a lower bound strictly greater than the upper bound breaks
            // the rule.
            if (oraLimit.LineLowLimit > oraLimit.LineUpLimit)
                e.BrokenDescription = "订单行下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 订货数下限不能大于上限
    /// </summary>
    [DisplayName("订货数下限不能大于上限")]
    [Description("订货数下限不能大于上限")]
    public class WaveRuleSelOrderQtyLimitRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderQtyLimitRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            if (oraLimit.QtyLowLimit > oraLimit.QtyUpLimit)
                e.BrokenDescription = "订货数下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 重量下限不能大于上限
    /// </summary>
    [DisplayName("重量下限不能大于上限")]
    [Description("重量下限不能大于上限")]
    public class WaveRuleSelOrderWeightLimitRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderWeightLimitRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            if (oraLimit.WeightLowLimit > oraLimit.WeightUpLimit)
                e.BrokenDescription = "重量下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 体积下限不能大于上限
    /// </summary>
    [DisplayName("体积下限不能大于上限")]
    [Description("体积下限不能大于上限")]
    public class WaveRuleSelOrderVolumeLimitRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderVolumeLimitRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            if (oraLimit.VolumeLowLimit > oraLimit.VolumeUpLimit)
                e.BrokenDescription = "体积下限不能大于上限".L10N();
        }
    }


    /// <summary>
    /// 交货天数下限不能大于上限
    /// </summary>
    [DisplayName("交货天数下限不能大于上限")]
    [Description("交货天数下限不能大于上限")]
    public class WaveRuleSelOrderDeliveryDayRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderDeliveryDayRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            // Compares the day bounds alone; the delivery time bounds are handled by the next
            // rule.
            if (oraLimit.DeliveryDayLowLimit > oraLimit.DeliveryDayUpLimit)
                e.BrokenDescription = "交货天数下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 交货时间下限不能大于上限
    /// </summary>
    [DisplayName("交货时间下限不能大于上限")]
    [Description("交货时间下限不能大于上限")]
    public class WaveRuleSelOrderDeliveryTimeRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderDeliveryTimeRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            // Times are compared only when both day bounds are set and equal and both time bounds
            // are set. Days 3 to 3 with a lower time above the upper time break the rule, while
            // days 3 to 4 with the same times pass because the day bounds differ.
            if (oraLimit.DeliveryDayLowLimit != null
                && oraLimit.DeliveryDayUpLimit != null
                && oraLimit.DeliveryDayLowLimit == oraLimit.DeliveryDayUpLimit
                && oraLimit.DeliveryTimeLowLimit != null
                && oraLimit.DeliveryTimeUpLimit != null
                && oraLimit.DeliveryTimeLowLimit > oraLimit.DeliveryTimeUpLimit)
                e.BrokenDescription = "交货时间下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 创建天数下限不能大于上限
    /// </summary>
    [DisplayName("创建天数下限不能大于上限")]
    [Description("创建天数下限不能大于上限")]
    public class WaveRuleSelOrderCreateDayRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderCreateDayRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            // Compares the creation day bounds alone; creation times are checked by the next rule.
            if (oraLimit.CreateDayLowLimit > oraLimit.CreateDayUpLimit)
                e.BrokenDescription = "创建天数下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 创建时间下限不能大于上限
    /// </summary>
    [DisplayName("创建时间下限不能大于上限")]
    [Description("创建时间下限不能大于上限")]
    public class WaveRuleSelOrderCreateTimeRule : EntityRule<WaveRuleSelOrder>
    {
        public WaveRuleSelOrderCreateTimeRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var oraLimit = entity as WaveRuleSelOrder;
            // Follows the delivery time pattern: creation times are compared only when both
            // creation day bounds are set and equal, so a lower time above the upper time is
            // accepted when the days differ.
            if (oraLimit.CreateDayLowLimit != null
                && oraLimit.CreateDayUpLimit != null
                && oraLimit.CreateDayLowLimit == oraLimit.CreateDayUpLimit
                && oraLimit.CreateTimeLowLimit != null
                && oraLimit.CreateTimeUpLimit != null
                && oraLimit.CreateTimeLowLimit > oraLimit.CreateTimeUpLimit)
                e.BrokenDescription = "创建时间下限不能大于上限".L10N();
        }
    }

    /// <summary>
    /// 波次规则执行设置数值不能负数
    /// </summary>
    [DisplayName("数值不能负数")]
    [Description("数值不能负数")]
    public class WaveRuleRunSettingWaveQtyRule : EntityRule<WaveRuleRunSetting>
    {
        public WaveRuleRunSettingWaveQtyRule()
        {
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Changed;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var runSet = entity as WaveRuleRunSetting;
            // Zero passes for both values. When both are negative, the second assignment replaces
            // the first, so WaveQtyUpLimit -1 with RunInterval -5 reports only the run interval
            // message.
            if (runSet.WaveQtyUpLimit < 0)
                e.BrokenDescription = "生成波次数上限不能是负数".L10N();
            if (runSet.RunInterval < 0)
                e.BrokenDescription = "运行间隔不能是负数".L10N();
        }
    }


}
