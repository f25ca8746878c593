/*
 * Holds the module setting that chooses how inventory allocation bill numbers are generated.
 * InventoryAllocateNoConfig hands out a default value with no number rule. The value entity holds
 * two optional references, a number rule and a print template, each stored as a nullable id paired
 * with an entity property. Display turns whatever is set into one summary string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Allocate.Configs
{
    [DisplayName("库存调拨单号生成规则")]
    [Description("库存调拨单号生成规则,具体规则详细请在编码规则进行配置")]
    public class InventoryAllocateNoConfig : ModuleConfig<InventoryAllocateNoConfigValue>
    {
        /// <summary>
        /// The getter returns the same instance each time, because the field is created once for
        /// each config object.
        /// </summary>
        public override InventoryAllocateNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// The default value sets no number rule and never sets the print template, so both
        /// references start empty.
        /// </summary>
        private readonly InventoryAllocateNoConfigValue defaultValue = new InventoryAllocateNoConfigValue
        {
            InvAllocateNoRule = null
        };
    }

    [Serializable]
    [RootEntity]
    [DisplayMember("InvAllocateNoRule")]
    [Label("库存调拨单号生成规则")]
    public class InventoryAllocateNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty InvAllocateNoRuleIdProperty =
            P<InventoryAllocateNoConfigValue>.RegisterRefId(e => e.InvAllocateNoRuleId);

        public static readonly RefEntityProperty<NumberRule> InvAllocateNoRuleProperty =
            P<InventoryAllocateNoConfigValue>.RegisterRef(e => e.InvAllocateNoRule, InvAllocateNoRuleIdProperty);

        public double? InvAllocateNoRuleId
        {
            get
            {
                return GetRefNullableId(InvAllocateNoRuleIdProperty);
            }

            set
            {
                SetRefNullableId(InvAllocateNoRuleIdProperty, value);
            }
        }

        public NumberRule InvAllocateNoRule
        {
            get
            {
                return GetRefEntity(InvAllocateNoRuleProperty);
            }
            set
            {
                SetRefEntity(InvAllocateNoRuleProperty, value);
            }
        }

        /// <summary>
        /// The print template reference follows the same nullable id and entity pattern as the
        /// number rule, but it carries no Label attribute.
        /// </summary>
        public static readonly IRefIdProperty InvAllocatePrintRuleIdProperty =
            P<InventoryAllocateNoConfigValue>.RegisterRefId(e => e.InvAllocatePrintRuleId);

        public static readonly RefEntityProperty<PrintTemplate> InvAllocatePrintRuleProperty =
            P<InventoryAllocateNoConfigValue>.RegisterRef(e => e.InvAllocatePrintRule, InvAllocatePrintRuleIdProperty);

        public double? InvAllocatePrintRuleId
        {
            get
            {
                return GetRefNullableId(InvAllocatePrintRuleIdProperty);
            }

            set
            {
                SetRefNullableId(InvAllocatePrintRuleIdProperty, value);
            }
        }

        public PrintTemplate InvAllocatePrintRule
        {
            get
            {
                return GetRefEntity(InvAllocatePrintRuleProperty);
            }
            set
            {
                SetRefEntity(InvAllocatePrintRuleProperty, value);
            }
        }

        /// <summary>
        /// Display builds a summary: with both references set it gives "编码规则：&lt;rule
        /// name&gt;,打印模板：&lt;template file name&gt;". With neither set it returns "NIL".
        /// </summary>
        public override string Display()
        {
            List<string> dis = new List<string>();
            // L10nFormat fills the {0} placeholder with the rule's Name. The print template uses
            // its FileName instead.
            if (this.InvAllocateNoRule != null)
                dis.Add(string.Format("编码规则：{0}".L10nFormat(InvAllocateNoRule.Name)));        

            if (InvAllocatePrintRule != null)
                dis.Add(string.Format("打印模板：{0}".L10nFormat(InvAllocatePrintRule.FileName)));

            if (dis.Count == 0)
            {
                return "NIL";
            }

            return string.Join(",", dis);
        }
    }
}
