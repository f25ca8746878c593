/*
 * Holds three endpoint settings on a config value entity, as managed properties: the SMDC
 * real-time address, the device count reset address and the SCADA address prefix.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.DeviceControls.Configs
{
    /// <summary>
    /// SMDC接口地址配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("SMDC接口地址配置值")]
    public class SmdcApiConfigValue : ConfigValue
    {
        public SmdcApiConfigValue()
        {
            // Empty-string defaults mean a freshly constructed value never starts with a null
            // address. Callers can then join ScadaApiPrefix with a path without checking for null
            // first.
            this.ApiUrl = string.Empty;
            this.ResetDeviceApiUrl = string.Empty;
            this.ScadaApiPrefix = string.Empty;
        }

        /// <summary>
        /// SMDC实时接口地址
        /// </summary>
        [Label("SMDC实时接口地址")]
        public static readonly Property<string> ApiUrlProperty =
            P<SmdcApiConfigValue>.Register(e => e.ApiUrl);

        public string ApiUrl
        {
            get { return GetProperty(ApiUrlProperty); }
            set { SetProperty(ApiUrlProperty, value); }
        }

        /// <summary>
        /// 设备计数复位接口地址
        /// </summary>
        [Label("设备计数复位接口地址")]
        public static readonly Property<string> ResetDeviceApiUrlProperty =
            P<SmdcApiConfigValue>.Register(e => e.ResetDeviceApiUrl);

        public string ResetDeviceApiUrl
        {
            get { return GetProperty(ResetDeviceApiUrlProperty); }
            set { SetProperty(ResetDeviceApiUrlProperty, value); }
        }

        /// <summary>
        /// SCADA接口地址前缀
        /// </summary>
        [Label("SCADA接口地址前缀")]
        public static readonly Property<string> ScadaApiPrefixProperty =
            P<SmdcApiConfigValue>.Register(e => e.ScadaApiPrefix);

        public string ScadaApiPrefix
        {
            get { return GetProperty(ScadaApiPrefixProperty); }
            set { SetProperty(ScadaApiPrefixProperty, value); }
        }

        /// <summary>
        /// 显示
        /// </summary>
        public override string Display()
        {
            // The summary text shows only ApiUrl and ScadaApiPrefix; ResetDeviceApiUrl is left
            // out.
            return "SMDC实时接口:{0};SCADA接口前缀:{1}".L10nFormat(this.ApiUrl, this.ScadaApiPrefix);
        }
    }
}
