/*
 * A yes/no configuration value that holds a single IsEnable flag through a registered managed
 * property, uses that flag as its display member and shows it as 是 or 否.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs
{

	/// <summary>
	/// 国际发货装箱-调用销售出库发货上传配置
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("国际发货装箱-调用销售出库发货上传配置")]
	[DisplayMember(nameof(IsEnable))]
	public class EnableSaleOutDeliveryConfigValue : ConfigValue
	{
		/// <summary>
		/// 调用销售出库发货上传
		/// </summary>
		[Label("调用销售出库发货上传")]
		public static readonly Property<bool> IsEnableProperty = P<EnableSaleOutDeliveryConfigValue>.Register(e => e.IsEnable);
		public bool IsEnable
		{
			get { return GetProperty(IsEnableProperty); }
			set { SetProperty(IsEnableProperty, value); }
		}

		/// <summary>
		/// 显示
		/// </summary>
		/// <returns></returns>
		public override string Display()
		{
			// True displays as 是 and false as 否, so the configured text follows only this one
			// flag.
			return IsEnable ? "是" : "否";
		}
	}
}
