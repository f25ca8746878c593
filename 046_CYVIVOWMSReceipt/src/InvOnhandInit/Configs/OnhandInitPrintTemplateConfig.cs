/*
 * Declares the module setting for inventory-init print templates; by default both the print
 * template and the label template are left unset.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.InvOnhandInit.Configs
{
    [DisplayName("配置库存初始化打印模板")]
    [Description("配置库存初始化打印模板")]
    public class OnhandInitPrintTemplateConfig : ModuleConfig<OnhandInitPrintTemplateConfigValue>
    {
        /// <summary>
        /// Both templates stay null until they are configured.
        /// </summary>
        private readonly OnhandInitPrintTemplateConfigValue defaultValue = new OnhandInitPrintTemplateConfigValue {PrintTemplate=null,LabelTemplate=null};

        public override OnhandInitPrintTemplateConfigValue DefaultValue => defaultValue;
    }
}
