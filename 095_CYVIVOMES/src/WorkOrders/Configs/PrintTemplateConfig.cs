/*
 * Holds a module setting that decides whether a print setting must be configured when a work order
 * is created, copied or modified. The default is false, and the value class stores that one flag
 * and shows it as text.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
	[DisplayName("是否必须配置打印设置")]
	[Description("新建/复制/修改工单是否必须配置打印设置")]
	public class PrintTemplateConfig : ModuleConfig<PrintTemplateConfigValue>
	{
		/// <summary>
		/// Auto-property initializer builds the instance once, so every read returns the same
		/// object.
		/// </summary>
		public override PrintTemplateConfigValue DefaultValue { get; } = new PrintTemplateConfigValue()
		{
			IsNeed = false
		};
	}

	[Serializable, RootEntity]
	[Label("打印设置")]
	public class PrintTemplateConfigValue : ConfigValue
	{
		[Label("是否配置")]
		public static readonly Domain.Property<bool> IsNeedProperty = P<PrintTemplateConfigValue>.Register(e => e.IsNeed);
		/// <summary>
		/// 是否配置
		/// </summary>
		public bool IsNeed
		{
			get { return GetProperty(IsNeedProperty); }
			set { SetProperty(IsNeedProperty, value); }
		}

		public override string Display()
		{
			// Uses bool.ToString, so the display is "True" or "False" and is not localized.
			return IsNeed.ToString();
		}
	}
}
