/*
 * Module config for SaleOutSoOrderProduceConfigValue; DefaultValue returns one shared instance
 * with IsAllowScanOrderProduce set to true.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
    [DisplayName("销售出库按单生产条码卡控")]
    [Description("销售出库按单生产条码卡控")]
    public class SaleOutSoOrderProduceConfig : ModuleConfig<SaleOutSoOrderProduceConfigValue>
    {
        /// <summary>
        /// Created once per config object; a caller that changes the returned default changes it
        /// for later reads too.
        /// </summary>
        private readonly SaleOutSoOrderProduceConfigValue defaultValue = new SaleOutSoOrderProduceConfigValue() { IsAllowScanOrderProduce = true };

        public override SaleOutSoOrderProduceConfigValue DefaultValue => defaultValue;
    }
}
