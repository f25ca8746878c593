/*
 * Defines a module-level configuration item holding a nullable decimal count of boards that the
 * remaining material can still produce. The default is a newly constructed value, and a localized
 * line displays the setting.
 */
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Elec.MES.Wip.Configs
{
	/// <summary>
	/// 剩余物料可生产板数配置项
	/// </summary>
	[DisplayName("剩余物料可生产板数配置项")]
	[Description("剩余物料可生产板数配置项")]
	public class RemainMaterialCanProductQtyConfig : ModuleConfig<RemainMaterialCanProductQtyConfigValue>
	{
		/// <summary>
		/// 配置值默认值
		/// </summary>
		public override RemainMaterialCanProductQtyConfigValue DefaultValue { get; } = new RemainMaterialCanProductQtyConfigValue();
	}

	/// <summary>
	/// 剩余物料可生产板数配置项
	/// </summary>
	[Serializable]
	[RootEntity]
	public class RemainMaterialCanProductQtyConfigValue : ConfigValue
	{
		/// <summary>
		/// 剩余物料可生产板数
		/// </summary>
		[Label("剩余物料可生产板数")]
		public static readonly Property<decimal?> RemainMaterialCanProductQtyProperty = P<RemainMaterialCanProductQtyConfigValue>.Register(e => e.RemainMaterialCanProductQty);
		/// <summary>
		/// 剩余物料可生产板数
		/// </summary>
		public decimal? RemainMaterialCanProductQty
		{
			get
			{
				// Stored as decimal?, so both fractional counts and an unset state can be
				// represented.
				return GetProperty(RemainMaterialCanProductQtyProperty);
			}
			set
			{
				SetProperty(RemainMaterialCanProductQtyProperty, value);
			}
		}

    /// <summary>
    /// 展示配置值的字符串值
    /// </summary>
    /// <returns></returns>
    public override string Display()
    {
			// Unlike the other configs here, an unset value displays the text 未配置 instead of a
			// dash; a value of 12.5 shows as 12.5.
			return "剩余物料可生产板数：{0}".L10nFormat(RemainMaterialCanProductQty == null ? "未配置" : RemainMaterialCanProductQty.ToString());
    }
  }
}
