/*
 * Per-station burn machine IP and port, a category config keyed by ResourceStation.
 * BurnMachineSettingReader treats a blank IP or a port of 0 or less here as unset and keeps the
 * global value instead.
 */
using CYVIVO.MES.WIP.Configs;
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BurnRecords.Configs
{
    [DisplayName("烧录机通讯配置")]
    [Description("按工位配置烧录机IP和端口，未配置时取烧录机通讯全局配置")]
    public class BurnMachineConfig : ModuleCategoryConfig<ResourceStation, BurnMachineConfigValue>
    {
        /// <summary>
        /// An empty IP with port 0, which the reader treats as nothing configured for the station.
        /// </summary>
        public override BurnMachineConfigValue DefaultValue { get; } = new BurnMachineConfigValue();
    }

    [Serializable]
    [RootEntity]
    [Label("烧录机通讯配置")]
    public class BurnMachineConfigValue : ConfigValue
    {
        /// <summary>
        /// Empty IP and port 0 are the unset markers the reader checks before overriding global
        /// values.
        /// </summary>
        public BurnMachineConfigValue()
        {
            this.Ip = string.Empty;
            this.Port = 0;
        }

        [Label("烧录机IP")]
        public static readonly Property<string> IpProperty =
            P<BurnMachineConfigValue>.Register(e => e.Ip);
        [Label("烧录机端口")]
        public static readonly Property<int> PortProperty =
            P<BurnMachineConfigValue>.Register(e => e.Port);

        public string Ip
        {
            get { return this.GetProperty(IpProperty); }
            set { this.SetProperty(IpProperty, value); }
        }

        public int Port
        {
            get { return this.GetProperty(PortProperty); }
            set { this.SetProperty(PortProperty, value); }
        }

        /// <summary>
        /// Formats IP and port into the localized label text.
        /// </summary>
        public override string Display()
        {
            return "烧录机IP:{0};端口:{1}".L10nFormat(this.Ip, this.Port);
        }
    }
}
