/*
 * Module config for whether final-assembly printing prints the small blue figure; the default
 * value is a new PrintBluemanConfigValue.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.MES.Securitys.Configs
{
    /// <summary>总装打印小蓝人配置</summary>
    [DisplayName("总装打印小蓝人配置")]
    [Description("通过勾选此项，可以配置总装打印是否打印小蓝人。")]
    public class PrintBluemanConfig : ModuleConfig<PrintBluemanConfigValue>
    {
        public override PrintBluemanConfigValue DefaultValue => new PrintBluemanConfigValue();
    }
}
