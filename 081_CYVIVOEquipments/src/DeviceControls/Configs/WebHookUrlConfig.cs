/*
 * Registers a global configuration whose value type is WebHookUrlConfigValue, with a freshly
 * constructed instance, held per config object, as its default.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.Equipments.DeviceControls.Configs
{
	[Description("企业微信群Url配置")]
	[DisplayName("企业微信群Url配置")]
	public class WebHookUrlConfig : GlobalConfig<WebHookUrlConfigValue>
    {
		public override WebHookUrlConfigValue DefaultValue { get { return defaultValue; } }
		private readonly WebHookUrlConfigValue defaultValue = new WebHookUrlConfigValue();
	}
}
