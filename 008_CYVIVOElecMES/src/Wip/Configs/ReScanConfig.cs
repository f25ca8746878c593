/*
 * Defines a module-level configuration item holding a nullable number of seconds that must pass
 * between two SN scans. The value is kept in the framework property store, and the default is a
 * newly constructed value.
 */
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Elec.MES.Wip.Configs
{
	/// <summary>
	/// 扫描SN过站间隔时间配置
	/// </summary>
	[DisplayName("扫描SN过站间隔时间配置")]
	[Description("扫描SN过站间隔时间配置，两个条码扫描间隔需要大于设置值")]
	public class ScanIntervalConfig : ModuleConfig<ScanIntervalConfigValue>
	{
		/// <summary>
		/// 返回默认配置值
		/// </summary>
		public override ScanIntervalConfigValue DefaultValue { get; } = new ScanIntervalConfigValue();
	}

	/// <summary>
	/// 扫描SN过站间隔时间配置
	/// </summary>
	[Serializable]
	[RootEntity]
	public class ScanIntervalConfigValue : ConfigValue
	{
		/// <summary>
		/// 间隔(秒)
		/// </summary>
		[Label("间隔(秒)")]
		public static readonly Property<int?> IntervalProperty = P<ScanIntervalConfigValue>.Register(e => e.Interval);
		/// <summary>
		/// 间隔(秒)
		/// </summary>
		public int? Interval
		{
			get
			{
				return GetProperty(IntervalProperty);
			}
			set
			{
				SetProperty(IntervalProperty, value);
			}
		}

    /// <summary>
    /// 展示配置值的字符串值
    /// </summary>
    /// <returns></returns>
    public override string Display()
    {
			// An unset interval shows as a dash; an interval of 5 renders as [5] inside the
			// localized text.
			return "扫描SN过站间隔时间[{0}]秒".L10nFormat(Interval == null ? "-" :Interval.ToString());
    }
  }
}
