/*
 * Module-level configuration for choosing the number rule that generates delivery repacking
 * numbers. Its value holds one optional NumberRule reference, and the default selects no rule.
 */
using CYVIVO.Common.NumberRules;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Receipt.Configs
{
    [DisplayName("发货装箱单号生成规则配置")]
    [Description("用于选择发货装箱单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class DeliveryRePackingNoConfig : CYVIVO.Common.Configs.ModuleConfig<DeliveryRePackingNoConfigValue>
    {
        /// <summary>
        /// Built once per config instance, and every DefaultValue read returns this same object.
        /// </summary>
        private readonly DeliveryRePackingNoConfigValue defaultValue = new DeliveryRePackingNoConfigValue
        {
            PackingNoRule = null
        };

        public override DeliveryRePackingNoConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }
}
