/*
 * Holds a configuration value with three optional references: the number rule for shipping order
 * numbers, a label print template and a bill print template. Each reference is registered as a
 * pair: a nullable id property, and an entity property bound to that id. The accessors read and
 * write only through these registered properties. Display turns the three references into one
 * summary line.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Configs
{
    /// <summary>
    /// Serializable root entity whose display member is the number rule reference.
    /// </summary>
    [Serializable]
    [Label("发运单号生成规则")]
    [DisplayMember(nameof(ShippingOrderNoRule))]
    [RootEntity]
    public class ShippingOrderNoConfigValue : ConfigValue
    {
        #region 编码规则

        /// <summary>
        /// Registered before the entity property because that registration takes this id property.
        /// The id is nullable, so a null value means no rule is chosen.
        /// </summary>
        [Label("生成规则")]
        public static readonly IRefIdProperty ShippingOrderNoRuleIdProperty =
            P<ShippingOrderNoConfigValue>.RegisterRefId(e => e.ShippingOrderNoRuleId);

        public double? ShippingOrderNoRuleId
        {
            get => GetRefNullableId(ShippingOrderNoRuleIdProperty);
            set => SetRefNullableId(ShippingOrderNoRuleIdProperty, value);
        }

        /// <summary>
        /// Entity side of the rule reference, linked to the id property above. The getter and
        /// setter go through GetRefEntity and SetRefEntity with this field.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> ShippingOrderNoRuleProperty =
            P<ShippingOrderNoConfigValue>.RegisterRef(e => e.ShippingOrderNoRule, ShippingOrderNoRuleIdProperty);

        public NumberRule ShippingOrderNoRule
        {
            get => GetRefEntity(ShippingOrderNoRuleProperty);
            set => SetRefEntity(ShippingOrderNoRuleProperty, value);
        }

        #endregion

        #region 标签模板

        [Label("标签模板")]
        public static readonly IRefIdProperty PrintLabelRuleIdProperty =
            P<ShippingOrderNoConfigValue>.RegisterRefId(e => e.PrintLabelRuleId);

        public double? PrintLabelRuleId
        {
            get => GetRefNullableId(PrintLabelRuleIdProperty);
            set => SetRefNullableId(PrintLabelRuleIdProperty, value);
        }

        /// <summary>
        /// Same id-and-entity pairing, here for the label print template.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintLabelRuleProperty =
            P<ShippingOrderNoConfigValue>.RegisterRef(e => e.PrintLabelRule, PrintLabelRuleIdProperty);

        public PrintTemplate PrintLabelRule
        {
            get => GetRefEntity(PrintLabelRuleProperty);
            set => SetRefEntity(PrintLabelRuleProperty, value);
        }

        #endregion

        #region 单据模板

        [Label("单据模板")]
        public static readonly IRefIdProperty PrintBillRuleIdProperty =
            P<ShippingOrderNoConfigValue>.RegisterRefId(e => e.PrintBillRuleId);

        public double? PrintBillRuleId
        {
            get => GetRefNullableId(PrintBillRuleIdProperty);
            set => SetRefNullableId(PrintBillRuleIdProperty, value);
        }

        /// <summary>
        /// The field name differs from the PrintBillRule accessor, so code that looks up this
        /// property by field must use this name.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> ShippingOrderPrintBillRuleProperty =
            P<ShippingOrderNoConfigValue>.RegisterRef(e => e.PrintBillRule, PrintBillRuleIdProperty);

        public PrintTemplate PrintBillRule
        {
            get => GetRefEntity(ShippingOrderPrintBillRuleProperty);
            set => SetRefEntity(ShippingOrderPrintBillRuleProperty, value);
        }

        #endregion
        /// <summary>
        /// Each part starts as "NIL" and is replaced only when its reference is non-null: the rule
        /// shows its Name, and the templates show their FileName. With only a rule named X set, the
        /// result is "编码规则：X；标签模板：NIL,；单据模板：NIL".
        /// </summary>
        public override string Display()
        {
            string ShippingOrderNameStr = "NIL";
            string PrintLabelRuleRuleNameStr = "NIL";
            string PrintBillRuleRuleNameStr = "NIL";
            if(ShippingOrderNoRule != null)
            {
                ShippingOrderNameStr = ShippingOrderNoRule.Name;
            }
            if (PrintLabelRule != null)
            {
                PrintLabelRuleRuleNameStr = PrintLabelRule.FileName;
            }
            if (PrintBillRule != null)
            {
                PrintBillRuleRuleNameStr = PrintBillRule.FileName;
            }
            return "编码规则：" + ShippingOrderNameStr + 
                "；标签模板：" + PrintLabelRuleRuleNameStr + 
                ",；单据模板：" + PrintBillRuleRuleNameStr;
        }

}
}
