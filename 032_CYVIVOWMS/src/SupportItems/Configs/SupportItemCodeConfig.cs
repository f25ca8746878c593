/*
 * Provides the module setting that picks the numbering rule for support-item list codes, with a
 * default whose rule is null, so no coding happens.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.WMS.SupportItems.Configs
{
	/// <summary>
	/// 配套物料清单编码规则配置
	/// </summary>
	[DisplayName("配套物料清单编码规则配置")]
	[Description("用于选择配套物料清单编码生成的具体规则")]
	public class SupportItemCodeConfig : ModuleConfig<SupportItemCodeConfigValue>
	{
		/// <summary>
		/// One shared instance, returned on every DefaultValue read.
		/// </summary>
		private readonly SupportItemCodeConfigValue defaultValue = new SupportItemCodeConfigValue()
		{
			SupportItemCodeRule = null,
		};

		/// <summary>
		/// 默认值 - 不编码
		/// </summary>
		public override SupportItemCodeConfigValue DefaultValue
		{
			get { return defaultValue; }
		}
	}
}
