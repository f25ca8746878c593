/*
 * Defines a module setting with one boolean that decides whether sales outbound checks
 * serial-number packing. The config class reuses one value object as its default, and the value
 * class shows the flag as a yes or no label.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
	[DisplayName("销售出库校验序列号装箱")]
	[Description("销售出库校验序列号装箱")]
	public class SaleOutSoSnDeliveryConfig : ModuleConfig<SaleOutSoSnDeliveryConfigValue>
	{
		/// <summary>
		/// Returns the single instance created with this config object rather than a new one per
		/// read.
		/// </summary>
		public override SaleOutSoSnDeliveryConfigValue DefaultValue
		{
			get
			{
				return defaultValue;
			}
		}

		private readonly SaleOutSoSnDeliveryConfigValue defaultValue = new SaleOutSoSnDeliveryConfigValue();


	}

	[Serializable]
    [RootEntity]
    [Label("销售出库校验序列号装箱")]
    public class SaleOutSoSnDeliveryConfigValue : ConfigValue
	{

		#region 属性
		[Label("校验国内序列号装箱")]
		public static readonly Property<bool> IsDeliveryProperty =
		P<SaleOutSoSnDeliveryConfigValue>.Register(e => e.IsDelivery);

		public bool IsDelivery
		{
			get { return GetProperty(IsDeliveryProperty); }
			set { SetProperty(IsDeliveryProperty, value); }
		}
		#endregion

		#region 方法
		/// <summary>
		/// Renders the flag as 是 when true and 否 when false.
		/// </summary>
		public override string Display()
		{
		    return IsDelivery ? "是" : "否";
		}
		#endregion

	}
}
