/*
 * Holds the module setting for cold-wind machines as one string, MachineCode, into which several
 * machine codes are written separated by commas, as the Description says. ColdWindMachineConfig
 * supplies the default value object, and ColdWindMachineConfigValue carries the stored property
 * and its one-line display text.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;

using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Configs
{
    [DisplayName("冷风机台配置")]
    [Description("冷风机台配置，机台号用,隔开")]
    public class ColdWindMachineConfig : ModuleConfig<ColdWindMachineConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override ColdWindMachineConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// Built once per config instance. DefaultValue returns this same object on every read, so
        /// changing its MachineCode changes the default that later reads see.
        /// </summary>
        private readonly ColdWindMachineConfigValue defaultValue = new ColdWindMachineConfigValue()
        {
           MachineCode=""

        };
    }

    /// <summary>
    /// 冷风机台配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("冷风机台配置")]
    public class ColdWindMachineConfigValue : ConfigValue
    {
        /// <summary>
        /// 冷风机台
        /// </summary>
        [Label("冷风机台")]
        public static readonly Property<string> MachineCodeProperty = P<ColdWindMachineConfigValue>.Register(e => e.MachineCode);
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
            set { SetProperty(MachineCodeProperty, value); }
        }
        /// <summary>
        /// 展示
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            return "冷风机台:[{0}]".L10nFormat(MachineCode);
        }

    }
}
