/*
 * Defines a module-level configuration item holding a nullable whole number of minutes that a
 * ReelID may stay exposed, kept in the framework property store. The default is a newly
 * constructed value created once per config object.
 */
using System;
using CYVIVO;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Elec.MES.Wip.Configs
{
	/// <summary>
	/// ReelID可暴露时间
	/// </summary>
	[DisplayName("ReelID可暴露时间")]
	[Description("配置ReelID可暴露时间到期配置")]
	public class ExposureTimeConfig : ModuleConfig<ExposureTimeConfigValue>
	{
		/// <summary>
		/// 返回默认配置值
		/// </summary>
		public override ExposureTimeConfigValue DefaultValue { get; } = new ExposureTimeConfigValue();
	}

	/// <summary>
	/// ReelID可暴露时间
	/// </summary>
	[Serializable]
	[RootEntity]
	public class ExposureTimeConfigValue : ConfigValue
	{
		/// <summary>
		/// 可暴露时间(分钟)
		/// </summary>
		[Label("可暴露时间(分钟)")]
		public static readonly Property<int?> ExposureTimeProperty = P<ExposureTimeConfigValue>.Register(e => e.ExposureTime);
		/// <summary>
		/// 可暴露时间(分钟)
		/// </summary>
		public int? ExposureTime
		{
			get
			{
				return GetProperty(ExposureTimeProperty);
			}
			set
			{
				SetProperty(ExposureTimeProperty, value);
			}
		}

    /// <summary>
    /// 展示配置值的字符串值
    /// </summary>
    /// <returns></returns>
    public override string Display()
    {
			// Fills the localized template with the minutes, or with a dash when unset: 30 yields
			// [30] and null yields [-].
			return "暴露时间小于[{0}]分钟".L10nFormat(ExposureTime == null ? "-" :ExposureTime.ToString());
    }
  }
}
