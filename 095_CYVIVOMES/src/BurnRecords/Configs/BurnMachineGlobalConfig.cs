/*
 * Global burn machine communication settings: IP, port, reply timeout in seconds and burn result
 * wait in minutes. BurnMachineSettingReader always starts from these values, and a station config
 * can replace only the IP and port. The timeout and wait time come only from here.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BurnRecords.Configs
{
    [DisplayName("烧录机通讯全局配置")]
    [Description("烧录机通讯默认参数，工位未单独配置时使用该配置")]
    public class BurnMachineGlobalConfig :
        GlobalConfig<BurnMachineGlobalConfigValue>
    {
        /// <summary>
        /// One instance is created per config object and returned on every DefaultValue read.
        /// </summary>
        private readonly BurnMachineGlobalConfigValue defaultValue
            = new BurnMachineGlobalConfigValue();

        public override BurnMachineGlobalConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("烧录机通讯全局配置")]
    public class BurnMachineGlobalConfigValue : ConfigValue
    {
        /// <summary>
        /// The defaults are 5 seconds and 10 minutes, the same values the reader falls back to when
        /// a stored timeout or wait is 0 or negative.
        /// </summary>
        public BurnMachineGlobalConfigValue()
        {
            this.Ip = string.Empty;
            this.Port = 0;
            this.TimeoutSeconds = 5;
            this.BurnResultWaitMinutes = 10;
        }

        [Label("烧录机IP")]
        public static readonly Property<string> IpProperty =
            P<BurnMachineGlobalConfigValue>.Register(e => e.Ip);
        [Label("烧录机端口")]
        public static readonly Property<int> PortProperty =
            P<BurnMachineGlobalConfigValue>.Register(e => e.Port);
        /// <summary>
        /// Seconds to wait for a reply; a value of 0 or less is read as 5 by
        /// BurnMachineSettingReader.
        /// </summary>
        [Label("应答超时(秒)")]
        public static readonly Property<int> TimeoutSecondsProperty =
            P<BurnMachineGlobalConfigValue>.Register(e => e.TimeoutSeconds);
        /// <summary>
        /// Minutes to wait for a burn result; a value of 0 or less is read as 10 by
        /// BurnMachineSettingReader.
        /// </summary>
        [Label("烧写结果等待(分钟)")]
        public static readonly Property<int> BurnResultWaitMinutesProperty =
            P<BurnMachineGlobalConfigValue>.Register(e => e.BurnResultWaitMinutes);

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

        public int TimeoutSeconds
        {
            get { return this.GetProperty(TimeoutSecondsProperty); }
            set { this.SetProperty(TimeoutSecondsProperty, value); }
        }

        public int BurnResultWaitMinutes
        {
            get { return this.GetProperty(BurnResultWaitMinutesProperty); }
            set { this.SetProperty(BurnResultWaitMinutesProperty, value); }
        }

        /// <summary>
        /// Shows all four values in the localized label text, in declaration order.
        /// </summary>
        public override string Display()
        {
            return "烧录机IP:{0};端口:{1};应答超时(秒):{2};烧写结果等待(分钟):{3}"
                .L10nFormat(Ip, Port, TimeoutSeconds, BurnResultWaitMinutes);
        }
    }
}
