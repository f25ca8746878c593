/*
 * Declares the module config that names the number rule used to generate production advice codes,
 * with a new ProductAdviceNoConfigValue, created per config instance, as its default value.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.APS.Kitting.ProductAdvices.Configs
{
	/// <summary>
	/// 生产建议编码生成规则
	/// </summary>
	[DisplayName("生产建议编码生成规则")]
	[Description("用于生产建议编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class ProductAdviceNoConfig : ModuleConfig<ProductAdviceNoConfigValue>
    {
        public override ProductAdviceNoConfigValue DefaultValue => defaultValue;

        private readonly ProductAdviceNoConfigValue defaultValue = new ProductAdviceNoConfigValue();

        public override string Description => "用于配置生产建议编码生成规则";
    }
}
