/*
 * Declares a module setting for single-group net weight limits, used by the twisting and ring
 * processes. Its value entity holds three decimals: a standard value per strand, an upper limit
 * for small gram weights and an upper limit for large gram weights. It also formats all three into
 * one display string. When nothing is configured, all three values default to 0.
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
	/// 草丝生产通知单-单团净重上限
	/// </summary>
	[DisplayName("单团净重上限(KG)")]
	[Description("用于配置加捻和环锭工序，单团净重上限(KG),具体规则详细请在草丝生产通知单单团净重上限配置项进行配置")]
	public class SingleGroupWeightConfig : ModuleConfig<SingleGroupWeightConfigValue>
	{
		#region 配置的默认值
		/// <summary>
		/// All three defaults are 0. One instance is shared per config object and returned by
		/// reference, so mutating it alters the default for later reads.
		/// </summary>
		private readonly SingleGroupWeightConfigValue defaultValue = new SingleGroupWeightConfigValue{ StandardValue = 0 ,SmallUpperLimit = 0 ,BigUpperLimit = 0};

		public override SingleGroupWeightConfigValue DefaultValue
		{
			get { return this.defaultValue; }
		}
		#endregion
	}

	/// <summary>
	/// 生产通知单-单团净重上限配置值
	/// </summary>
	[Serializable]
    [RootEntity]
    [Label("生产通知单-单团净重上限(KG) 配置值")]
	public class SingleGroupWeightConfigValue : ConfigValue
	{
		#region 属性

		/// <summary>
		/// 单根标准值
		/// </summary>
		[Label("单根标准值")]
		public static readonly Property<decimal> StandardValueProperty = P<SingleGroupWeightConfigValue>.Register(e => e.StandardValue);
		/// <summary>
		/// 单根标准值
		/// </summary>
		[Label("单根标准值")]
		public decimal StandardValue 
		{
			get { return this.GetProperty(StandardValueProperty); }
			// The standard value has no relation to the two upper limits enforced in this class;
			// any decimal is accepted.
			set { this.SetProperty(StandardValueProperty, value); }
		}

		/// <summary>
		/// 小克重上限值
		/// </summary>
		[Label("小克重上限值")]
		public static readonly Property<decimal> SmallUpperLimitProperty = P<SingleGroupWeightConfigValue>.Register(e => e.SmallUpperLimit);
		/// <summary>
		/// 小克重上限值
		/// </summary>
		[Label("小克重上限值")]
		public decimal SmallUpperLimit 
		{
			get { return this.GetProperty(SmallUpperLimitProperty); }
			// No check here keeps the small limit at or below the big limit, so the two are stored
			// exactly as given.
			set { this.SetProperty(SmallUpperLimitProperty, value); }
		}

		/// <summary>
		/// 大克重上限值
		/// </summary>
		[Label("大克重上限值")]
		public static readonly Property<decimal> BigUpperLimitProperty = P<SingleGroupWeightConfigValue>.Register(e => e.BigUpperLimit);
		/// <summary>
		/// 大克重上限值
		/// </summary>
		[Label("大克重上限值")]
		public decimal BigUpperLimit 
		{
			get { return this.GetProperty(BigUpperLimitProperty); }
			set { this.SetProperty(BigUpperLimitProperty, value); }
		}
		#endregion       
      
		/// <summary>
		/// 用于在其他业务需要使用此参数时获取对应的显示值
		/// </summary>
		/// <returns>显示值</returns>
		public override string Display() 
		{
		    // The three values fill placeholders {0}, {1} and {2} in order. Values 1.2, 3 and 5
		    // give "单根标准值:[1.2],小克重上限值:[3],大克重上限值:[5]".
		    return "单根标准值:[{0}],小克重上限值:[{1}],大克重上限值:[{2}]".L10nFormat(StandardValue, SmallUpperLimit,BigUpperLimit);
		}
	}
}
