/*
 * Registers the SMDC/SCADA address settings as a global config whose default value has every
 * address empty.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.Equipments.DeviceControls.Configs
{
	/// <summary>
	/// SMDC/SCADA 接口地址的全局配置
	/// </summary>
	[Description("SMDC接口地址配置")]
	[DisplayName("SMDC接口地址配置")]
	public class SmdcApiConfig : GlobalConfig<SmdcApiConfigValue>
    {
		public override SmdcApiConfigValue DefaultValue { get { return defaultValue; } }
		private readonly SmdcApiConfigValue defaultValue = new SmdcApiConfigValue();
	}
}
