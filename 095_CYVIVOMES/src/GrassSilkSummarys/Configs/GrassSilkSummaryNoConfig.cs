/*
 * Registers a module configuration holding a GrassSilkSummaryNoConfigValue, whose default,
 * returned by DefaultValue, sets BacodeRule to null.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.MES.GrassSilkSummarys.Configs
{
    /// <summary>
    /// 半成品草丝产出汇总配置
    /// </summary>
    [DisplayName("半成品草丝产出汇总配置")]
    [Description("用于半成品草丝产出汇总单号生成的编码规则和损耗比例配置")]
    public class GrassSilkSummaryNoConfig : ModuleConfig<GrassSilkSummaryNoConfigValue>
    {
        /// <summary>
        /// Built once per config object; every read of DefaultValue returns this same instance.
        /// </summary>
        private readonly GrassSilkSummaryNoConfigValue defaultValue = new GrassSilkSummaryNoConfigValue()
        {
            BacodeRule = null
        };
        public override GrassSilkSummaryNoConfigValue DefaultValue => this.defaultValue;
    }
}
