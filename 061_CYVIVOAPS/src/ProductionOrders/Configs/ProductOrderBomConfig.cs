using CYVIVO.Common.Configs;
using CYVIVO.APS.ProductionOrders.Configs;
using System.ComponentModel;

namespace CYVIVO.APS.ProductionOrders.Configs
{
    /// <summary>
    /// 生产订单BOM配置项
    /// </summary>
    [DisplayName("生产订单BOM配置项")]
    [Description("配置生产订单BOM信息")]
    public class ProductOrderBomConfig : ModuleConfig<ProductOrderBomConfigValue>
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        public override ProductOrderBomConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// The default config value.
        /// </summary>
        private readonly ProductOrderBomConfigValue defaultValue = new ProductOrderBomConfigValue();
    }
}
