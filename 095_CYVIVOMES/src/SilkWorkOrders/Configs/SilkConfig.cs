/*
 * Declares a module setting for the upper limit of group weight and its value entity. The value
 * holds one decimal limit in kilograms, and the setting falls back to a limit of 0 when nothing is
 * configured.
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
	/// 草丝生产通知单-曲丝团重上限
	/// </summary>
	[DisplayName("曲丝团重上限(KG)")]
	[Description("用于配置曲丝团重上限的重量,具体规则详细请在草丝生产通知单配置项进行配置")]
	public class SilkNoteGroupWeightConfig : ModuleConfig<SilkNoteGroupWeightConfigValue>
	{
		#region 配置的默认值
		/// <summary>
		/// One default instance is created per config object and returned on every read, so changes
		/// made to it through its setter persist for later reads of the default.
		/// </summary>
		private readonly SilkNoteGroupWeightConfigValue defaultValue = new SilkNoteGroupWeightConfigValue{ GroupWeightMax = 0};

		public override SilkNoteGroupWeightConfigValue DefaultValue
		{
			// This returns the shared field itself, not a fresh copy.
			get { return this.defaultValue; }
		}
		#endregion
	}

	/// <summary>
	/// 生产通知单-曲丝团重上限配置值
	/// </summary>
	[Serializable]
    [RootEntity]
    [Label("生产通知单-曲丝团重上限 配置值")]
	public class SilkNoteGroupWeightConfigValue : ConfigValue
	{
		#region 属性

		/// <summary>
		/// 曲丝团重上限(KG)
		/// </summary>
		[Label("曲丝团重上限(KG)")]
		public static readonly Property<decimal> GroupWeightMaxProperty = P<SilkNoteGroupWeightConfigValue>.Register(e => e.GroupWeightMax);
		/// <summary>
		/// 曲丝团重上限(KG)
		/// </summary>
		[Label("曲丝团重上限(KG)")]
		public decimal GroupWeightMax 
		{
			get { return this.GetProperty(GroupWeightMaxProperty); }
			set { this.SetProperty(GroupWeightMaxProperty, value); }
		}
		#endregion       
      
		/// <summary>
		/// 用于在其他业务需要使用此参数时获取对应的显示值
		/// </summary>
		/// <returns>显示值</returns>
		public override string Display() 
		{
		    // The limit is inserted into the localised format at placeholder {0}. A limit of 12.5,
		    // for example, shows as "曲丝团重上限(KG):[12.5]".
		    return "曲丝团重上限(KG):[{0}]".L10nFormat(GroupWeightMax);
		}
	}
}
