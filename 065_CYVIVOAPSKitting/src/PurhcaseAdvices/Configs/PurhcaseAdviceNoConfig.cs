/*
 * Registers the module config for purchase-advice code generation, typed with
 * PurchaseAdviceNoConfigValue from the PurchaseAdvices.Configs namespace and returning one default
 * value instance.
 */
using CYVIVO.APS.Kitting.PurchaseAdvices.Configs;
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.Kitting.PurhcaseAdvices.Configs
{
    [DisplayName("采购建议编码生成规则")]
    [Description("用于采购建议编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class PurhcaseAdviceNoConfig : ModuleConfig<PurchaseAdviceNoConfigValue>
    {

        /// <summary>
        /// Marked NonSerialized and created once per config object, so DefaultValue returns that
        /// same instance on every read.
        /// </summary>
        [NonSerialized]
        private readonly PurchaseAdviceNoConfigValue defaultValue = new PurchaseAdviceNoConfigValue();
        public override PurchaseAdviceNoConfigValue DefaultValue { get => defaultValue; }

        public override string Description => "用于配置采购建议编码生成规则";
    }
}
