/*
 * Exposes the module config for choosing the shipping order number rule. Its default leaves the
 * number rule and both print rules null, so no rule is selected until one is configured.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Shipment.Configs
{
    #region ComponentModelClass
    [DisplayName("发运单号生成规则")]
    [Description("用于选择发运单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class ShippingOrderNoConfig : ModuleConfig<ShippingOrderNoConfigValue>
    {
        private readonly ShippingOrderNoConfigValue defaultValue = new ShippingOrderNoConfigValue
        {
            ShippingOrderNoRule = null,
            PrintBillRule = null,
            PrintLabelRule = null
        };
        public override ShippingOrderNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
