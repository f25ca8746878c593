/*
 * Stored value of the tail-box number configuration. It holds a nullable reference to a
 * NumberRule, kept as an id with the entity registered on top of it, and a Display method that
 * turns the choice into text.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common.NumberRules;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Shipment.TailBoxs.Configs
{
    [Serializable]
    [Label("尾箱处理单号生成规则配置")]
    [RootEntity]
    [DisplayMember("PackingNoRule")]
    public class TailBoxNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 尾箱处理单号规则注册属性
        /// </summary>
        [Label("尾箱处理单号规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<TailBoxNoConfigValue>.RegisterRefId<double>(e => e.PackingNoRuleId);

        /// <summary>
        /// 尾箱处理单号规则外键属性
        /// </summary>
        public double? PackingNoRuleId
        {
            // Uses the nullable-id accessors, so clearing the rule stores null rather than an id.
            get { return (double?)GetRefNullableId(PackingNoRuleIdProperty); }
            set { SetRefNullableId(PackingNoRuleIdProperty, value); }
        }
        /// <summary>
        /// 尾箱处理单号规则注册属性
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<TailBoxNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);
        /// <summary>
        /// 尾箱处理单号规则属性
        /// </summary>
        public NumberRule PackingNoRule
        {
            get { return GetRefEntity(PackingNoRuleProperty); }
            set { SetRefEntity(PackingNoRuleProperty, value); }
        }


        /// <summary>
        /// Gives the text shown for this setting: "NIL" when no rule is referenced, otherwise the
        /// rule's Name, which can still be null if the rule has no name.
        /// </summary>
        public override string Display()
        {
            if (PackingNoRule == null) return "NIL";
            return PackingNoRule?.Name;
        }
    }
}
