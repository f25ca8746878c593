/*
 * Holds a module setting that decides whether process BOM attributes and attribute values are
 * produced when work orders are generated, created, updated or synchronized. The config class
 * supplies the default value and the value class stores the single YesNo choice and renders it for
 * display.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;

namespace CYVIVO.MES.WorkOrders.Configs
{
	[DisplayName("是否生成工序BOM属性")]
	[Description("生成/创建/更新/同步 工单时对相应的工序BOM生成工序BOM属性及属性值")]
	public class GenerateProcessBomsConfig : ModuleConfig<GenerateProcessBomsConfigValue>
	{
		/// <summary>
		/// Returns one shared instance created with the config object, so any change made to it is
		/// seen by every later read of the default.
		/// </summary>
		public override GenerateProcessBomsConfigValue DefaultValue
		{
			get
			{
				return this.defaultValue;
			}
		}
		/// <summary>
		/// Default is No, so process BOM attributes are not generated unless the setting is
		/// changed.
		/// </summary>
		private readonly GenerateProcessBomsConfigValue defaultValue = new GenerateProcessBomsConfigValue()
		{
			YesNo = YesNo.No
		};
	}


	/// <summary>
	/// 生成工序BOM及属性配置值
	/// </summary>
	[Serializable, RootEntity]
	[Label("生成工序BOM配置值")]
	public class GenerateProcessBomsConfigValue : ConfigValue
	{
		[Label("是否")]
		public static readonly Domain.Property<YesNo/*是否生成*/> YesNoProperty
			= P<GenerateProcessBomsConfigValue>.Register(e => e.YesNo);
		/// <summary>
		/// 获取或设置是否
		/// </summary>
		public YesNo YesNo
		{
			get { return GetProperty(YesNoProperty); }
			set { SetProperty(YesNoProperty, value); }
		}
		/// <summary>
		/// 以字符串的形式返回配置值
		/// </summary>
		/// <returns></returns>
		public override string Display()
		{
			// Shows the label text for the enum value through EnumViewModel.EnumToLabel rather
			// than the raw enum name.
			return EnumViewModel.EnumToLabel(this.YesNo);
		}
	}
}
