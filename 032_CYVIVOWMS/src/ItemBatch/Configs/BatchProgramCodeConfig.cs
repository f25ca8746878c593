/*
 * Module configuration for item batch program code settings, whose default value leaves both the
 * program code rule and the lot code rule unset.
 */
namespace CYVIVO.WMS.ItemBatch.Configs
{
    using System.ComponentModel;
    using CYVIVO.Common.Configs;
    using CYVIVO.Localization;

    [DisplayName("物料批次方案配置")]
    [Description("用于选择物料批次方案编码生成的具体规则、批次编码规则,具体规则详细请在条码规则进行配置")]
    public class BatchProgramCodeConfig : ModuleConfig<BatchProgramCodeConfigValue>
    {
        /// <summary>
        /// A single instance is held, and every DefaultValue read returns this same object.
        /// </summary>
        private readonly BatchProgramCodeConfigValue defaultValue = new BatchProgramCodeConfigValue()
        {
            ProgramCodeRule = null,
            LotCodeRule = null,
        };

        public override BatchProgramCodeConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
