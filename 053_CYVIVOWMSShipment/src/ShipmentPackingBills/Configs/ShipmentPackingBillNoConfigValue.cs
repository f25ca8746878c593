/*
 * Configuration value that points to the number rule used to generate international shipment
 * packing bill numbers. The reference is stored as a nullable double id registered through
 * PackingNoRuleIdProperty. PackingNoRuleProperty is bound to that id, so PackingNoRule and
 * PackingNoRuleId describe one link. Display shows the rule's name, or NIL when no rule is set.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Common.NumberRules;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs
{
    /// <summary>
    /// 国际发货装箱单号生成规则配置
    /// </summary>
    [RootEntity]
    [DisplayMember(nameof(PackingNoRule))]
    [Label("国际发货装箱单号生成规则配置")]
    [Serializable]
    public class ShipmentPackingBillNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 发货装箱单号规则Id
        /// </summary>
        [Label("发货装箱单号规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<ShipmentPackingBillNoConfigValue>.RegisterRefId<double>(e => e.PackingNoRuleId);
        /// <summary>
        /// 发货装箱单号规则Id
        /// </summary>
        public double? PackingNoRuleId
        {
            // The id is kept as a nullable value; null means no rule is configured.
            get { return (double?)GetRefNullableId(PackingNoRuleIdProperty); }
            set { SetRefNullableId(PackingNoRuleIdProperty, value); }
        }

        /// <summary>
        /// 发货装箱单号规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<ShipmentPackingBillNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);
        /// <summary>
        /// 发货装箱单号规则
        /// </summary>
        public NumberRule PackingNoRule
        {
            get { return GetRefEntity(PackingNoRuleProperty); }
            set { SetRefEntity(PackingNoRuleProperty, value); }
        }

        /// <summary>
        /// 显示配置基本描述
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // A missing rule shows as the literal NIL rather than empty text.
            if (PackingNoRule == null)
                return "NIL";
            else
                return PackingNoRule?.Name;
        }
    }
}
