using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.QMS.Configs
{
    /// <summary>
    /// 标准文档打印模板配置
    /// </summary>
    [Description("配置标准文档编码生成规则、编号打印模板、打印机")]
    [DisplayName("标准文档打印模板配置")]
    public class DocTemplateConfig : ModuleConfig<DocTemplateConfigValue>
    {
        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        public override DocTemplateConfigValue DefaultValue { get; } = new DocTemplateConfigValue();
    }
}
