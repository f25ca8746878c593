/*
 * Declares three per-station settings for collection screens: device ports, serial ports and panel
 * binding serial numbers. Each one pairs a ModuleCategoryConfig keyed by Station with its own
 * ConfigValue type. None of the value types declares members here.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Stations;

namespace CYVIVO.MES.WIP.Configs
{
    /// <summary>
    /// 采集界面的设备端口配置（按工位），由界面的 EntityWithConfig 声明
    /// </summary>
    [DisplayName("设备端口配置")]
    [Description("设备端口配置")]
    public class DevicePortConfig : ModuleCategoryConfig<Station, DevicePortConfigValue>
    {
        /// <summary>
        /// The get-only initializer creates the default once per config object, so every read of
        /// DefaultValue on that object returns the same instance.
        /// </summary>
        public override DevicePortConfigValue DefaultValue { get; } = new DevicePortConfigValue();
    }

    /// <summary>
    /// This value class adds no members, so it holds only what ConfigValue itself defines.
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("设备端口配置")]
    public class DevicePortConfigValue : ConfigValue
    {
    }

    /// <summary>
    /// 采集界面的串口配置（按工位），由界面的 EntityWithConfig 声明
    /// </summary>
    [DisplayName("串口配置")]
    [Description("串口配置")]
    public class SerialPortsConfig : ModuleCategoryConfig<Station, SerialPortsConfigValue>
    {
        public override SerialPortsConfigValue DefaultValue { get; } = new SerialPortsConfigValue();
    }

    [RootEntity]
    [Serializable]
    [Label("串口配置")]
    public class SerialPortsConfigValue : ConfigValue
    {
    }

    /// <summary>
    /// 拼板绑定序列号配置（按工位），由维修采集界面的 EntityWithConfig 声明
    /// </summary>
    [DisplayName("拼板绑定序列号配置")]
    [Description("拼板绑定序列号配置")]
    public class PanelBindingSnConfig : ModuleCategoryConfig<Station, PanelBindingSnConfigValue>
    {
        public override PanelBindingSnConfigValue DefaultValue { get; } = new PanelBindingSnConfigValue();
    }

    [RootEntity]
    [Serializable]
    [Label("拼板绑定序列号配置")]
    public class PanelBindingSnConfigValue : ConfigValue
    {
    }
}
