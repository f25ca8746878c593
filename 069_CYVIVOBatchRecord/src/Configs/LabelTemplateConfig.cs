/*
 * Declares the module configuration that holds label template settings; when none is stored, its
 * default is a new settings object with NumberRule set to null.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.BatchRecord.Configs
{
    [DisplayName("打印标签配置")]
    [Description("打印标签模板配置")]
    public class LabelTemplateConfig : ModuleConfig<LabelTemplateConfigValue>
    {
        public override LabelTemplateConfigValue DefaultValue
        {
            get
            {
                return new LabelTemplateConfigValue() { NumberRule = null };
            }
        }
    }
}
