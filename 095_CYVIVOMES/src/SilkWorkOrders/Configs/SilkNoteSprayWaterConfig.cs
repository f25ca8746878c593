/*
 * Declares a module setting that records whether water is sprayed in the curling process. Its
 * value entity holds one Boolean, which defaults to false when nothing is configured.
 */
using System;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Tech.Processs;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;

namespace CYVIVO.MES.SilkWorkOrders.Configs
{
	/// <summary>
	/// 草丝生产通知单曲丝工序喷水配置
	/// </summary>
	[DisplayName("曲丝工序是否喷水配置")]
	[Description("曲丝工序是否喷水配置")]
	public class SilkNoteSprayWaterConfig : ModuleConfig<SilkNoteSprayWaterConfigValue>
	{
		#region 配置的默认值
		/// <summary>
		/// One default instance is kept per config object, so an unconfigured setting reads as "no
		/// spraying".
		/// </summary>
		private readonly SilkNoteSprayWaterConfigValue defaultValue = new SilkNoteSprayWaterConfigValue
		{
			IsSprayWater = false
		};
		
		public override SilkNoteSprayWaterConfigValue DefaultValue
		{
			// The same instance is returned on every read, so setting IsSprayWater on the returned
			// object changes the default seen by later readers of this config object.
			get { return this.defaultValue; }
		}
		#endregion
	}

	/// <summary>
	/// 草丝通知单曲丝工序是否喷水配置值配置值
	/// </summary>
	[Serializable]
    [RootEntity]
    [Label("草丝通知单曲丝工序是否喷水配置值")]
	public class SilkNoteSprayWaterConfigValue : ConfigValue
	{
		#region 属性

		/// <summary>
		/// 曲丝工序是否喷水
		/// </summary>
		[Label("是否喷水")]
		public static readonly Property<Boolean> IsSprayWaterProperty = P<SilkNoteSprayWaterConfigValue>.Register(e => e.IsSprayWater);
		/// <summary>
		/// 曲丝工序是否喷水
		/// </summary>
		[Label("是否喷水")]
		public Boolean IsSprayWater 
		{
			// There is no Display override here, unlike the weight settings, so the value has no
			// custom display text in this class.
			get { return this.GetProperty(IsSprayWaterProperty); }
			set { this.SetProperty(IsSprayWaterProperty, value); }
		}
		#endregion       
	}
}
