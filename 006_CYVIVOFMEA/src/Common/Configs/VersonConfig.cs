/*
 * Module config whose value type is VersonConfigValue; DefaultValue always returns the single
 * instance created with the config object.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.FMEA.Common.Configs
{
    /// <summary>
    /// 控制计划版本
    /// </summary>
    [DisplayName("版本配置")]
    [Description("用于配置实体版本")]
    public class VersonConfig : ModuleConfig<VersonConfigValue>
    {
        private readonly VersonConfigValue defaultValue = new VersonConfigValue();
        public override VersonConfigValue DefaultValue => defaultValue;
    }
}
